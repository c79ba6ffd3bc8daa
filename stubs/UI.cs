// Stand-in of the Unity engine: the UI slider and the TextMeshPro label, as values the scripts
// write. Nothing is drawn. Own code.
namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}
