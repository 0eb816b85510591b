/*
 * Offers a deluxe car box for watching an ad: a successful ad closes the panel, adds 4 car boxes,
 * triggers "JudgeDropRichCar" and sends two analytics events, while a failed ad leaves the panel
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class RichBoxPanel : BasePanel
{
    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();
    }

    void VideoCallback(bool result)
    {
        if (result)
        {
            UIManager.Instance.HidePanel();
            PlayerData.Instance.CarBoxNum += 4;
            EventManager.Trigger("JudgeDropRichCar");
            CollectInfoEvent.SendEvent(CollectEventType.FreeCarBox, "打开方式", "Video");
            CollectInfoEvent.SendEvent(CollectEventType.AD_Deluxe);
        }
        
    }

    public void VideoOnClick()
    {
        AdManager.Instance.PlayAD(AdType.RichBox, VideoCallback);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CloseOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
