/// <summary>
/// 广告打点：界面打开时发 XxxStart，关闭时发 XxxEnd。
/// </summary>
public enum AdPointType
{
    /// <summary>
    /// The log shows each member's name, because SendPointType writes the enum itself after
    /// "AdPoint: ", so renaming a member changes the logged text.
    /// </summary>
    ChallengeStart,
    ChallengeEnd,
    FlyBoxStart,
    FlyBoxEnd,
    FreeCarLevelUpStart,
    FreeCarLevelUpEnd,
    LoseStart,
    LoseEnd,
    LotteryStart,
    LotteryEnd,
    MissionStart,
    MissionEnd,
    OfflineStart,
    OfflineEnd,
    RebornStart,
    RebornEnd,
    SettingStart,
    SettingEnd,
    ShopStart,
    ShopEnd,
    SignInStart,
    SignInEnd,
    WinStart,
    WinEnd
}
