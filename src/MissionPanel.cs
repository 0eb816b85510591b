/*
 * Hosts the missions and achievements tabs. Init stores the panel as the static instance,
 * initialises both pages and recomputes the red dots now and on every "MissionRedPoint" event.
 * ShowContent records the chosen tab, swaps the tab button sprites and font sizes, and shows one
 * page while hiding the other. The last tab is remembered, so Show and RefreshData reopen it and
 * fall back to missions before any tab was picked; Show and Hide also send mission start and end
 * ad points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 任务界面
/// </summary>
public class MissionPanel : BasePanel
{
    public enum ContentType
    {
        Mission,
        Achievement,
        None
    }

    public static MissionPanel Instance;

    public GameObject missionContent, achievementContent;
    public GameObject missionTip, achievementTip;
    public MissionPage missionPage;
    public AchievementPage achievementPage;

    public Image btnMissionImage, btnAchievementImage;
    public TextMeshProUGUI btnMissionText, btnAchievementText;

    /// <summary>
    /// None means no tab has been shown yet; Show and RefreshData treat it as Mission.
    /// </summary>
    ContentType contentType = ContentType.None;
    
    public override void Init()
    {
        Instance = this;
        base.Init();
        missionPage.Init();
        achievementPage.Init();
        EventManager.Add("MissionRedPoint",CheckRedPoint);
        CheckRedPoint();
    }

    /// <summary>
    /// 检查红点
    /// </summary>
    void CheckRedPoint()
    {
        // Each tip dot follows its own page: the achievement tip reflects achievementPage and the
        // mission tip reflects missionPage.
        bool achievement = achievementPage.HasCanGet();
        bool mission = missionPage.HasCanGet();
        achievementTip.SetActive(achievement);
        missionTip.SetActive(mission);
        // The panel's own red dot is added when either page has something to claim and removed
        // only when neither has.
        if (mission | achievement)
        {
            RedPointMgr.Instance.AddRedPoint(PanelType.MissionPanel);
        }
        else
        {
            RedPointMgr.Instance.RemoveRedPoint(PanelType.MissionPanel);
        }
    }
    
    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.MissionEnd);
    }

    /// <summary>
    /// 显示内容
    /// </summary>
    void ShowContent(ContentType contentType)
    {
        this.contentType = contentType;
        // Only the selected side gets its 2 sprite and 45-point font, the other gets 1 and 40; any
        // type other than Mission shows the achievement page.
        string leftImg = contentType == ContentType.Mission ? "btn_left2" : "btn_left1";
        string rightImg = contentType == ContentType.Achievement ? "btn_right2" : "btn_right1";
        btnMissionImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, leftImg);
        btnAchievementImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, rightImg);
        btnMissionText.fontSize = contentType == ContentType.Mission ? 45 : 40;
        btnAchievementText.fontSize = contentType == ContentType.Achievement ? 45 : 40;
        if (contentType == ContentType.Mission)
        {
            missionPage.Show();
            achievementPage.Hide();
        }
        else
        {
            missionPage.Hide();
            achievementPage.Show();
        }
    }

    public override void Show()
    {
        base.Show();
        if (this.contentType == ContentType.None)
        {
            ShowContent(ContentType.Mission);
        }
        else
        {
            ShowContent(this.contentType);  
        }

        AdManager.Instance.SendPointType(AdPointType.MissionStart);
    }
    /// <summary>
    /// Same tab logic as Show, but without base.Show or the ad point.
    /// </summary>
    public void RefreshData()
    {
        if (this.contentType == ContentType.None)
        {
            ShowContent(ContentType.Mission);
            return;
        }
        ShowContent(this.contentType);
    }

    #region UI事件

    public void MissionClick()
    {
        ShowContent(ContentType.Mission);
    }
    public void AchievementClick()
    {
        ShowContent(ContentType.Achievement);
    }


    public void CloseClick()
    {
        //关闭界面
        UIManager.Instance.HidePanel();
    }

    #endregion
}
