/// <summary>
/// Holds one OfflineRewardData row: its min_time and max_time cells and its revenue_multiple
/// factor.
/// </summary>
public class OfflineReward
{
    public int minTime;
    public int maxTime;
    public float multiple;
}
