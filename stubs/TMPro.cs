// Stand-in for TextMesh Pro (TMPro): text components and the input field keep their strings (TextMesh Pro is not on this machine).
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";

        /// <summary>Raised by whoever ends the edit, with the text.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
    }
}
