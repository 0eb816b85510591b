/*
 * ScriptableObject asset holding the trash position and per-player-level parking positions, loaded
 * lazily from Resources at Config/PositionData. GetPositionList finds the entry for a level, and
 * GetSeatCount counts its positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//玩家停车位信息
//按玩家等级显示
[Serializable]
public class PositionStruct
{
    [Header("玩家等级")]
    public int playerLevel;
    [Header("位置列表")]
    public List<Vector2> positionList;
}

[CreateAssetMenu(menuName = "UIData/Create PositionData ")]
public class PositionData : ScriptableObject
{
    private static PositionData _instance;
    public static PositionData Instance
    {
        get
        {
            // The asset is loaded on first access, and RefreshData reloads it unconditionally.
            if (_instance == null)
            {
                _instance = Resources.Load<PositionData>("Config/PositionData");
            }
            return _instance;
        }
    }
    public void RefreshData()
    {
        _instance = Resources.Load<PositionData>("Config/PositionData");
    }
    [Header("垃圾箱位置")]
    public Vector2 trashPosition;

    [Header("车位信息列表")]
    public List<PositionStruct> levelList = new List<PositionStruct>();

    public Dictionary<object, bool> _editorMainSceneUIListItemStates = new Dictionary<object, bool>();

    /// <summary>
    /// 获取车位数
    /// </summary>
    /// <param name="playerLevel"></param>
    /// <returns></returns>
    public int GetSeatCount(int playerLevel)
    {
        return GetPositionList(playerLevel).Count;
    }

    /// <summary>
    /// 获取车位列表
    /// </summary>
    /// <param name="playerLevel"></param>
    /// <returns></returns>
    public System.Collections.Generic.List<Vector2> GetPositionList(int playerLevel)
    {
        // Level 9 and above all use index 8, whatever that entry's playerLevel is, so the list
        // must hold at least nine entries.
        if(playerLevel >= 9)
        {
            return  levelList[8].positionList;
        }

        // Below level 9, a linear search matches on playerLevel. For example, level 3 returns the
        // first entry whose playerLevel is 3.
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i].playerLevel == playerLevel)
            {
                return levelList[i].positionList;
            }
        }

        // A level with no matching entry returns null.
        return null;
    }

    /// <summary>
    /// 垃圾箱位置
    /// </summary>
    /// <returns></returns>
    public Vector2 GetTrashPosition()
    {
        return trashPosition;
    }
}
