/*
 * Shows a 0–1 progress fraction as a percent, so 0.5 becomes "50.00%".
 */
using TMPro;
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
    public TextMeshProUGUI percentText;

    public void SetProgress(float percent)
    {
        percentText.text = (percent * 100.0f).ToString("f2") + "%";
    }
}
