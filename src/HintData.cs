/*
 * Reads a hint row's type, text count, text, icon and scale from the table named "hint". Scale
 * stays a string for the caller to parse.
 */
using UnityEngine;

public class HintData : ICSVData<HintData>
{
    public HintData() {
        InitData("hint");
    }

    public int Get_type(int id) {
        return GetPropertyToInt("type", id);
    }

    /// <summary>
    /// 提示内容的数量
    /// </summary>
    public int Get_num(int id) {
        return GetPropertyToInt("num", id);
    }

    public string Get_text(int id) {
        return GetProperty("text", id);
    }

    public string Get_icon(int id) {
        return GetProperty("icon", id);
    }

    public string Get_scale(int id) {
        return GetProperty("scale", id);
    }
}
