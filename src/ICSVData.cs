/*
 * Loads a comma-separated table from Resources into three lookups on each InitData call: ids in
 * file order, column name to column index, and id to raw row. The getters work on raw cell
 * strings, and a missing row, column or cell reads as "" or -1 instead of throwing. Subclasses get
 * their single instance through SingletonBase and must call InitData before any lookup.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 只读表格基类：读取 Resources/Data/表名.csv。逗号分隔，第一行是列名，第一列是 id。
/// 子类在构造函数里调用 InitData。
/// </summary>
public abstract class ICSVData<T> : SingletonBase<T> where T : ICSVData<T>, new()
{
    //id 按表中顺序
    protected List<string> idList = new List<string>();
    //列名 -> 列序号
    private Dictionary<string, int> columnDict = new Dictionary<string, int>();
    //id -> 整行
    private Dictionary<string, List<string>> rowDict = new Dictionary<string, List<string>>();

    public int DataRow
    {
        get { return idList.Count; }
    }

    /// <summary>
    /// 读表。可再次调用以重新读取（RefreshData）。
    /// </summary>
    protected void InitData(string tableName)
    {
        idList.Clear();
        columnDict.Clear();
        rowDict.Clear();
        TextAsset textAsset = Resources.Load<TextAsset>("Data/" + tableName);
        // The lookups were cleared above and stay empty, so every lookup on a missing table
        // returns "" or -1.
        if (textAsset == null)
        {
            Debug.LogError("表不存在:" + tableName);
            return;
        }
        List<List<string>> rows = new List<List<string>>();
        // The text is split on '\n' only, so a CRLF file leaves '\r' on each row's last cell. Ids
        // and column names are trimmed; cell text returned by GetProperty is not.
        foreach (string line in textAsset.text.Split('\n'))
        {
            // Quoting is not handled, so a comma inside a cell splits it.
            rows.Add(new List<string>(line.Split(',')));
        }
        for (int i = 0; i < rows[0].Count; i++)
        {
            string column = rows[0][i].Trim();
            // A repeated column name keeps its first position.
            if (!columnDict.ContainsKey(column))
            {
                columnDict.Add(column, i);
            }
        }
        for (int i = 1; i < rows.Count; i++)
        {
            // Blank lines have no id and are skipped; a repeated id keeps its first place and its
            // last row.
            string id = rows[i][0].Trim();
            if (id == "")
            {
                continue;
            }
            if (!rowDict.ContainsKey(id))
            {
                idList.Add(id);
            }
            rowDict[id] = rows[i];
        }
    }

    /// <summary>
    /// 单元格原文；没有这一行、这一列或这一格时返回 ""。
    /// </summary>
    protected string GetProperty(string column, string id)
    {
        int index;
        List<string> row;
        if (id == null || !columnDict.TryGetValue(column, out index) || !rowDict.TryGetValue(id, out row) || index >= row.Count)
        {
            return "";
        }
        return row[index];
    }

    protected string GetProperty(string column, int id)
    {
        return GetProperty(column, id.ToString());
    }

    /// <summary>
    /// 缺少或为空的格返回 -1；不是整数的格抛出 FormatException。
    /// </summary>
    protected int GetPropertyToInt(string column, string id)
    {
        string value = GetProperty(column, id).Trim();
        if (value == "")
        {
            return -1;
        }
        // Example: "12\r" trims to "12" and gives 12, while "1.5" throws.
        return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    protected int GetPropertyToInt(string column, int id)
    {
        return GetPropertyToInt(column, id.ToString());
    }

    /// <summary>
    /// 缺少或为空的格返回 -1。
    /// </summary>
    protected float GetPropertyToFloat(string column, int id)
    {
        string value = GetProperty(column, id).Trim();
        if (value == "")
        {
            return -1f;
        }
        // A '.' is the decimal point whatever the device culture.
        return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    public List<string> GetIDList()
    {
        // The live list is returned, so a caller that changes it changes the table's id order.
        return idList;
    }

    public int GetDataRow()
    {
        return idList.Count;
    }
}
