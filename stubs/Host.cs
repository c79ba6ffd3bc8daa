// Stand-in of the Unity engine: the host side. Unity has no names for these members; they are
// the few that the example and the tests use to play the engine's part. Own code.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    // ----- Host-only members: frames, input device, paths, play mode, contacts, inspector, reset -----
    public static class Host
    {
        /// <summary>Steps the given number of frames; none once Application.Quit has ended the loop.</summary>
        public static void Step(int frames = 1) => Run(frames);

        /// <summary>Steps frames until Application.Quit, at most maxFrames; returns the frames run.</summary>
        public static int Run(int maxFrames)
        {
            int run = 0;
            for (; run < maxFrames && !Engine.quit; run++) Engine.Step();
            return run;
        }

        /// <summary>Presses a button: the paired PlayerInput's enabled actions of that name perform.</summary>
        public static void Press(string action) => InputAction.Device(action, 1f);

        /// <summary>Releases a button: the paired PlayerInput's enabled actions of that name are canceled.</summary>
        public static void Release(string action) => InputAction.Device(action, 0f);

        /// <summary>Sets a value (a Vector2 such as Movement or MousePosition) on the paired PlayerInput's enabled actions of that name.</summary>
        public static void SetValue<T>(string action, T value) where T : struct => InputAction.Device(action, value);

        public static string persistentDataPath
        {
            get => Application.persistentDataPath;
            set => Application.persistentDataPath = value;
        }

        public static string dataPath
        {
            get => Application.dataPath;
            set => Application.dataPath = value;
        }

        /// <summary>False puts the engine in edit mode: no messages are sent and isPlaying is false.</summary>
        public static bool playing
        {
            get => Engine.playing;
            set => Engine.playing = value;
        }

        /// <summary>A contact for OnCollisionEnter, as the physics would report it.</summary>
        public static Collision Contact(Collider other, Vector3 point) => new(other, point);

        /// <summary>
        /// Draws the target's custom inspector once, as the editor would after the user changed one
        /// of its fields (changed) or clicked the button with the text clicked.
        /// </summary>
        public static void Inspect(Object target, bool changed = false, string clicked = null)
        {
            Type editorType = target.GetType().Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<UnityEditor.CustomEditor>()?.inspected == target.GetType());
            var editor = (UnityEditor.Editor)Activator.CreateInstance(editorType);
            editor.target = target;
            UnityEditor.Editor.changed = changed;
            GUILayout.clicked = clicked;
            try
            {
                editor.OnInspectorGUI();
            }
            finally
            {
                UnityEditor.Editor.changed = false;
                GUILayout.clicked = null;
            }
        }

        /// <summary>Destroys every object, the scene's before the persistent ones, and resets time, input, scene and the frame loop.</summary>
        public static void Reset()
        {
            Engine.playing = true;
            foreach (GameObject root in Engine.roots.OrderBy(r => r.persistent).ToArray()) Engine.DestroyNow(root);
            Engine.roots.Clear();
            Engine.components.Clear();
            Engine.coroutines.Clear();
            Engine.invokes.Clear();
            Engine.pendingDestroy.Clear();
            Engine.pendingScene = null;
            Engine.activeScene = "";
            Engine.quit = false;
            Engine.context = new Engine.FrameContext();
            Time.time = 0;
            Time.timeScale = 1;
            PlayerInput.paired.Clear();
            AI.NavMesh.built = false;
        }
    }
}
