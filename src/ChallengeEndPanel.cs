/*
 * Shows the end-of-challenge result screen. Show fills the record, coin and jewel texts, plays a
 * sound and reports an ad start point, and Hide reports the matching end point. The player claims
 * the reward either directly or through a rewarded video that multiplies the coins by AdTimes. The
 * shared isClick flag lets only one claim through per showing, and it is cleared again in SetData
 * and when a video fails. Both claim paths end in AnimationGetAward, which closes this panel after
 * one second and returns to the main panel.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class ChallengeEndPanel : BasePanel
{
    public Image newRecordImg;
    public TextMeshProUGUI recordTxt;
    public TextMeshProUGUI jewelTxt;
    public TextMeshProUGUI coinTxt;
    public Transform getBtnTransform;
    public Transform adBtnTransform;

    /// <summary>
    /// Coin reward set in SetData and paid out by both claim paths; the video path pays it times
    /// AdTimes.
    /// </summary>
    private decimal coinAllCount;
    /// <summary>
    /// Set by the first claim tap, so repeated taps or a tap on the other button add no further
    /// reward; SetData and a failed video clear it.
    /// </summary>
    private bool isClick;

    /// <summary>
    /// Multiplier applied to coinAllCount when the reward video succeeds, so the video claim pays
    /// twice what the plain claim pays.
    /// </summary>
    private int AdTimes = 2;

    public override void Show()
    {
        base.Show();
        SetData();
        AudioManager.Instance.PlaySound(SoundName.Lose01);
        AdManager.Instance.SendPointType(AdPointType.ChallengeStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.ChallengeEnd);
    }

    public void SetData()
    {
        // Reset here because Show calls SetData, so each showing starts with the claim buttons
        // usable again.
        isClick = false;
        var playerInfo = PlayerData.Instance.GetPlayerInfo();
        int record = playerInfo.maxDistance;
        int distance = 0;
        bool isNewRecord = distance > record;
        newRecordImg.gameObject.SetActive(isNewRecord);
        if (isNewRecord)
        {
            playerInfo.maxDistance = distance;
        }
        recordTxt.text = Util.DistanceFormat(distance);

        coinAllCount = 0;
        coinTxt.text = "X" + Util.Format(coinAllCount);
        jewelTxt.text = "";

        // Buckets the distance into a label for the analytics event; each upper bound is
        // exclusive, so 500 falls into "500-1k" and 10000 into "10k-max".
        string range = String.Empty;
        if (distance < 500)
        {
            range = "0-500";
        }
        else if (distance < 1000)
        {
            range = "500-1k";
        }
        else if (distance < 2000)
        {
            range = "1k-2k";
        }
        else if (distance < 3000)
        {
            range = "2k-3k";
        }
        else if (distance < 4000)
        {
            range = "3k-4k";
        }
        else if (distance < 5000)
        {
            range = "4k-5k";
        }
        else if (distance < 10000)
        {
            range = "5k-10k";
        }
        else
        {
            range = "10k-max";
        }
        CollectInfoEvent.SendEvent(CollectEventType.EndLess, "Distance", range);
    }

    decimal GetCoinCount(int coinCount)
    {
        int count = 0;
        if (coinCount == 0)
        {
            return 0;
        }
        for (int i = 1; i <= coinCount + 1; i++)
        {
            count += i;
        }
        return CarHelper.Instance.GetCarEarnSpeed() * count;
    }

    /// <summary>
    /// Pays the plain reward at most once per showing and starts the closing animation.
    /// </summary>
    public void GetAwardOnclick()
    {
        if (isClick)
        {
            return;
        }
        isClick = true;
        PlayerData.Instance.Jewel += 0;
        PlayerData.Instance.Coin += coinAllCount;
        AnimationGetAward();
    }

    /// <summary>
    /// Locks claims before the video starts so taps during playback are ignored; only a failed
    /// video unlocks them again.
    /// </summary>
    public void AdOnClick()
    {
        if (isClick)
        {
            return;
        }
        isClick = true;
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        AdManager.Instance.PlayAD(AdType.ChallengeGameEnd, VideoCallBack);
    }

    /// <summary>
    /// On success it pays coinAllCount × AdTimes (100 coins become 200) and closes; on failure it
    /// clears isClick so the player can retry or take the plain reward.
    /// </summary>
    void VideoCallBack(bool result)
    {
        if (result)
        {
            PlayerData.Instance.Jewel += 0;
            PlayerData.Instance.Coin += coinAllCount * AdTimes;
            AnimationGetAward();

            CollectInfoEvent.SendEvent(CollectEventType.AD_EndlessEnd);
        }
        else
        {
            isClick = false;
        }
    }

    void AnimationGetAward()
    {
        // The fly animations run only if an InfoBar sits among this panel's children; the return
        // to the main panel is scheduled either way.
        var infoBar = transform.GetComponentInChildren<InfoBar>();
        if (infoBar != null)
        {
            infoBar.PlayGetJewelAnimation(getBtnTransform.transform.position);
            infoBar.PlayGetCoinAnimation(getBtnTransform.transform.position);
        }

        Sequence s = DOTween.Sequence();
        // The one-second interval comes before the callback so the fly animation can play before
        // the panel hides and the main panel and background music return.
        s.PrependInterval(1.0f);
        s.AppendCallback(() =>
        {
            UIManager.Instance.HidePanel();
            UIManager.Instance.ShowPanel(PanelType.MainPanel);
            AudioManager.Instance.PlayMusic(MusicName.BGM);
        });
        AudioManager.Instance.PlaySound(SoundName.GetAward);
    }
}
