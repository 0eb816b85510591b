/*
 * Shows the mission rows for task type 1, using row objects from the shared UIPool. Unlike the
 * achievement page, it rebuilds the rows on every pass: SetData and RefreshData both despawn all
 * current rows and spawn one per id. SetData binds each row through Init, while RefreshData only
 * re-reads the rows it spawns. Each pass sizes this page's own RectTransform, not the container,
 * at 130 units per row.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionPage : BasePage
{
    public Transform container;
    List<MissionItem> itemList = new List<MissionItem>();
    private PathologicalGames.SpawnPool uiPool;
    public override void Init()
    {
        base.Init();
        this.uiPool = PathologicalGames.PoolManager.Pools["UIPool"];
        SetData();
    }

    /// <summary>
    /// True as soon as one row is claimable; an empty list gives false.
    /// </summary>
    public bool HasCanGet()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].missionState == MissionState.CanGet)
            {
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        base.Show();
        RefreshData();
    }

    void SetData()
    {
        // Old rows go back to the pool before new ones are spawned, so itemList holds only the
        // current pass's rows.
        foreach (MissionItem oldItem in itemList)
        {
            uiPool.Despawn(oldItem.transform);
        }
        itemList.Clear();

        List<int> missionIds = SingletonBase<MissionData>.Instance.GetIdListByTaskType(1);
        foreach (int missionId in missionIds)
        {
            Transform itemTran = uiPool.Spawn("MissionItem");
            itemTran.SetParent(container);
            itemTran.localScale = Vector3.one;
            itemTran.gameObject.SetActive(true);
            MissionItem newItem = itemTran.GetComponent<MissionItem>();
            newItem.Init(missionId);
            itemList.Add(newItem);
        }
        RectTransform pageRect = transform.GetComponent<RectTransform>();
        // Height is the row count times 130; for example, 8 missions give 1040.
        pageRect.sizeDelta = new Vector2(pageRect.sizeDelta.x, 130 * missionIds.Count);
    }

    public void RefreshData()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            uiPool.Despawn(itemList[i].transform);
        }
        itemList.Clear();

        // HasCanGet reads itemList, so it reflects whatever rows the latest pass left.
        List<int> idList = SingletonBase<MissionData>.Instance.GetIdListByTaskType(1);
        for (int i = 0; i < idList.Count; i++)
        {
            Transform tran = uiPool.Spawn("MissionItem");
            tran.SetParent(container);
            tran.localScale = Vector3.one;
            tran.gameObject.SetActive(true);
            MissionItem item = tran.GetComponent<MissionItem>();
            // The row is in the list before SetData raises MissionRedPoint, so the check sees it.
            // SetData uses the id the pooled row already holds. No Init is called here, so no
            // event subscription is added.
            itemList.Add(item);
            item.SetData();
        }
        RectTransform rect = transform.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 130*idList.Count);
    }
}
