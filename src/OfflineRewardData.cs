/*
 * Converts every row of the OfflineRewardData table into an OfflineReward, copying min_time,
 * max_time and revenue_multiple.
 */
using System.Collections.Generic;

public class OfflineRewardData : ICSVData<OfflineRewardData>
{
    public OfflineRewardData()
    {
        InitData("OfflineRewardData");
    }

    /// <summary>
    /// Builds a new list on each call, in id order 1 to GetDataRow. Callers may change the list
    /// without touching the table.
    /// </summary>
    public List<OfflineReward> GetOfflineRewardList()
    {
        List<OfflineReward> offlineRewardList = new List<OfflineReward>();
        int dataRow = this.GetDataRow();
        for (int id = 1; id <= dataRow; id++)
        {
            OfflineReward info = new OfflineReward();
            info.minTime = this.GetPropertyToInt("min_time", id);
            info.maxTime = this.GetPropertyToInt("max_time", id);
            info.multiple = this.GetPropertyToFloat("revenue_multiple", id);
            offlineRewardList.Add(info);
        }
        return offlineRewardList;
    }

}
