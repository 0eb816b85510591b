/*
 * Lists the coin exchange offers. Init spawns one ExchangeCoinItem per id from the "UIPool" pool
 * into the container, and Show re-initialises those items in the same order.
 */
using UnityEngine;
using PathologicalGames;

public class ExchangeCoinPanel : BasePanel
{
    public Transform container;

    SpawnPool uiPool;
    public override void Init()
    {
        uiPool = PoolManager.Pools["UIPool"];
        var list = ExchangeCoinData.Instance.GetIDList();
        for (int i = 0; i < list.Count; i++)
        {
            var trans = uiPool.Spawn("ExchangeCoinItem");
            // Each spawned item is parented to the container and set back to unit scale after the
            // reparenting.
            trans.SetParent(container);
            trans.localScale = Vector3.one;
            trans.gameObject.SetActive(true);
            trans.GetComponent<ExchangeCoinItem>().Init(list[i]);
        }
    }

    /// <summary>
    /// Each time the panel opens, every offer is worked out again from the current earnings.
    /// </summary>
    public override void Show()
    {
        base.Show();
        var list = ExchangeCoinData.Instance.GetIDList();
        for (int i = 0; i < list.Count; i++)
        {
            // Children are matched to ids by index, so child i must be the item Init spawned for
            // list[i].
            container.GetChild(i).GetComponent<ExchangeCoinItem>().Init(list[i]);
        }
    }

    public void CloseOnClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
