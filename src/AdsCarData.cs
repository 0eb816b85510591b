/*
 * Reads rows of the AdsCarData table and turns the five numbered random weight and random level
 * columns of one row into two lists, leaving out any cell that reads as -1.
 */
using System.Collections.Generic;

/// <summary>
/// 广告汽车数据
/// </summary>
public class AdsCarData : ICSVData<AdsCarData>
{
    public AdsCarData()
    {
        InitData("AdsCarData");
    }
    //id_random_weight_1-5 id_random_level_1-5解析
    public List<int> GetRandomWeightList(int id)
    {
        List<int> weight_list = new List<int>();
        for (int i = 1; i <= 5; i++)
        {
            int weight = GetPropertyToInt("random_weight_0" + i, id);
            if (weight != -1)
            {
                weight_list.Add(weight);
            }
        }
        return weight_list;
    }
    public List<int> GetRandomLevelList(int id)
    {
        List<int> level_list = new List<int>();
        for (int i = 1; i <= 5; i++)
        {
            int level = GetPropertyToInt("random_level_0" + i, id);
            if (level != -1)
            {
                level_list.Add(level);
            }
        }
        return level_list;
    }
}
