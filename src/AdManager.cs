/*
 * Plays rewarded videos by passing the ad type's name and the caller's callback straight to
 * Ads.RewardedVideo.Show, and writes ad points to the log with Debug.Log.
 */
using System;
using UnityEngine;

/// <summary>
/// 广告管理：播放激励视频，记录广告打点。
/// </summary>
public class AdManager : MonoSingletonBase<AdManager>
{
    public override void Init()
    {
    }

    /// <summary>
    /// 播放激励视频，callback(true) 表示看完可以发奖励。
    /// </summary>
    public void PlayAD(AdType adType, Action<bool> callback)
    {
        Ads.RewardedVideo.Show(adType.ToString(), callback);
    }

    public void SendPointType(AdPointType pointType)
    {
        Debug.Log("AdPoint: " + pointType);
    }
}
