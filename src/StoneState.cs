/// <summary>
/// 石头位置，对应 StoneData 的 PosArr 数值。
/// </summary>
public enum StoneState
{
    Left = 0,
    Center = 1,
    Right = 2
}
