/*
 * Converts between Unix timestamps in seconds and DateTime. Both directions measure from the Unix
 * epoch converted to local time.
 */
using UnityEngine;
using System;

public class TimeTool
{
    /// <summary>
    /// 时间戳转DateTime
    /// </summary>
    /// <param name="timeStamp"></param>
    /// <returns></returns>
    public static DateTime TimestampToDateTime(string timeStamp)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by 10,000,000 to get 100 ns ticks, so "60"
        // becomes 600000000 ticks, one minute.
        long ticks = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(ticks); //这个时间格式为本地时间
        return startTime.Add(toNow); //返回本地时间
    }

    /// <summary>
    /// Date转时间戳
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static long DateTimeToTimestamp(DateTime time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (long)(time - startTime).TotalSeconds;
    }
}
