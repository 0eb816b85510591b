using UnityEngine;
/// <summary>
/// 背景图颜色
/// </summary>
public class SceneColorData : ICSVData<SceneColorData>
{
    public SceneColorData() {
        InitData("SceneColorData");
    }

    public string getTexture(string id) {
        return GetProperty("texture",id);
    }

    public Color getColor(int id) {
        Color result;
        // Accepts HTML colour strings such as "#RRGGBB", "#RRGGBBAA" or colour names; anything
        // else gives blue.
        if (!ColorUtility.TryParseHtmlString(GetProperty("Color", id), out result))
        {
            result = Color.blue;
        }
        return result;
    }

}
