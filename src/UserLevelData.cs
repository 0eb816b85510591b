/// <summary>
/// Reads per-level data from the UserLevelData table: experience needed to level up, the level-up
/// reward as a decimal parsed in the current culture, and the diamond reward.
/// </summary>
public class UserLevelData : ICSVData<UserLevelData>
{
    public UserLevelData()
    {
        InitData("UserLevelData");
    }

    public int GetLevelUpExp(int id)
    {
        return GetPropertyToInt("level_up_exp", id);
    }

    public decimal GetLevelUpReward(int id)
    {
        return decimal.Parse(GetProperty("level_up_reward", id));
    }

    public int GetDiamondReward(int id)
    {
        return GetPropertyToInt("reward_diamond", id);
    }
}
