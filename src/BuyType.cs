/// <summary>
/// 购买方式，ToString 后发给统计。
/// </summary>
public enum BuyType
{
    Unlock,
    Coin,
    Jewel,
    Video
}
