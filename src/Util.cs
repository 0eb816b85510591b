/*
 * Static helpers: number and time text that truncates instead of rounding, a calendar-day
 * comparison, and recursive walks over a model's transform tree.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// 数字、时间格式和模型处理的小工具。时间戳换算见 TimeTool。
/// </summary>
public static class Util
{
    //大数单位：千、百万、十亿、万亿，之后 aa、ab……
    private static readonly string[] units = { "", "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af" };

    /// <summary>
    /// 金币等大数缩写，保留两位小数（舍去，不进位）：999 -> "999"，1234 -> "1.23K"，12345678 -> "12.34M"。
    /// </summary>
    public static string Format(decimal value)
    {
        if (value < 0)
        {
            // Negative values format their magnitude and add a leading minus: -1234 gives
            // "-1.23K".
            return "-" + Format(-value);
        }
        int unit = 0;
        // Divides by 1000 once per unit: 1500000 becomes 1.5 after two divisions and gives "1.5M".
        while (value >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            // Below 1000 the fraction is dropped: 999.9 gives "999".
            return decimal.Floor(value).ToString(CultureInfo.InvariantCulture);
        }
        // Truncated to two decimals: 1.2399 becomes floor(123.99)/100 = 1.23. "0.##" drops
        // trailing zeros, so 2000 gives "2K".
        return (decimal.Floor(value * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture) + units[unit];
    }

    /// <summary>
    /// 整数加千位分隔：12345 -> "12,345"。
    /// </summary>
    public static string IntFormat(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 距离：不到 1000 米显示 "856m"，否则显示千米 "1.23km"（舍去）。
    /// </summary>
    public static string DistanceFormat(int meters)
    {
        if (meters < 1000)
        {
            return meters + "m";
        }
        // 1234 m gives floor(123.4) = 123, then 1.23, so "1.23km"; exactly 1000 gives "1km".
        return (Math.Floor(meters / 10.0) / 100).ToString("0.##", CultureInfo.InvariantCulture) + "km";
    }

    /// <summary>
    /// 倒计时 "mm:ss"，不足一秒按一秒算，分钟可超过 59：90 -> "01:30"，3725 -> "62:05"。
    /// </summary>
    public static string Seconds2Minute(float seconds)
    {
        // Rounded up, so 0.2 s shows "00:01"; negative times show "00:00".
        int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
        return (total / 60).ToString("00") + ":" + (total % 60).ToString("00");
    }

    /// <summary>
    /// "hh:mm:ss"：28800 -> "08:00:00"。
    /// </summary>
    public static string SecondsToTimeStr(int seconds)
    {
        int total = Mathf.Max(0, seconds);
        // Hours do not wrap at 24: 90000 gives "25:00:00".
        return (total / 3600).ToString("00") + ":" + (total / 60 % 60).ToString("00") + ":" + (total % 60).ToString("00");
    }

    public static bool IsSameDay(DateTime a, DateTime b)
    {
        // Ignores the time of day and does not convert between DateTime kinds.
        return a.Date == b.Date;
    }

    /// <summary>
    /// 关掉模型上所有渲染器（含子物体、隐藏的部件）的投影和接收阴影。
    /// </summary>
    public static void ChangeSkinShadow(Transform model)
    {
        foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>(true))
        {
            renderer.receiveShadows = false;
            renderer.shadowCastingMode = ShadowCastingMode.Off;
        }
    }

    /// <summary>
    /// 对 root 本身及其全部子孙物体执行 action。
    /// </summary>
    public static void DoForAllChild(Transform root, Action<Transform> action)
    {
        // Pre-order: the root first, then each child's whole subtree in child index order.
        action(root);
        for (int i = 0; i < root.childCount; i++)
        {
            DoForAllChild(root.GetChild(i), action);
        }
    }
}
