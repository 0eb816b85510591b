/// <summary>
/// 签到状态：未到 / 可领取 / 已领取。
/// </summary>
public enum SignState
{
    NotReach,
    CanGet,
    HasGet
}
