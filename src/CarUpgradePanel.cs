/*
 * Shows the player's highest unlocked car. Show reads MaxCarId to set the car sprite, the
 * localized name and the CarOperate text, and sends a CarUnLock event through CollectInfoEvent
 * with that id. The Get and Close buttons hide the panel with a click sound. The video button
 * plays a CarUpgrade ad, and on success it hides the panel, grants 3 jewels and sends an ad event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CarUpgradePanel : BasePanel
{
    public Image carImage;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descText;
    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();
        carImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CarAtlas, SingletonBase<PlayerData>.Instance.MaxCarId.ToString());
        nameText.text =  SingletonBase<LanguageData>.Instance.GetText(SingletonBase<CarData>.Instance.GetName(SingletonBase<PlayerData>.Instance.MaxCarId.ToString()));
        // The value is 0.05 * id * 100, so car 4 gives 20, the same percentage CarSelectPanel
        // shows. The "%" is added after formatting.
        var operateValue = 0.05f*SingletonBase<PlayerData>.Instance.MaxCarId * 100f;
        descText.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("CarOperate"),operateValue) +"%";
        CollectInfoEvent.SendEvent(CollectEventType.CarUnLock, new []{"CarId", SingletonBase<PlayerData>.Instance.MaxCarId.ToString()});
    }

    public void GetOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    private void VideoCallback(bool result)
    {
        if (result)
        { 
            UIManager.Instance.HidePanel();
            SingletonBase<PlayerData>.Instance.Jewel+=3;
            CollectInfoEvent.SendEvent(CollectEventType.AD_UnLockNewCar);
        }
    }
 
    public void VideoOnClick()
    {
        AdManager.Instance.PlayAD(AdType.CarUpgrade, VideoCallback);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CloseOnClick()
    {
         UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
