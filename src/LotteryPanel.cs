/*
 * Runs a prize wheel that costs 5 jewels or one watched ad. Ads use free charges, which refill one
 * every 8 hours up to 3. DoLottery draws a weighted prize, and RotateIE spins the wheel up, slows
 * it near that prize's slot and snaps it onto the slot before the reward page opens. isComplete is
 * false for the whole spin, so the jewel, video and close buttons do nothing until the spin ends.
 * CheckRecover rebuilds the charges and countdown from a stored timestamp, and RecoverCountTime
 * ticks the countdown each second while the panel is shown.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LotteryPanel:BasePanel
{
    public Transform rotate;

    public TextMeshProUGUI freeCount;
    public TextMeshProUGUI recoverTime;

    public GameObject infoPage;
    public LotteryRewardPage lotteryRewardPage;

    bool isComplete = true;
    List<LotteryItem> allLottery = new List<LotteryItem>();
    const int costJewel = 5;
    const int maxFreeADTimes = 3; // 最大免费次数

    /// <summary>
    /// Built in Init as the sum of every prize weight; each draw falls between 0 and allWeight-1.
    /// </summary>
    int allWeight;      //总的权重
    int awardIndex;     //奖励所对应的索引
    BuyType buyType;    

    float fWaitTime = 3f;       //转盘开始匀速转动多久开始进入减速阶段
    float fMinRotateSpeed = 9.0f;   //角速度
    float fMaxRotateSpeed = 765f;
    float SlowDownTime = 1.81f;     //转盘减速需要的时间

    [HideInInspector]
    public float fRotateSpeed;          //当前转动的旋转速度    
    float perAwardAngle = 60f;         //转盘上每块的度数

    bool bCompleteRotate;
    bool bSlowingDown;


    /// <summary>
    /// Start of the current 8-hour refill period, read from LotteryRecoverTS or written to it.
    /// </summary>
    DateTime lastRecoverTime;

    // 免费次数恢复时间
    int recoverCT;

    // 已恢复一次次数的倒计时
    const int recoverSecond = 28800;

    public override void Init()
    {
        freeCount.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("FreeNums"), SingletonBase<PlayerData>.Instance.LotteryFreeADTimes));

        // Shows a full period until RecoverCountTime writes the live countdown.
        recoverTime.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("RecoverTime"),"08:00:00"));
        
        isComplete = true;

        allWeight = 0;

        awardIndex = 0;

        allLottery = SingletonBase<LotteryData>.Instance.allLottery;

        for (int i = 0, len = allLottery.Count; i < len; i++)
        {
            allWeight += allLottery[i].weight;
        }

        // Because onlyCheck is true, the charges and timestamp are brought up to date but the
        // per-second countdown does not start; Show starts it.
        CheckRecover(true);

        CheckRedPoint();
    }

    void CheckRedPoint()
    {
        if (SingletonBase<PlayerData>.Instance.LotteryFreeADTimes > 0)
        {
            RedPointMgr.Instance.AddRedPoint(PanelType.LotteryPanel);
        }
        else
        {
            RedPointMgr.Instance.RemoveRedPoint(PanelType.LotteryPanel);
        }
    }

    public override void Show()
    {
        base.Show();

        CheckRecover();

        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.LotteryStart);
    }

    public override void Hide()
    {
        base.Hide();
        // Stops the countdown while the panel is hidden; the next Show rebuilds it from the
        // timestamp.
        CancelInvoke("RecoverCountTime");
        CheckRedPoint();
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.LotteryEnd);

    }

    void DoLottery()
    {
        // Adds up a running total of weights until it passes the draw. With weights 10, 20 and 70,
        // a draw of 25 passes 10, stops at 30 and picks index 1. If no total passes the draw,
        // index stays 0.
        int randomNum = UnityEngine.Random.Range(0, allWeight);
        int sectionWeight = 0;
        int index = 0;
        int len = allLottery.Count;
        for (int i = 0; i < len; i++)
        {
            sectionWeight += allLottery[i].weight;
            if (randomNum < sectionWeight)
            {
                index = i;
                break;
            }
        }

        Debug.Log("获得奖励：" + allLottery[index].id);
        awardIndex = index;

        //转起来转起来
        StartTurnplate();
    }

    void DealWithAwardData(int index)
    {
        // The buttons work again only now, as the reward page opens.
        isComplete = true;
        lotteryRewardPage.Show(allLottery[index],buyType);
    }

    public void CloseOnClick()
    {
        if (!isComplete)
        {
            return;
        }
        MonoSingletonBase<UIManager>.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void CloseInfoOnClick()
    {
        infoPage.transform.DOKill();
        infoPage.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            infoPage.SetActive(false);
        });
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void InfoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        infoPage.SetActive(true);
        infoPage.transform.localScale = Vector3.zero;
        infoPage.transform.DOKill();
        infoPage.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutExpo);
    }

    public void JewelOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        if (!isComplete)
        {
            return;
        }

        if(SingletonBase<PlayerData>.Instance.Jewel >= costJewel)
        {
            SingletonBase<PlayerData>.Instance.Jewel -= costJewel;
            buyType = BuyType.Jewel;
            DoLottery();
        }
        else
        {
            TipsPanel.Instance.ShowTips(SingletonBase<LanguageData>.Instance.GetText("DiamondUnEnoug"));
        }
    }

    public void VideoOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        if (!isComplete)
        {
            return;
        }

        if (SingletonBase<PlayerData>.Instance.LotteryFreeADTimes <= 0) 
        {
            TipsPanel.Instance.ShowTips(SingletonBase<LanguageData>.Instance.GetText("FreeADUnEnough"));
        }
        else
        {
            // The charge is spent in VideoCallBack, and only after the ad reports success.
            MonoSingletonBase<AdManager>.Instance.PlayAD(AdType.Lottery, VideoCallBack);
        }
    }

    void VideoCallBack(bool result)
    {
        if (result)
        {
            // If the count was at the maximum, the timestamp was cleared to 0, so the CheckRecover
            // call below starts a new refill period from now.
            SingletonBase<PlayerData>.Instance.LotteryFreeADTimes--;

            freeCount.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("FreeNums"), SingletonBase<PlayerData>.Instance.LotteryFreeADTimes));
            buyType = BuyType.Video;
            DoLottery();

            CheckRecover();
            CollectInfoEvent.SendEvent(CollectEventType.AD_Lottery);
        }
    }

    #region 旋转盘


    /// <summary>
    /// 转盘旋转管理
    /// </summary>
    public void TurnplateManage()
    {
        SpeedUp();        //开始旋转并加速
        StartCoroutine(RotateIE());           //开启转盘旋转的协程
    }

    //旋转转盘
    void SpeedUp()
    {
        fRotateSpeed = fMinRotateSpeed;        //将角速度切换成匀速度
        bSlowingDown = false;

        //加速阶段
        DOTween.To(() =>fRotateSpeed,x => fRotateSpeed = x, fMaxRotateSpeed,3).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// 減速
    /// </summary>
    void SlowDown()
    {
        bSlowingDown = true;
        // Speed falls linearly back to 9 over 1.81 s. bSlowingDown keeps RotateIE from starting
        // this twice.
        DOTween.To(() => fRotateSpeed, x => fRotateSpeed = x, fMinRotateSpeed, SlowDownTime).SetEase(Ease.Linear);
    }

    //通过协程不停控制转盘角速度，奖品不停变化
    IEnumerator RotateIE()
    {
        float fStartTime = Time.time;           //开始旋转的时间
        // Loops once per frame until three things hold: the wheel is slowing, it turns slower than
        // 12°/s, and it is within 3° of the prize angle. Slowing stops at 9°/s, so the speed test
        // is always met in time.
        do
        {
            //开始旋转
            rotate.Rotate(Time.deltaTime * fRotateSpeed * Vector3.forward);

            yield return 0;

            //判断从开始旋转已经过了多久
            if (!bSlowingDown && Time.time - fStartTime > fWaitTime)
            {
                //如果时间已经超过了旋转时间，而且机会角度与应该获奖的角度之差不超过5°，则开始减速
                if (Mathf.Abs(rotate.eulerAngles.z - awardIndex * perAwardAngle) < 5)
                {
                    SlowDown();   //开始减速
                }
            }

        } while (!(fRotateSpeed < 12f && bSlowingDown && Mathf.Abs(rotate.eulerAngles.z - awardIndex * perAwardAngle) < 3));

        //从当前位置减速转到奖品位置
        DOTween.To(() => rotate.eulerAngles, x => rotate.eulerAngles = x, new Vector3(0, 0, awardIndex * perAwardAngle), fRotateSpeed).SetSpeedBased();

        // The last tween turns the wheel onto the exact prize angle at the current speed. A gap
        // under 3° at 9–12°/s closes within this 0.5 s wait.
        yield return new WaitForSeconds(0.5f);
        DealWithAwardData(awardIndex);
    }


    /// <summary>
    /// 开始转动
    /// </summary>
    void StartTurnplate()
    {
        // A second call during a spin only logs and returns.
        if (!isComplete)
        {
            Debug.Log("Rolling....");
            return;
        }

        //开始转动
        isComplete = false;

        TurnplateManage();
    }

    /// <summary>
    /// 时间判断 计算免费抽奖次数
    /// </summary>
    /// <param name="onlyCheck"></param>
    void CheckRecover(bool onlyCheck = false)
    {
        CancelInvoke("RecoverCountTime");
        // At the maximum there is nothing to refill, so the timestamp and labels stay as they are.
        if (SingletonBase<PlayerData>.Instance.LotteryFreeADTimes >= maxFreeADTimes)
        {
            return;
        }

        //获取上次恢复时间  如果为空  设置当前时间为上次恢复时间
        if (SingletonBase<PlayerData>.Instance.LotteryRecoverTS == 0)
        {
            lastRecoverTime = DateTime.Now;
            SingletonBase<PlayerData>.Instance.LotteryRecoverTS = TimeTool.DateTimeToTimestamp(DateTime.Now);
        }
        else
        {
            lastRecoverTime = TimeTool.TimestampToDateTime(SingletonBase<PlayerData>.Instance.LotteryRecoverTS+"");
        }
        TimeSpan dValue = DateTime.Now - lastRecoverTime;
        int diffSecond = (int)dValue.TotalSeconds;

        //补充抽奖次数
        int addCount = diffSecond / recoverSecond;

        //加上 刷新上次时间
        SingletonBase<PlayerData>.Instance.LotteryFreeADTimes += addCount;

        if (SingletonBase<PlayerData>.Instance.LotteryFreeADTimes >= maxFreeADTimes)
        {
            SingletonBase<PlayerData>.Instance.LotteryFreeADTimes = maxFreeADTimes;
        }

        if(SingletonBase<PlayerData>.Instance.LotteryFreeADTimes < 0)
        {
            SingletonBase<PlayerData>.Instance.LotteryFreeADTimes = 0;
        }

        freeCount.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("FreeNums"), SingletonBase<PlayerData>.Instance.LotteryFreeADTimes));

        // At the maximum the timestamp is cleared to 0, so the next spent charge starts a new
        // 8-hour period from that moment.
        if(SingletonBase<PlayerData>.Instance.LotteryFreeADTimes == maxFreeADTimes)
        {
            SingletonBase<PlayerData>.Instance.LotteryRecoverTS = 0;
            recoverTime.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("RecoverTime"), "08:00:00"));
            CancelInvoke("RecoverCountTime");
            return;
        }

        if (diffSecond < recoverSecond)
        {
            recoverCT = recoverSecond - diffSecond;//倒计时显示
        }
        else
        {
            // Continuing the example, recoverCT = 28800 − (30000 − 28800) = 27600 s. The timestamp
            // moves forward by 28800, so the extra 1200 s still count toward the next charge.
            recoverCT = recoverSecond - (diffSecond - recoverSecond * addCount);//倒计时显示
            SingletonBase<PlayerData>.Instance.LotteryRecoverTS = SingletonBase<PlayerData>.Instance.LotteryRecoverTS + recoverSecond * addCount;
        }
        if (!onlyCheck)
        {
            InvokeRepeating("RecoverCountTime", 0, 1f);
        }
    }

    void RecoverCountTime()
    {
        // When the countdown reaches zero, a charge is added and the period start moves forward 8
        // hours. CheckRecover then restarts the countdown, or clears it at the maximum.
        recoverCT--;
        if (recoverCT <= 0)
        {
            //补充免费抽奖
            SingletonBase<PlayerData>.Instance.LotteryFreeADTimes++;
            SingletonBase<PlayerData>.Instance.LotteryRecoverTS += recoverSecond;
            freeCount.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("FreeNums"), SingletonBase<PlayerData>.Instance.LotteryFreeADTimes));
            CheckRecover();
        }
        else
        {
            recoverTime.SetText(string.Format(SingletonBase<LanguageData>.Instance.GetText("RecoverTime"), Util.SecondsToTimeStr(recoverCT)));
        }
    }


    #endregion
}
