// Stand-in for UnityEngine.UI: Graphic, Image, Text, Selectable, Button, Toggle, InputField, ScrollRect as value holders (Unity is not on this machine).
using UnityEngine.Events;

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

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
    }
}
