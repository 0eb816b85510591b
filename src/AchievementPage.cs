/*
 * Builds the achievement list, one row per mission of task type 2, from the shared UIPool and
 * keeps the rows ordered by state and then id. Init spawns the rows once and gives them ids
 * through SetData. Show later updates those same rows in place through RefreshData. Both methods
 * re-sort the rows, reorder their siblings to match and size the container at 130 units per row.
 * HasCanGet reports whether any row has a reward waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AchievementPage : BasePage
{
    public Transform container;
    private List<MissionItem> itemList = new List<MissionItem>();
    private PathologicalGames.SpawnPool uiPool;

    public override void Init()
    {
        base.Init();
        this.uiPool = PathologicalGames.PoolManager.Pools["UIPool"];
        List<int> idList = SingletonBase<MissionData>.Instance.GetIdListByTaskType(2);
        // Rows are spawned only here and are not despawned by this page; later passes index
        // itemList by position, so it must hold as many rows as the id list has ids.
        for (int i = 0; i < idList.Count; i++)
        {
            Transform tran = this.uiPool.Spawn("MissionItem");
            tran.SetParent(container);
            tran.localScale = Vector3.one;
            tran.gameObject.SetActive(true);
            MissionItem item = tran.GetComponent<MissionItem>();
            this.itemList.Add(item);
        }
        SetData();
    }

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
        List<int> idList = SingletonBase<MissionData>.Instance.GetIdListByTaskType(2);
        for (int i = 0; i < idList.Count; i++)
        {
            itemList[i].Init(idList[i]);
        }

        RectTransform tran = container.GetComponent<RectTransform>();
        tran.sizeDelta = new Vector2(tran.sizeDelta.x, 130*idList.Count);

        // Rows sort by the numeric value of MissionState, then by mission id within a state; two
        // rows in the same state with ids 3 and 1 end up as 1, 3.
        itemList.Sort((MissionItem a, MissionItem b) =>
        {
            int result = a.missionState.CompareTo(b.missionState);
            if(result != 0)
            {
                return result;
            }
            return a.id.CompareTo(b.id);
        });

        // Setting sibling indexes makes the on-screen order follow the sorted list.
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].transform.SetSiblingIndex(i);
        }
    }

    public void RefreshData()
    {
        List<int> idList = SingletonBase<MissionData>.Instance.GetIdListByTaskType(2);
        for (int i = 0; i < idList.Count; i++)
        {
            // SetData, not Init, so each row re-reads the id it already holds; after a sort, row i
            // no longer matches idList[i], and only the count of ids matters here.
            itemList[i].SetData();
        }

        RectTransform tran = container.GetComponent<RectTransform>();
        tran.sizeDelta = new Vector2(tran.sizeDelta.x, 130 * idList.Count);

        itemList.Sort((MissionItem a, MissionItem b) =>
        {
            int result = a.missionState.CompareTo(b.missionState);
            if (result != 0)
            {
                return result;
            }
            return a.id.CompareTo(b.id);
        });

        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].transform.SetSiblingIndex(i);
        }
    }
}
