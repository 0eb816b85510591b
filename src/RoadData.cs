/*
 * Reads a road's name, material name and stone layout from the RoadData table, looking up each
 * stone entry's positions through StoneData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 赛道表
/// </summary>
public class RoadData : ICSVData<RoadData>
{
    public RoadData()
    {
        InitData("RoadData");
    }
    public string GetRoadName(int id)
    {
        return GetProperty("RoadName", id);
    }
    public string GetMaterialName(int id)
    {
        return GetProperty("MaterialName", id);
    }
    
    /// <summary>
    /// StoneArr holds '|'-separated entries of the form id*percent. For "3*0.5|7*0.25" it returns
    /// two items, the first with StoneData row 3's positions and percent 0.5. Percent is parsed
    /// with the invariant culture, and an entry lacking '*' throws.
    /// </summary>
    public List<StoneStructData> GetStoneDataList(int id)
    {
        List<StoneStructData> stoneDataList = new List<StoneStructData>();

        string[] stoneArr = GetProperty("StoneArr", id).Split('|');
        for (int i = 0; i < stoneArr.Length; i++)
        {
            StoneStructData stoneData = new StoneStructData();
            string[] arr = stoneArr[i].Split('*');
            stoneData.posTypeArr = SingletonBase<StoneData>.Instance.GetPosArr(int.Parse(arr[0]));
            stoneData.percent = float.Parse(arr[1], CultureInfo.InvariantCulture);
            stoneDataList.Add(stoneData);
        }
        return stoneDataList;
    }

}

/// <summary>
/// One stone entry: position types taken from StoneData, plus its percent.
/// </summary>
public class StoneStructData
{
    public int[] posTypeArr;
    
    public float percent;
}
