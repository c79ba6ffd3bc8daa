// Stand-in of the Unity engine: the player loop. It keeps the scene's objects, sends the
// lifecycle messages by name, runs frames (Start, FixedUpdate, physics, Update, coroutines,
// Invoke, await continuations, end of frame) and loads scenes. Own code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new();
        internal static readonly List<Component> components = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<Invocation> invokes = new();
        internal static readonly List<Object> pendingDestroy = new();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static int frame;
        internal static bool quit;
        internal static bool playing = true;
        internal static FrameContext context = new();

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        internal sealed record Invocation(MonoBehaviour owner, string method, float due);

        internal sealed class FrameContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(roots.ToArray().Reverse().Select(r => r.transform));
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.destroyed) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        private static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Call(Behaviour target, string name, object value = null)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, target, name);
            }
        }

        /// <summary>As in Unity, an exception in a message is logged and the frame goes on.</summary>
        internal static void Report(Exception e, Object target, string where)
            => Console.Error.WriteLine($"Exception in {target?.GetType().Name}.{where}: {e}");

        internal static void Wake(Component component)
        {
            if (!playing || component is not Behaviour b || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>OnDisable for the enabled scripts; coroutines and Invokes of all of them stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not Behaviour b) continue;
                if (b.awoken && b.enabled) Disable(b);
                Stop(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Disable(Behaviour b)
        {
            if (playing) Call(b, "OnDisable");
        }

        /// <summary>Ends the coroutines and pending Invokes of a script.</summary>
        private static void Stop(Component c)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, c)) co.done = true;
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && b.isActiveAndEnabled) Disable(b);
                Stop(c);
                if (c is Behaviour awake && awake.awoken && playing) Call(awake, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken && playing) Call(b, "OnDestroy");
                c.destroyed = true;
                components.Remove(c);
                Stop(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        private static IEnumerable<Behaviour> Running()
            => components.OfType<Behaviour>().Where(b => b.started && b.isActiveAndEnabled).ToArray();

        private static void RunStarts()
        {
            while (true)
            {
                var pending = components.OfType<Behaviour>().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) return;
                foreach (Behaviour b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Step()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                frame++;
                // In this stub each frame is one fixed step: deltaTime is fixedDeltaTime times
                // timeScale, and FixedUpdate runs exactly once. In Unity, deltaTime is the
                // measured frame time and FixedUpdate may run zero or more times per frame.
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                RunStarts();
                if (Time.timeScale > 0)
                {
                    foreach (Behaviour b in Running()) if (b.isActiveAndEnabled) Call(b, "FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                }
                RunStarts();
                foreach (Behaviour b in Running()) if (b.isActiveAndEnabled) Call(b, "Update");
                ResumeCoroutines(false);
                foreach (Invocation i in invokes.Where(i => Time.time >= i.due).ToArray())
                {
                    invokes.Remove(i);
                    if (i.owner != null && i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method);
                }
                FrameContext current = context;
                int count = current.posted.Count;
                for (int n = 0; n < count && current.posted.TryDequeue(out var work); n++) work.Item1(work.Item2);
                EndOfFrame();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.Ready(endOfFrame) && c.owner != null && c.owner.gameObject.activeInHierarchy) c.Advance();
        }

        internal static void EndOfFrame()
        {
            ResumeCoroutines(true);
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject root in roots.ToArray())
                    if (!root.persistent) DestroyNow(root);
                activeScene = scene;
                AI.NavMesh.built = false;
                SceneManager.RaiseLoaded(new Scene(scene));
            }
        }
    }
}
