/*
 * Queues panels that should open on their own and opens them one per ShowPanel call.
 * CheckAutoPanel enqueues an offline-reward action before a sign-in action when their conditions
 * hold, so the offline panel comes first. ShowPanel gives way to a running game and to the guide,
 * then dequeues and runs the oldest action.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AutoShowPanel : MonoSingletonBase<AutoShowPanel>
{
    //自动弹窗的协议集合
    List<Action> showPanelActionList = new List<Action>();

    public override void Init()
    {
    }

    /// <summary>
    /// 检查需要自动弹窗的界面
    /// </summary>
    public void CheckAutoPanel()
    {
        ShowOfflinePanel();
        CheckSignInPanel();
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    /// <returns></returns>
    public bool ShowPanel()
    {
        // A running game blocks auto panels. The guide check comes next, and when it returns true
        // it takes this turn without dequeuing anything.
        if (GameController.Instance.isStart)
        {
            return false;
        }

        //新手引导
        if (GuidePanel.Instance.CheckGuide())
        {
            return true;
        }

        if (showPanelActionList.Count < 1)
        {
            return false;
        }

        // The action is removed before it runs, so an action that calls ShowPanel again does not
        // run itself twice.
        var action = showPanelActionList[0];
        showPanelActionList.RemoveAt(0);
        action();
        return true;
    }

    //检查登陆奖励
    bool CheckSignInPanel()
    {
        var lastSignTS = SingletonBase<PlayerData>.Instance.GetPlayerInfo().lastDailySignTS;
        var hasSign = Util.IsSameDay(DateTime.Now, TimeTool.TimestampToDateTime(lastSignTS+""));
        if (!hasSign)
        {
            showPanelActionList.Add(() => {
                MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.SignInPanel);
            });
            return true;
        }
        return false;
    }

    //显示离线奖励
    bool ShowOfflinePanel()
    {
        // A zero OfflineTS is skipped instead of measuring the gap from timestamp zero.
        if (SingletonBase<PlayerData>.Instance.OfflineTS == 0)
        {
            return false;
        }

        // The lambda captures offlineTime, so the reward uses the gap measured at check time
        // rather than at display time.
        var offlineTime = (int)(TimeTool.DateTimeToTimestamp(DateTime.Now) - SingletonBase<PlayerData>.Instance.OfflineTS);
        if (offlineTime >= 120)
        {
            showPanelActionList.Add(() => {
                OfflinePanel.Instance.SetData(SingletonBase<CarHelper>.Instance.GetOfflineReward(offlineTime));
                MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.OfflinePanel);
            });
            return true;
        }

        return false;
    }
}
