/*
 * Turns every row of the ExchangeCodeRewardData table into an ExchangeCodeRewardItem holding its
 * note, reward id, reward count and icon sprite name, for callers that want the whole table at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
public class ExchangeCodeRewardData : ICSVData<ExchangeCodeRewardData>
{
    public ExchangeCodeRewardData()
    {
        InitData("ExchangeCodeRewardData");
    }

    /// <summary>
    /// Visits ids 1 to GetDataRow in order, so rows must be numbered from 1 without gaps. A blank
    /// RewardId or RewardCount cell makes int.Parse throw, and the whole call fails.
    /// </summary>
    public List<ExchangeCodeRewardItem> GetRewardList()
    {
        List<ExchangeCodeRewardItem> list = new List<ExchangeCodeRewardItem>();
        int dataRow = this.GetDataRow();
        for (int id = 1; id <= dataRow; id++)
        {
            ExchangeCodeRewardItem info = new ExchangeCodeRewardItem();
            info.note = GetNote(id);
            info.rewardId = GetRewardId(id);
            info.rewardCount = GetRewardCount(id);
            info.iconSprite = GetIconSprite(id);
            list.Add(info);
        }
        return list;
    }
    public int GetRewardId(int Id)
    {
        return int.Parse(GetProperty("RewardId", Id));
    }
    public int GetRewardCount(int Id)
    {
        return int.Parse(GetProperty("RewardCount", Id));
    }
    public string GetNote(int Id)
    {
        return GetProperty("Note", Id);
    }
    public string GetIconSprite(int Id)
    {
        return GetProperty("IconSprite", Id);
    }
}
/// <summary>
/// Plain holder filled by GetRewardList, one per table row.
/// </summary>
public class ExchangeCodeRewardItem
{
    public string note;
    public int rewardId;
    public int rewardCount;
    public string iconSprite;
}
