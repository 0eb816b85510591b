/// <summary>
/// Returns a row's PosArr cell as an int array, with '|' passed to ConvertTool as the separator.
/// </summary>
public class StoneData : ICSVData<StoneData>
{
    public StoneData()
    {
        InitData("StoneData");
    }

    public int[] GetPosArr(int id)
    {
        return ConvertTool.StringToAnyTypeArray<int>(GetProperty("PosArr", id), '|');
    }
}
