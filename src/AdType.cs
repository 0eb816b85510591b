/// <summary>
/// 激励视频广告位，名字即传给广告 SDK 的广告位名。
/// </summary>
public enum AdType
{
    /// <summary>
    /// PlayAD passes adType.ToString() as the placement, so renaming a member changes the placement
    /// name that gets sent.
    /// </summary>
    CarUpgrade,
    ChallengeGameEnd,
    EarnCoinSpeed,
    FlyBox,
    FreeCarLevelUp,
    GetTicket,
    LevelUpgrade,
    Lottery,
    Offline,
    Reborn,
    RichBox,
    ShopGetCar,
    SignIn,
    WinLevelGame
}
