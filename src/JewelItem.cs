/*
 * Shows one jewel pack in the shop. Init fills the icon, amount and price from JewelData row
 * index. A click starts payment for that row, and the amount is added to PlayerData only when the
 * callback returns "Success".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JewelItem : MonoBehaviour
{
    public Image jewelImage;
    public TextMeshProUGUI countText;
    public TextMeshProUGUI costText;

    int index;
    int cost;
    int jewelCount;

    public void Init(int index)
    {
        this.index = index;
        jewelImage.sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, SingletonBase<JewelData>.Instance.GetIconSprite(index));
        jewelImage.SetNativeSize();
        jewelCount = SingletonBase<JewelData>.Instance.GetCount(index);
        cost = SingletonBase<JewelData>.Instance.GetCost(index);
        // A pack of 100 shows as "x100", and the cost gets a currency suffix.
        countText.text = "x" + jewelCount;
        costText.text = cost + "元";
    }

    void BuyCallback(string result)
    {
        if (result.CompareTo("Success") == 0)
        {
            SingletonBase<PlayerData>.Instance.Jewel += jewelCount;
        }
    }

    public void BuyOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        PayBuild.PayBuildPayManage.Instance.Pay(index, BuyCallback);
    }
}
