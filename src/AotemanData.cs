/// <summary>
/// Looks up names, prefab, fly prefab and icon names and unlock levels in the AotemanData table by
/// row id, and maps the player's current level to the row that unlocks at exactly that level.
/// </summary>
public class AotemanData : ICSVData<AotemanData>
{
    public AotemanData()
    {
        InitData("AotemanData");
    }

    /// <summary>
    /// Repeats the constructor's InitData call with the same table name.
    /// </summary>
    public void RefreshData()
    {
        InitData("AotemanData");
    }

    public string GetName(int Id)
    {
        return GetProperty("Name", Id);
    }
    public string GetPrefabName(int Id)
    {
        return GetProperty("PrefabName", Id);
    }
    public string GetIconName(int Id)
    {
        return GetProperty("IconName", Id);
    }
    public string GetUnlockLevel(int Id)
    {
        return GetProperty("UnLockLevel", Id);
    }

    public string GetFlyPrefabName(int Id)
    {
        return GetProperty("FlyPrefabName", Id);
    }
    /// <summary>
    /// Compares the level as text with UnLockLevel of ids 1 to DataRow and returns the first match.
    /// With level 5 and row 3 holding "5" it returns 3. A level that no row lists returns 1.
    /// </summary>
    public int GetAoteManIdByLevel()
    {
        int level = SingletonBase<PlayerData>.Instance.PlayerLevel;

        for (int i = 0; i < DataRow; i++)
        {
            if(level.ToString() == this.GetUnlockLevel(i + 1))
            {
                return i + 1;
            }
        }
        return 1;
    }
}
