/*
 * Splits delimited table text into typed arrays, trimming each part and converting it with
 * Convert.ChangeType under the invariant culture.
 */
using System;
using System.Globalization;

public static class ConvertTool
{
    /// <summary>
    /// 按分隔符拆分并逐个转换："101|5" -> {101, 5}。空文本得到空数组。
    /// </summary>
    public static T[] StringToAnyTypeArray<T>(string text, char separator)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new T[0];
        }
        string[] parts = text.Split(separator);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // An empty part, as in "101||5", cannot be converted to a numeric T and throws.
            result[i] = (T)Convert.ChangeType(parts[i].Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
        return result;
    }
}
