/*
 * Plays the main screen's merge field through its click handlers and through drags that a helper
 * turns into screen points, then checks the seats, coins and texts. Each test starts on a save
 * with the tutorial done and offlineTS set to now, so no offline reward or start-up box gets in
 * the way. Timed behaviour such as earning and box drops is checked by waiting whole seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The merge field of the main screen: buy, merge, move, sell, earn, boxes, name, tips.</summary>
public class FieldTests
{
    /// <summary>Starts on a save with these playerInfo fields, away for no time (no boxes at start), guide done.</summary>
    static PlayerData StartWith(string info)
    {
        long now = TimeTool.DateTimeToTimestamp(DateTime.Now);
        TestGame.StartFrom("{\"playerInfo\":{\"offlineTS\":" + now + info + "},\"guideInfo\":{\"isFinishGuide\":true}}");
        return PlayerData.Instance;
    }

    /// <summary>Drags on the field as the host does, from seat to seat (-1 = the trash), in screen points.</summary>
    static void Drag(int from, int to)
    {
        // A seat's point is its level-1 layout position raised by 10, or the trash position for a
        // negative index. It is then shifted by (540, 960 plus the seat panel's y) into screen
        // points.
        Func<int, Vector2> point = i => (i < 0 ? PositionData.Instance.GetTrashPosition() : PositionData.Instance.GetPositionList(1)[i] + new Vector2(0, 10))
            + new Vector2(540, 960 + SeatPanel.Instance.transform.localPosition.y);
        TestGame.Drag(point(from), point(to));
    }

    static int[] Cars()
    {
        return PlayerData.Instance.SeatList.Take(4).Select(s => s.carId).ToArray();
    }

    /// <summary>The level texts on screen: a seat's text shows only while its level badge does.</summary>
    static string[] ShownLevels()
    {
        // Seats whose level text is inactive in the hierarchy are left out, so only seats showing
        // a level badge appear.
        return SeatPanel.Instance.seatItemList.Where(s => s.levelText.gameObject.activeInHierarchy).Select(s => s.levelText.text).ToArray();
    }

    [Fact]
    public void QuickBuyPutsTheBestCarOnAFreeSeatForItsPrice()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"coin\":1000");
            TestGame.Active<MainPanel>().CarOnClick();
            Assert.Equal(950m, data.Coin);
            // The list is sorted because the seat the car lands on is not part of the check. 1000
            // - 950 puts the level-1 price at 50.
            Assert.Equal(new[] { 1, 0, 0, 0 }, Cars().OrderByDescending(c => c));
            Assert.Equal("950", TestGame.Active<MainPanel>().coinText.text);
        });
    }

    [Fact]
    public void QuickBuyIsRefusedWithATipShortOfCoinsOrSeats()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"coin\":49");
            MainPanel main = TestGame.Active<MainPanel>();
            main.CarOnClick();
            Assert.Equal("金币不足", TipsPanel.Instance.tipsTxt.text);
            TestGame.Wait(2.1f);
            Assert.False(TipsPanel.Instance.tipsTxt.gameObject.activeInHierarchy);
            // A car on every seat leaves no seat free, while the coins stay at 49.
            data.SeatList.ForEach(s => s.carId = 3);
            main.CarOnClick();
            Assert.Equal("车位已满", TipsPanel.Instance.tipsTxt.text);
            Assert.Equal(49m, data.Coin);
        });
    }

    [Fact]
    public void TheFreeLevelUpOfferSeenToTheEndOfItsVideoRaisesTheBoughtCar()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"coin\":1000000,\"maxCarId\":10,\"playerLevel\":9");
            MainPanel main = TestGame.Active<MainPanel>();
            // Buys up to 12 times until the offer panel appears, so the test does not depend on
            // which purchase raises it.
            for (int i = 0; i < 12 && TestGame.Active<FreeCarLevelUpPanel>() == null; i++)
            {
                main.CarOnClick();
            }
            int[] before = data.SeatList.Select(s => s.carId).ToArray();
            TestGame.Active<FreeCarLevelUpPanel>().VideoOnClick();
            TestGame.Wait(0.2f);
            Assert.Null(TestGame.Active<FreeCarLevelUpPanel>());
            int[] changed = Enumerable.Range(0, 12).Where(i => data.SeatList[i].carId != before[i]).ToArray();
            // Exactly one of the 12 seats changed after the video, and it holds car 7.
            Assert.Equal(7, data.SeatList[Assert.Single(changed)].carId);
        });
    }

    [Fact]
    public void TwoCarsOfALevelMergeIntoANewHighestCar()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"seatList\":[{\"carId\":1},{\"carId\":1}]");
            int heard = 0;
            EventManager.Add<int>("GetNewCar", id => heard = id);
            Drag(0, 1);
            TestGame.Wait(0.5f);
            // The merge leaves seat 0 empty and a level-2 car on seat 1, which alone shows a level
            // text.
            Assert.Equal(new[] { 0, 2, 0, 0 }, Cars());
            Assert.Equal(new[] { "2" }, ShownLevels());
            Assert.Equal(2, heard);
            Assert.Equal(2, data.Exp);
            Assert.Equal(2, data.MaxCarId);
            // A new highest car raises MaxCarId to 2, adds 2 experience, announces id 2 on
            // GetNewCar and opens the upgrade panel.
            Assert.NotNull(TestGame.Active<CarUpgradePanel>());
        });
    }

    [Fact]
    public void ADraggedCarMovesToAnEmptySeatSwapsWithAnotherAndIsSoldOnTheTrash()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"seatList\":[{\"carId\":1},{\"carId\":2}]");
            Drag(0, 2);
            Assert.Equal(new[] { 0, 2, 1, 0 }, Cars());
            Drag(2, 1);
            // Dropping onto an occupied seat with a different car swaps the two.
            Assert.Equal(new[] { 0, 1, 2, 0 }, Cars());
            decimal coin = data.Coin;
            Drag(2, -1);
            Assert.Equal(new[] { 0, 1, 0, 0 }, Cars());
            Assert.Equal(new[] { "1" }, ShownLevels());
            // Car 2 sells for 22, the price CarData lists for it.
            Assert.Equal(coin + 22m, data.Coin);
        });
    }

    [Fact]
    public void SeatedCarsEarnAtTheirIntervalAndTheSpeedTextShowsTheTotal()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"seatList\":[{\"carId\":1},{\"carId\":2}]");
            Assert.Equal("3/秒", TestGame.Active<MainPanel>().speedText.text);
            TestGame.Wait(5);
            // Cars 1 and 2 make 3 a second together; from no coins, 5 seconds earn 5 × 3 = 15.
            Assert.Equal(15m, data.Coin);
        });
    }

    [Fact]
    public void FreeBoxesDropEvery20SecondsAndOpenByClickOrByThemselves()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith("");
            TestGame.Wait(20);
            // The first free drop comes at 20 s.
            Assert.Equal(1, data.SeatList.Count(s => s.boxId == (int)CarBoxType.Free));
            TestGame.Active<BoxItem>().OpenOnClick();
            Assert.Equal(new[] { 1, 0, 0, 0 }, Cars().OrderByDescending(c => c));
            TestGame.Wait(30);
            Assert.Equal(new[] { 1, 1, 0, 0 }, Cars().OrderByDescending(c => c));
            // By 50 s a second car has arrived and no box is left, so that drop opened without a
            // click.
            Assert.Null(TestGame.Active<BoxItem>());
        });
    }

    [Fact]
    public void TheSixthDropIsARichBoxWhoseVideoDropsFourCarBoxes()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"playerLevel\":9");
            // Six drops at 20 s each end at 120 s, and the extra half second lets the sixth land.
            TestGame.Wait(120.5f);
            BoxItem box = TestGame.Active<BoxItem>();
            box.OpenOnClick();
            TestGame.Active<RichBoxPanel>().VideoOnClick();
            TestGame.Wait(0.2f);
            Assert.Null(TestGame.Active<RichBoxPanel>());
            Assert.Equal(4, data.SeatList.Count(s => s.boxId == (int)CarBoxType.Car && s.carId > 0));
            // The video fills four seats with car boxes holding cars, and CarBoxNum is back to 0.
            Assert.Equal(0, data.CarBoxNum);
        });
    }

    [Fact]
    public void ANameWithASensitiveWordIsRefusedAndTheRandomButtonDrawsAName()
    {
        TestGame.Run(() =>
        {
            PlayerData data = StartWith(",\"userName\":\"Bob\"");
            MainPanel main = TestGame.Active<MainPanel>();
            main.nameInputField.text = "admin";
            main.nameInputField.onEndEdit.Invoke("admin");
            // The edit is refused, and both the name and the field return to the old one.
            Assert.Equal("Bob", data.UserName);
            Assert.Equal("Bob", main.nameInputField.text);
            Assert.Equal("名字包含敏感词，请重新取名", TipsPanel.Instance.tipsTxt.text);
            main.RandomOnClick();
            // The drawn name is one of the name table's entries, split on line breaks and commas.
            Assert.Contains(data.UserName, Resources.Load<TextAsset>("Data/PlayerNameData").text.Split('\n', '\r', ','));
            Assert.Equal(data.UserName, main.nameInputField.text);
        });
    }

    [Fact]
    public void TheMainScreenShowsTheHintMarkedDueOnce()
    {
        TestGame.Run(() =>
        {
            StartWith("");
            TipsPanel.Instance.MarkShowHintId(2);
            UIManager.Instance.ShowPanel(PanelType.MainPanel);
            TestGame.Wait(0.1f);
            // The marked hint shows on the next main-panel show. Clearing the text and showing
            // again leaves it blank, so the mark is used up.
            Assert.Equal("获得4个汽车宝箱", TipsPanel.Instance.hintText.text);
            TipsPanel.Instance.hintText.text = "";
            UIManager.Instance.ShowPanel(PanelType.MainPanel);
            TestGame.Wait(0.1f);
            Assert.Equal("", TipsPanel.Instance.hintText.text);
        });
    }
}
