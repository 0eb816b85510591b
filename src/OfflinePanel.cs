/*
 * Offers the coins earned while offline, an amount set through SetData before the panel opens. The
 * player can close for the plain amount, pay 10 jewels for triple, or watch an ad for double; each
 * path that pays hides the panel, and Show and Hide send offline start and end ad points.
 */
using UnityEngine;
using TMPro;
/// <summary>
/// 离线提示
/// </summary>
public class OfflinePanel : BasePanel
{
    public static OfflinePanel Instance;
    public TextMeshProUGUI countText;                          //金币数
    int jewelCost = 10;
    decimal offlineCoinCount;
    public override void Init()
    {
        base.Init();
        OfflinePanel.Instance = this;
    }
    /// <summary>
    /// 设置离线数量
    /// </summary>
    public void SetData(decimal coinCount)
    {
        this.offlineCoinCount = coinCount;
        countText.text = Util.Format(offlineCoinCount);
    }
    /// <summary>
    /// 打开显示
    /// </summary>
    public override void Show()
    {
        base.Show();
        AdManager.Instance.SendPointType(AdPointType.OfflineStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.OfflineEnd);
    }
    #region 顺序

    /// <summary>
    /// 正常获取
    /// </summary>
    public void CloseOnClick()
    {
        // Closing pays the base amount, e.g. 500 coins after SetData(500).
        UIManager.Instance.HidePanel();
        PlayerData.Instance.Coin += offlineCoinCount;
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
    /// <summary>
    /// 花费钻石获取
    /// </summary>
    public void GetOnClick()
    {
        // Without 10 jewels a tip shows and the panel stays open with nothing spent.
        if (PlayerData.Instance.Jewel < jewelCost)
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("DiamondUnEnoug"));
            return;
        }
        PlayerData.Instance.Jewel -= jewelCost;
        // Example: 500 offline coins become 1500 for 10 jewels.
        PlayerData.Instance.Coin +=  offlineCoinCount * 3;
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.GetAward);
    }
    
    void VideoCallBack(bool result)
    {
        // A false result grants nothing and leaves the panel open, so the other options remain.
        if (result)
        {
            PlayerData.Instance.Coin +=  offlineCoinCount * 2;
            UIManager.Instance.HidePanel();
            AudioManager.Instance.PlaySound(SoundName.GetAward);
            CollectInfoEvent.SendEvent(CollectEventType.AD_OfflineEarning);
        }
    }

    /// <summary>
    /// 视频翻倍
    /// </summary>
    public void VideoOnClick()
    {
        AdManager.Instance.PlayAD(AdType.Offline,VideoCallBack);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    #endregion
}
