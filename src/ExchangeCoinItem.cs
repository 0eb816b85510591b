/*
 * Builds one row of the coin exchange list. Init reads the offer's hours, jewel cost, icon and
 * texts from ExchangeCoinData for the given id, and works out the coins from current earnings.
 * ExchangeOnClick trades the jewels for those coins. The amount is fixed when Init runs, so the
 * owning panel calls Init again on each show.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ExchangeCoinItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI jewelCost;
    public TextMeshProUGUI coinGet;

    /// <summary>
    /// These values are cached by Init for ExchangeOnClick and stay at their defaults until Init
    /// runs.
    /// </summary>
    private int jewelCostNum;
    private int hourNum;
    private decimal coinGetNum;
    public void Init(string id)
    {
        hourNum = ExchangeCoinData.Instance.GetHour(id);
        decimal earn = CarHelper.Instance.GetCarEarnPerSecond();
        // Coins equal per-second earnings times the item's hours, read at each Init; for example,
        // 5/s for 2 hours gives 5 × 3600 × 2 = 36000.
        coinGetNum = earn * 3600 * hourNum;

        jewelCostNum = ExchangeCoinData.Instance.GetJewelCost(id);

        icon.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, ExchangeCoinData.Instance.GetIcon(id));
        icon.SetNativeSize();
        title.text = LanguageData.Instance.GetText(ExchangeCoinData.Instance.GetTitle(id));
        desc.text = LanguageData.Instance.GetText(ExchangeCoinData.Instance.GetDesc(id));
        jewelCost.text = jewelCostNum.ToString();
        coinGet.text = Util.Format(coinGetNum);
    }

    public void ExchangeOnClick()
    {
        // Spends jewels only when the balance covers the cost, then saves at once so the trade is
        // stored; otherwise it shows the not-enough-diamonds tip.
        if (PlayerData.Instance.Jewel >= jewelCostNum)
        {
            PlayerData.Instance.Jewel -= jewelCostNum;
            PlayerData.Instance.Coin += coinGetNum;
            PlayerData.Instance.SaveData();
            CollectInfoEvent.SendEvent(CollectEventType.BoostPrice, "Hours", hourNum.ToString());
            TipsPanel.Instance.ShowTips("购买成功");
        }
        else
        {
            TipsPanel.Instance.ShowTips(LanguageData.Instance.GetText("DiamondUnEnoug"));
        }
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
