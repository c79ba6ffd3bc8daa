// Stand-in of Unity's Input System: an actions asset read from a .inputactions file, actions with
// performed and canceled, and PlayerInput, which enables its first action map. The device side
// (Host.Press, Release, SetValue) is paired with one PlayerInput, the first enabled one, and
// reaches its enabled actions of a name. Own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private object value;

        internal InputAction(string name) => this.name = name;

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
            InputActionAsset paired = PlayerInput.paired.FirstOrDefault()?.actions;
            if (paired == null) return;
            foreach (InputAction action in paired.maps.SelectMany(m => m).Where(a => a.enabled && a.name == actionName).ToArray())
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

    /// <summary>
    /// Enables the actions of its first map while it is enabled. As in Unity, each one is a player and
    /// no two are paired with the same device: the device goes to the first one enabled.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> paired = new();

        [SerializeField] private InputActionAsset asset;

        public InputActionAsset actions { get => asset; set => asset = value; }

        private void OnEnable()
        {
            paired.Add(this);
            asset?.maps.FirstOrDefault()?.ForEach(a => a.Enable());
        }

        private void OnDisable()
        {
            paired.Remove(this);
            asset?.maps.FirstOrDefault()?.ForEach(a => a.Disable());
        }
    }
}
