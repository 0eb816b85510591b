/*
 * Computes coin income and car drops for the parking lot from PlayerData and the static data
 * tables. Per-second income sums GetCarEarn over the unlocked seats that hold a car and no box;
 * the offline reward and the turntable money reward build on that sum. GetCarEarn applies the
 * turntable and shop percentage bonuses, and GetCarEarnSpeed multiplies the EarnCoinSpeed factor
 * on top. The seat helpers list free seats among the first GetSeatCount seats, and
 * GetFreeDropCarId draws a car level from a weighted table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 汽车帮助类
/// </summary>
public class CarHelper : SingletonBase<CarHelper>
{
    /// <summary>
    /// 获得收益速率
    /// </summary>
    public decimal GetCarEarnSpeed()
    {
        decimal perSecond = GetCarEarnPerSecond();
        // Example: a per-second sum of 200 with EarnCoinSpeed 1 gives 200 * (1 + 1) = 400.
        decimal earnPercent = decimal.One + (decimal)SingletonBase<PlayerData>.Instance.EarnCoinSpeed;
        return perSecond * earnPercent;
    }

    /// <summary>
    /// 获取每秒赚的钱数
    /// </summary>
    public decimal GetCarEarnPerSecond()
    {
        decimal perSecond = 0;
        // Only the seats unlocked at the current player level are counted, so SeatList must hold
        // at least this many entries.
        int seatCount = PositionData.Instance.GetSeatCount(SingletonBase<PlayerData>.Instance.PlayerLevel);
        List<SeatParam> parkingList = SingletonBase<PlayerData>.Instance.SeatList;
        for (int i = 0; i < seatCount; i++)
        {
            SeatParam seatParam = parkingList[i];
            // A seat with a box on it earns nothing, even if it also holds a car.
            if (seatParam.carId > 0 && seatParam.boxId == 0)
            {
                perSecond += GetCarEarn(seatParam.carId);
            }
        }

        return perSecond;
    }

    /// <summary>
    /// 获取离线赚钱总额
    /// </summary>
    public decimal GetOfflineReward(int offlineTime)
    {
        decimal offlineReward = 0;
        //以分钟为单位
        int minuteIndex = offlineTime / 60;
        //每分钟赚的钱
        decimal perMinute = GetCarEarnPerSecond() * 60;
        // The loop expects tiers sorted by ascending minTime. Each tier pays its own multiple for
        // the minutes that fall inside it. Example: 7500 s gives 125 minutes; with tiers 0-60 x1,
        // 60-120 x0.5, 120-240 x0.2 and perMinute 100, the result is 6000 + 3000 + 100 = 9100.
        List<OfflineReward> offlineRewardList = SingletonBase<OfflineRewardData>.Instance.GetOfflineRewardList();
        for (int i = 0; i < offlineRewardList.Count; i++)
        {
            OfflineReward curData = offlineRewardList[i];
            int minTime = curData.minTime;
            int maxTime = curData.maxTime;
            float multiple = curData.multiple;
            // Stops at the first tier that starts at or after the elapsed minutes. Because
            // offlineTime / 60 truncates, anything under 60 s gives 0 minutes and, with a first
            // tier starting at 0, no reward.
            if (minuteIndex <= minTime)
            {
                break;
            }

            float offlineMinutePart = 0;
            //当前位置大于等于最大值
            if (minuteIndex >= maxTime)
            {
                // Full tier: all of its minutes count and the loop goes on to the next tier.
                offlineMinutePart = maxTime - minTime;
            }
            else
            {
                // Partial tier: only the minutes past its start count. Later tiers then start at
                // or after minuteIndex, so the next pass breaks.
                offlineMinutePart = minuteIndex - minTime;
            }

            decimal multipleRewardPart = perMinute * (decimal)offlineMinutePart * (decimal)multiple;
            offlineReward += multipleRewardPart;
        }

        return offlineReward;
    }

    /// <summary>
    /// 获得赚钱速率
    /// 赚钱公式：基础赚钱速度*(1+抽奖加成+商店加成)
    /// </summary>
    public decimal GetCarEarn(int carId)
    {
        decimal earnPercent = GetEarnCoinPercent();
        return SingletonBase<CarData>.Instance.GetOutputGoldSecond(carId) * earnPercent;
    }

    public decimal GetEarnCoinPercent()
    {
        // Example: TurnEarnCoinPercent 4 and ShopEarnCoinPercent 0.5 give a factor of 1 + 4 + 0.5
        // = 5.5.
        return decimal.One + (decimal)SingletonBase<PlayerData>.Instance.TurnEarnCoinPercent + (decimal)SingletonBase<PlayerData>.Instance.ShopEarnCoinPercent;
    }

    /// <summary>
    /// 从已有车辆列表中掉落车辆，概率掉落
    /// </summary>
    public int GetFreeDropCarId(bool isAds)
    {
        List<int> randomWeightList = null;
        List<int> randomLevelList = null;
        // MaxCarId picks which row of the ads or free drop table is used.
        int curCarLevel = SingletonBase<PlayerData>.Instance.MaxCarId;
        if (isAds)
        {
            randomWeightList = SingletonBase<AdsCarData>.Instance.GetRandomWeightList(curCarLevel);
            randomLevelList = SingletonBase<AdsCarData>.Instance.GetRandomLevelList(curCarLevel);
        }
        else
        {
            randomWeightList = SingletonBase<FreeCarData>.Instance.GetRandomWeightList(curCarLevel);
            randomLevelList = SingletonBase<FreeCarData>.Instance.GetRandomLevelList(curCarLevel);
        }

        //根据随机池随机出当前抽到的车 key:随机池数量 ，value:车的等级
        int totalWeight = 0;
        for (int i = 0; i < randomWeightList.Count; i++)
        {
            totalWeight += randomWeightList[i];
        }

        // Unity's integer Random.Range excludes the upper bound, so randomValue is in [0,
        // totalWeight). Example: weights [50, 30, 20] and randomValue 65 pass 50, then stop at 80
        // and return the level at index 1.
        int randomValue = Random.Range(0, totalWeight);
        int randWeight = 0;
        for (int i = 0; i < randomWeightList.Count; i++)
        {
            randWeight += randomWeightList[i];
            if (randomValue < randWeight)
            {
                return randomLevelList[i];
            }
        }

        // Reached only when every weight is zero or the list is empty: Random.Range(0, 0) returns
        // 0 and 0 < 0 never matches.
        return -1;
    }

    /// <summary>
    /// 获取没有汽车的座位集合
    /// </summary>
    public List<int> GetNoHaveCarSeatList()
    {
        List<int> noHaveCarSeatIndexList = new List<int>();
        int seatCount = PositionData.Instance.GetSeatCount(SingletonBase<PlayerData>.Instance.PlayerLevel);
        List<SeatParam> parkingList = SingletonBase<PlayerData>.Instance.SeatList;
        for (int seat = 0; seat < seatCount; seat++)
        {
            // A free seat needs both no car and no box.
            if (parkingList[seat].carId == 0 && parkingList[seat].boxId == 0)
            {
                noHaveCarSeatIndexList.Add(seat);
            }
        }

        return noHaveCarSeatIndexList;
    }

    public int GetNoHaveCarsLength()
    {
        return GetNoHaveCarSeatList().Count;
    }

    /// <summary>
    /// 获取随机的车库位置
    /// </summary>
    public int GetRandomSeatIndex()
    {
        // Needs at least one free seat: on an empty list Random.Range(0, 0) returns 0 and indexing
        // seatList[0] throws ArgumentOutOfRangeException.
        List<int> seatList = GetNoHaveCarSeatList();
        int randomIndex = Random.Range(0, seatList.Count);
        return seatList[randomIndex];
    }
}
