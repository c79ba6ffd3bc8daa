// Stand-in of the Unity engine: the UI slider and the TextMeshPro label, as values the scripts
// write. Nothing is drawn. Own code.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float current;

        /// <summary>Clamped to 0..1, the default slider's range.</summary>
        public float value { get => current; set => current = Mathf.Clamp01(value); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
