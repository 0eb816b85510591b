/*
 * Reads the missions table: task ids, types and subtypes, logic, names, descriptions, icons, the
 * level at which a task can be accepted, and two '|'-separated int arrays for completion
 * conditions and common awards. Besides per-row getters, it scans every row to collect the ids of
 * a given type or subtype and to find the subtype of the task whose first completion condition
 * names a given car. The scans visit ids 1 to GetDataRow and parse cells with int.Parse, so a
 * blank type or subtype cell in any row makes them throw.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务表
/// </summary>
public class MissionData : ICSVData<MissionData>
{
    public MissionData()
    {
        InitData("missions");
    }

    public void RefreshData()
    {
        InitData("missions");
    }

    public int Get_task_id(int Id)
    {
        return int.Parse(GetProperty("task_id", Id));
    }
    public int Get_task_type(int Id)
    {
        return int.Parse(GetProperty("task_type", Id));
    }
    public int Get_task_subtype(int Id)
    {
        return int.Parse(GetProperty("task_subtype", Id));
    }
    public int Get_task_logic(int Id)
    {
        return int.Parse(GetProperty("task_logic", Id));
    }
    public string Get_task_name(int Id)
    {
        return GetProperty("task_name", Id);
    }
    public string Get_task_desc(int Id)
    {
        return GetProperty("task_desc", Id);
    }
    public int Get_accept_level(int Id)
    {
        return int.Parse(GetProperty("accept_level", Id));
    }
    /// <summary>
    /// ConvertTool turns the cell into an int array, with '|' passed as the separator. Element 0 is
    /// what GetSubTypeByCarId compares against a car id.
    /// </summary>
    public int[] Get_complete_condition(int Id)
    {
        return ConvertTool.StringToAnyTypeArray<int>(GetProperty("complete_condition", Id),'|');
    }
    public int[] Get_comm_award(int Id)
    {
        return ConvertTool.StringToAnyTypeArray<int>(GetProperty("comm_award", Id), '|');
    }
    /// <summary>
    /// 任务id对应的任务图标名称
    /// </summary>
    public string Get_mission_icon(int Id)
    {
        return GetProperty("mission_icon", Id);
    }

    /// <summary>
    /// 根据任务主类型返回id列表
    /// </summary>
    public List<int> GetIdListByTaskType(int taskType)
    {
        List<int> taskIdList = new List<int>();
        int dataRow = this.GetDataRow();
        for (int id = 1; id <= dataRow; id++)
        {
            int curType = this.Get_task_type(id);
            if (curType == taskType)
            {
                taskIdList.Add(id);
            }
        }
        return taskIdList;
    }

    public List<int> GetIdListByTaskSubType(int taskSubType)
    {
        List<int> taskIdList = new List<int>();
        int dataRow = this.GetDataRow();
        for (int id = 1; id <= dataRow; id++)
        {
            int curSubType = this.Get_task_subtype(id);
            if (curSubType == taskSubType)
            {
                taskIdList.Add(id);
            }
        }
        return taskIdList;
    }

    /// <summary>
    /// Returns the subtype of the first row whose completion condition starts with carId. For
    /// example, a row holding "12|3" matches car 12. Returns -1 when no row matches.
    /// </summary>
    public int GetSubTypeByCarId(int carId)
    {
        int dataRow = this.GetDataRow();
        for (int id = 1; id <= dataRow; id++)
        {
            int[] completeCondition = this.Get_complete_condition(id);
            if (completeCondition[0] == carId)
            {
                return this.Get_task_subtype(id);
            }
        }
        return -1;
    }


}
