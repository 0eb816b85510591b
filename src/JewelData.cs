/*
 * Reads a jewel pack row from the JewelData table: its pay code, jewel count and cost as ints, and
 * its description and icon sprite name as text.
 */
using UnityEngine;

public class JewelData : ICSVData<JewelData>
{
    public JewelData()
    {
        InitData("JewelData");
    }

    public int GetPayCode(int id)
    {
        return GetPropertyToInt("PayCode", id);
    }

    public string GetDesc(int id)
    {
        return GetProperty("Desc", id);
    }

    public string GetIconSprite(int id)
    {
        return GetProperty("IconSprite", id);
    }

    public int GetCount(int id)
    {
        return GetPropertyToInt("Count", id);
    }
    public int GetCost(int id)
    {
        return GetPropertyToInt("Cost", id);
    }


}
