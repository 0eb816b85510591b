/// <summary>
/// 语言，名字即 LanguageData 表的列名；第一个为默认语言。
/// </summary>
public enum LanguageType
{
    Chinese,
    English
}
