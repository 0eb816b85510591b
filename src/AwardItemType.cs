/// <summary>
/// 任务奖励类型，对应 missions 表 comm_award 的第一个数。
/// </summary>
public enum AwardItemType
{
    Coin = 1,
    Jewel = 2
}
