// Stand-in for Ads (the rewarded-video network): a video asked for is reported watched to its end on the next frame.
using System;
using UnityEngine;

namespace Ads
{
    public static class RewardedVideo
    {
        public static void Show(string placement, Action<bool> onFinished)
        {
            Engine.RunNextFrame(() => onFinished?.Invoke(true));
        }
    }
}
