/*
 * Runs a three-second revive countdown when shown. Update drains the timer each frame, fills the
 * progress image and swaps the digit sprite; when time runs out it hides the panel and ends the
 * game. Tapping the ad button pauses the countdown and plays a revive ad: success opens the game
 * panel and revives, failure reports a failed revive and resumes the countdown where it stopped.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 复活界面
/// </summary>
public class RebornPanel : BasePanel
{
    public Image downTimeTextImg, downTimeProgressImg;              //倒计时
    private float MaxTimeSecond = 3f, curLeftTime;              //最大倒计时3s ，当前倒计时
    private bool isUpdateDownTime;
    int frameIndex;
    public override void Show()
    {
        base.Show();
        StartDownTime();
        AdManager.Instance.SendPointType(AdPointType.RebornStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.RebornEnd);
    }
    /// <summary>
    /// 开始倒计时
    /// </summary>
    private void StartDownTime()
    {
        isUpdateDownTime = true;
        curLeftTime = MaxTimeSecond;
    }
    /// <summary>
    /// 计时器
    /// </summary>
    private void Update()
    {
        if (isUpdateDownTime)
        {
            curLeftTime -= Time.deltaTime;
            // The fill falls from 1 to 0; 1.5 seconds left gives 0.5.
            downTimeProgressImg.fillAmount = curLeftTime / MaxTimeSecond;
            frameIndex++;
            // The digit refreshes only every tenth frame; Ceil then Clamp turns 2.3 into 3, 0.4
            // into 1 and negatives into 1, so only reborn_1 to reborn_3 are used.
            if (frameIndex %10 == 0){
                int digit = (int)Mathf.Ceil(curLeftTime);
                digit = Mathf.Clamp(digit,1,3);
                string spriteName = "reborn_" + digit;
                downTimeTextImg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, spriteName);
            }    

            // If the countdown runs out without an ad, the race ends on the lose panel.
            if (curLeftTime <= 0)
            {
                EndDownTime();
            }
        }
    }
    /// <summary>
    /// 倒计时结束
    /// </summary>
    private void EndDownTime()
    {
        isUpdateDownTime = false;
        UIManager.Instance.HidePanel();
        GameController.Instance.SetGameOver();
    }
    #region UI事件
    /// <summary>
    /// 请求复活广告
    /// </summary>
    public void RebornAdOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        // Stopping the countdown first keeps it from ending the game while the ad plays.
        isUpdateDownTime = false;
        AdManager.Instance.PlayAD(AdType.Reborn, VideoCallBack);

    }

    /// <summary>
    /// 广告回调
    /// </summary>
    /// <param name="result">广告播放结果</param>
    private void VideoCallBack(bool result)
    {
        if (result)
        {
            RebornSuccess();
        }
        else
        {
            RebornFail();
        }
    }
    /// <summary>
    /// 复活成功
    /// </summary>
    public void RebornSuccess()
    {        
        //关闭复活界面
        UIManager.Instance.ShowPanel(PanelType.GamePanel);
        GameController.Instance.ReviveCallBack(true);
        CollectInfoEvent.SendEvent(CollectEventType.StageRevive, "GameLevel", PlayerData.Instance.GameLevel.ToString());
        CollectInfoEvent.SendEvent(CollectEventType.AD_StageRevive);
    }
    /// <summary>
    /// 复活失败
    /// </summary>
    public void RebornFail()
    {
        // The countdown resumes from its remaining time, not from three seconds.
        isUpdateDownTime = true;
        GameController.Instance.ReviveCallBack(false);
    }
    #endregion
}
