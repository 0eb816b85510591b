/// <summary>
/// 统计事件类型。
/// </summary>
public enum CollectEventType
{
    /// <summary>
    /// SendEvent writes each name as text after "CollectEvent: ", so the log shows names, not the
    /// implicit numbers. The AD_ group comes first and each group is in alphabetical order.
    /// </summary>
    AD_AirDrop,
    AD_Deluxe,
    AD_DoubleEarning,
    AD_EndlessEnd,
    AD_FreeCarLevelUp,
    AD_GetFreeCar,
    AD_GetTicket,
    AD_Lottery,
    AD_OfflineEarning,
    AD_PlayerLevelUp,
    AD_Signin,
    AD_StageEnd,
    AD_StageRevive,
    AD_UnLockNewCar,
    AirPackage,
    BoostPrice,
    BuyCar,
    CarUnLock,
    DaysLogin,
    DoubleEarning,
    EndLess,
    FailStage,
    FreeCarBox,
    FreeCarLevelUp,
    Guide,
    MergeCar,
    Mission,
    PassStage,
    QuickBuyCar,
    SellCar,
    StageRevive,
    TurnTable,
    UserLevel
}
