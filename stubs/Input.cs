// Stand-in of Unity's Input System: an actions asset read from a .inputactions file, actions with
// performed and canceled, and PlayerInput, which enables its first action map. The device side
// (Host.Press, Release, SetValue) reaches every enabled action of a name. Own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> all = new();
        private object value;

        internal InputAction(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public string name { get; }
        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;

        public void Disable()
        {
            enabled = false;
            value = null;
        }

        public T ReadValue<T>() where T : struct => enabled && value is T read ? read : default;

        internal static void Device(string actionName, object input)
        {
            foreach (InputAction action in all.Where(a => a.enabled && a.name == actionName).ToArray())
            {
                action.value = input;
                bool released = input.Equals(Activator.CreateInstance(input.GetType()));
                (released ? action.canceled : action.performed)?.Invoke(new CallbackContext());
            }
        }

        public readonly struct CallbackContext { }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<List<InputAction>> maps = new();

        /// <summary>Throws for a name that no map holds, as in Unity.</summary>
        public InputAction this[string actionName]
            => maps.SelectMany(m => m).FirstOrDefault(a => a.name == actionName)
               ?? throw new KeyNotFoundException($"Cannot find action '{actionName}'");

        /// <summary>Reads a .inputactions file: its maps and their actions.</summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using JsonDocument document = JsonDocument.Parse(json);
            asset.name = document.RootElement.TryGetProperty("name", out JsonElement n) ? n.GetString() : "";
            foreach (JsonElement map in document.RootElement.GetProperty("maps").EnumerateArray())
                asset.maps.Add(map.GetProperty("actions").EnumerateArray()
                    .Select(a => new InputAction(a.GetProperty("name").GetString())).ToList());
            return asset;
        }
    }

    /// <summary>Enables the actions of its first map while it is enabled.</summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset asset;

        public InputActionAsset actions { get => asset; set => asset = value; }

        private void OnEnable() => asset?.maps.FirstOrDefault()?.ForEach(a => a.Enable());

        private void OnDisable() => asset?.maps.FirstOrDefault()?.ForEach(a => a.Disable());
    }
}
