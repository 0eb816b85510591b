/*
 * Holds the player's saved progress as one PlayerDataParam tree, loaded from the "PlayerData" JSON
 * text in the constructor and written back whole by SaveData. Properties read and write fields of
 * that tree directly. Many setters then invoke a matching Action so listeners can refresh, passing
 * the new value or, for earnings, a combined multiplier. No setter saves, so changes persist only
 * when SaveData is called afterwards. Mission and shop lists are addressed by 1-based ids, and two
 * getters pad their lists before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Derives from IJsonData&lt;PlayerData&gt;, whose InitData supplies the stored text and whose
/// SaveData receives the serialized tree.
/// </summary>
public class PlayerData : IJsonData<PlayerData>
{
    public const int MaxTicketCount = 3;
    /// <summary>
    /// Root of all saved state, replaced by the parsed object in the constructor; Param field
    /// initializers supply defaults for keys missing from the JSON.
    /// </summary>
    public PlayerDataParam playerData;

    /// <summary>
    /// Change callbacks are invoked only by property setters, through ?. so having no subscribers
    /// is fine.
    /// </summary>
    public System.Action<decimal> CoinChange;
    public System.Action<int> JewelChange;

    public System.Action<int> PlayerLevelChange;
    public System.Action<int> GameLevelChange;
    public System.Action<int> ExpChange;
    public System.Action CardLevelChange;
    public System.Action<int> MaxCarIdChange;

    public System.Action<float> EarnCoinPercentChange;
    public System.Action<float> TurnEarnCoinPercentTimeChange;
    public System.Action<float> EarnCoinSpeedChange;
    public System.Action<float> EarnCoinSpeedTimeChange;
    public System.Action<float> BuyCarDiscountChange;

    public PlayerData()
    {
        var text = InitData("PlayerData", true, false);
        // The text from InitData is parsed with Newtonsoft.Json into the whole tree.
        playerData = JsonConvert.DeserializeObject<PlayerDataParam>(text);
    }

    public void SaveData()
    {
        // Serializes the entire tree, including sections not exposed here such as propInfo.
        base.SaveData(JsonConvert.SerializeObject(playerData));
    }

    #region 数据处理

    public PlayerInfoParam GetPlayerInfo()
    {
        // Returns the live object; edits made through it skip every change callback.
        return playerData.playerInfo;
    }

    

    public MissionInfoParam GetMissionInfo()
    {
        return playerData.missionInfo;
    }

    #region PlayerInfo
    
    /// <summary>
    /// 门票数量
    /// </summary>
    public int TicketCount
    {
        get
        {
            return playerData.playerInfo.ticketCount;
        }
        set
        {
            // Ticket count has no callback, unlike Coin.
            playerData.playerInfo.ticketCount = value;
        }
    }

    /// <summary>
    /// 当前参赛ID
    /// </summary>
    public int CurGameCarId
    {
        get
        {
            return playerData.playerInfo.gameCarId;
        }
        set
        {
            playerData.playerInfo.gameCarId = value;
        }
    }

    /// <summary>
    /// 金币数量
    /// </summary>
    public decimal Coin
    {
        get
        {
            return playerData.playerInfo.coin;
        }
        set
        {
            playerData.playerInfo.coin = value;
            // Fires after storing, so listeners that read Coin see the new value.
            CoinChange?.Invoke(value);
        }
    }

    public int Jewel
    {
        get
        {
            return playerData.playerInfo.jewel;
        }
        set
        {
            playerData.playerInfo.jewel = value;
            JewelChange?.Invoke(value);
        }
    }

    /// <summary>
    /// 玩家等级
    /// </summary>
    public int PlayerLevel
    {
        get
        {
            return playerData.playerInfo.playerLevel;
        }
        set
        {
            playerData.playerInfo.playerLevel = value;
            PlayerLevelChange?.Invoke(value);
        }
    }
    
    /// <summary>
    /// 游戏等级
    /// </summary>
    public int GameLevel
    {
        get
        {
            return playerData.playerInfo.gameLevel;
        }
        set
        {
            playerData.playerInfo.gameLevel = value;
            GameLevelChange?.Invoke(value);
        }
    }
    /// <summary>
    /// 已经拥有的车ID:【座位ID】
    /// </summary>
    public List<SeatParam> SeatList
    {
        get
        {
            // Pads to 12 empty seats (carId 0, boxId 0) on every read; a list already longer than
            // 12 is kept as is.
            while (this.playerData.playerInfo.seatList.Count < 12)
            {
                this.playerData.playerInfo.seatList.Add(new SeatParam());
            }

            return playerData.playerInfo.seatList;
        }
    }

    /// <summary>
    /// 经验
    /// </summary>
    public int Exp
    {
        get
        {
            return playerData.playerInfo.exp;
        }
        set
        {
            playerData.playerInfo.exp = value;
            ExpChange?.Invoke(value);
        }
    }

    /// <summary>
    /// 车宝箱数量
    /// </summary>
    public int CarBoxNum
    {
        get
        {
            return playerData.playerInfo.carBoxNum;
        }
        set
        {
            playerData.playerInfo.carBoxNum = value;
        }
    }

    public int GetMissionFinishCount(int missionId)
    {
        // missionId is 1-based, so mission 1 reads index 0; countList starts empty, so it must
        // hold an entry for the id or List indexing throws.
        return playerData.missionInfo.countList[missionId - 1];
    }
    
    public bool GetMissionFinishState(int missionId)
    {
        return playerData.missionInfo.finishStateList[missionId - 1];
    }

    public void SetMissionFinishState(int missionId, bool state)
    {
        playerData.missionInfo.finishStateList[missionId - 1] = state;
    }

    /// <summary>
    /// 获得新车（GetNewCar）：完成条件是这一等级赛车的每个任务进度加一，并刷新其任务条。
    /// </summary>
    public void AddMissionCount(int carId)
    {
        // Bumps every mission of the car's sub-type whose first completion condition is this car
        // id, e.g. car 7 and mission 12 with a condition starting 7 raises countList[11] and
        // triggers "MissionCheck12".
        MissionData missionData = SingletonBase<MissionData>.Instance;
        foreach (int id in missionData.GetIdListByTaskSubType(missionData.GetSubTypeByCarId(carId)))
        {
            if (missionData.Get_complete_condition(id)[0] == carId)
            {
                playerData.missionInfo.countList[id - 1]++;
                EventManager.Trigger("MissionCheck" + id);
            }
        }
    }

    public int GetBuyCount(int index)
    {
        // The first call fills 50 zero counts; the index is 1-based, so 1 to 50 are valid after
        // that.
        if (playerData.playerInfo.shopList.Count == 0)
        {
            for (int i = 0; i < 50; i++)
            {
                playerData.playerInfo.shopList.Add(0);
            }
        }

        return playerData.playerInfo.shopList[index - 1];
    }
    
    public void AddBuyCount(int index, int addCount)
    {
        // Doesn't pad the list itself, so it relies on GetBuyCount or saved data having filled it.
        playerData.playerInfo.shopList[index-1] += addCount;
    }

    /// <summary>
    /// 赚钱卡
    /// </summary>
    public int BuffCard
    {
        get
        {
            return playerData.playerInfo.buffCard;
        }
        set
        {
            playerData.playerInfo.buffCard = value;
            // Both card setters fire the same parameterless callback.
            CardLevelChange?.Invoke();
        }
    }

    /// <summary>
    /// 省钱卡
    /// </summary>
    public int DiscountCard
    {
        get
        {
            return playerData.playerInfo.discountCard;
        }
        set
        {
            playerData.playerInfo.discountCard = value;
            CardLevelChange?.Invoke();
        }
    }

    public int MaxCarId
    {
        get
        {
            return playerData.playerInfo.maxCarId;
        }
        set
        {
            playerData.playerInfo.maxCarId = value;
            MaxCarIdChange?.Invoke(value);
        }
    }
    
    
    
    /// <summary>
    /// 商店提升收益【永久提升】
    /// </summary>
    public float ShopEarnCoinPercent
    {
        get
        {
            return playerData.playerInfo.shopEarnCoinPercent;
        }
        set
        {
            playerData.playerInfo.shopEarnCoinPercent = value;
            // Both earning setters report the total multiplier 1 + shop + turn, e.g. 0.2 and 0.5
            // give 1.7.
            EarnCoinPercentChange?.Invoke(1 + ShopEarnCoinPercent + TurnEarnCoinPercent);
        }
    }
    /// <summary>
    /// 转盘奖励提升收益
    /// </summary>
    public float TurnEarnCoinPercent
    {
        get
        {
            return playerData.playerInfo.turnEarnCoinPercent;
        }
        set
        {
            playerData.playerInfo.turnEarnCoinPercent = value;
            EarnCoinPercentChange?.Invoke(1 + ShopEarnCoinPercent + TurnEarnCoinPercent);
        }
    }

    /// <summary>
    /// 转盘奖励提升收益剩余时间
    /// </summary>
    public float TurnEarnCoinPercentTime
    {
        get
        {
            return playerData.playerInfo.turnEarnCoinPercentTime;
        }
        set
        {
            playerData.playerInfo.turnEarnCoinPercentTime = value;
            TurnEarnCoinPercentTimeChange?.Invoke(value);
        }
    }

    /// <summary>
    /// 转盘赚金币加成
    /// </summary>
    public float EarnCoinSpeed
    {
        get
        {
            return playerData.playerInfo.earnCoinSpeed;
        }
        set
        {
            playerData.playerInfo.earnCoinSpeed = value;
            // Listeners receive 1 + value, not the stored bonus.
            EarnCoinSpeedChange?.Invoke(1 + value);
        }
    }

    /// <summary>
    /// 转盘赚金币加成剩余时间
    /// </summary>
    public float EarnCoinSpeedTime
    {
        get
        {
            return playerData.playerInfo.earnCoinSpeedTime;
        }
        set
        {
            // Clamped to 0 through 1800 (30 × 60) before storing and reporting, e.g. 2000 becomes
            // 1800 and -5 becomes 0.
            value = Mathf.Clamp(value, 0, 30 * 60);
            playerData.playerInfo.earnCoinSpeedTime = value;
            EarnCoinSpeedTimeChange?.Invoke(value);
        }
    }

    /// <summary>
    /// 买车折扣
    /// </summary>
    public float BuyCarDiscount
    {
        get
        {
            return playerData.playerInfo.buyCarDiscount;
        }
        set
        {
            playerData.playerInfo.buyCarDiscount = value;
            BuyCarDiscountChange?.Invoke(value);
        }
    }


    /// <summary>
    /// These timestamp properties store longs and fire no callbacks.
    /// </summary>
    public long OfflineTS
    {
        get { return playerData.playerInfo.offlineTS; }
        set
        {
            playerData.playerInfo.offlineTS = value;
        }
    }

    public long LastFreeCarUpgradeTS
    {
        get { return playerData.playerInfo.lastFreeCarUpgradeTS; }
        set
        {
            playerData.playerInfo.lastFreeCarUpgradeTS = value;
        }
    }
    
    public long VideoFreeCarGetTS
    {
        get { return playerData.playerInfo.videoFreeCarGetTS; }
        set
        {
            playerData.playerInfo.videoFreeCarGetTS = value;
        }
    }

    #endregion
    
    #region Lottery

    /// <summary>
    /// Plain pass-throughs to lotteryInfo with no callbacks.
    /// </summary>
    public int LotteryFreeADTimes
    {
        get { return playerData.lotteryInfo.adFreeCountTimes; }
        set { playerData.lotteryInfo.adFreeCountTimes = value;}
    }
    
    public long LotteryRecoverTS
    {
        get { return playerData.lotteryInfo.lastRecoverTime; }
        set { playerData.lotteryInfo.lastRecoverTime = value;}
    }  

    #endregion
  
    #region Guide

    /// <summary>
    /// 是否新手完成
    /// </summary>
    public bool IsFinishGuide
    {
        get
        {
            return playerData.guideInfo.isFinishGuide;
        }
        set
        {
            playerData.guideInfo.isFinishGuide = value;
        }
    }
    
    /// <summary>
    /// 是否完成一次玩法展示
    /// </summary>
    public bool IsFinishShowPlayGameGuide
    {
        get
        {
            return playerData.guideInfo.isFinishShowPlayGameGuide;
        }
        set
        {
            playerData.guideInfo.isFinishShowPlayGameGuide = value;
        }
    }
    /// <summary>
    /// 新手进度
    /// </summary>
    public int GuideStep
    {
        get
        {
            return playerData.guideInfo.guideStep;
        }
        set
        {
            playerData.guideInfo.guideStep = value;
        }
    }
    #endregion
    
    public List<string> ExchangeCodeList
    {
        get
        {
            // Exposes the live list, so callers can change it directly.
            return playerData.playerInfo.exchangeCodeList;
        }
    }

    public void AddExchangeCode(string code)
    {
        // Appends without checking for duplicates.
        playerData.playerInfo.exchangeCodeList.Add(code);
    }
    
    /// <summary>
    /// 用户名
    /// </summary>
    public string UserName
    {
        get
        {
            return playerData.playerInfo.userName;
        }
        set
        {
            playerData.playerInfo.userName = value;
        }
    }
    

    #endregion
}

/// <summary>
/// Each section is created by its initializer, so a new player, or JSON without a section, still
/// gets defaults.
/// </summary>
public class PlayerDataParam
{
    public PlayerInfoParam playerInfo = new PlayerInfoParam();

    public PropInfoParam propInfo = new PropInfoParam();

    public MissionInfoParam missionInfo = new MissionInfoParam();

    public LotteryParam lotteryInfo = new LotteryParam();

    public GuideParam guideInfo = new GuideParam();
}

/// <summary>
/// 玩家基本信息
/// </summary>
public class PlayerInfoParam
{
    //玩家等级
    public int playerLevel = 1;
    
    //游戏等级
    public int gameLevel = 1;
    
    //开放格子等级
    public int maxDistance;

    //金币数量
    public decimal coin;
    
    //钻石数量
    public int jewel;
    
    //参赛车ID
    public int gameCarId = 1;

    //最高合成ID
    public int maxCarId = 1;

    //氪金熊ID
    public int aotemanId = 1;
    
    //已经拥有的车【已经有的车】
    public List<SeatParam> seatList = new List<SeatParam>();

    //商店信息
    public List<int> shopList = new List<int>();
    
    //经验
    public int exp = 0;

    //日常签到
    public int dailySignIndex = 0;

    //上次日常签到时间
    public long lastDailySignTS = 0;

    //上次登陆时间
    public long offlineTS = 0;
    
    //上次免费合成车时间
    public long lastFreeCarUpgradeTS = 0;

    //视频免费获得车
    public long videoFreeCarGetTS = 0;

    //赚钱卡
    public int buffCard = 1;

    //商店提升收益[永久提升]
    public float shopEarnCoinPercent;
    
    //转盘奖励提升收益
    public float turnEarnCoinPercent;

    /// <summary>
    /// Remaining time for the turn earning bonus, read and written through TurnEarnCoinPercentTime.
    /// </summary>
    public float turnEarnCoinPercentTime;
    
    //转盘赚金币加成
    public float earnCoinSpeed;

    /// <summary>
    /// Remaining time for the earn speed bonus; EarnCoinSpeedTime keeps it within 0 to 1800.
    /// </summary>
    public float earnCoinSpeedTime;

    //省钱卡
    public int discountCard = 1;

    //买车折扣
    public float buyCarDiscount;
    
    //车宝箱
    public int carBoxNum = 0;

    //门票数量
    public int ticketCount;
    //上次刷新门票时间
    public long lastRefreshTicketTS;
    
    //用户名
    public string userName = "玩家";
    
    public List<string> exchangeCodeList = new List<string>();
}

/// <summary>
/// One seat slot; SeatList's padding adds these with both ids at 0.
/// </summary>
public class SeatParam
{
    public int carId;
    public int boxId;
}

/// <summary>
/// An empty section, yet still serialized as part of PlayerDataParam.
/// </summary>
public class PropInfoParam
{
}

/// <summary>
/// 任务信息
/// </summary>
public class MissionInfoParam
{
    //上次刷新任务时间
    public long lastRefreshMissonTS;
    /// <summary>
    /// Indexed by missionId - 1 through GetMissionFinishCount and AddMissionCount.
    /// </summary>
    public List<int> countList = new List<int>();
    /// <summary>
    /// Indexed by missionId - 1 through GetMissionFinishState and SetMissionFinishState.
    /// </summary>
    public List<bool> finishStateList = new List<bool>();
}

public class LotteryParam
{
    //下次次免费奖券的时间
    public long lastRecoverTime;
    //免费领次数
    public int adFreeCountTimes = 3;
}

public class GuideParam
{
    //是否完成新手引导
    public bool isFinishGuide;
    //是否完成一次玩法展示
    public bool isFinishShowPlayGameGuide;
    //进度
    public int guideStep = 1;
}

/// <summary>
/// Not referenced by PlayerData; volumes and sensitivity default to 1 and the forced quality level
/// to High.
/// </summary>
public class SettingDataParam
{
    public LanguageType language;

    public float musicVol = 1f;

    public float soundVol = 1f;

    public float sensitivity = 1f;

    public DevicesQualityLevel detectQualityLevel = DevicesQualityLevel.UnKnow;
    
    public DevicesQualityLevel forceSetQualityLevel = DevicesQualityLevel.High;
}
