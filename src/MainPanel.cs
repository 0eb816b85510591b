/*
 * Main game screen: it shows coins, jewels, experience, level and the income bonuses, runs the
 * quick-buy car button and opens the other panels. Init subscribes to PlayerData change events and
 * EventManager messages, then runs the same handlers once with the current values so every text
 * starts filled. The quick-buy button uses effectCarId and effectCarCost, which are recomputed
 * only when the "MostEffectiveCar" message arrives, and PlayerLevelChange sends it. A 60 s
 * repeating timer toggles a flying box, and Show refreshes the level-gated distance button before
 * opening any automatic popups a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : BasePanel
{
    public static MainPanel Instance;

    public TextMeshProUGUI coinText;
    public TextMeshProUGUI speedText;
    public TextMeshProUGUI jewelText;
    public TextMeshProUGUI playerLevelText;
    public TextMeshProUGUI earnPercentText;
    public TextMeshProUGUI earnSpeedText;
    public TextMeshProUGUI carText;
    public TextMeshProUGUI gameLevelText;
    public TextMeshProUGUI earnCoinSpeedText;
    public TextMeshProUGUI ticketCountTxt;
    public TextMeshProUGUI distanceTxt;
    public TextMeshProUGUI allSpeedTxt;

    public SeatPanel seatPanel;
    public Image carImage;
    public Image levelImage;
    public Transform distanceBtnLockTrans;
    public Transform distanceBtnUnLockTrans;
    public GameObject flyBoxGO;
    public GameObject tipGO;
    public GameObject shopFreePoint;

    public GameObject levelTip;
    public InputField nameInputField;


    /// <summary>
    /// Cached by MostEffectiveCarChange and read by CarOnClick, so the shown price and the charged
    /// price are the same.
    /// </summary>
    private int effectCarId;
    private decimal effectCarCost;
    private bool isShowLeft;
    /// <summary>
    /// Whether the flying box is on screen; CheckFlyBox flips it every 60 s.
    /// </summary>
    private bool isFlyBox;
    /// <summary>
    /// Both values are stored as percentages (factor * 100) so allSpeedTxt can show their sum.
    /// </summary>
    private float earnCoinSpeed;
    private float EarnCoinPercent;

    public override void Init()
    {
        Instance = this;
        base.Init();
        SingletonBase<PlayerData>.Instance.CoinChange += CoinChange;
        SingletonBase<PlayerData>.Instance.JewelChange += JewelChange;
        SingletonBase<PlayerData>.Instance.EarnCoinPercentChange += EarnCoinPercentChange;
        SingletonBase<PlayerData>.Instance.EarnCoinSpeedChange += EarnCoinSpeedChange;
        SingletonBase<PlayerData>.Instance.PlayerLevelChange += PlayerLevelChange;
        SingletonBase<PlayerData>.Instance.ExpChange += ExpChange;
        SingletonBase<PlayerData>.Instance.EarnCoinSpeedTimeChange += EarnCoinSpeedTimeChange;
        // The listener is registered before the trigger so the speed text is filled right away.
        EventManager.Add("EarnCoinSpeed", SpeedChange);
        EventManager.Trigger("EarnCoinSpeed");
        // Registered before PlayerLevelChange runs below, because that call sends
        // "MostEffectiveCar" and fills the quick-buy car and price.
        EventManager.Add("MostEffectiveCar", MostEffectiveCarChange);
        CoinChange(SingletonBase<PlayerData>.Instance.Coin);
        JewelChange(SingletonBase<PlayerData>.Instance.Jewel);
        ExpChange(SingletonBase<PlayerData>.Instance.Exp);
        // Percent is passed as a factor, e.g. 1 + 4 + 0.5 = 5.5, which the handler shows as 550%.
        EarnCoinPercentChange(1f + SingletonBase<PlayerData>.Instance.TurnEarnCoinPercent +
                              SingletonBase<PlayerData>.Instance.ShopEarnCoinPercent);
        EarnCoinSpeedChange(1f + SingletonBase<PlayerData>.Instance.EarnCoinSpeed);
        PlayerLevelChange(SingletonBase<PlayerData>.Instance.PlayerLevel);
        EarnCoinSpeedTimeChange(SingletonBase<PlayerData>.Instance.EarnCoinSpeedTime);
        seatPanel.Init();
        flyBoxGO.SetActive(false);
        // First check after 60 s, then every 60 s: the box is shown for one interval and hidden
        // for the next.
        InvokeRepeating("CheckFlyBox", 60f, 60f);
        AudioManager.Instance.PlayMusic(MusicName.BGM);
        shopFreePoint.SetActive(false);
        nameInputField.text = SingletonBase<PlayerData>.Instance.UserName;
        nameInputField.onEndEdit.AddListener(NameValueChanged);
    }

    private void NameValueChanged(string curName)
    {
        // Runs on end of edit; a rejected name puts the last saved name back in the field.
        if (SingletonBase<SensitiveWordData>.Instance.isValid(curName))
        {
            SingletonBase<PlayerData>.Instance.UserName = curName;
        }
        else
        {
            nameInputField.text = SingletonBase<PlayerData>.Instance.UserName;
            TipsPanel.Instance.ShowTips("名字包含敏感词，请重新取名");
        }
    }

    private void SetRandomName()
    {
        SingletonBase<PlayerData>.Instance.UserName = SingletonBase<PlayerNameData>.Instance.getRandomName();
        nameInputField.text = SingletonBase<PlayerData>.Instance.UserName;
    }

    public void InvokeShopTip(float seconds)
    {
        // Each call hides the dot and restarts the countdown, so only the latest call's delay
        // counts.
        shopFreePoint.transform.DOKill();
        shopFreePoint.SetActive(false);
        CancelInvoke("ShowShopTip");
        Invoke("ShowShopTip", seconds);
    }

    private void ShowShopTip()
    {
        shopFreePoint.SetActive(true);
        // Sends the current MaxCarId along with the message when the dot appears.
        EventManager.Trigger("MaxCarIdChange", SingletonBase<PlayerData>.Instance.MaxCarId);
    }
    
    private void CheckFlyBox()
    {
        if (isFlyBox)
        {
            HideFlyBox();
        }
        else
        {
            ShowFlyBox();
        }
    }

    private void ShowFlyBox()
    {
        isFlyBox = true;
        flyBoxGO.SetActive(true);
        // Killing old tweens first keeps a second show from stacking a second pair of endless
        // loops.
        flyBoxGO.transform.DOKill();
        flyBoxGO.transform.localPosition = new Vector3(-310, 245, 0);
        // X goes back and forth between -310 and 330 every 3 s, while Y bobs 90 units up from 245
        // and back every 2 s with an OutBack ease.
        flyBoxGO.transform.DOLocalMoveX(330, 3f).SetLoops(-1, LoopType.Yoyo);
        flyBoxGO.transform.DOLocalMoveY(90, 2f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutBack);
    }

    private void HideFlyBox()
    {
        isFlyBox = false;
        flyBoxGO.SetActive(false);
        // The endless loops are killed so they do not keep running on the hidden object.
        flyBoxGO.transform.DOKill();
    }

    #region 显示界面

    public override void Show()
    {
        base.Show();
        seatPanel.Show();
        int gameLevel = SingletonBase<PlayerData>.Instance.GameLevel;
        gameLevelText.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("Level"), gameLevel);
        // The distance mode opens after level 30, which matches the check in DistanceGameOnClick.
        bool isUnlocked = SingletonBase<PlayerData>.Instance.GameLevel > 30;
        distanceBtnLockTrans.gameObject.SetActive(!isUnlocked);
        distanceBtnUnLockTrans.gameObject.SetActive(isUnlocked);
        ticketCountTxt.text = SingletonBase<PlayerData>.Instance.TicketCount + "/" + PlayerData.MaxTicketCount;
        distanceTxt.text = Util.DistanceFormat(SingletonBase<PlayerData>.Instance.GetPlayerInfo().maxDistance);
        // The coroutine lets the automatic panels open after this panel has finished its own Show.
        StartCoroutine(IEDelayShowAutoPanel());
    }

    IEnumerator IEDelayShowAutoPanel()
    {
        // Waits until the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        //自动弹出界面
        MonoSingletonBase<AutoShowPanel>.Instance.ShowPanel();
        TipsPanel.Instance.CheckShowHint();
    }

    public override void Hide()
    {
        base.Hide();
    }

    #endregion

    #region 刷新UI

    private void SpeedChange()
    {
        // Shows the boosted total from GetCarEarnSpeed, not the bare per-second sum.
        speedText.text = Util.Format(SingletonBase<CarHelper>.Instance.GetCarEarnSpeed()) + "/秒";
    }

    private void CoinChange(decimal coin)
    {
        coinText.text = Util.Format(coin);
    }

    private void JewelChange(int jewel)
    {
        jewelText.text = Util.IntFormat(jewel);
    }

    private void ExpChange(int exp)
    {
        // Example: with a threshold of 100, exp 130 raises the level by one and leaves exp at 30;
        // with a threshold of 200, exp 50 fills the bar to 0.25.
        int levelUpExp = SingletonBase<UserLevelData>.Instance.GetLevelUpExp(SingletonBase<PlayerData>.Instance.PlayerLevel);
        //升级
        if (exp >= levelUpExp)
        {
            // Only one level is gained per call, even if exp covers more than one threshold.
            SingletonBase<PlayerData>.Instance.PlayerLevel++;
            SingletonBase<PlayerData>.Instance.Exp -= levelUpExp;
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.LevelUpgradePanel);
        }
        else
        {
            // exp * 1f forces float division; integer division would give 0 for any partial bar.
            levelImage.fillAmount = (exp * 1f) / levelUpExp;
        }
    }

    private void EarnCoinPercentChange(float percent)
    {
        EarnCoinPercent = percent * 100f;
        earnPercentText.text = (percent * 100) + "%";
        EventManager.Trigger("EarnCoinSpeed");
        // Example: a percent factor of 5 (500) and a speed factor of 2 (200) show "700%". Each
        // field stays 0 until its own handler has run once.
        allSpeedTxt.text = (EarnCoinPercent + earnCoinSpeed).ToString() + "%";
    }

    private void EarnCoinSpeedChange(float speed)
    {
        earnCoinSpeed = speed * 100f;
        earnSpeedText.text = (speed * 100) + "%";
        EventManager.Trigger("EarnCoinSpeed");
        allSpeedTxt.text = (EarnCoinPercent + earnCoinSpeed).ToString() + "%";
    }

    private void EarnCoinSpeedTimeChange(float second)
    {
        earnCoinSpeedText.text = Util.Seconds2Minute(second);
    }

    private void PlayerLevelChange(int playerLevel)
    {
        playerLevelText.text = playerLevel.ToString();
        EventManager.Trigger("MostEffectiveCar");
    }

    private void MostEffectiveCarChange()
    {
        // The car id also stands for its level in CarData and the atlas lookups.
        effectCarId = GetMostCostEffectiveCar();
        effectCarCost = GetShopPrice(effectCarId);
        carText.text = Util.Format(effectCarCost);
        carImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CarAtlas, effectCarId.ToString());
        carImage.SetNativeSize();
    }

    /// <summary>
    /// 获取汽车在商店的售价
    /// </summary>
    private decimal GetShopPrice(int carId)
    {
        // Price = buyGold * addGold ^ buyCount * (1 - discount). Example: 1000 * 1.1^2 * (1 - 0.2)
        // = 968.
        decimal buyGold = SingletonBase<CarData>.Instance.GetBuyGold(carId); //买车的售价
        float addGold = SingletonBase<CarData>.Instance.GetAddGold(carId); //价格浮动
        int buyCount = SingletonBase<PlayerData>.Instance.GetBuyCount(carId); //买车数量
        //买车票价 = 买车报价 * 浮动 ^ 买车数量 * (1 - 折扣)
        return buyGold * (decimal)Mathf.Pow(addGold, buyCount) *
               (1m - (decimal)SingletonBase<PlayerData>.Instance.BuyCarDiscount);
    }

    /// <summary>
    /// 获取性价比最高的汽车
    /// </summary>
    private int GetMostCostEffectiveCar()
    {
        // Searches a window of up to five levels ending at the highest level buyable with gold.
        int upperBoundLevel = SingletonBase<CarData>.Instance.GetUnLockBuyGoldLevel(SingletonBase<PlayerData>.Instance.MaxCarId);
        // The lower bound is clamped at 1, e.g. upper level 3 gives levels 1 to 3.
        int lowerBoundLevel = Mathf.Max(upperBoundLevel - 4, 1);

        int curCarId = lowerBoundLevel;
        // Int64.MaxValue is a starting value that any real price-to-earn ratio beats.
        decimal performance = System.Int64.MaxValue;
        for (int curLevel = lowerBoundLevel; curLevel <= upperBoundLevel; curLevel++)
        {
            decimal price = GetShopPrice(curLevel);
            decimal carEarn = SingletonBase<CarHelper>.Instance.GetCarEarn(curLevel);
            decimal curPerformance = price / carEarn;
            // Strict less-than keeps the lower level when two levels tie.
            if (curPerformance < performance)
            {
                performance = curPerformance;
                curCarId = curLevel;
            }
        }

        return curCarId;
    }

    #endregion

    #region Button

    public void ShopOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.ShopPanel);
    }

    public void LevelOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.GamePanel);
        GameController.Instance.StartGame();
    }

    public void DistanceGameOnClick()
    {
        // Same threshold as the unlock check in Show.
        if (SingletonBase<PlayerData>.Instance.GameLevel <= 30)
        {
            TipsPanel.Instance.ShowTips("完成30关解锁");
            return;
        }
        if (SingletonBase<PlayerData>.Instance.TicketCount <= 0)
        {
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.TicketPanel);
            return;
        }
        // The ticket is spent before the game starts.
        SingletonBase<PlayerData>.Instance.TicketCount--;

        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.GamePanel);
        GameController.Instance.StartGame();
    }

    public void SettingOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.SettingPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void TaskOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.MissionPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void SignOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.SignInPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    /// <summary>
    /// 大转盘按钮
    /// </summary>
    public void TurnOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.LotteryPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    /// <summary>
    /// 快捷购车
    /// </summary>
    public void CarOnClick()
    {
        // The garage check comes before the coin check, so a full garage shows its tip even when
        // coins are short.
        if (SingletonBase<CarHelper>.Instance.GetNoHaveCarsLength() == 0)
        {
            TipsPanel.Instance.ShowTips(SingletonBase<LanguageData>.Instance.GetText("GarageFull"));
        }
        else if (SingletonBase<PlayerData>.Instance.Coin < effectCarCost)
        {
            TipsPanel.Instance.ShowTips(SingletonBase<LanguageData>.Instance.GetText("coinEnough"));
        }
        else
        {
            // Charges the cached price from the last "MostEffectiveCar" update and buys that
            // cached car id.
            SingletonBase<PlayerData>.Instance.Coin -= effectCarCost;
            SeatPanel.Instance.BuyCar(effectCarId);
            AudioManager.Instance.PlaySound(SoundName.BuyCar);
            CollectInfoEvent.SendEvent(CollectEventType.QuickBuyCar, "CarId", effectCarId+"");
        }
    }

    /// <summary>
    /// 展示车辆
    /// </summary>
    public void ShowCarOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.CarSelectPanel);
    }

    public void EarnCoinSpeedOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.EarnCoinSpeedPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void FlyBoxOnClick()
    {
        // Hiding here clears isFlyBox, so the next 60 s tick shows the box again.
        HideFlyBox();
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.FlyBoxPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CoinOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.EarnCoinSpeedPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void BuyCoinOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.ExchangeCoinPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void JewelOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.JewelPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
    

    public void LevelTipOnClick()
    {
    }

    public void CloseLevelTipOnclick()
    {
        levelTip.SetActive(false);
    }

    //随机按钮
    public void RandomOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        // SetRandomName writes to PlayerData and the field directly, without the sensitive-word
        // check used for typed names.
        SetRandomName();
    }

    #endregion
}
