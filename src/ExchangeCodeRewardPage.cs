/*
 * Steps through the exchange-code reward list one entry at a time. Show restarts at the first
 * entry; each GetOnClick grants the current entry by its reward id and advances, and the page
 * hides itself once the index passes the last entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class ExchangeCodeRewardPage : BasePage
{
    public TextMeshProUGUI descText;

    public Image icon;

    private List<ExchangeCodeRewardItem> rewardList;

    private int index;
    
    public override void Init()
    {
        base.Init();
        rewardList = ExchangeCodeRewardData.Instance.GetRewardList();
    }

    public override void Show()
    {
        base.Show();
        index = 0;
        ShowReward();
    }

    void ShowReward()
    {
        // An empty list hides the page as soon as it is shown.
        if (index >= rewardList.Count)
        {
            Hide();
            return;
        }
        icon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, rewardList[index].iconSprite);
        icon.SetNativeSize();
        descText.text = rewardList[index].note;
    }

    public void GetOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        // Ids 1, 2 and 3 add to car boxes, jewels and coins; any other id grants nothing but still
        // advances.
        switch (rewardList[index].rewardId)
        {
            case 1:
                PlayerData.Instance.CarBoxNum += rewardList[index].rewardCount;
                EventManager.Trigger("JudgeDropRichCar");
                break;
            case 2:
                PlayerData.Instance.Jewel += rewardList[index].rewardCount;
                break;
            case 3:
                PlayerData.Instance.Coin += rewardList[index].rewardCount;
                break;
        }
        index++;
        ShowReward();
    }
}
