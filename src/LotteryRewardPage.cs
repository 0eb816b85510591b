/*
 * Popup that hands out a turntable prize. Show plays a scale-in tween, fills the text and icon
 * from LotteryData, and applies the reward to PlayerData by the item's type. It then saves, marks
 * the hint id, plays the award sound and sends an analytics event. Hide scales the page down and
 * deactivates it when the tween ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 幸运大转盘抽中的道具界面
/// </summary>
public class LotteryRewardPage : MonoBehaviour
{
    public TextMeshProUGUI descText;
    public Image icon;

    /// <summary>
    /// 显示获取物品
    /// </summary>
    public void Show(LotteryItem item, BuyType buyType)
    {
        gameObject.SetActive(true);
        // Killing running tweens first keeps a Hide still in progress from deactivating the page
        // after it has been shown again.
        transform.DOKill();
        transform.localEulerAngles = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutExpo);
        descText.SetText(SingletonBase<LanguageData>.Instance.GetText(SingletonBase<LotteryData>.Instance.GetHintText(item.id)));
        icon.sprite =
            MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas,
                SingletonBase<LotteryData>.Instance.GetIcon(item.id));
        icon.SetNativeSize();
        int rewardNum = SingletonBase<LotteryData>.Instance.GetRewardNum(item.id);
        // item.type is an int, so each case casts the LotteryRewardType value for the comparison.
        switch (item.type)
        {
            //获得金币（1小时收益的钱数）
            case (int)LotteryRewardType.Money:
            {
                // Pays rewardNum hours of base income; GetCarEarnPerSecond leaves out the
                // EarnCoinSpeed factor. Example: 50 per second * 3600 * 2 = 360000 coins.
                decimal rewardMoney = SingletonBase<CarHelper>.Instance.GetCarEarnPerSecond() * 3600 * rewardNum;
                SingletonBase<PlayerData>.Instance.Coin += rewardMoney;
                break;
            }
            //获得汽车（水晶箱）
            case (int)LotteryRewardType.CarBox:
            {
                SingletonBase<PlayerData>.Instance.CarBoxNum += rewardNum;
                EventManager.Trigger("JudgeDropRichCar");
                break;
            }
            //加速生产
            case (int)LotteryRewardType.EarnCoinSpeed:
            {
                float rewardSeconds = rewardNum;
                // The factor is set, not added, while the duration stacks, so two wins of 60 s
                // give a factor of 1 for 120 s.
                SingletonBase<PlayerData>.Instance.EarnCoinSpeed = 1f;
                SingletonBase<PlayerData>.Instance.EarnCoinSpeedTime += rewardSeconds;
                break;
            }
            case (int)LotteryRewardType.EarnCoinPercent:
            {
                float rewardSeconds = rewardNum;
                // GetEarnCoinPercent adds this to 1 plus the shop bonus, so income becomes at
                // least 5x while the time lasts.
                SingletonBase<PlayerData>.Instance.TurnEarnCoinPercent = 4f;
                SingletonBase<PlayerData>.Instance.TurnEarnCoinPercentTime += rewardSeconds;
                break;
            }
            case (int)LotteryRewardType.Jewel:
            {
                SingletonBase<PlayerData>.Instance.Jewel += rewardNum;
                break;
            }
        }
        icon.transform.localScale = new Vector3(item.scale, item.scale, item.scale);
        SingletonBase<PlayerData>.Instance.SaveData();
        // int.Parse throws FormatException if item.id is not numeric.
        TipsPanel.Instance.MarkShowHintId(int.Parse(item.id));
        AudioManager.Instance.PlaySound(SoundName.GetAward);
        CollectInfoEvent.SendEvent(CollectEventType.TurnTable, "购买方式", buyType.ToString(), "奖励内容",
            SingletonBase<LotteryData>.Instance.GetHintText(item.id));
    }

    public void Hide()
    {
        transform.DOKill();
        // The page is deactivated only when the 0.2 s shrink completes.
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(() => { gameObject.SetActive(false); });
    }

    public void GetOnClick()
    {
        Hide();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
