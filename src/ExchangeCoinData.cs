/// <summary>
/// Reads an exchange offer by string id: its hour count from Time_Hour, its jewel cost, and the
/// title, description and icon text shown for it.
/// </summary>
public class ExchangeCoinData : ICSVData<ExchangeCoinData>
{
    public ExchangeCoinData()
    {
        InitData("ExchangeCoinData");
    }

    public int GetHour(string id)
    {
        return GetPropertyToInt("Time_Hour", id);
    }
    public int GetJewelCost(string id)
    {
        return GetPropertyToInt("JewelCost", id);
    }
    public string GetTitle(string id)
    {
        return GetProperty("Title", id);
    }
    public string GetDesc(string id)
    {
        return GetProperty("Desc", id);
    }
    public string GetIcon(string id)
    {
        return GetProperty("Icon", id);
    }
}
