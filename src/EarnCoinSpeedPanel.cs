/*
 * Sells a timed earnings boost for 3 jewels or a rewarded video, and shows the boost's remaining
 * time as text and as a fill bar. The display follows PlayerData's EarnCoinSpeedTimeChange event,
 * which is subscribed in Init and removed in OnDestroy. Both purchase paths go through GetReward.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EarnCoinSpeedPanel : BasePanel
{
    public Image progress;
    public TextMeshProUGUI remainTime;

    public override void Init()
    {
        EarnCoinSpeedTimeChange(PlayerData.Instance.EarnCoinSpeedTime);
        // Removing the handler before adding it keeps it attached only once if Init runs again.
        PlayerData.Instance.EarnCoinSpeedTimeChange -= EarnCoinSpeedTimeChange;
        PlayerData.Instance.EarnCoinSpeedTimeChange += EarnCoinSpeedTimeChange;
    }

    void OnDestroy()
    {
        PlayerData.Instance.EarnCoinSpeedTimeChange -= EarnCoinSpeedTimeChange;
    }

    void EarnCoinSpeedTimeChange(float second)
    {
        remainTime.text = Util.Seconds2Minute(second);
        // The bar is full at 1800 seconds; for example, 900 seconds left gives a fill of 0.5.
        progress.fillAmount = second / 1800;
    }

    void GetReward(BuyType buyType)
    {
        PlayerData.Instance.EarnCoinSpeed = 1;
        // Adds 150 seconds to whatever time remains, so repeated purchases stack.
        PlayerData.Instance.EarnCoinSpeedTime += 150;
        CollectInfoEvent.SendEvent(CollectEventType.DoubleEarning, "购买方式", buyType.ToString());
    }

    public void JewelOnClick()
    {
        // The balance is checked before deducting, so this path never takes jewels the player
        // lacks; the click sound plays in both outcomes.
        if (PlayerData.Instance.Jewel >= 3)
        {
            PlayerData.Instance.Jewel -= 3;
            GetReward(BuyType.Jewel);
        }
        else
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("DiamondUnEnoug"));
        }
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void VideoOnClick()
    {
        AdManager.Instance.PlayAD(AdType.EarnCoinSpeed, VideoCallBack);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    void VideoCallBack(bool result)
    {
        // Only a completed video grants the boost; a failed one changes nothing.
        if (result)
        {
            GetReward(BuyType.Video);
            CollectInfoEvent.SendEvent(CollectEventType.AD_DoubleEarning);
        }
    }

    public void CloseOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
