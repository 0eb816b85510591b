/*
 * Holds one instance of every panel, all loaded by Init, and opens them through ShowPanel, which
 * places each one on the base layer, on the popup stack or on the guide layer. HidePanel pops the
 * stack. Draw order is the sibling order under Canvas/UI, and BringToFront rearranges it whenever
 * a popup or the guide opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理。MainPanel 和 GamePanel 是全屏底层界面，同一时间只开一个；其他界面是弹窗，
/// 按栈叠在底层界面上，HidePanel 只关最上面的一个。GuidePanel 是单独的引导层，TipsPanel 常驻最上层。
/// </summary>
public class UIManager : MonoSingletonBase<UIManager>
{
    private Dictionary<PanelType, BasePanel> panelDict = new Dictionary<PanelType, BasePanel>();
    //弹窗栈，最后一个在最上面
    private List<BasePanel> popupList = new List<BasePanel>();
    //当前底层界面
    private BasePanel basePanel;
    private BasePanel tipsPanel;

    /// <summary>
    /// 加载全部界面到 Canvas/UI 下，按 PanelType 顺序 Init（MainPanel 最先），然后全部隐藏。
    /// </summary>
    public override void Init()
    {
        Transform uiRoot = GameObject.Find("Canvas/UI").transform;
        foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
        {
            panelDict[type] = LoadPanel(type.ToString(), uiRoot);
        }
        tipsPanel = LoadPanel("TipsPanel", uiRoot);
        // Every panel is loaded before the first Init runs, so each Init runs with all panels
        // already in the scene.
        foreach (PanelType type in Enum.GetValues(typeof(PanelType)))
        {
            panelDict[type].Init();
        }
        tipsPanel.Init();
        // Hidden straight away rather than through Hide(), which would report an "End" point for
        // panels that were never opened.
        foreach (BasePanel panel in panelDict.Values)
        {
            // TipsPanel is not in panelDict, so it stays active.
            panel.gameObject.SetActive(false);
        }
    }

    private BasePanel LoadPanel(string name, Transform uiRoot)
    {
        GameObject go = ResourcesManager.Instance.LoadUIPanel(name);
        go.transform.SetParent(uiRoot, false);
        return go.GetComponent<BasePanel>();
    }

    public void ShowPanel(PanelType type)
    {
        BasePanel panel = panelDict[type];
        if (type == PanelType.GuidePanel)
        {
            // 引导层不入栈，可重复打开
            BringToFront(panel);
            panel.Show();
            return;
        }
        if (type == PanelType.MainPanel || type == PanelType.GamePanel)
        {
            // 切换底层界面：关掉所有弹窗和另一个底层界面
            while (popupList.Count > 0)
            {
                BasePanel popup = popupList[popupList.Count - 1];
                popupList.RemoveAt(popupList.Count - 1);
                popup.Hide();
            }
            // Showing the current base panel again skips the Hide and only calls Show once more.
            if (basePanel != null && basePanel != panel)
            {
                basePanel.Hide();
            }
            basePanel = panel;
            panel.Show();
            return;
        }
        // An open popup asked for again moves to the top.
        popupList.Remove(panel);
        popupList.Add(panel);
        BringToFront(panel);
        panel.Show();
    }

    /// <summary>
    /// 关闭最上面的弹窗。弹窗全部关闭后底层界面再 Show 一次（主界面借此弹出下一个自动弹窗）。
    /// </summary>
    public void HidePanel()
    {
        if (popupList.Count == 0)
        {
            return;
        }
        BasePanel panel = popupList[popupList.Count - 1];
        popupList.RemoveAt(popupList.Count - 1);
        panel.Hide();
        // The base panel is re-shown only when the last popup closes; closing one of two popups
        // leaves it untouched.
        if (popupList.Count == 0 && basePanel != null)
        {
            basePanel.Show();
        }
    }

    public void HideGuidePanel()
    {
        // Hides the guide layer without touching the popup stack.
        panelDict[PanelType.GuidePanel].Hide();
    }

    /// <summary>
    /// 放到最上层绘制，引导层和提示层始终在弹窗之上。
    /// </summary>
    private void BringToFront(BasePanel panel)
    {
        panel.transform.SetAsLastSibling();
        // The order of these three calls fixes the final stacking: the panel, then the guide, then
        // tips on top.
        panelDict[PanelType.GuidePanel].transform.SetAsLastSibling();
        tipsPanel.transform.SetAsLastSibling();
    }
}
