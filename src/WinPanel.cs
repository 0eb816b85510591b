/*
 * Shows the level-clear screen and pays a jewel reward: the base amount for a plain claim, or
 * three times that after a successful rewarded ad. Show runs SetData, which records the cleared
 * level, advances GameLevel, fills the rank rows and sends progress events. The isClick flag lets
 * one claim through per showing, and a failed ad clears it. After either claim, AnimationGetAward
 * waits one second, then opens the main panel and recycles the game.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : BasePanel
{
    public TextMeshProUGUI lvNameTxt;

    public TextMeshProUGUI jewelCountTxt;

    public Transform getBtnTransform;

    public Transform adBtnTransform;

    public int winLevel;
    public Transform itemContainer;
    public static WinPanel Instance;
    //点领奖只能点一次
    bool isClick = false;
    /// <summary>
    /// With rewardCount 1 and adRewardTimes 3, the plain claim pays 1 jewel and the ad claim pays
    /// 3.
    /// </summary>
    private int rewardCount = 1;
    private int adRewardTimes = 3;
    private int MaxLevel = 3000;
    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public override void Show()
    {
        base.Show();

        SetData();
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.WinStart);
        AudioManager.Instance.PlaySound(SoundName.Victory01);
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.WinEnd);
    }

    private void SetData()
    {
        isClick = false;
        // winLevel keeps the level just cleared for the event below, read before GameLevel is
        // advanced.
        winLevel = SingletonBase<PlayerData>.Instance.GameLevel;

        jewelCountTxt.text = $"X{rewardCount}";
        var nextLevel = SingletonBase<PlayerData>.Instance.GameLevel + 1;
        // The next level is kept within 1 to MaxLevel, so at 3000 GameLevel stays 3000.
        nextLevel = Mathf.Clamp(nextLevel, 1, MaxLevel);
        SingletonBase<PlayerData>.Instance.GameLevel = nextLevel;

        for (int i = 0; i < itemContainer.childCount; i++)
        {
            // Each child row gets its 1-based rank, which RankItem uses to index the rank list.
            itemContainer.GetChild(i).GetComponent<RankItem>().Init(i + 1);
        }
        CollectInfoEvent.SendEvent(CollectEventType.PassStage, "GameLevel", winLevel.ToString());
        if (!SingletonBase<PlayerData>.Instance.IsFinishGuide)
        {
            CollectInfoEvent.SendEvent(CollectEventType.Guide, "GuideStep", "FinishGuideStage");
        }
            
    }

    public void GetAwardOnclick()
    {
        if (isClick)
        {
            return;
        }
        else
        {
            // The flag is set before paying out, so a repeated click in the same showing is
            // ignored.
            isClick = true;
        }
        SingletonBase<PlayerData>.Instance.Jewel += rewardCount;

        AnimationGetAward();
    }

    public void AdOnClick()
    {
        if (isClick)
        {
            return;
        }
        else
        {
            // The flag is set before the ad starts, so neither claim can begin while the ad plays.
            isClick = true;
        }
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<AdManager>.Instance.PlayAD(AdType.WinLevelGame, VideoCallBack);
    }

    void VideoCallBack(bool result)
    {
        if (result)
        {
            SingletonBase<PlayerData>.Instance.Jewel += (rewardCount * adRewardTimes);
            AnimationGetAward();

            CollectInfoEvent.SendEvent(CollectEventType.AD_StageEnd);
        }
        else
        {
            // After a failed ad the flag is cleared, so either claim button works again.
            isClick = false;
        }
    }

    private void AnimationGetAward()
    {
        var infoBar = transform.GetComponentInChildren<InfoBar>();
        if (infoBar != null)
        {
            infoBar.PlayGetJewelAnimation(getBtnTransform.position);
        }
        

        Sequence seq = DOTween.Sequence();
        // The interval is prepended, so the panel switch runs one second after the claim.
        seq.PrependInterval(1);
        seq.AppendCallback(() => {
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.MainPanel);
            GameController.Instance.Recycle();
        });

        AudioManager.Instance.PlaySound(SoundName.GetAward);
    }
}
