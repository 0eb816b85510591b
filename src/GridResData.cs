/// <summary>
/// 路块资源表：每行一个 Resources/Road 下的路块预制体名，"undefined" 表示没有预制体。
/// </summary>
public class GridResData : ICSVData<GridResData>
{
    public GridResData()
    {
        InitData("GridResData");
    }

    public string GetGridResName(string id)
    {
        return GetProperty("ResName", id);
    }
}
