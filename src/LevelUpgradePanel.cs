/*
 * Shows the rewards for a level-up. Show reads the new player level, works out the seat, coin and
 * jewel rewards, hides the slots whose reward is empty, lines up the rest and logs a UserLevel
 * event. The Get button and the video callback both credit the amounts that Show cached, so Show
 * must run before either of them. The video path pays twice the coins and jewels, and only after
 * the ad reports success.
 */
using PayBuild;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpgradePanel : BasePanel
{
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI jewelText;

    public GameObject seatGO;
    public GameObject coinGO;
    public GameObject jewelGO;

    decimal coinCount;
    int jewelCount;
    int seatCount;
    int rewardCount;

    public override void Init()
    {
        base.Init();
    }

    public override void Show()
    {
        base.Show();

        levelText.text = SingletonBase<PlayerData>.Instance.PlayerLevel.ToString();
        // A seat is offered only below level 10, and the coin and jewel amounts come from the
        // level tables. Each one counts as a reward only when it is above zero.
        seatCount = SingletonBase<PlayerData>.Instance.PlayerLevel < 10 ? 1 : 0;
        coinCount = SingletonBase<UserLevelData>.Instance.GetLevelUpReward(SingletonBase<PlayerData>.Instance.PlayerLevel);
        jewelCount = SingletonBase<UserLevelData>.Instance.GetDiamondReward(SingletonBase<PlayerData>.Instance.PlayerLevel);

        seatGO.SetActive(seatCount > 0);
        coinGO.SetActive(coinCount > 0);
        jewelGO.SetActive(jewelCount > 0);


        rewardCount = 0;
        if(seatCount > 0)
        {
            rewardCount++;
        }

        if (coinCount > 0)
        {
            rewardCount++;
        }

        if (jewelCount > 0)
        {
            rewardCount++;
        }
       
        // A single reward is centred at (0,-80). Otherwise the slots sit at x -120, 0 and 120:
        // coin and jewel alone go to -120 and 120, and seat, coin and jewel together fill all
        // three.
        if(rewardCount == 1)   
        {
            if(seatCount > 0)
            {
                seatGO.transform.localPosition = new Vector3(0, -80, 0);
            }

            if (coinCount > 0)
            {
                coinGO.transform.localPosition = new Vector3(0, -80, 0);
            }

            if (jewelCount > 0)
            {
                jewelGO.transform.localPosition = new Vector3(0, -80, 0);
            }
        }
        else
        {
            if (seatCount > 0)
            {
                seatGO.transform.localPosition = new Vector3(-120, -80, 0);
            }

            if (coinCount > 0)
            {
                // With the seat on the left the coin takes the middle.
                coinGO.transform.localPosition = new Vector3(seatCount > 0 ? 0 : -120, -80, 0);
            }

            if (jewelCount > 0)
            {
                jewelGO.transform.localPosition = new Vector3(120, -80, 0);
            }
        }

        coinText.text = "+" + Util.Format(coinCount);
        jewelText.text = "+" + jewelCount;

        AudioManager.Instance.PlaySound(SoundName.level_up);

        CollectInfoEvent.SendEvent(CollectEventType.UserLevel, new string[] { "UserLevel", SingletonBase<PlayerData>.Instance.PlayerLevel.ToString() });
    }

    public void GetOnClick()
    {
        // Hides the panel and then adds each cached amount that is positive, which matches the
        // slots Show displayed.
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        if(coinCount > 0)
        {
            SingletonBase<PlayerData>.Instance.Coin += coinCount;
        }

        if (jewelCount > 0)
        {
            SingletonBase<PlayerData>.Instance.Jewel += jewelCount;
        }

        AudioManager.Instance.PlaySound(SoundName.GetAward);
    }


    void VideoCallback(bool result)
    {
        if(result)
        {
            MonoSingletonBase<UIManager>.Instance.HidePanel();

            if (coinCount > 0)
            {
                // On the ad path, a cached 500 coins and 2 jewels become +1000 coins and +4
                // jewels.
                SingletonBase<PlayerData>.Instance.Coin += 2* coinCount;
            }

            if (jewelCount > 0)
            {
                SingletonBase<PlayerData>.Instance.Jewel += 2 *jewelCount;
            }

            AudioManager.Instance.PlaySound(SoundName.GetAward);

            CollectInfoEvent.SendEvent(CollectEventType.AD_PlayerLevelUp);
        }
    }
    public void VideoOnClick()
    {
        // Nothing is granted here; VideoCallback pays out, and only when the ad returns true.
        MonoSingletonBase<AdManager>.Instance.PlayAD(AdType.LevelUpgrade, VideoCallback);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CloseOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
