/*
 * Shows and hides the red notification dots on the sign-in, mission and lottery buttons. The
 * instance is published in Awake for global access. Adding or removing a dot that is already in
 * that state returns early. Any other PanelType is ignored by both methods.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 红点管理器
/// </summary>
public class RedPointMgr : MonoBehaviour
{
    public static RedPointMgr Instance;
    public GameObject singinRed;
    public GameObject missionRed;
    public GameObject lotteryRed;

    private void Awake()
    {
        // Other code reaches the dots through Instance, so this object must have run Awake before
        // AddRedPoint or RemoveRedPoint is called.
        Instance = this;
    }


    public void AddRedPoint(PanelType type)
    {
        switch (type)
        {
            case PanelType.SignInPanel:
                // Returning early keeps SetActive from being called when the dot is already shown.
                if (singinRed.activeSelf)
                {
                    return;
                }

                singinRed.SetActive(true);
                break;
            case PanelType.MissionPanel:
                if (missionRed.activeSelf)
                {
                    return;
                }

                missionRed.SetActive(true);
                break;
            case PanelType.LotteryPanel:
                if (lotteryRed.activeSelf)
                {
                    return;
                }

                lotteryRed.SetActive(true);
                break;
        }
    }

    public void RemoveRedPoint(PanelType type)
    {
        switch (type)
        {
            case PanelType.SignInPanel:
                // The dot is only turned off when it is currently shown.
                if (!singinRed.activeSelf)
                {
                    return;
                }

                singinRed.SetActive(false);
                break;
            case PanelType.MissionPanel:
                if (!missionRed.activeSelf)
                {
                    return;
                }

                missionRed.SetActive(false);
                break;
            case PanelType.LotteryPanel:
                if (!lotteryRed.activeSelf)
                {
                    return;
                }

                lotteryRed.SetActive(false);
                break;
        }
    }
}
