/*
 * Hosts the shop's car and card tabs. Init initialises both pages once; ShowContent records the
 * tab, toggles the two content roots, enlarges the selected tab's label, shows the matching page
 * and picks the highlighted button sprite. Show always opens on the car tab, and Show and Hide
 * send shop start and end ad points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopPanel : BasePanel
{
    public GameObject carContent, propContent;
    /// <summary>
    /// 购车页面
    /// </summary>
    public BasePage   carPanel;
    /// <summary>
    /// 购车红包页面
    /// </summary>
    public BasePage   propPanel;
    public Image btnCarImage, btnPropImage;
    public TextMeshProUGUI btnCarText, btnPropText;
    private ContentType curContentType;

    public override void Init()
    {
        base.Init();
        carPanel.Init();
        propPanel.Init();
    }

    void ShowContent(ContentType contentType)
    {
        this.curContentType = contentType;
        carContent.SetActive(contentType == ContentType.Car);
        propContent.SetActive(contentType == ContentType.Prop);
        btnCarText.fontSize = contentType == ContentType.Car ? 45 : 40;
        btnPropText.fontSize = contentType == ContentType.Prop ? 45 : 40;
        // Only the selected page gets Show; the other one is not hidden here, since its content
        // root was deactivated above.
        if (contentType == ContentType.Car)
        {
            carPanel.Show();
        }
        else
        {
            propPanel.Show();
        }
        // The left button is the car tab and the right one the card tab; suffix 2 marks the
        // selected one.
        string leftImg = contentType == ContentType.Car ? "btn_left2" : "btn_left1";
        string rightImg = contentType == ContentType.Prop ? "btn_right2" : "btn_right1";
        btnCarImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, leftImg);
        btnPropImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, rightImg);

    }

    public override void Show()
    {
        base.Show();
        ShowContent(ContentType.Car);
        AdManager.Instance.SendPointType(AdPointType.ShopStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.ShopEnd);
    }

    #region UI事件

    public void CloseOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        UIManager.Instance.HidePanel();
    }

    public void CarOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        ShowContent(ContentType.Car);
    }

    public void PropOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        ShowContent(ContentType.Prop);
    }
    #endregion
}
