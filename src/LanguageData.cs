/// <summary>
/// Looks up text in a table whose columns are named after languages. Each getter takes the key as
/// the row id and a language name as the column. GetValue and GetText use the language currently
/// stored in SettingData, turned into its enum name.
/// </summary>
public class LanguageData : ICSVData<LanguageData>
{
    public LanguageData()
    {
        InitData("LanguageData");
    }

    public string GetPropertyByLanguage(string id, string language)
    {
        return GetProperty(language, id);
    }

    /// <summary>
    /// 获取语言表Value
    /// </summary>
    public string GetValue(string key)
    {
        return GetProperty(SingletonBase<SettingData>.Instance.Language.ToString(), key);
    }

    /// <summary>
    /// 获取语言表Value
    /// </summary>
    public string GetText(string key)
    {
        return GetTextByLanguage(key, SingletonBase<SettingData>.Instance.Language);
    }
    public string GetTextByLanguage(string id, LanguageType language)
    {
        return GetProperty(language.ToString(), id);
    }
}
