/// <summary>
/// 玩家操控方式：无 / 路面 / 飞行。
/// </summary>
public enum ControlMode
{
    None,
    Road,
    Fly
}
