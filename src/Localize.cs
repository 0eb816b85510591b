/*
 * On Start, sets a TextMeshPro label to LanguageData's text for key. It also runs in edit mode.
 */
using UnityEngine;
using TMPro;
//语言转换工具
[ExecuteInEditMode]
public class Localize : MonoBehaviour
{
    public TextMeshProUGUI text;
    public string key = "";

    void Start()
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        // Falls back to the label on the same object.
        if(text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }
        text.SetText(SingletonBase<LanguageData>.Instance.GetText(key));
    }
}
