/*
 * Runs the settings panel with version text, a sound toggle and an optional exchange code entry.
 * Init reads the saved music volume, treats 1 or more as sound on, rewrites the stored value to 1
 * or 0 and sets music and sound volume to match, then initialises the exchange code page. Show
 * fills the version, keeps the code page closed and shows its button only when the build setting
 * allows; Show and Hide send setting start and end ad points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 设置界面
/// </summary>
public class SettingPanel : BasePanel
{
    public TextMeshProUGUI nickNameTxt, idTxt;

    public TextMeshProUGUI versionNameTxt;

    public Toggle soundToggle;

    public GameObject exchangeCode;

    public ExchangeCodePage exchangeCodePage;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        SettingDataParam settingDataParam = SettingData.Instance.settingData;
        
        // A saved value of 0.5 counts as off and is rewritten to 0.
        soundToggle.isOn = settingDataParam.musicVol >= 1;
        if (soundToggle.isOn)
        {
            settingDataParam.musicVol = 1;
            AudioManager.Instance.MusicVolume = 100;
            AudioManager.Instance.SoundVolume = 100;
        }
        else
        {
            settingDataParam.musicVol = 0;
            AudioManager.Instance.MusicVolume = 0;
            AudioManager.Instance.SoundVolume = 0;
        }
        
        exchangeCodePage.Init();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        base.Show();
        versionNameTxt.text = BuildSetting.Instance.versionName;
        exchangeCodePage.Hide();
        exchangeCode.SetActive(BuildSetting.Instance.IsExchangeCodeShow);
        AdManager.Instance.SendPointType(AdPointType.SettingStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.SettingEnd);
    }
    #region UI事件

    public void CloseOnClick()
    {
        //关闭界面
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    /// <summary>
    /// 声音开关状态
    /// </summary>
    /// <param name="isOn"></param>
    public void SoundToggleChange(bool isOn)
    {
        SettingDataParam settingDataParam = SettingData.Instance.settingData;
        // The toggle takes the value passed in (in Unity its own new state, so nothing changes).
        soundToggle.isOn = isOn;
        // One switch drives both music and sound, and the stored musicVol stays either 1 or 0.
        if (isOn)
        {
            settingDataParam.musicVol = 1;
            AudioManager.Instance.MusicVolume = 1;
            AudioManager.Instance.SoundVolume = 1;

        }
        else
        {
            settingDataParam.musicVol = 0;
            AudioManager.Instance.MusicVolume = 0;
            AudioManager.Instance.SoundVolume = 0;
        }
        
    }
    public void ExchangeCodeOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        exchangeCodePage.Show();
    }
    #endregion
}
