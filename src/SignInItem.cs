/*
 * One day cell of the sign-in grid. SetData fills the label, count and icon from DailySignData for
 * an item id, and SetState records whether the reward is taken, available or not reached.
 * ItemClick pays out only in the available state: it advances the sign index, stamps the sign
 * time, adds coins or jewels and saves the player data.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class SignInItem : MonoBehaviour
{
    public TextMeshProUGUI dayTxt; 

    public TextMeshProUGUI countTxt;

    public Image iconImg;

    public GameObject markGO;

    public GameObject selectBoxGO;

    private int itemId;

    private SignState state;

    public void SetData(int itemId)
    {
        this.itemId = itemId;
        dayTxt.text = SingletonBase<DailySignData>.Instance.GetAwardName(itemId);
        countTxt.text = "x" + SingletonBase<DailySignData>.Instance.GetAwardPropCount(itemId);

        string iconName = SingletonBase<DailySignData>.Instance.GetAwardIconName(itemId);
        iconImg.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, iconName);
        iconImg.SetNativeSize();
    }

    public void SetState(SignState state)
    {
        this.state = state;

        markGO.SetActive(this.state == SignState.HasGet);
    }

    public void SetSelect(bool isSelect)
    {
        selectBoxGO.SetActive(isSelect);
    }

    public void ItemClick(int multi = 1)
    {
        Debug.Log("SiginItem Click "+itemId);
        // Only a CanGet item pays out. This method does not change state itself, so the owning
        // panel refreshes the states after the click.
        if (state != SignState.CanGet)
        {
            return;
        }

        var playerInfo = SingletonBase<PlayerData>.Instance.GetPlayerInfo();
        // SignInPanel and AutoShowPanel read the updated index and timestamp together to decide
        // that today is signed.
        playerInfo.dailySignIndex++;
        playerInfo.lastDailySignTS = TimeTool.DateTimeToTimestamp(DateTime.Now);

        var propId = SingletonBase<DailySignData>.Instance.GetAwardPropID(itemId);
        var propCount = 0;
        // multi picks the payout: 1 gives the normal count, 2 the double count, and any other
        // value the triple count. Only 1 and 2 send a collect event.
        if (multi == 1)
        {
            propCount = SingletonBase<DailySignData>.Instance.GetAwardPropCount(itemId);
            CollectInfoEvent.SendEvent(CollectEventType.DaysLogin, "签到天数", itemId.ToString(), "签到方式", "Free");
        }
        else if (multi == 2)
        {
            propCount = SingletonBase<DailySignData>.Instance.GetAwardPropCountDouble(itemId);
            CollectInfoEvent.SendEvent(CollectEventType.DaysLogin, "签到天数", itemId.ToString(), "签到方式", "Video");
        }
        else
        {
            propCount = SingletonBase<DailySignData>.Instance.GetAwardPropCountTriple(itemId);
        }

        // Only coin and jewel prop ids are credited. Any other prop id still advances the sign
        // index and saves.
        if (propId == (int)AwardItemType.Coin)
        {
            SingletonBase<PlayerData>.Instance.Coin += propCount;
        }
        else if (propId == (int)AwardItemType.Jewel)
        {
            SingletonBase<PlayerData>.Instance.Jewel += propCount;
        }

        SingletonBase<PlayerData>.Instance.SaveData();
    }
}
