/*
 * Each test runs its body inside TestGame.Run, starts from a new save, and checks one base
 * service: the data tables, the player save, the start screen or the panel stack. A later Run in
 * the same test sees what an earlier one saved, which is how reloading is checked.
 */
using System.IO;
using Xunit;

/// <summary>The game's own base classes: tables, the save, the panel stack.</summary>
public class CoreTests
{
    [Fact]
    public void TablesAreReadByIntAndStringIdAndAMissingCellIsLeftOut()
    {
        TestGame.Run(() =>
        {
            TestGame.NewSave();
            Assert.Equal("Car02", CarData.Instance.GetName("2"));
            Assert.Equal(22m, CarData.Instance.GetSellGold(2));
            Assert.Equal("金币不足", LanguageData.Instance.GetValue("coinEnough"));
            Assert.Equal(5, AdsCarData.Instance.GetRandomWeightList(1).Count);
            // An id with no rows yields an empty list rather than an error.
            Assert.Empty(AdsCarData.Instance.GetRandomWeightList(999));
        });
    }

    [Fact]
    public void PlayerDataSavedIsLoadedAgain()
    {
        TestGame.Run(() =>
        {
            TestGame.NewSave();
            PlayerData.Instance.Coin = 12345;
            PlayerData.Instance.SaveData();
        });
        // This Run calls no NewSave, so the coin can only come from the file the first Run saved.
        TestGame.Run(() => Assert.Equal(12345m, PlayerData.Instance.Coin));
    }

    [Fact]
    public void TheGameStartsOnMainPanelWithTheSavedCoins()
    {
        TestGame.Run(() =>
        {
            string dir = TestGame.NewSave();
            File.WriteAllText(Path.Combine(dir, "PlayerData.json"), "{\"playerInfo\":{\"coin\":777}}");
            TestGame.Start();
            Assert.Equal("777", TestGame.Active<MainPanel>().coinText.text);
        });
    }

    [Fact]
    public void HidePanelClosesOnlyTheTopPopup()
    {
        TestGame.Run(() =>
        {
            TestGame.NewSave();
            TestGame.Start();
            UIManager.Instance.ShowPanel(PanelType.ShopPanel);
            UIManager.Instance.ShowPanel(PanelType.SettingPanel);
            // The one-second waits let each panel's show and hide finish before the stack is
            // checked.
            TestGame.Wait(1);
            UIManager.Instance.HidePanel();
            TestGame.Wait(1);
            Assert.Null(TestGame.Active<SettingPanel>());
            Assert.NotNull(TestGame.Active<ShopPanel>());
            Assert.NotNull(TestGame.Active<MainPanel>());
        });
    }
}
