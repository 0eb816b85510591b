/*
 * Drives the lottery, daily sign-in, missions, settings, exchange-code page and tutorial through
 * their click handlers, then checks what PlayerData holds. Every test builds a save as JSON,
 * starts on it through StartWith, and advances time with TestGame.Wait so that timers, countdowns
 * and tips run. The shared Done fragment marks the tutorial finished so it does not cover the
 * panels under test. Tests that need the tutorial, or other save parts, pass their own fragment.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Lottery, sign-in, missions, settings with the exchange code, and the tutorial.</summary>
public class FeatureTests
{
    /// <summary>
    /// Read once for the class; save stamps are built from it in seconds, so Now - 86400 is a day
    /// ago and Now - 28800 is eight hours ago.
    /// </summary>
    static readonly long Now = TimeTool.DateTimeToTimestamp(DateTime.Now);
    const string Done = ",\"guideInfo\":{\"isFinishGuide\":true}";

    /// <summary>Starts on a save: these playerInfo fields (away for no time), these other parts (guide done unless given).</summary>
    static PlayerData StartWith(string info, string more = Done)
    {
        // The info fragment must begin with a comma because it follows offlineTS. The more
        // fragment follows the closed playerInfo object and also begins with a comma.
        TestGame.StartFrom("{\"playerInfo\":{\"offlineTS\":" + Now + info + "}" + more + "}");
        return PlayerData.Instance;
    }

    /// <summary>Drags seat 0 onto seat 1 (level 1 layout) as the host's drag does.</summary>
    static void MergeFirstTwo()
    {
        // The y is the seat row's screen height: 960 plus the seat panel's offset plus 160. The x
        // values 240 and 540 are seat 0 and seat 1.
        float y = 960 + SeatPanel.Instance.transform.localPosition.y + 160;
        TestGame.Drag(new Vector2(240, y), new Vector2(540, y));
    }

    [Fact]
    public void LotterySpinsForJewelsOrAFreeVideoStopsOnTheDrawnRewardAndPaysIt()
    {
        TestGame.Run(() =>
        {
            // With 20 jewels, one spin paid in jewels leaves 15, so a spin costs 5.
            PlayerData data = StartWith(",\"jewel\":20");
            TestGame.Active<MainPanel>().TurnOnClick();
            LotteryPanel lottery = TestGame.Active<LotteryPanel>();
            UnityEngine.Random.InitState(11); // draws 47 of 100: the third reward by weight
            lottery.JewelOnClick();
            TestGame.Wait(10);
            Assert.Equal(15, data.Jewel);
            // The wheel rests at 2 × 60 = 120 degrees for that reward. EarnCoinSpeed still at 1
            // shows that nothing is paid before the get click.
            Assert.Equal(2 * 60f, lottery.rotate.eulerAngles.z, 1);
            Assert.Equal("生产加速5分钟", lottery.lotteryRewardPage.descText.text);
            Assert.Equal(1f, data.EarnCoinSpeed);
            lottery.lotteryRewardPage.GetOnClick();
            lottery.VideoOnClick();
            TestGame.Wait(10);
            Assert.Equal("免费次数：2", lottery.freeCount.text);
            // The video spin leaves 2 free spins and starts an eight-hour countdown a few seconds
            // under 08:00:00.
            Assert.StartsWith("07:59:5", lottery.recoverTime.text);
        });
    }

    [Fact]
    public void LotteryRefusesWithoutJewelsOrFreeSpinsAndRecoversOneSpinPerEightHours()
    {
        TestGame.Run(() =>
        {
            // The last recovery was 8 hours and 60 s ago, so one free spin has come back. Four
            // jewels are below the 5 a spin costs.
            PlayerData data = StartWith(",\"jewel\":4", ",\"lotteryInfo\":{\"adFreeCountTimes\":0,\"lastRecoverTime\":" + (Now - 28800 - 60) + "}");
            TestGame.Active<MainPanel>().TurnOnClick();
            LotteryPanel lottery = TestGame.Active<LotteryPanel>();
            Assert.Equal(1, data.LotteryFreeADTimes);
            lottery.JewelOnClick();
            Assert.Equal("钻石不足", TipsPanel.Instance.tipsTxt.text);
            lottery.VideoOnClick();
            TestGame.Wait(10);
            lottery.lotteryRewardPage.GetOnClick();
            TestGame.Wait(2);
            lottery.VideoOnClick();
            // The first video click used the recovered spin, so the second finds none, and both
            // refusals leave the jewels untouched.
            Assert.Equal("免费次数已用完", TipsPanel.Instance.tipsTxt.text);
            Assert.Equal(4, data.Jewel);
        });
    }

    [Fact]
    public void AFreeSpinRecoveredWhileThePanelIsOpenStartsANewEightHourCountDown()
    {
        TestGame.Run(() =>
        {
            // Recovery falls due 60 s after start, and waiting 70 s crosses that point while the
            // panel is open.
            PlayerData data = StartWith("", Done + ",\"lotteryInfo\":{\"adFreeCountTimes\":0,\"lastRecoverTime\":" + (Now - 28800 + 60) + "}");
            TestGame.Active<MainPanel>().TurnOnClick();
            LotteryPanel lottery = TestGame.Active<LotteryPanel>();
            TestGame.Wait(70);
            Assert.Equal("免费次数：1", lottery.freeCount.text);
            Assert.Matches("0(7:59|8:00):..后恢复", lottery.recoverTime.text);
            TestGame.Wait(60);
            Assert.Equal(1, data.LotteryFreeADTimes);
        });
    }

    [Fact]
    public void SignInTakesTheDaysRewardOnceAndTheRedPointFollows()
    {
        TestGame.Run(() =>
        {
            // The last sign-in was a day ago, so the sign-in panel and its red point show by
            // themselves shortly after start.
            PlayerData data = StartWith(",\"dailySignIndex\":1,\"lastDailySignTS\":" + (Now - 86400));
            TestGame.Wait(0.1f);
            SignInPanel sign = TestGame.Active<SignInPanel>();
            Assert.True(RedPointMgr.Instance.singinRed.activeSelf);
            sign.GetClick();
            sign.AdGetClick();
            TestGame.Wait(0.1f);
            // Jewels end at 5 after both clicks, so the day pays once, and the red point goes out.
            Assert.Equal(5, data.Jewel);
            Assert.False(RedPointMgr.Instance.singinRed.activeSelf);
        });
    }

    [Fact]
    public void SignInByVideoPaysDoubleAndDaySevenIsFollowedByDayOne()
    {
        TestGame.Run(() =>
        {
            // Index 7 is followed by the first day; its reward, taken by video, comes to 1000
            // coins.
            PlayerData data = StartWith(",\"dailySignIndex\":7,\"lastDailySignTS\":" + (Now - 86400));
            TestGame.Wait(0.1f);
            TestGame.Active<SignInPanel>().AdGetClick();
            TestGame.Wait(0.1f);
            Assert.Equal(1000m, data.Coin);
        });
    }

    [Fact]
    public void MissionsCountNewCarsAndPayAFinishedMissionOnceAndTheRedPointFollows()
    {
        TestGame.Run(() =>
        {
            // Mission 1 stands at 4 and the refresh is stamped now, so there is no daily restart.
            // The merge makes a new car and brings the count to 5.
            PlayerData data = StartWith(",\"seatList\":[{\"carId\":1},{\"carId\":1}]",
                ",\"missionInfo\":{\"lastRefreshMissonTS\":" + Now + ",\"countList\":[4],\"finishStateList\":[false]}" + Done);
            MergeFirstTwo();
            Assert.Equal(5, data.GetMissionFinishCount(1));
            Assert.True(RedPointMgr.Instance.missionRed.activeSelf);
            TestGame.Active<MainPanel>().TaskOnClick();
            Assert.True(RedPointMgr.Instance.missionRed.activeSelf);
            MissionItem item = Array.Find(UnityEngine.Object.FindObjectsOfType<MissionItem>(), i => i.id == 1);
            item.ItemClick();
            item.ItemClick();
            Assert.Equal(2, data.Jewel);
            Assert.False(RedPointMgr.Instance.missionRed.activeSelf);
        });
    }

    [Fact]
    public void DailyMissionsStartAgainOnANewDayAndEveryRowOfTheCarLevelCounts()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"seatList\":[{\"carId\":4},{\"carId\":4}]", ",\"missionInfo\":{\"lastRefreshMissonTS\":" + (Now - 86400) +
                ",\"countList\":[5,0,0,0,0,1],\"finishStateList\":[true,false,false,false,false,false]}" + Done);
            // The refresh stamp is a day old, so row 1's count of 5 and its finished flag are gone
            // at start.
            Assert.Equal(0, data.GetMissionFinishCount(1));
            Assert.False(data.GetMissionFinishState(1));
            MergeFirstTwo();
            Assert.Equal(1, data.GetMissionFinishCount(4));
            // Merging two level-4 cars raises row 4 from 0 to 1 and row 6 from its kept 1 to 2, so
            // one merge counts on more than one row.
            Assert.Equal(2, data.GetMissionFinishCount(6));
        });
    }

    [Fact]
    public void SettingsShowTheVersionAndTheSoundSwitchSetsTheVolumesAndIsSaved()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            TestGame.Active<MainPanel>().SettingOnClick();
            SettingPanel setting = TestGame.Active<SettingPanel>();
            Assert.Equal("1.0.0", setting.versionNameTxt.text);
            setting.SoundToggleChange(false);
            Assert.Equal(0f, AudioManager.Instance.MusicVolume);
            // The second Run starts without a new save and still finds the volume at 0, so the
            // switch was stored by the time of quitting.
            Engine.Quit();
        });
        TestGame.Run(() =>
        {
            TestGame.Start();
            Assert.Equal(0f, AudioManager.Instance.MusicVolume);
        });
    }

    [Fact]
    public void ExchangeCodesAreRefusedWithTheirTipsAndTheRewardPagePaysWhenShown()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith("");
            TestGame.Active<MainPanel>().SettingOnClick();
            TestGame.Active<SettingPanel>().ExchangeCodeOnClick();
            ExchangeCodePage page = TestGame.Active<ExchangeCodePage>();
            // Each pair is a code and the tip it must raise: an empty code, one with an
            // underscore, and a dashed code each get their own tip.
            foreach (string[] code in new[] { new[] { "", "兑换码不能为空" }, new[] { "ab_c", "兑换码错误" }, new[] { "abcd-efgh-1234-56", "兑换码已失效" } })
            {
                page.inputText.text = code[0];
                page.SureOnClick();
                Assert.Equal(code[1], TipsPanel.Instance.tipsTxt.text);
                TestGame.Wait(2.1f);
            }
            page.rewardPage.Show();
            for (int i = 0; i < 3; i++)
            {
                page.rewardPage.GetOnClick();
            }
            // Three get clicks pay only once: 20 jewels, 10000 coins and a box on seat 3. Then the
            // page closes.
            Assert.Equal(20, data.Jewel);
            Assert.Equal(10000m, data.Coin);
            Assert.Equal(2, data.SeatList[3].boxId);
            Assert.False(page.rewardPage.gameObject.activeSelf);
        });
    }

    [Fact]
    public void TheGuideLeadsThroughTheRaceBuyingAndMergingOnceOnly()
    {
        TestGame.Run(() =>
        {
            TestGame.NewSave();
            TestGame.Start();
            // On a fresh save, one click on the guide starts the race and moves the guide to step
            // 2.
            GuidePanel.Instance.ClickAreaNext();
            Assert.True(GameController.Instance.isStart);
            Assert.Equal(2, PlayerData.Instance.GuideStep);
        });
        TestGame.Run(() =>
        {
            // This save replaces Done with step 2 and gives 100 coins and two level-1 cars for the
            // buy and merge steps.
            PlayerData data = StartWith(",\"coin\":100,\"seatList\":[{\"carId\":1},{\"carId\":1}]", ",\"guideInfo\":{\"guideStep\":2}");
            Assert.Equal("点击购买赛车", GuidePanel.Instance.dialogText.text);
            GuidePanel.Instance.ClickAreaNext();
            Assert.Equal(50m, data.Coin);
            Assert.Equal("把两辆相同的赛车拖到一起合成", GuidePanel.Instance.dialogText.text);
            MergeFirstTwo();
            Assert.Null(TestGame.Active<GuidePanel>());
            Engine.Quit();
        });
        TestGame.Run(() =>
        {
            TestGame.Start();
            TestGame.Wait(0.1f);
            // Once the merge has finished the guide, a fresh start does not show it again.
            Assert.Null(TestGame.Active<GuidePanel>());
        });
    }
}
