/// <summary>
/// 商店页签：汽车 / 道具。
/// </summary>
public enum ContentType
{
    Car,
    Prop
}
