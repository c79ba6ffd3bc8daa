// Stand-in of the Unity editor's inspector (UnityEditor.Editor, CustomEditor) and of
// GUILayout.Button. Nothing is drawn: Host.Inspect reports a changed field or a clicked button.
// Own code.
using System;
using UnityEngine;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditor : Attribute
    {
        internal readonly Type inspected;
        public CustomEditor(Type inspectedType) => inspected = inspectedType;
    }

    public class Editor : ScriptableObject
    {
        internal static bool changed;

        public UnityEngine.Object target { get; internal set; }

        /// <summary>True when the host reported a change to one of the target's fields.</summary>
        public bool DrawDefaultInspector() => changed;

        public virtual void OnInspectorGUI() => DrawDefaultInspector();
    }
}

namespace UnityEngine
{
    public static class GUILayout
    {
        internal static string clicked;

        /// <summary>True when the host clicked the button with this text.</summary>
        public static bool Button(string text) => text == clicked;
    }
}
