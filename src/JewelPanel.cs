/*
 * Builds the jewel shop on Init by spawning one JewelItem for each JewelData row, and closes
 * through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class JewelPanel : BasePanel
{
    public RectTransform itemContainer;
    private PathologicalGames.SpawnPool uiPool;

    public override void Init()
    {
        base.Init();

        uiPool = PathologicalGames.PoolManager.Pools["UIPool"];
        int count = SingletonBase<JewelData>.Instance.GetDataRow();

        // Rows are numbered from 1, so a table with 3 rows gives items 1, 2 and 3.
        for(int i = 1; i <= count; i++)
        {
            Transform tran = uiPool.Spawn("JewelItem", itemContainer);
            tran.localScale = Vector3.one;
            tran.GetComponent<JewelItem>().Init(i);
        }
    }

    public override void Show()
    {
        base.Show();
    }

    public void CloseOnClick()
    {
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
