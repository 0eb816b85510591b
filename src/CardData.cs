/*
 * Reads a card's name, description, icon, level, type, value and price from the CardData table.
 * The numeric getters parse the cell directly and throw on empty or non-numeric text.
 */
using UnityEngine;
public class CardData : ICSVData<CardData>
{
    public CardData() {
        InitData("CardData");
    }

    public string GetName(int id)
    {
        return GetProperty("name", id);
    }

    public string GetDesc(int id)
    {
        return GetProperty("desc", id);
    }

    public int GetLevel(int Id)
    {
        return int.Parse(GetProperty("level", Id));
    }

    /// <summary>
    /// Takes an int, so it overloads object.GetType() rather than hiding it.
    /// </summary>
    public int GetType(int Id)
    {
        return int.Parse(GetProperty("type", Id));
    }
    
    public int GetValue(int Id)
    {
        return int.Parse(GetProperty("value", Id));
    }
    /// <summary>
    /// Price is parsed as long, so it may go beyond the int range.
    /// </summary>
    public long GetPrice(int Id)
    {
        return long.Parse(GetProperty("price", Id));
    }

    public string GetIcon(int Id)
    {
        return GetProperty("icon", Id);
    }
}
