/*
 * Spawns props from the "ItemPool" pool, lets each one set itself up on the road spline, and
 * records it in propList so RecycleAll can despawn the whole set together. Init must run before
 * any Create call, since it fetches the pool.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class PropController : MonoSingletonBase<PropController>
{
    SpawnPool itemPool;
    List<Transform> propList = new List<Transform>();

    public override void Init()
    {
        itemPool = PoolManager.Pools["ItemPool"];
    }

    public void CreateSpeedUp()
    {
        Transform tempTran = itemPool.Spawn("SpeedUp");
        tempTran.GetComponent<SpeedUp>().Init();
        propList.Add(tempTran);
    }

    /// <summary>
    /// Despawns one prop and drops it from the list; SpeedUp and Stone call this on themselves.
    /// </summary>
    public void Recycle(Transform itemTran)
    {
        itemPool.Despawn(itemTran);
        propList.Remove(itemTran);
    }

    public void CreateStone(int posType, float percent)
    {
        Transform tempTran = itemPool.Spawn("Stone");
        tempTran.GetComponent<Stone>().Init(posType, percent);
        propList.Add(tempTran);
    }

    public void CreateGameEnd()
    {
        Transform tempTran = itemPool.Spawn("GameEnd");
        tempTran.GetComponent<GameEnd>().Init();
        propList.Add(tempTran);
    }
    public void RecycleAll()
    {
        for (int i = 0; i < propList.Count; i++)
        {
            itemPool.Despawn(propList[i]);
        }
        propList.Clear();
    }
}
