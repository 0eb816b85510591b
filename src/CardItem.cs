/*
 * Shows one buy-car bonus card and lets the player buy it with coins. Init reads the card's level,
 * value, type, icon, texts and price from card data, then subscribes to the player's card-level
 * change so the buy, bought and locked marks follow the player's level for this card type.
 * CompareTo orders cards by a priority taken from that state plus their index, so sorting a list
 * puts the buyable card first and bought cards last.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 购车红包Item
/// </summary>
public class CardItem : MonoBehaviour, IComparable 
{
    public Image cardImage;               //车辆图片
    public Image iconImage;               //价格前面的Icon
    public TextMeshProUGUI titleText;      //标题（名称，加成数量）
    public TextMeshProUGUI descText;       //描述
    public TextMeshProUGUI countText;      //下一次价格
    public TextMeshProUGUI valueText;      //当前的买车加成数
    public GameObject       btnBuy;        //购买按钮
    public GameObject       hasBuy;        //已购买标志
    public GameObject       unLock;        //未解锁标志

    private int index;
    private int cardLevel;
    private int cardValue;
    private CardType cardType;
    private int priority;
    private decimal price;

    public void Init(int index)
    {
        this.index = index;
        this.cardLevel = CardData.Instance.GetLevel(index);
        this.cardValue = CardData.Instance.GetValue(index);
        this.cardType = (CardType)CardData.Instance.GetType(index);
        
        string icon = CardData.Instance.GetIcon(index);
        cardImage.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, icon);
        cardImage.SetNativeSize();
        string title = LanguageData.Instance.GetText(CardData.Instance.GetName(index));
        titleText.text = string.Format(title, this.cardLevel);
        string desc = LanguageData.Instance.GetText(CardData.Instance.GetDesc(index));
        descText.text = string.Format(desc, this.cardValue);
        valueText.text = $"{this.cardValue}%";

        price = CardData.Instance.GetPrice(index);
        countText.text = Util.Format(price);

        // Removing before adding keeps a single subscription if Init runs again on a reused pooled
        // item.
        PlayerData.Instance.CardLevelChange -= CardLevelChange;
        PlayerData.Instance.CardLevelChange += CardLevelChange;
        CardLevelChange();
    }

    void OnDestroy()
    {
        PlayerData.Instance.CardLevelChange -= CardLevelChange;
    }

    void CardLevelChange()
    {
        // Buff cards compare against BuffCard and every other type against DiscountCard; the three
        // comparisons make exactly one of the three marks active.
        int curLevel = cardType == CardType.Buff ? PlayerData.Instance.BuffCard : PlayerData.Instance.DiscountCard;
        btnBuy.SetActive(curLevel == cardLevel);
        hasBuy.SetActive(curLevel > cardLevel);
        unLock.SetActive(curLevel < cardLevel);
        // Example: buyable card 5 scores -95 and sorts before locked card 2 at 2, while bought
        // card 1 at 101 sorts after both.
        if (curLevel == cardLevel)
        {
            priority = -100;
        }else if (curLevel > cardLevel)
        {
            priority = 100;
        }
        else
        {
            priority = 0;
        }
    }
    public void BuyOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        if (PlayerData.Instance.Coin < price)
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("coinEnough"));
            return;
        }
        if (cardType == CardType.Buff)
        {
            PlayerData.Instance.BuffCard++;
            // The stored percent becomes a fraction, so a value of 20 gives 0.2.
            PlayerData.Instance.ShopEarnCoinPercent = cardValue / 100f;
        }
        else 
        {
            PlayerData.Instance.DiscountCard++;
            PlayerData.Instance.BuyCarDiscount = cardValue / 100f;
        }
        PlayerData.Instance.Coin -= price;
        CollectInfoEvent.SendEvent(CollectEventType.BuyCar, "类型", cardType.ToString(),"等级",cardLevel.ToString());
        TipsPanel.Instance.ShowTips("购买成功");
    }

    public int CompareTo(object obj)
    {
        CardItem other = (CardItem)obj;
        // Example: bought card 1 scores 101, buyable card 3 scores -97 and locked card 4 scores 4,
        // giving the order 3, 4, 1.
        return (this.priority + this.index).CompareTo(other.priority + other.index);
    }
}
