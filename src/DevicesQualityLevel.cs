/// <summary>
/// 设备画质等级。
/// </summary>
public enum DevicesQualityLevel
{
    UnKnow,
    Low,
    Medium,
    High
}
