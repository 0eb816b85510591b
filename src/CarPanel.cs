/*
 * Builds the car shop list: Init spawns one pooled ShopItem per car data row into a container 140
 * units tall per row, and each Show tweens the container to the offset last sent by "PosYChange".
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class CarPanel : BasePage
{
    public RectTransform itemContainer;
    private SpawnPool uiPool;
    private float posY;
    public override void Init()
    {
        uiPool = PoolManager.Pools["UIPool"];
        EventManager.Add<int>("PosYChange",PosYChange);
        int dataRow = CarData.Instance.GetDataRow();
        itemContainer.sizeDelta = new Vector2(620f,dataRow * 140);
        for (int i = 1; i <= dataRow; i++)
        {
            Transform itemTransform = uiPool.Spawn("ShopItem",itemContainer);
            itemTransform.localScale = Vector3.one;
            itemTransform.GetComponent<ShopItem>().Init(i);
        }
    }

    void PosYChange(int index)
    {
        // Index 1 gives 0 and index 4 gives 420; indexes below 1 clamp to 0.
        posY = 140 * (index - 1);
        if (posY < 0)
        {
            posY = 0;
        }
    }
    
    public override void Show()
    {
        base.Show();
        itemContainer.DOKill();
        itemContainer.DOLocalMoveY(posY, 0.5f);
    }
}
