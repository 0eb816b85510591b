using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class PropPanel : BasePage
{
    public RectTransform itemContainer;
    private SpawnPool uiPool;
    private List<CardItem> cardItemList = new List<CardItem>();
    float itemHeight = 140;
    public override void Init()
    {
        uiPool = PoolManager.Pools["UIPool"];
        int dataRow = CardData.Instance.GetDataRow();
        // Each card row is 140 units tall. The container height is sized to fit all rows.
        itemContainer.sizeDelta = new Vector2(620f, dataRow * itemHeight);
        // Card ids in CardData are 1-based.
        for (int i = 1; i <= dataRow; i++)
        {
            Transform itemTransform = uiPool.Spawn("CardItem", itemContainer);
            itemTransform.localScale = Vector3.one;
            CardItem cardItem = itemTransform.GetComponent<CardItem>();
            cardItem.Init(i);
            cardItemList.Add(cardItem);
        }
        PlayerData.Instance.CardLevelChange += CardLevelChange;
        CardLevelChange();
    }

    private void CardLevelChange()
    {
        // Rows are reordered by CardItem.CompareTo. Buyable cards come first, locked cards next,
        // and bought cards last.
        cardItemList.Sort();
        int count = cardItemList.Count;
        for (int i = 0; i < count; i++)
        {
            // Each row is centred in its slot. Row 0 sits at -70 and row 1 at -210.
            cardItemList[i].transform.localPosition = new Vector3(0,-(0.5f + i) * itemHeight) ;
        }
    }
    

    public override void Show()
    {
        base.Show();
    }
}
