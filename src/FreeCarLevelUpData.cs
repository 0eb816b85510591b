/// <summary>
/// 自由汽车升级系统
/// </summary>
public class FreeCarLevelUpData : ICSVData<FreeCarLevelUpData>
{
    public FreeCarLevelUpData()
    {
        InitData("FreeCarLevelUpData");
    }

    /// <summary>
    /// Returns the freelevelup_chance cell of the given row as an int, read through
    /// GetPropertyToInt.
    /// </summary>
    public int GetChance(int id)
    {
        return GetPropertyToInt("freelevelup_chance", id);
    }
}
