/*
 * Offers an air-drop reward for 3 jewels or a rewarded video, picked at random on each Show. Show
 * chooses index 0 or 1 and displays its description. GetReward grants the matching reward, closes
 * the panel and logs the purchase. Show and Hide report the start and end ad points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FlyBoxPanel : BasePanel
{
    public Image rewardImage;
    public TextMeshProUGUI rewardText;

    int index = 0;

    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();

        // With integer bounds, Random.Range excludes the upper bound, so index is 0 or 1.
        index = Random.Range(0, 2);
        rewardText.text = LanguageData.Instance.GetText(FreeBonusData.Instance.GetDesc(index));
        AdManager.Instance.SendPointType(AdPointType.FlyBoxStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.FlyBoxEnd);
    }

    public void JewelOnClick()
    {
        // Returns before deducting when the player has fewer than 3 jewels, so nothing is granted
        // and the panel stays open.
        if (PlayerData.Instance.Jewel < 3)
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("DiamondUnEnoug"));
            return;
        }
        PlayerData.Instance.Jewel -= 3;
        GetReward(BuyType.Jewel);
    }

    void GetReward(BuyType buyType)
    {
        // Index 0 sets TurnEarnCoinPercent to 4 and adds 60 seconds to its remaining time; index 1
        // adds 4 car boxes and triggers JudgeDropRichCar.
        if (index == 0)
        {
            PlayerData.Instance.TurnEarnCoinPercent = 4;
            PlayerData.Instance.TurnEarnCoinPercentTime += 60;
            TipsPanel.Instance.MarkShowHintId(4);
        }
        else
        {
            PlayerData.Instance.CarBoxNum += 4;
            EventManager.Trigger("JudgeDropRichCar");
            TipsPanel.Instance.MarkShowHintId(2);
        }
        AudioManager.Instance.PlaySound(SoundName.GetAward);
        UIManager.Instance.HidePanel();

        CollectInfoEvent.SendEvent(CollectEventType.AirPackage, "购买方式", buyType.ToString(), "奖励内容", index == 0 ? "五倍收益" : "四辆赛车");
    }

    void VideoCallback(bool result)
    {
        // Only a successful video grants the reward; otherwise the panel stays open.
        if (result)
        {
            GetReward(BuyType.Video);
            CollectInfoEvent.SendEvent(CollectEventType.AD_AirDrop);
        }
    }

    public void VideoOnClick()
    {
        AdManager.Instance.PlayAD(AdType.FlyBox, VideoCallback);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CloseOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
