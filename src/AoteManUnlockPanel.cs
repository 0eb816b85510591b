/*
 * When shown, the panel asks AotemanData for the character id that matches the player's current
 * level. It fills the name text from that id and takes the icon sprite from the UI atlas. The
 * close button plays a click sound and hides the panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AoteManUnlockPanel : BasePanel
{
   public TextMeshProUGUI nameTxt;
   public  Image icon;

    public override void Show()
    {
        base.Show();
        int id = SingletonBase<AotemanData>.Instance.GetAoteManIdByLevel();
        nameTxt.text = SingletonBase<AotemanData>.Instance.GetName(id);
        string iconName = SingletonBase<AotemanData>.Instance.GetIconName(id);
        icon.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
    }


    #region  button
    public void CloseOnclick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        UIManager.Instance.HidePanel();
    }
    #endregion

}
