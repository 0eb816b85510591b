/*
 * Drives whole races frame by frame. Each test starts a save and opens a race from the main panel,
 * then steers through the mouse and keys that Input exposes, stepping Engine one Frame at a time
 * or waiting seconds. Progress is read as each follower's percent along the road; 0.005 is where
 * riders stand during the countdown. Helpers press the game's own keys to jump ahead, lean the
 * rider by moving a held mouse sideways from x 540, and scroll the car list.
 */
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Races: the level race, its guide, win, fall and revive, distance mode, car choice.</summary>
public class RaceTests
{
    /// <summary>Starts on a save with these playerInfo fields and the tutorial done.</summary>
    static void StartWith(string playerInfo, bool playGuideSeen = true)
    {
        // The playerInfo fields go between braces as given, so they carry no leading comma, and
        // offlineTS is absent unless given.
        TestGame.StartFrom("{\"playerInfo\":{" + playerInfo
            + "},\"guideInfo\":{\"isFinishGuide\":true,\"isFinishShowPlayGameGuide\":" + (playGuideSeen ? "true" : "false") + "}}");
    }

    /// <summary>Lets the car list settle, then drags it sideways by dx and releases it.</summary>
    static void ScrollCarList(float dx)
    {
        TestGame.Wait(0.5f);
        ScrollRect list = TestGame.Active<ScrollRect>();
        // OnDrag shifts the content's x by exactly dx, because the normalized change dx / scroll
        // width is multiplied back by that width.
        list.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) });
        // The release is passed to every end-drag handler on the list's object.
        list.OnEndDrag(new PointerEventData());
    }

    static double PlayerPercent()
    {
        return PlayerController.Instance.playerFollower.result.percent;
    }

    static void Hold(float x)
    {
        // The held point's x is what steers: 540 is the centre, and a press there followed by a
        // sideways move leans the rider.
        Input.mousePosition = new Vector3(x, 960, 0);
        Input.SetMouseButton(0, true);
        Engine.Step(TestGame.Frame);
    }

    /// <summary>Steps until the player is past this share of the road (at most 100 s).</summary>
    static void RideTo(double percent)
    {
        // Stops after 3000 frames at most, so a rider that never gets there cannot stall the test.
        for (int i = 0; i < 3000 && PlayerPercent() < percent; i++)
        {
            Engine.Step(TestGame.Frame);
        }
    }

    /// <summary>Level 3 has stones in the Center and Right lanes at half the road.</summary>
    static bool RightStoneAtHalfway()
    {
        // A Right-lane stone still short of 0.6 means the stone at half the road is still there.
        return Object.FindObjectsOfType<Stone>().Any(s => s.stoneState == StoneState.Right && s.GetComponent<SplineFollower>().result.percent < 0.6);
    }

    /// <summary>Tilts past the fly-off angle, then turns the glider away from the road and waits for the fall.</summary>
    static void FallOff()
    {
        // Centre, then the far right edge, leans hard right. Doing it twice with a release in
        // between first tips the rider past the fly-off angle and then steers away.
        Hold(540);
        Hold(1080);
        Input.SetMouseButton(0, false);
        TestGame.Wait(0.2f);
        Hold(540);
        Hold(1080);
        Input.SetMouseButton(0, false);
        for (int i = 0; i < 900 && !PlayerController.Instance.isFinish; i++)
        {
            Engine.Step(TestGame.Frame);
        }
        // One more frame after isFinish lets the finish be handled before callers look for panels.
        Engine.Step(TestGame.Frame);
    }

    /// <summary>The game's own F key puts the player at 95% of the road.</summary>
    static void SkipToEnd()
    {
        Input.SetKey(KeyCode.F, true);
        Engine.Step(TestGame.Frame);
        Input.SetKey(KeyCode.F, false);
    }

    [Fact]
    public void LevelRaceCountsDownThenAllRunTheRoadWithRankAndProps()
    {
        TestGame.Run(() =>
        {
            // on a device that writes decimals with a comma the road table still reads 0.32 and 0.67
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                StartWith("");
                TestGame.Active<MainPanel>().LevelOnClick();
                TestGame.Wait(1);
            }
            finally
            {
                // Set back in finally so that a failure does not leave the comma culture for later
                // tests.
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }
            Assert.Equal(new[] { 0.32, 0.67 }, Object.FindObjectsOfType<Stone>().Select(s => System.Math.Round(s.GetComponent<SplineFollower>().result.percent, 2)).OrderBy(p => p));
            Assert.Equal(0.005, PlayerPercent(), 3);
            TestGame.Wait(25);
            Assert.True(PlayerPercent() > 0.4);
            Assert.All(AIManager.Instance.aIControllers, ai => Assert.True(ai.follower.result.percent > 0.3));
            // The rank text wraps the rank number in tags, hence the > and < around it.
            Assert.Contains(">" + GameController.Instance.playerRank + "<", TestGame.Active<GamePanel>().rankText.text);
            // Fewer than two stones left shows the ride has passed at least one, and a speed-up is
            // already on the road.
            Assert.True(Object.FindObjectsOfType<Stone>().Length < 2);
            Assert.NotEmpty(Object.FindObjectsOfType<SpeedUp>());
        });
    }

    [Fact]
    public void NoRiderMovesInTheCountDownAndLeaningAwayFromAStonesLanePassesIt()
    {
        TestGame.Run(() =>
        {
            StartWith("\"gameLevel\":3");
            TestGame.Active<MainPanel>().LevelOnClick();
            // Positions are taken right after the race opens, during the countdown, so any
            // movement would show as a difference.
            double[] grid = AIManager.Instance.aIControllers.Select(ai => ai.follower.result.percent).ToArray();
            // Held 300 to the left: a lean of -50 degrees, away from the Right lane at +60.
            Hold(540);
            Hold(240);
            TestGame.Wait(1);
            Assert.Equal(grid, AIManager.Instance.aIControllers.Select(ai => ai.follower.result.percent));
            Assert.Equal(0.005, PlayerPercent(), 3);
            RideTo(0.52);
            Assert.True(RightStoneAtHalfway());
        });
    }

    [Fact]
    public void LeaningIntoAStonesLaneHitsItASpeedUpInTheLaneSpeedsUpAndOvertakingChangesRank()
    {
        TestGame.Run(() =>
        {
            StartWith("\"gameLevel\":3");
            TestGame.Active<MainPanel>().LevelOnClick();
            // Held 300 to the right: a lean of +50 degrees, in the Right lane.
            Hold(540);
            Hold(840);
            RideTo(0.505);
            // Just past half the road the player's follow speed is 6, a third of the 18 checked at
            // the end.
            Assert.Equal(6, PlayerController.Instance.playerFollower.followSpeed);
            Assert.False(RightStoneAtHalfway());
            // A rank under 6 shows at least one rival has been passed.
            Assert.True(GameController.Instance.playerRank < 6);
            // The game's P key puts a speed-up ahead; the rider steers into its lane (6 screen units a degree).
            Input.SetKey(KeyCode.P, true);
            Engine.Step(TestGame.Frame);
            Input.SetKey(KeyCode.P, false);
            Engine.Step(TestGame.Frame);
            // The speed-up furthest along the road is the one the P key just placed ahead.
            SplineFollower speedUp = Object.FindObjectsOfType<SpeedUp>().Select(u => u.GetComponent<SplineFollower>()).OrderBy(u => u.result.percent).Last();
            // A lane at rotation z degrees is reached by holding 6 × z from the centre, since 300
            // units gave 50 degrees.
            Hold(540 + 6 * speedUp.motion.rotationOffset.z);
            for (int i = 0; i < 300 && !PlayerController.Instance.IsSpeedAddState; i++)
            {
                Engine.Step(TestGame.Frame);
            }
            // Inside the speed-up the follow speed triples, from 6 to 18.
            Assert.Equal(18, PlayerController.Instance.playerFollower.followSpeed);
        });
    }

    [Fact]
    public void RivalsFarBehindJumpUpAndOneWhoseShortBoostEndsMidJumpCanJumpAgain()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(10);
            SkipToEnd();
            Engine.Step(TestGame.Frame);
            // every rival has jumped to 3 to 5 units behind the player
            AiLogic[] rivals = Object.FindObjectsOfType<AiLogic>();
            // CalculateLength measures the road between a rival's percent and the player's, so
            // under 5.1 units means just behind the player.
            Assert.All(rivals, ai => Assert.True(ai.IsSuperSpeedB && ai.follower.computer.CalculateLength(ai.follower.result.percent, PlayerPercent(), 1) < 5.1));
            // the furthest one's short boost ends while the jump runs: a new short boost replaces the jump
            AiLogic rival = rivals.OrderBy(ai => ai.follower.result.percent).First();
            // Clearing IsSuperSpeed stands for the short boost ending; one frame later the rival
            // has a new short boost and the jump flag is off.
            rival.IsSuperSpeed = false;
            Engine.Step(TestGame.Frame);
            Assert.True(rival.IsSuperSpeed);
            Assert.False(rival.IsSuperSpeedB);
        });
    }

    [Fact]
    public void AStoneHitEffectPlayedAgainAfterItsRecycleIsPlacedAnew()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            GamePSParam param = new GamePSParam("Obstacle", 2f, null, 0f, new Vector3(1, 2, 3), Vector3.one, Vector3.zero);
            // The param is passed by ref so the pool can set and clear psTrans on the test's
            // param.
            GamePSPool.Instance.PlayPS(ref param);
            TestGame.Wait(2.5f);
            // 2.5 s outlasts the 2-second duration, after which the effect is recycled and psTrans
            // is cleared.
            Assert.Null(param.psTrans);
            param.m_pos = new Vector3(4, 5, 6);
            GamePSPool.Instance.PlayPS(ref param);
            Engine.Step(TestGame.Frame);
            // The effect reused from the pool is moved to the new position, not left at the old
            // one.
            Assert.Equal(new Vector3(4, 5, 6), param.psTrans.localPosition);
            TestGame.Wait(2.5f);
            Assert.Null(param.psTrans);
        });
    }

    [Fact]
    public void FirstRaceShowsThePlayGuideBeforeItStarts()
    {
        TestGame.Run(() =>
        {
            StartWith("", false);
            TestGame.Active<MainPanel>().LevelOnClick();
            // With the play guide unseen the race waits, and after 3 s the player is still at
            // 0.005.
            TestGame.Wait(3);
            Assert.Equal(0.005, PlayerPercent(), 3);
            TestGame.Active<GamePlayGuidePanel>().StartGameOnClick();
            TestGame.Wait(3);
            Assert.Null(TestGame.Active<GamePlayGuidePanel>());
            Assert.True(PlayerPercent() > 0.01);
        });
    }

    [Fact]
    public void CrossingTheFinishLineWinsPaysTheVideoRewardAndTheNextRaceWaitsForItsCountdown()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(2);
            SkipToEnd();
            TestGame.Wait(8);
            // Finishing first moves the save on to level 2.
            Assert.Equal(1, GameController.Instance.playerRank);
            Assert.Equal(2, PlayerData.Instance.GameLevel);
            TestGame.Active<WinPanel>().AdOnClick();
            TestGame.Wait(2);
            Assert.Equal(3, PlayerData.Instance.Jewel);
            Assert.NotNull(TestGame.Active<MainPanel>());
            Assert.Null(TestGame.Active<WinPanel>());
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(1);
            // The next race again starts from 0.005 after a second rather than carrying on.
            Assert.Equal(0.005, PlayerPercent(), 3);
            // this time the game's W key lifts the rider into a glide that turns right, past the line into the pool
            TestGame.Wait(2);
            SkipToEnd();
            Input.SetKey(KeyCode.W, true);
            Engine.Step(TestGame.Frame);
            Input.SetKey(KeyCode.W, false);
            Hold(540);
            Hold(800);
            for (int i = 0; i < 300 && !PlayerController.Instance.isFinish; i++)
            {
                Engine.Step(TestGame.Frame);
            }
            Input.SetMouseButton(0, false);
            // A finish past the line into the pool leaves the rigidbody kinematic and advances to
            // level 3.
            Assert.True(PlayerController.Instance.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(3, PlayerData.Instance.GameLevel);
        });
    }

    [Fact]
    public void FallingOffOffersOneReviveThenLoses()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(2);
            FallOff();
            TestGame.Active<RebornPanel>().RebornAdOnClick();
            TestGame.Wait(1);
            // The video revive closes its panel and puts the player back under rotationCenter with
            // a falling speed of 2.
            Assert.Null(TestGame.Active<RebornPanel>());
            Assert.Same(PlayerController.Instance.rotationCenter, PlayerController.Instance.transform.parent);
            Assert.Equal(2f, PlayerController.Instance.fallingSpeed);
            double revivedAt = PlayerPercent();
            TestGame.Wait(1);
            Assert.True(PlayerPercent() > revivedAt);
            FallOff();
            // The second fall offers no revive, and the lose panel's home button returns to the
            // main panel with the level unchanged.
            Assert.Null(TestGame.Active<RebornPanel>());
            TestGame.Active<LosePanel>().HomeOnclick();
            TestGame.Wait(1);
            Assert.NotNull(TestGame.Active<MainPanel>());
            Assert.Equal(1, PlayerData.Instance.GameLevel);
        });
    }

    [Fact]
    public void TheReviveCountDownRunningOutEndsTheRaceAndHomeShowsTheNextQueuedPopUp()
    {
        TestGame.Run(() =>
        {
            // away 300 s: the offline panel shows at the start, the day's sign-in waits behind it
            StartWith("\"offlineTS\":" + (TimeTool.DateTimeToTimestamp(System.DateTime.Now) - 300));
            Assert.NotNull(TestGame.Active<OfflinePanel>());
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(4);
            FallOff();
            // 3.5 s without a choice lets the revive countdown run out into a single lose panel.
            TestGame.Wait(3.5f);
            Assert.Null(TestGame.Active<RebornPanel>());
            Assert.Single(Object.FindObjectsOfType<LosePanel>());
            TestGame.Active<LosePanel>().HomeOnclick();
            TestGame.Wait(1);
            // Going home shows the sign-in that was queued behind the offline panel.
            Assert.NotNull(TestGame.Active<SignInPanel>());
            TestGame.Active<MainPanel>().LevelOnClick();
            TestGame.Wait(5);
            Assert.True(PlayerPercent() > 0.01);
        });
    }

    [Fact]
    public void DistanceModeWithoutTicketsRefillsByVideoAndRaces()
    {
        TestGame.Run(() =>
        {
            // The tickets were refreshed now, so the day's refill does not apply and the count
            // stays 0.
            StartWith("\"gameLevel\":31,\"ticketCount\":0,\"lastRefreshTicketTS\":" + TimeTool.DateTimeToTimestamp(System.DateTime.Now));
            TestGame.Active<MainPanel>().DistanceGameOnClick();
            TestGame.Active<TicketPanel>().AdOnClick();
            TestGame.Wait(3);
            Assert.Null(TestGame.Active<TicketPanel>());
            Assert.Equal(0, PlayerData.Instance.TicketCount);
            // After the video the ticket panel is gone, the count is still 0, and the race runs.
            Assert.True(PlayerPercent() > 0.01);
        });
    }

    [Fact]
    public void DistanceModeIsLockedUpToLevel30AndTicketsComeBackEachDay()
    {
        TestGame.Run(() =>
        {
            StartWith("\"gameLevel\":30,\"ticketCount\":0,\"lastRefreshTicketTS\":0");
            // A refresh stamp of 0 lies on an earlier day, so start-up restores 3 tickets.
            Assert.Equal(3, PlayerData.Instance.TicketCount);
            TestGame.Active<MainPanel>().DistanceGameOnClick();
            Assert.Equal("完成30关解锁", TipsPanel.Instance.tipsTxt.text);
            Assert.Null(TestGame.Active<GamePanel>());
            // Level 30 is not enough: the click gives the unlock tip, starts no race and spends no
            // ticket.
            Assert.Equal(3, PlayerData.Instance.TicketCount);
        });
    }

    [Fact]
    public void TheCarListScrollsToAnyCarAndOnlyAnUnlockedOneCanBeChosen()
    {
        TestGame.Run(() =>
        {
            StartWith("\"maxCarId\":3,\"gameCarId\":1");
            ShowCarPanel.Instance.OnClick();
            CarSelectPanel panel = TestGame.Active<CarSelectPanel>();
            // From car 1, a drag of 300 brings level 2 into view, which maxCarId 3 has unlocked,
            // and it gets chosen.
            ScrollCarList(300);
            Assert.Equal("lv2", panel.carLvTxt.text);
            panel.SelectCarOnClick();
            ScrollCarList(-900);
            panel.SelectCarOnClick();
            Assert.Equal("lv5", panel.carLvTxt.text);
            // Level 5 is above maxCarId 3, so choosing it is refused with a tip.
            Assert.Equal("车辆未解锁", TipsPanel.Instance.tipsTxt.text);
            ScrollCarList(0);
            Assert.Equal("lv5", panel.carLvTxt.text);
            // A drag of 0 leaves the list on level 5, and the chosen car stays 2.
            Assert.Equal(2, PlayerData.Instance.CurGameCarId);
            panel.CloseClick();
            TestGame.Active<MainPanel>().LevelOnClick();
            Assert.Equal("Car02", PlayerController.Instance.GetComponentInChildren<AnimatorManager>().name);
        });
    }
}
