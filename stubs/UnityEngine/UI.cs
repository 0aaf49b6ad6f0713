// Stand-in for Unity UI (UnityEngine.UI) and its event system: the widgets keep their values; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Has no onClick event, unlike Unity's Button.
    /// </summary>
    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Slider : Selectable
    {
        private float current;

        public float maxValue { get; set; } = 1;

        public float value
        {
            get => current;
            // The lower bound is a fixed 0; there is no minValue as on Unity's Slider.
            set => current = value < 0 ? 0 : value > maxValue ? maxValue : value;
        }
    }

    public class Scrollbar : Selectable
    {
        private float current;

        public float value
        {
            get => current;
            set => current = value < 0 ? 0 : value > 1 ? 1 : value;
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
