/*
 * Holds build-wide flags and version fields as a ScriptableObject asset, reached through a static
 * Instance that is loaded lazily from Resources.
 */
using UnityEngine;
using UnityEngine.UI;


public class BuildSetting : ScriptableObject {
    private static BuildSetting _instance;
    public static BuildSetting Instance {
        get {
            // Unity's null check is also true for a destroyed asset, so the asset reloads then. If
            // nothing exists at that path, Instance stays null.
            if (!_instance) {
                _instance = Resources.Load<BuildSetting>("Config/BuildSetting");
            }
            return _instance;
        }
    }

    public int versionCode = 0;
    public string versionName = "";

    [Header("测试包")]
    public bool IsTestMode = false;

    [Header("是否有广告")]
    public bool IsAdVersion = false;
    
    [Header("商店二次确认界面")]
    public bool IsShowShopSecondSure = true;

    [Header("免费购买")]
    public bool IsFreeBuy = false;

    [Header("显示兑换码")]
    public bool IsExchangeCodeShow = true;


    
}
