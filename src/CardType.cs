/// <summary>
/// 卡片类型，对应 CardData 的 type 列：赚钱卡 / 省钱卡。
/// </summary>
public enum CardType
{
    Buff = 1,
    Discount = 2
}
