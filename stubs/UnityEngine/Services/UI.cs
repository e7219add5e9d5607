// Stand-in for Unity's uGUI (UnityEngine.UI) and EventSystems types that the game names: they keep what is set.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
