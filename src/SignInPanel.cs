/*
 * Shows the daily sign-in grid and grants the current day's reward, either by a plain click or by
 * a rewarded ad. CheckHasSign compares the last sign time with today and sets both hasSign and the
 * panel's red point. SetData combines hasSign with dailySignIndex to pick the current cell and
 * each cell's state. Each grant goes through SignInItem.ItemClick and is followed by SetData,
 * which redraws the grid in its signed state.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SignInPanel : BasePanel
{
    public List<SignInItem> itemList = new List<SignInItem>();

    public Transform itemContainer;

    public GameObject getGO;

    public GameObject adGetGO;

    public TextMeshProUGUI tipsTxt;

    private bool hasSign;

    private int curSelectIndex;

    public override void Init()
    {
        base.Init();

        // One SignInItem is taken per child, in child order, which is the order the day index
        // counts in. Items are appended without clearing the list first.
        for (int i = 0; i < itemContainer.childCount; i++)
        {
            var item = itemContainer.GetChild(i).GetComponent<SignInItem>();
            itemList.Add(item);
        }

        CheckHasSign();
    }
    private void CheckHasSign()
    {
        var lastSignTS = SingletonBase<PlayerData>.Instance.GetPlayerInfo().lastDailySignTS;
        hasSign = Util.IsSameDay(DateTime.Now, TimeTool.TimestampToDateTime(lastSignTS+""));

        if (!hasSign)
        {
            RedPointMgr.Instance.AddRedPoint(PanelType.SignInPanel);
        }
        else
        {
            RedPointMgr.Instance.RemoveRedPoint(PanelType.SignInPanel);
        }
    }

    public override void Show()
    {
        base.Show();
        SetData();
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.SignInStart);
    }

    public override void Hide()
    {
        base.Hide();
        CheckHasSign();

        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.SignInEnd);
    }

    public void SetData()
    {
        CheckHasSign();

        if (hasSign)
        {
            // Once today is signed, the index already points past today's cell, so one is
            // subtracted. For example, signed with dailySignIndex 8 gives (8-1)%7 = 0, and
            // unsigned with 7 gives 7%7 = 0.
            curSelectIndex = (SingletonBase<PlayerData>.Instance.GetPlayerInfo().dailySignIndex - 1) % 7;
        }
        else
        {
            curSelectIndex = SingletonBase<PlayerData>.Instance.GetPlayerInfo().dailySignIndex % 7;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            //设置奖励内容
            itemList[i].SetData(i + 1);
            //设置选中标识
            itemList[i].SetSelect(i == curSelectIndex);
            //设置是否已经领取
            if (i < curSelectIndex)
            {
                // Cells before the current one are taken. The current one is taken or open
                // depending on hasSign, and later cells are not reached.
                itemList[i].SetState(SignState.HasGet);
            }
            else if (i == curSelectIndex)
            {
                if (hasSign)
                {
                    itemList[i].SetState(SignState.HasGet);
                }
                else
                {
                    itemList[i].SetState(SignState.CanGet);
                }
            }
            else
            {
                itemList[i].SetState(SignState.NotReach);
            }

        }

        // Once today is signed, both claim buttons hide and the tip shows instead.
        getGO.SetActive(!hasSign);
        adGetGO.SetActive(!hasSign);

        tipsTxt.gameObject.SetActive(hasSign);
    }

    public void GetClick()
    {
        // ItemClick pays only while the cell is CanGet. The SetData right after it switches the
        // cell to HasGet and hides the buttons.
        itemList[curSelectIndex].ItemClick(1);
        SetData();

        var infoBar = transform.GetComponentInChildren<InfoBar>();
        if (infoBar != null)
        {
            infoBar.PlayGetJewelAnimation(getGO.transform.position);
        }
        
        AudioManager.Instance.PlaySound(SoundName.umenucl01);

    }

    public void AdGetClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        // The reward is granted in VideoCallBack, and only when the ad reports success.
        MonoSingletonBase<AdManager>.Instance.PlayAD(AdType.SignIn, VideoCallBack);
    }

    void VideoCallBack(bool result)
    {
        if (result)
        {
            // multi 2 pays DailySignData's double count.
            itemList[curSelectIndex].ItemClick(2);
            SetData();
            CollectInfoEvent.SendEvent(CollectEventType.AD_Signin);
        }
    }

    public void CloseClick()
    {
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }
}
