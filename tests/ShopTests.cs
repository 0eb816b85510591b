/*
 * Drives the shop, level-up, boost, fly box, coin exchange, jewel store and offline panels through
 * their click handlers, then checks PlayerData and panel texts. Each test hands a lambda that
 * captures nothing to TestGame.Run, so it starts with fresh statics. The lambda writes a save
 * through StartWith, clicks buttons, advances frames with TestGame.Wait, and asserts the results.
 * Car and Card find shop entries by their shown text, so the matching tab has to be open or First
 * throws.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop, level-up, boosts and the currency panels, clicked as their Buttons would.</summary>
public class ShopTests
{
    /// <summary>Starts on a save with these playerInfo fields, the guide finished, signed in today, away for `away` seconds.</summary>
    static void StartWith(string playerInfo, long away = 0)
    {
        // Setting offlineTS to now minus away is what makes the game see an absence of that many
        // seconds; away 7200 yields the two-hour offline payout tested below.
        long now = TimeTool.DateTimeToTimestamp(DateTime.Now);
        TestGame.StartFrom("{\"playerInfo\":{" + playerInfo + ",\"offlineTS\":" + (now - away) +
            ",\"lastDailySignTS\":" + now + "},\"guideInfo\":{\"isFinishGuide\":true}}");
    }

    static ShopItem Car(string number)
    {
        // FindObjectsOfType returns only active objects, so the number is matched among the
        // entries of the tab that is open.
        return UnityEngine.Object.FindObjectsOfType<ShopItem>().First(i => i.numberText.text == number);
    }

    static CardItem Card(string title)
    {
        return UnityEngine.Object.FindObjectsOfType<CardItem>().First(i => i.titleText.text == title);
    }

    [Fact]
    public void ShopBuysCarsByCoinsJewelsAndVideoAndCardsRaiseEarningsAndDiscount()
    {
        TestGame.Run(() =>
        {
            // maxCarId 6: cars 1..3 for coins, 4..5 for jewels, car 2 the video car
            StartWith("\"coin\":30000,\"jewel\":20,\"playerLevel\":9,\"maxCarId\":6");
            TestGame.Active<MainPanel>().ShopOnClick();
            Car("3").BuyOnClick();
            Car("3").BuyOnClick();
            // Each coin purchase raises the car's price by 12%: 242 for the first, 242 × 1.12 =
            // 271.04 for the second, leaving 30000 − 513.04 = 29486.96.
            Assert.Equal(30000m - 242m - 242m * 1.12m, PlayerData.Instance.Coin);
            Car("5").BuyOnClick();
            // Car 5 is paid in jewels, and 20 − 17 = 3.
            Assert.Equal(3, PlayerData.Instance.Jewel);
            Car("2").VideoOnClick();
            // The video reward arrives after a few frames, so the seat and price checks run only
            // after this wait.
            TestGame.Wait(0.1f);
            // One video purchase also raised car 2's coin price once, from 110 to 123.2.
            Assert.Equal(Util.Format(110m * 1.12m), Car("2").countText.text);
            // Counts seats per car id: one car 2 from the video, two car 3 and one car 5.
            Assert.Equal(new[] { 1, 2, 1 }, new[] { 2, 3, 5 }.Select(id => PlayerData.Instance.SeatList.Count(s => s.carId == id)));

            TestGame.Active<ShopPanel>().PropOnClick();
            Card("赚钱卡 Lv.1").BuyOnClick();
            Card("省钱卡 Lv.1").BuyOnClick();
            Assert.Equal(0.2f, PlayerData.Instance.ShopEarnCoinPercent);
            Assert.Equal(0.05f, PlayerData.Instance.BuyCarDiscount);
            // BuffCard goes from 1, as the failure test below confirms, to 2 after the card
            // purchases.
            Assert.Equal(2, PlayerData.Instance.BuffCard);
            TestGame.Active<ShopPanel>().CarOnClick();
            // The earlier 1.12² price rise and the 0.05 discount combine: 242 × 1.2544 × 0.95 =
            // 288.38656.
            Assert.Equal(Util.Format(242m * 1.12m * 1.12m * 0.95m), Car("3").countText.text);
        });
    }

    [Fact]
    public void ShortOfCoinsOrJewelsTheShopGivesTheTipAndChargesNothing()
    {
        TestGame.Run(() =>
        {
            StartWith("\"coin\":100,\"jewel\":2,\"playerLevel\":9,\"maxCarId\":6");
            TestGame.Active<MainPanel>().ShopOnClick();
            Car("3").BuyOnClick();
            Assert.Equal("金币不足", TipsPanel.Instance.tipsTxt.text);
            // About 2.1 s of frames pass between clicks, so each assertion reads the tip from the
            // most recent click.
            TestGame.Wait(2.1f);
            Car("5").BuyOnClick();
            Assert.Equal("钻石不足", TipsPanel.Instance.tipsTxt.text);
            TestGame.Wait(2.1f);
            TestGame.Active<ShopPanel>().PropOnClick();
            Card("赚钱卡 Lv.1").BuyOnClick();
            Assert.Equal("金币不足", TipsPanel.Instance.tipsTxt.text);
            Assert.Equal((100m, 2, 1), (PlayerData.Instance.Coin, PlayerData.Instance.Jewel, PlayerData.Instance.BuffCard));
            Assert.DoesNotContain(PlayerData.Instance.SeatList, s => s.carId > 0);
        });
    }

    [Fact]
    public void ReachingTheLevelUpExpGivesTheLevelRewardAndASeat()
    {
        TestGame.Run(() =>
        {
            StartWith("\"coin\":0");
            // Adding 30 exp to a new save opens the level-up panel for level 2.
            PlayerData.Instance.Exp += 30;
            LevelUpgradePanel panel = TestGame.Active<LevelUpgradePanel>();
            // below level 10 a seat, coins and jewels stand side by side
            Assert.Equal(new[] { -120f, 0f, 120f }, new[] { panel.seatGO, panel.coinGO, panel.jewelGO }.Select(g => g.transform.localPosition.x));
            panel.GetOnClick();
            // Taking the normal reward gives level 2, 850 coins and 3 jewels, and adds a seat, so
            // five seat items appear.
            Assert.Equal((2, 850m, 3), (PlayerData.Instance.PlayerLevel, PlayerData.Instance.Coin, PlayerData.Instance.Jewel));
            Assert.Equal(5, SeatPanel.Instance.GetComponentsInChildren<SeatItem>().Length);
            // the video doubles level 3's 1440 coins and 4 jewels
            PlayerData.Instance.Exp += 80;
            TestGame.Active<LevelUpgradePanel>().VideoOnClick();
            TestGame.Wait(0.1f);
            Assert.Null(TestGame.Active<LevelUpgradePanel>());
            // The video doubles level 3's reward: 850 + 2 × 1440 = 3730 coins and 3 + 2 × 4 = 11
            // jewels. The panel is already gone after 0.1 s.
            Assert.Equal((3, 850m + 2880m, 11), (PlayerData.Instance.PlayerLevel, PlayerData.Instance.Coin, PlayerData.Instance.Jewel));
        });
    }

    /// <summary>Coins the seats earn over 100 s.</summary>
    static decimal Earned100()
    {
        decimal before = PlayerData.Instance.Coin;
        // 100 s is 3000 frames of 1/30 s. The return value is what the seats earned during them,
        // offline and other payouts aside.
        TestGame.Wait(100);
        return PlayerData.Instance.Coin - before;
    }

    [Fact]
    public void TheSpeedBoostBoughtByJewelsAndVideoDoublesIncomeUntilItsCountDownEnds()
    {
        TestGame.Run(() =>
        {
            StartWith("\"jewel\":5,\"seatList\":[{\"carId\":1},{\"carId\":1},{\"carId\":1},{\"carId\":1}]");
            // Four car-1 seats at 1 coin a second earn about 400 in 100 s. The range allows for
            // frame rounding.
            Assert.InRange(Earned100(), 380m, 420m);
            TestGame.Active<MainPanel>().EarnCoinSpeedOnClick();
            TestGame.Active<EarnCoinSpeedPanel>().JewelOnClick();
            TestGame.Active<EarnCoinSpeedPanel>().VideoOnClick();
            TestGame.Wait(0.1f);
            // The jewel click costs 3 of the 5 jewels, and EarnCoinSpeed 1 doubles income to about
            // 800 per 100 s.
            Assert.Equal((2, 1f), (PlayerData.Instance.Jewel, PlayerData.Instance.EarnCoinSpeed));
            TestGame.Active<EarnCoinSpeedPanel>().CloseOnClick();
            Assert.InRange(Earned100(), 780m, 820m);
            // After those 100 s, 200 s of boost remain, shown as 03:20. Waiting 200.5 s ends it,
            // so the speed returns to 0 and income falls back to about 400.
            Assert.Equal("03:20", TestGame.Active<MainPanel>().earnCoinSpeedText.text);
            TestGame.Wait(200.5f);
            Assert.Equal((0f, "00:00"), (PlayerData.Instance.EarnCoinSpeed, TestGame.Active<MainPanel>().earnCoinSpeedText.text));
            Assert.InRange(Earned100(), 380m, 420m);
        });
    }

    [Fact]
    public void SeatsFilledWhileABoostRunsEarnAtTheBoostedRate()
    {
        TestGame.Run(() =>
        {
            // a boost still running in the save; a car bought into the fifth seat during it
            StartWith("\"coin\":1000,\"playerLevel\":2,\"earnCoinSpeed\":1,\"earnCoinSpeedTime\":900,\"seatList\":[{\"carId\":1},{\"carId\":1},{\"carId\":1},{\"carId\":1}]");
            // CarOnClick places a car 1 into the fifth seat, index 4. Five cars at the boosted
            // rate earn about 1000 per 100 s.
            TestGame.Active<MainPanel>().CarOnClick();
            Assert.Equal(1, PlayerData.Instance.SeatList[4].carId);
            Assert.InRange(Earned100(), 980m, 1020m);
        });
    }

    [Fact]
    public void TheFlyBoxGivesItsBonusForJewels()
    {
        TestGame.Run(() =>
        {
            // four cars fill the four seats, so car boxes stay in CarBoxNum
            StartWith("\"jewel\":5,\"seatList\":[{\"carId\":1},{\"carId\":1},{\"carId\":1},{\"carId\":1}]");
            TestGame.Active<MainPanel>().FlyBoxOnClick();
            // The reward is picked at random, so the test records whether bonus 0's text is shown
            // and expects the matching outcome.
            bool percent = TestGame.Active<FlyBoxPanel>().rewardText.text == LanguageData.Instance.GetText(FreeBonusData.Instance.GetDesc(0));
            TestGame.Active<FlyBoxPanel>().JewelOnClick();
            Assert.Equal(2, PlayerData.Instance.Jewel);
            // Either the turn earning percent becomes 4, or four car boxes wait in CarBoxNum
            // because every seat is full.
            Assert.Equal(percent ? (4f, 0) : (0f, 4), (PlayerData.Instance.TurnEarnCoinPercent, PlayerData.Instance.CarBoxNum));
            TestGame.Wait(0.1f);
            Assert.Null(TestGame.Active<FlyBoxPanel>());
        });
    }

    [Fact]
    public void JewelsBuyCoinsWorthTheHoursOfIncomeWhenThePanelOpens()
    {
        TestGame.Run(() =>
        {
            // one car of id 1 earns 1 coin a second; a second one is bought after the start
            StartWith("\"coin\":1000,\"jewel\":25,\"seatList\":[{\"carId\":1}]");
            TestGame.Active<MainPanel>().CarOnClick();
            TestGame.Active<MainPanel>().BuyCoinOnClick();
            ExchangeCoinItem hour = UnityEngine.Object.FindObjectsOfType<ExchangeCoinItem>().First(i => i.jewelCost.text == "10");
            // Two car-1 seats earn 2 coins a second, and 2 × 3600 = 7200, shown as 7.2K.
            Assert.Equal("7.2K", hour.coinGet.text);
            decimal coin = PlayerData.Instance.Coin;
            hour.ExchangeOnClick();
            Assert.Equal((15, coin + 2 * 3600), (PlayerData.Instance.Jewel, PlayerData.Instance.Coin));
            TestGame.Active<ExchangeCoinPanel>().CloseOnClick();
            TestGame.Active<MainPanel>().CarOnClick();
            TestGame.Active<MainPanel>().BuyCoinOnClick();
            // A third car was bought, so on reopening the entry shows 3 × 3600 = 10.8K. The price
            // follows the income at opening time.
            Assert.Equal("10.8K", hour.coinGet.text);
        });
    }

    [Fact]
    public void AJewelPackIsAddedOnlyWhenTheStoreAnswersSuccess()
    {
        TestGame.Run(() =>
        {
            StartWith("\"jewel\":0");
            TestGame.Active<MainPanel>().JewelOnClick();
            JewelItem pack = UnityEngine.Object.FindObjectsOfType<JewelItem>().First(i => i.countText.text == "x60");
            pack.BuyOnClick();
            // Without a store answer, the purchase adds nothing.
            Assert.Equal(0, PlayerData.Instance.Jewel);
            // Sets the store reply to "Success", so the next purchase adds 60 jewels.
            PayBuild.PayBuildPayManage.Instance.AnswerForTests("Success");
            pack.BuyOnClick();
            Assert.Equal(60, PlayerData.Instance.Jewel);
        });
    }

    [Fact]
    public void AfterTwoHoursAwayTheOfflinePanelGivesTheTieredCoins()
    {
        TestGame.Run(() =>
        {
            // 2 coins a second; 120 minutes away: 60 at x1 and 60 at x0.6 = 96 minutes of 120 coins
            StartWith("\"seatList\":[{\"carId\":1},{\"carId\":1}]", 7200);
            TestGame.Wait(0.1f);
            // The coin total is read after the panel appears, so only the offline payout is
            // measured: 96 minutes × 120 coins = 11520.
            decimal coin = PlayerData.Instance.Coin;
            TestGame.Active<OfflinePanel>().CloseOnClick();
            Assert.Equal(coin + 11520, PlayerData.Instance.Coin);
        });
    }
}
