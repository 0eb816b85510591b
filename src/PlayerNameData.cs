/*
 * Picks random player names from the PlayerNameData table, either as a list of distinct names or
 * as a single name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerNameData : ICSVData<PlayerNameData>
{
    
    public PlayerNameData()
    {
        InitData("PlayerNameData");
    }

    /// <summary>
    /// Ids are drawn from 0 to DataRow - 2 because Range excludes its max; with DataRow 10, r runs
    /// 0 to 8. A repeated name undoes the step with i-- and is not added, so the loop draws until
    /// it has count distinct names. count must not exceed the distinct names those ids reach, or
    /// the loop keeps drawing.
    /// </summary>
    public List<string> getNameList(int count)
    {
        List<string> nameList = new List<string>();
        for (int i = 0; i < count; i++)
        {
            int r = UnityEngine.Random.Range(0, DataRow - 1);
            string name = GetProperty("PlayerName", r);
            bool isDuplicate = false;
            for (int j = 0; j < nameList.Count; j++)
            {
                if (nameList[j] == name)
                {
                    i--;
                    isDuplicate = true;
                    continue;
                }
            }
            if (!isDuplicate)
            {
                nameList.Add(name);
            }
        }
        return nameList;
    }

    public string getRandomName()
    {
        var rowCount = GetDataRow();
        // The max is excluded, so ids run from 1 to rowCount - 1.
        return GetProperty("PlayerName", UnityEngine.Random.Range(1, rowCount));
    }

}
