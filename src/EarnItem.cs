/*
 * Floating "+$" income label: it rises to local Y 100 over 0.5 s, then goes back to the "UIPool"
 * spawn pool.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;


public class EarnItem : MonoBehaviour
{
    public TextMeshProUGUI countText;
    private SpawnPool uiPool;

    public void Init(decimal count)
    {
        uiPool = PoolManager.Pools["UIPool"];
        countText.text = "+$" + Util.Format(count);
        // The target Y is absolute in local space, so the label rises from wherever the spawner
        // put it.
        transform.DOLocalMoveY(100, 0.5f).OnComplete(() => { Recycle(); });
    }

    private void Recycle()
    {
        uiPool.Despawn(transform);
    }
}
