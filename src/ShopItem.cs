/*
 * Shows one car in the shop and handles buying it with coins, jewels or a free ad. Init fills the
 * fixed texts and image, then subscribes to max-car, discount and per-car buy-count changes, and
 * OnDestroy removes the same handlers. MaxCarIdChange picks the buy type from the player's best
 * car: cars up to the gold level cost coins, those up to the diamond level cost jewels, higher
 * ones are locked, and the bonus car is offered by ad unless fewer than 180 timestamp units have
 * passed since the last free-car ad. SetCoinCount recomputes the coin price from base cost, growth
 * per purchase and the card discount.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购车界面Item
/// </summary>
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// 车辆图片
    /// </summary>
    public Image       carImage;
    /// <summary>
    /// 价格前面的Icon
    /// </summary>
    public Image       iconImage;
    /// <summary>
    /// 当前等级
    /// </summary>
    public TextMeshProUGUI numberText;
    /// <summary>
    /// 阶级名称
    /// </summary>
    public TextMeshProUGUI nameText;
    /// <summary>
    /// 下一次价格
    /// </summary>
    public TextMeshProUGUI countText;
    /// <summary>
    /// 降价数值
    /// </summary>
    public TextMeshProUGUI discountText;

    /// <summary>
    /// 直接购买按钮
    /// </summary>
    public GameObject      btnBuy;
    /// <summary>
    /// 看广告获取
    /// </summary>
    public GameObject      btnVideo;
    /// <summary>
    /// 未解锁标志
    /// </summary>
    public GameObject      unLock;
    /// <summary>
    /// 购买打折
    /// </summary>
    public GameObject      discount;

    /// <summary>
    /// The index is the car id, also used as the car sprite name and the suffix of the buy-count
    /// event.
    /// </summary>
    private int index;
    private BuyType buyType;
    private decimal coinCost;
    private int jewelCost;
    public void Init(int index)
    {
        this.index = index;
        numberText.text = index.ToString();
        carImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.CarAtlas,index.ToString());
        carImage.SetNativeSize();
        nameText.text = LanguageData.Instance.GetTextByLanguage(CarData.Instance.GetName(index.ToString()),SettingData.Instance.Language);
        // The state is drawn once before subscribing; both the PlayerData event and the
        // "MaxCarIdChange" message call the same handler.
        MaxCarIdChange(PlayerData.Instance.MaxCarId);
        PlayerData.Instance.MaxCarIdChange += MaxCarIdChange;
        PlayerData.Instance.BuyCarDiscountChange += BuyCarDiscountChange;
        EventManager.Add("CarBuyCount" + index,CarBuyCountChange);
        EventManager.Add<int>("MaxCarIdChange",MaxCarIdChange);
    }

    void OnDestroy()
    {
        PlayerData.Instance.MaxCarIdChange -= MaxCarIdChange;
        PlayerData.Instance.BuyCarDiscountChange -= BuyCarDiscountChange;
        EventManager.Remove("CarBuyCount" + index, CarBuyCountChange);
        EventManager.Remove<int>("MaxCarIdChange", MaxCarIdChange);
    }
    
    private void MaxCarIdChange(int maxCarId)
    {
        int bonusLevel = CarData.Instance.GetBonusCarLevel(maxCarId);
        int unLockBuyGoldLevel = CarData.Instance.GetUnLockBuyGoldLevel(maxCarId);
        int unLockBuyDiamondLevel = CarData.Instance.GetUnLockBuyDiamondLevel(maxCarId);
        // Example: with gold level 5 and diamond level 7, car 4 is Coin, car 6 Jewel and car 8
        // Unlock; the bonus car overrides any of these with Video.
        buyType = BuyType.Unlock;
        if (index <= unLockBuyGoldLevel)
            buyType = BuyType.Coin;
        else if (index <= unLockBuyDiamondLevel)
            buyType = BuyType.Jewel;
        if (index == bonusLevel)
        {
            buyType = BuyType.Video;
            VideoTimeChange();
            // Only the bonus car sends PosYChange, which CarPanel turns into the scroll offset for
            // its row.
            EventManager.Trigger("PosYChange", index);
        }
        btnBuy.SetActive(buyType == BuyType.Coin || buyType == BuyType.Jewel);
        btnVideo.SetActive(buyType == BuyType.Video);
        unLock.SetActive(buyType == BuyType.Unlock);
        // Refreshes the coin price and discount badge; for Jewel, Video or Unlock it only hides
        // the badge.
        BuyCarDiscountChange(PlayerData.Instance.BuyCarDiscount);
        if (buyType == BuyType.Jewel)
        {
            iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, "jewel_shadow");
            iconImage.SetNativeSize();
            jewelCost = CarData.Instance.GetBuyDiamond(index);
            countText.text = jewelCost.ToString();
        }
        // Cars above the player's best car show as black silhouettes.
        carImage.color = index > PlayerData.Instance.MaxCarId ? Color.black : Color.white;
    }

    void VideoTimeChange()
    {
        // Time since the last free-car ad, in the units of TimeTool.DateTimeToTimestamp.
        long elapsed = TimeTool.DateTimeToTimestamp(DateTime.Now) - PlayerData.Instance.VideoFreeCarGetTS;
        // Inside the cooldown the bonus car falls back to a coin purchase and MainPanel gets the
        // time left, e.g. 60 elapsed passes 120; after it MainPanel's free dot is turned on and
        // the video button stays.
        if (elapsed < 180)
        {
            btnBuy.SetActive(true);
            btnVideo.SetActive(false);
            buyType = BuyType.Coin;
            SetCoinCount();
            MainPanel.Instance.InvokeShopTip(180 - elapsed);
        }
        else
        {
            MainPanel.Instance.shopFreePoint.SetActive(true);
        }
    }
    private void BuyCarDiscountChange(float buyDiscount)
    {
        SetCoinCount();
    }

    private void CarBuyCountChange()
    {
        SetCoinCount();
    }

    private void SetCoinCount()
    {
        discount.SetActive(false);
        if (buyType == BuyType.Coin)
        {
            iconImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, "money_shadow");
            iconImage.SetNativeSize();
            coinCost = GetCoinCount();
            countText.text = Util.Format(coinCost);
            // The discount badge shows only for a coin price with a discount.
            if (PlayerData.Instance.BuyCarDiscount > 0)
            {
                discount.SetActive(true);
                discountText.text = $"{PlayerData.Instance.BuyCarDiscount * 100}%降价";
            }
        }
    }

    private decimal GetCoinCount()
    {
        //当前购买下一辆车价格
        //（基础售价* 增长倍数^已购买的台数）* （1 - 卡片降低比例）
        decimal baseCost = CarData.Instance.GetBuyGold(index);
        float growth = CarData.Instance.GetAddGold(index);
        int buyCount =  PlayerData.Instance.GetBuyCount(index);
        // Example: base 1000, growth 1.1, 2 bought and discount 0.2 give 1000 × 1.21 × 0.8 = 968;
        // the Pow result is a float cast to decimal.
        return baseCost * (decimal)Mathf.Pow(growth, buyCount) * (decimal)(1 - PlayerData.Instance.BuyCarDiscount);
    }
    #region UI事件
    
    /// <summary>
    /// 购买按钮
    /// </summary>
    public void BuyOnClick()
    {
        // When GetNoHaveCarsLength returns 0 the garage-full tip shows and nothing is spent.
        if (CarHelper.Instance.GetNoHaveCarsLength() == 0)
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("GarageFull"));
            return;
        }

        // Every type other than Coin takes the jewel path; the button is active only for Coin and
        // Jewel.
        if (buyType == BuyType.Coin)
        {
            if (PlayerData.Instance.Coin < coinCost)
            {
                TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("coinEnough"));
                return;
            }
            PlayerData.Instance.Coin -= coinCost;
            SeatPanel.Instance.ShopBuyCar(index);
            // The price is recomputed right after buying so the label shows the raised cost of the
            // next car.
            coinCost = GetCoinCount();
            countText.text = Util.Format(coinCost);
        }
        else
        {
            if (PlayerData.Instance.Jewel < jewelCost)
            {
                TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("DiamondUnEnoug"));
                return;
            }
            PlayerData.Instance.Jewel -= jewelCost;
            SeatPanel.Instance.ShopBuyCar(index);
        }
        CollectInfoEvent.SendEvent(CollectEventType.BuyCar,"购买方式", buyType.ToString(),"CarId",index.ToString());
        AudioManager.Instance.PlaySound(SoundName.BuyCar);
        TipsPanel.Instance.ShowTips("购买成功");
    }

    /// <summary>
    /// 视频获取
    /// </summary>
    public void VideoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        if (CarHelper.Instance.GetNoHaveCarsLength() == 0)
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("GarageFull"));
            return;
        }
        AdManager.Instance.PlayAD(AdType.ShopGetCar, VideoCallBack);
        // The timestamp is stored when the ad starts, before its result, and VideoTimeChange then
        // switches this item to the coin button for the cooldown.
        PlayerData.Instance.VideoFreeCarGetTS = TimeTool.DateTimeToTimestamp(DateTime.Now);
        VideoTimeChange();
    }
    void VideoCallBack(bool result)
    {
        if (result)
        {
            SeatPanel.Instance.ShopBuyCar(index);
            // buyType is already Coin here, so this refreshes the coin price after the free car is
            // placed.
            SetCoinCount();
            CollectInfoEvent.SendEvent(CollectEventType.BuyCar,"购买方式", BuyType.Video.ToString(),"CarId",index.ToString());
            CollectInfoEvent.SendEvent(CollectEventType.AD_GetFreeCar);
        }
    }
    #endregion
}
