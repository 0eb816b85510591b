/// <summary>
/// 转盘奖励类型，对应 LotteryData 的 type 列。
/// </summary>
public enum LotteryRewardType
{
    Money = 1,
    CarBox = 2,
    EarnCoinSpeed = 3,
    EarnCoinPercent = 4,
    Jewel = 5
}
