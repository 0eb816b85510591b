/*
 * Loads the lottery table and, in the constructor, turns each row listed in idList into a
 * LotteryItem holding its id, reward type, count, weight and scale. Callers can then read
 * allLottery without querying cells.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LotteryData : ICSVData<LotteryData>
{
    public List<LotteryItem> allLottery = new List<LotteryItem>();
    public LotteryData()
    {
        InitData("LotteryData");
        // Emptied before filling, so the list holds exactly one item per id in idList.
        allLottery.Clear();
        for (int i = 0; i < idList.Count; i++)
        {
            LotteryItem lotteryItem = new LotteryItem();
            lotteryItem.id = idList[i];
            lotteryItem.type = GetType(idList[i]);
            lotteryItem.num = GetRewardNum(idList[i]);
            lotteryItem.weight = GetWeight(idList[i]);
            // Scale is parsed with the invariant culture, so a dot is the decimal separator on
            // every device. An empty or non-numeric scale cell throws, and the constructor fails.
            lotteryItem.scale = float.Parse(GetScale(idList[i]), CultureInfo.InvariantCulture);
            allLottery.Add(lotteryItem);
        }
    }
    /// <summary>
    /// Takes a string id, so it overloads object.GetType() rather than hiding it.
    /// </summary>
    public int GetType(string id)
    {
        return GetPropertyToInt("type", id);
    }

    public int GetRewardNum(string id)
    {
        return GetPropertyToInt("num", id);
    }

    public int GetWeight(string id)
    {
        return GetPropertyToInt("weight", id);
    }

    public string GetIcon(string id)
    {
        return GetProperty("icon", id);
    }

    public string GetHintText(string id)
    {
        return GetProperty("text", id);
    }

    public string GetScale(string id)
    {
        return GetProperty("scale", id);
    }
}

/// <summary>
/// One row of the lottery table, as built by the LotteryData constructor.
/// </summary>
public class LotteryItem
{
    public string id;
    public int type;
    public int num;
    public int weight;
    public float scale;
}
