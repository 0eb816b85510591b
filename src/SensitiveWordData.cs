public class SensitiveWordData : ICSVData<SensitiveWordData>
{
    public SensitiveWordData()
    {
        InitData("SensitiveWordData");
    }

    /// <summary>
    /// Checks for an exact, case-sensitive match against whole Name rows. An empty table accepts
    /// every name.
    /// </summary>
    public bool isVaild(string curName)
    {
        var num = GetDataRow();
        for (int i = 1; i <= num; i++)
        {
            if (curName == GetProperty("Name", i))
                return false;
        }
        return true;
    }
}
