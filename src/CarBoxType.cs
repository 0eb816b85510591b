/// <summary>
/// 车箱类型。值存进座位的 boxId，0 表示没有箱子，所以都不为 0。
/// </summary>
public enum CarBoxType
{
    Free = 1,
    Car = 2,
    Shop = 3,
    Rich = 4
}
