/// <summary>
/// 界面类型，名字即 Resources/UI/Panel 下的预制体名。UIManager 按此顺序加载并 Init，MainPanel 必须第一个。
/// </summary>
public enum PanelType
{
    /// <summary>
    /// UIManager.Init walks Enum.GetValues, which returns members in value order, so moving
    /// MainPanel from first place changes which panel runs Init first.
    /// </summary>
    MainPanel,
    GamePanel,
    ShopPanel,
    SettingPanel,
    MissionPanel,
    SignInPanel,
    LotteryPanel,
    CarSelectPanel,
    EarnCoinSpeedPanel,
    FlyBoxPanel,
    ExchangeCoinPanel,
    JewelPanel,
    TicketPanel,
    LevelUpgradePanel,
    CarUpgradePanel,
    FreeCarLevelUpPanel,
    RichBoxPanel,
    OfflinePanel,
    GuidePanel,
    GamePlayGuidePanel,
    RebornPanel,
    LosePanel,
    WinPanel,
    AoteManUnlockPanel,
    ChallengeEndPanel
}
