// Stand-in for UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Toggle, InputField as value holders, ScrollRect moving its content (Unity is not on this machine).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public virtual void SetNativeSize()
        {
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
    }

    /// <summary>Clicks are the host's calls to the handlers a prefab would wire.</summary>
    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn = true;
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";

        /// <summary>Raised by whoever ends the edit (the host's input command), with the text.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    /// <summary>Moves its content sideways: by the normalized position over the width it can scroll (content width minus its own width), and by a drag's delta.</summary>
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        float normalizedX;

        public float horizontalNormalizedPosition
        {
            get => normalizedX;
            set
            {
                content.localPosition -= new Vector3((value - normalizedX) * ScrollWidth, 0, 0);
                normalizedX = value;
            }
        }

        float ScrollWidth => content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x;

        public void OnDrag(PointerEventData eventData)
        {
            horizontalNormalizedPosition -= eventData.delta.x / ScrollWidth;
        }

        /// <summary>The event system ends the drag on every end-drag handler of the dragged object.</summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            foreach (IEndDragHandler handler in GetComponents<IEndDragHandler>())
            {
                handler.OnEndDrag(eventData);
            }
        }
    }
}
