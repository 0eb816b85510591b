using System.Text;
using UnityEngine;

/// <summary>
/// 统计事件：事件名加若干 键,值 对，写入日志。
/// </summary>
public static class CollectInfoEvent
{
    public static void SendEvent(CollectEventType eventType, params string[] keyValues)
    {
        StringBuilder sb = new StringBuilder("CollectEvent: " + eventType);
        for (int i = 0; i < keyValues.Length; i += 2)
        {
            // An odd last key is written with an empty value.
            string value = i + 1 < keyValues.Length ? keyValues[i + 1] : "";
            sb.Append(" " + keyValues[i] + "=" + value);
        }
        Debug.Log(sb.ToString());
    }
}
