/*
 * Holds settings in a SettingDataParam read from SettingData.json when constructed and written
 * back by SaveData. With no file yet, the "{}" text gives all default values.
 */
using Newtonsoft.Json;

/// <summary>
/// 设置存档（语言、音量等），和 PlayerData 一样以 JSON 保存。
/// </summary>
public class SettingData : IJsonData<SettingData>
{
    public SettingDataParam settingData;

    public LanguageType Language
    {
        get { return settingData.language; }
    }

    public SettingData()
    {
        settingData = JsonConvert.DeserializeObject<SettingDataParam>(InitData("SettingData", true, false));
    }

    public void SaveData()
    {
        base.SaveData(JsonConvert.SerializeObject(settingData));
    }
}
