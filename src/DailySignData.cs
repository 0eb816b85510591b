/// <summary>
/// Reads the award for a daily sign-in row: its name, icon, prop id, and prop counts for the
/// normal, doubled and tripled claim. Each count is stored in its own column, not computed from the
/// base count.
/// </summary>
public class DailySignData : ICSVData<DailySignData>
{
    public DailySignData()
    {
        InitData("DailySignData");
    }

    /// <summary>
    /// Repeats the constructor's InitData call; the getters then read whatever that call loads.
    /// </summary>
    public void RefreshData()
    {
        InitData("DailySignData");
    }

    public string GetAwardName(int Id)
    {
        return GetProperty("AwardName", Id);
    }
    public string GetAwardIconName(int Id)
    {
        return GetProperty("AwardIconName", Id);
    }
    public int GetAwardPropID(int Id)
    {
        return GetPropertyToInt("AwardPropID", Id);
    }
    public int GetAwardPropCount(int Id)
    {
        return GetPropertyToInt("AwardPropCount", Id);
    }
    public int GetAwardPropCountDouble(int Id)
    {
        return GetPropertyToInt("AwardPropCountDouble", Id);
    }
    public int GetAwardPropCountTriple(int Id)
    {
        return GetPropertyToInt("AwardPropCountTriple", Id);
    }
}
