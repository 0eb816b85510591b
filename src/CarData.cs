/*
 * Reads the CarData table by row id and converts its cells to the numeric types the game uses:
 * speed and control, unlock levels and prices in gold and diamonds, merge experience, gold output
 * and sell price. Gold amounts come back as decimal, parsed straight from the cell text, while
 * most integer columns go through GetPropertyToInt.
 */
using System.Globalization;
using UnityEngine;

public class CarData : ICSVData<CarData>
{
    public CarData() {
        InitData("CarData");
    }
    /// <summary>
    /// int.Parse and float.Parse throw on an empty or non-numeric cell. float.Parse reads a dot as
    /// the decimal separator whatever the device's culture.
    /// </summary>
    public int getSpeed(int id)
    {
        return int.Parse(GetProperty("speed", id));
    }

    public float getControl(int id)
    {
        return float.Parse(GetProperty("control", id), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Unlike the other getters, this one takes the row id as a string.
    /// </summary>
    public string GetName(string Id)
    {
        return GetProperty("name", Id);
    }

    public string GetIcon(int id)
    {
        return GetProperty("icon", id);
    }

    public int GetUnLockBuyGoldLevel(int id)
    {
        return GetPropertyToInt("unlock_buy_gold_level", id);
    }

    /// <summary>
    /// decimal.Parse with no culture argument follows the device's current culture, so the
    /// separator it expects can differ from the one getControl accepts. An empty cell throws.
    /// </summary>
    public decimal GetBuyGold(int id)
    {
        return decimal.Parse(GetProperty("buy_gold", id));
    }

    public float GetAddGold(int id)
    {
        return GetPropertyToFloat("add_gold", id);
    }

    public int GetUnLockBuyDiamondLevel(int id)
    {
        return GetPropertyToInt("unlock_buy_diamond_level", id);
    }

    public int GetBuyDiamond(int id)
    {
        return GetPropertyToInt("buy_diamond", id);
    }

    public int GetBonusCarLevel(int id)
    {
        return GetPropertyToInt("bonusCar_level", id);
    }

    public int GetMergeExp(int id)
    {
        return GetPropertyToInt("merge_exp", id);
    }


    public int GetGoldInterval(int id)
    {
        return GetPropertyToInt("gold_interval", id);
    }

    /// <summary>
    /// Parses the same way as GetBuyGold; output_gold and output_gold_second are separate columns,
    /// and neither is worked out from the other here.
    /// </summary>
    public decimal GetOutputGold(int id)
    {
        return decimal.Parse(GetProperty("output_gold", id));
    }

    public decimal GetOutputGoldSecond(int id)
    {
        return decimal.Parse(GetProperty("output_gold_second", id));
    }

    public decimal GetSellGold(int id)
    {
        return decimal.Parse(GetProperty("sell_gold", id));
    }
}
