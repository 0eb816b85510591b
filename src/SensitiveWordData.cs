/// <summary>
/// Checks a name against every Name cell in the SensitiveWordData table. It rejects the name only
/// when the whole name matches a cell exactly, case-sensitive.
/// </summary>
public class SensitiveWordData : ICSVData<SensitiveWordData>
{
    public SensitiveWordData()
    {
        InitData("SensitiveWordData");
    }

    public bool isValid(string curName)
    {
        var rowCount = GetDataRow();
        for (int i = 1; i <= rowCount; i++)
        {
            if (curName == GetProperty("Name", i))
                return false;
        }
        return true;
    }
}
