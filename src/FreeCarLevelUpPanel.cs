/*
 * Offers a free car upgrade in return for a rewarded video. SetData shows the current car on the
 * left and the upgraded car on the right, keeps the seat and target car, and records the time of
 * the offer. A successful video closes the panel and asks SeatPanel to place the upgraded car in
 * that seat. Init publishes the panel through the static Instance field so other code can call
 * SetData on it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class FreeCarLevelUpPanel : BasePanel
{
    /// <summary>
    /// Assigned in Init; it is null until this panel has been initialised.
    /// </summary>
    public static FreeCarLevelUpPanel Instance;
    public Image leftCarImage;
    public Image rightCarImage;
    public TextMeshProUGUI leftNameText;
    public TextMeshProUGUI rightNameText;
    public TextMeshProUGUI leftLevelText;
    public TextMeshProUGUI rightLevelText;


    /// <summary>
    /// Both values are kept from SetData for use in VideoCallBack.
    /// </summary>
    int seatIndex;
    int upCarId;
    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public void SetData(int leftCarId, int rightCarId, int seatIndex)
    {
        this.seatIndex = seatIndex;
        upCarId = rightCarId;
        leftCarImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.CarAtlas, leftCarId.ToString());
        rightCarImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.CarAtlas, rightCarId.ToString());
        leftCarImage.SetNativeSize();
        rightCarImage.SetNativeSize();
        leftNameText.text = LanguageData.Instance.GetText(CarData.Instance.GetName(leftCarId.ToString()));
        rightNameText.text = LanguageData.Instance.GetText(CarData.Instance.GetName(rightCarId.ToString()));
        // The car id is shown as the level; for example, id 7 reads "Lv.7".
        leftLevelText.text = "Lv." + leftCarId;
        rightLevelText.text = "Lv." + rightCarId;

        // The time is stamped whenever an offer is set up, whether or not the video is then
        // watched.
        PlayerData.Instance.LastFreeCarUpgradeTS = TimeTool.DateTimeToTimestamp(DateTime.Now);
    }

    public override void Show()
    {
        base.Show();
        AdManager.Instance.SendPointType(AdPointType.FreeCarLevelUpStart);
    }

    public override void Hide()
    {
        base.Hide();
        AdManager.Instance.SendPointType(AdPointType.FreeCarLevelUpEnd);
    }

    public void CloseOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void VideoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        AdManager.Instance.PlayAD(AdType.FreeCarLevelUp, VideoCallBack);
    }

    void VideoCallBack(bool result)
    {
        // On success the panel is hidden before seatIndex and upCarId are handed to SeatPanel; on
        // failure it stays open.
        if (result)
        {
            UIManager.Instance.HidePanel();
            SeatPanel.Instance.BuyCarFreeLevelUp(seatIndex, upCarId);

            CollectInfoEvent.SendEvent(CollectEventType.FreeCarLevelUp, "CarId", upCarId.ToString());
            CollectInfoEvent.SendEvent(CollectEventType.AD_FreeCarLevelUp);
        }
    }
}
