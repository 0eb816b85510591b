using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ticket shop shown before a distance game. Instance is set in Init for static callers.
/// </summary>
public class TicketPanel : BasePanel
{

    public static TicketPanel Instance;
    //钻石价格
    private int costJewel = 10;
    //检查进入游戏
    bool isStartGame = false;

    public override void Init()
    {
        Instance = this;
        base.Init();
        CheckAndResetTicket();
    }
    public override void Show()
    {
        base.Show();
        isStartGame = false;
    }

    /// <summary>
    /// 检查是否需要重置门票
    /// </summary>
    public void CheckAndResetTicket()
    {
        var playerInfo = SingletonBase<PlayerData>.Instance.GetPlayerInfo();
        if (!Util.IsSameDay(System.DateTime.Now, TimeTool.TimestampToDateTime(playerInfo.lastRefreshTicketTS+"")))
        {
            SingletonBase<PlayerData>.Instance.TicketCount = PlayerData.MaxTicketCount;
            playerInfo.lastRefreshTicketTS = TimeTool.DateTimeToTimestamp(System.DateTime.Now);
        }
    }

    public void CloseOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.HidePanel();

        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    //购买门票
    public void BuyOnCick()
    {
        if (SingletonBase<PlayerData>.Instance.Jewel < costJewel)
        {
            TipsPanel.Instance.ShowTips("钻石不足！");
            return;
        }

        // isStartGame is cleared in Show and blocks a second start while this panel is still
        // reachable. The gem check runs first, so the shortage tip can still appear.
        if (isStartGame)//如果已经进入游戏不处理
        {
            return;
        }
        // Pay, add the ticket, hide this panel, then start the game, which presumably spends the
        // ticket just added.
        SingletonBase<PlayerData>.Instance.Jewel -= costJewel;
        SingletonBase<PlayerData>.Instance.TicketCount += 1;
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        MainPanel.Instance.DistanceGameOnClick();
        AudioManager.Instance.PlaySound(SoundName.GetAward);
        isStartGame = true;

    }

    /// <summary>
    /// 看广告得门票
    /// </summary>
    public void AdOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<AdManager>.Instance.PlayAD(AdType.GetTicket, VideoCallBack);
    }

    void VideoCallBack(bool result)
    {
        if (result)
        {
            AdSuccess();
            CollectInfoEvent.SendEvent(CollectEventType.AD_GetTicket);
        }
    }

    

    /// <summary>
    /// Same grant and game start as buying, without the gem cost. It is guarded by the same
    /// isStartGame flag.
    /// </summary>
    public void AdSuccess()
    {
        if (isStartGame)//如果已经进入游戏不处理
        {
            return;
        }
        SingletonBase<PlayerData>.Instance.TicketCount += 1;
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        MainPanel.Instance.DistanceGameOnClick();
        isStartGame = true;
    }

}
