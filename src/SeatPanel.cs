/*
 * Runs the car-merging board. Each seat sits at a level-based position, is backed by a SeatParam
 * from the player's seat list and is shown by a pooled SeatItem. A drag from a seat spawns a
 * floating CarItem; on release the car is trashed, merged, swapped or left in place depending on
 * the target. A 20-second timer and offline time drop boxes onto seats, and a seat's boxId blocks
 * dragging and dropping until OpenBox clears it. Init must run first, since it sets Instance, the
 * pool, the canvas and the lists the other methods use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SeatPanel : EventTrigger
{
    public static SeatPanel Instance;
    Canvas canvas;

    public List<SeatItem> seatItemList = new List<SeatItem>();
    /// <summary>
    /// Seat positions for the current level; index i matches seatItemList[i] and seatParamList[i].
    /// </summary>
    List<Vector2> positionList;
    Vector2 trashPosition;
    float radius = 90;

    /// <summary>
    /// Start and end seat indexes of the current drag; -1 means no seat and int.MinValue means the
    /// trash area.
    /// </summary>
    int sIndex;
    int eIndex;
    bool isDrag;
    CarItem moveCar;
    CarItem leftCar;
    CarItem rightCar;

    List<SeatParam> seatParamList;

    PathologicalGames.SpawnPool uiPool;

    float m_CurDropCarTime;
    int freeCarBoxNumber;


    public void Init()
    {
        Instance = this;
        SingletonBase<PlayerData>.Instance.PlayerLevelChange += PlayerLevelChange;
        uiPool = PathologicalGames.PoolManager.Pools["UIPool"];
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        seatParamList = SingletonBase<PlayerData>.Instance.SeatList;
        int playerLevel = SingletonBase<PlayerData>.Instance.PlayerLevel;
        positionList = PositionData.Instance.GetPositionList(playerLevel);
        trashPosition = PositionData.Instance.GetTrashPosition();
        for (int i = 0; i < positionList.Count; i++)
        {
            Transform panelTran = uiPool.Spawn("SeatItem", transform);
            panelTran.localPosition = positionList[i];
            panelTran.localScale = Vector3.one;
            SeatItem item = panelTran.GetComponent<SeatItem>();

            // Boxes are not rebuilt on load: every seat starts with boxId 0, and any car id it
            // holds stays.
            seatParamList[i].boxId = 0;

            item.Init();
            item.SetData(seatParamList[i]);
            this.seatItemList.Add(item);
        }

        // The drop timer starts full, and the offline-time drop runs once right away.
        m_CurDropCarTime = 20f;
        EventManager.Add("JudgeDropFreeCar", JudgeDropFreeCar);
        EventManager.Add("JudgeDropRichCar", JudgeDropRichCar);

        EventManager.Trigger("JudgeDropFreeCar");
        MainPanel.Instance.tipGO.SetActive(false);
    }

    public void Show()
    {
        fixEndDrag();
    }

    void PlayerLevelChange(int playerLevel)
    {
        // Levels above 9 add no seat. Each handled level-up is taken to add exactly one position:
        // a new seat is made for the last index, then every seat moves to the new layout.
        if(playerLevel > 9)
        {
            return;
        }
        positionList = PositionData.Instance.GetPositionList(playerLevel);
        Transform panelTran = uiPool.Spawn("SeatItem", transform);
        panelTran.localScale = Vector3.one;
        SeatItem item = panelTran.GetComponent<SeatItem>();
        int index = positionList.Count-1;
        item.Init();
        item.SetData(seatParamList[index]);
        this.seatItemList.Add(item);
        for (int i = 0; i < positionList.Count; i++)
        {
            seatItemList[i].transform.localPosition = positionList[i];
        }
    }

    int GetPositionIndex(Vector2 localPoint)
    {
        // Trash is tested first, so a point inside both the trash circle and a seat circle counts
        // as trash.
        if(Vector2.Distance(localPoint, trashPosition) < radius)
        {
            return int.MinValue;
        }

        for (int i = 0; i < positionList.Count; i++)
        {
            // Seat centres are shifted 10 units up and the first one within 90 wins; a point at
            // (0,95) against a seat at (0,0) is 85 from (0,10), so it hits that seat.
            if (Vector2.Distance(localPoint, positionList[i] + new Vector2(0, 10)) < radius)
            {
                return i;
            }
        }
        return -1;
    }

    public Vector2 GetLocalPoint(Vector2 screenPoint)
    {
        Vector2 point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                                                                screenPoint,
                                                                canvas.worldCamera, out point);
        // Only the panel's local y is subtracted, so y is measured relative to this panel while x
        // is used as the canvas gives it.
        point = point - new Vector2(0, transform.localPosition.y);
        return point;
    }


    public override void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 localPosition = GetLocalPoint(eventData.position);

        sIndex = GetPositionIndex(localPosition);

        // Short-circuiting stops the negative results -1 and int.MinValue from indexing the list;
        // only an occupied seat without a box can be dragged.
        isDrag = sIndex >= 0 && seatParamList[sIndex].carId > 0 && seatParamList[sIndex].boxId == 0;
        if (!isDrag)
        {
            return;
        }

        seatItemList[sIndex].SetActive(true);
        Transform tran = uiPool.Spawn("CarItem", transform);
        tran.localScale = Vector3.one;
        tran.SetAsLastSibling();
        moveCar = tran.GetComponent<CarItem>();
        moveCar.Init(seatParamList[sIndex]);
        moveCar.SetPosition(localPosition);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }
        Vector2 localPosition = GetLocalPoint(eventData.position);
        moveCar.SetPosition(localPosition);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!isDrag)
        {
            return;
        }

        Vector2 localPosition = GetLocalPoint(eventData.position);
        eIndex = GetPositionIndex(localPosition);

        seatItemList[sIndex].SetActive(false);
        uiPool.Despawn(moveCar.transform);

        MainPanel.Instance.tipGO.SetActive(false);
        if (eIndex == int.MinValue)
        {
            TrashCar();
            return;
        }
      
        // Checks run in order: trash, same seat, no seat, boxed target, same car, else swap. A
        // drop on an empty seat reaches the swap, since its car id 0 differs from the source's.
        if(sIndex == eIndex)
        {
            return;
        }
        if(eIndex == -1)
        {
            return;
        }
        if (seatParamList[eIndex].boxId > 0)
        {
            return;
        }
        if (seatParamList[sIndex].carId == seatParamList[eIndex].carId)
        {
            // Matching cars merge only below id 50; a matching pair at 50 or above stays where it
            // is.
            if(seatParamList[sIndex].carId < 50)
            {
                UpgradeCar();
            }
            return;
        }
        else
        {
            ExchangeCar();
        }
    }

    /// <summary>
    /// Called from Show to close out a drag still marked active. It restores the source seat and
    /// returns the floating car if that car is still active; isDrag is left as it is.
    /// </summary>
    void fixEndDrag()
    {
        if (!isDrag)
        {
            return;
        }
       
        if (sIndex >= 0)
        {
            seatItemList[sIndex].SetActive(false);
        }
        if (moveCar.gameObject.activeInHierarchy)
        {
            uiPool.Despawn(moveCar.transform);
        }

        MainPanel.Instance.tipGO.SetActive(false);
    }

    void ExchangeCar()
    {
        // Swaps the SeatParam entries themselves, so car id and box state move together, then
        // redraws both seats.
        SeatParam param = seatParamList[sIndex];
        seatParamList[sIndex] = seatParamList[eIndex];
        seatParamList[eIndex] = param;

        seatItemList[sIndex].SetData(seatParamList[sIndex]);
        seatItemList[eIndex].SetData(seatParamList[eIndex]);
    }

    /// <summary>
    /// Two copies of the target car play their move animations at the target seat while the data
    /// changes at once: the source empties and the target id rises by one, so two id 4 cars give id
    /// 5. The target seat is redrawn only by the coroutine, 0.3 seconds later.
    /// </summary>
    void UpgradeCar()
    {
        Transform leftCarTran = uiPool.Spawn("CarItem",transform);
        leftCarTran.localScale = Vector3.one;
        leftCarTran.SetAsLastSibling();
        leftCar = leftCarTran.GetComponent<CarItem>();
        leftCar.Init(seatParamList[eIndex]);
        leftCar.MoveLeft(positionList[eIndex]);

        Transform rightCarTran = uiPool.Spawn("CarItem",transform);
        rightCarTran.localScale = Vector3.one;
        rightCarTran.SetAsLastSibling();
        rightCar = rightCarTran.GetComponent<CarItem>();
        rightCar.Init(seatParamList[eIndex]);
        rightCar.MoveRight(positionList[eIndex]);

        // The end index is passed by value, so a new drag that changes eIndex during the delay
        // doesn't redirect the callback.
        StartCoroutine(UpgradeCarCallback(eIndex,leftCarTran,rightCarTran));

        seatParamList[sIndex].carId = 0;
        seatParamList[eIndex].carId += 1;
        seatItemList[sIndex].ChangeCarId();
     
        EventManager.Trigger("GetNewCar", seatParamList[eIndex].carId);
        EventManager.Trigger("CombieNewCar");

        EventManager.Trigger("JudgeDropRichCar");

        AudioManager.Instance.PlaySound(SoundName.Merge);
        CollectInfoEvent.SendEvent(CollectEventType.MergeCar,"CarId", seatParamList[eIndex].carId.ToString());
    }

    System.Collections.IEnumerator UpgradeCarCallback(int endIndex, Transform leftTran, Transform rightTran)
    {
        yield return new WaitForSeconds(0.3f);
        uiPool.Despawn(leftTran);
        uiPool.Despawn(rightTran);
        seatItemList[endIndex].ChangeCarId();

        // Experience is looked up by the pre-merge id, for example 4 for a new 5.
        SingletonBase<PlayerData>.Instance.Exp += SingletonBase<CarData>.Instance.GetMergeExp(seatParamList[endIndex].carId - 1);

        // A new highest car also becomes the current game car and opens the upgrade panel;
        // otherwise only a particle plays.
        if(seatParamList[endIndex].carId > SingletonBase<PlayerData>.Instance.MaxCarId)
        {
            SingletonBase<PlayerData>.Instance.MaxCarId = seatParamList[endIndex].carId;
            SingletonBase<PlayerData>.Instance.CurGameCarId = SingletonBase<PlayerData>.Instance.MaxCarId;
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.CarUpgradePanel);
        }
        else
        {
            MonoSingletonBase<SceneParticleController>.Instance.PlayParticle("UI_Upgrade01", seatItemList[endIndex].transform.position, 3f, null);
        }
    }

    void TrashCar()
    {
        int carId = seatParamList[sIndex].carId;
        // The sale price is added as decimal coins, and the freed seat may then take a pending
        // rich box through JudgeDropRichCar.
        decimal sellCoin = SingletonBase<CarData>.Instance.GetSellGold(carId);
        SingletonBase<PlayerData>.Instance.Coin += sellCoin;
        seatParamList[sIndex].carId = 0;
        seatItemList[sIndex].ChangeCarId();

        Transform tran = uiPool.Spawn("EarnItem", MainPanel.Instance.tipGO.transform.parent);
        tran.localScale = Vector3.one;
        tran.localPosition = Vector3.zero;
        tran.GetComponent<EarnItem>().Init(sellCoin);

        AudioManager.Instance.PlaySound(SoundName.BuyCar);

        EventManager.Trigger("JudgeDropRichCar");
        CollectInfoEvent.SendEvent(CollectEventType.SellCar, "CarId", carId.ToString());
    }



    /// <summary>
    /// 判断是否能掉落车
    /// </summary>
    void JudgeDropFreeCar()
    {
        // Seconds since the offline timestamp are cast to int and divided by 20 in integer maths,
        // so 130 seconds give 6 boxes; DropFreeCar then caps that by GetNoHaveCarsLength.
        int getCarNumber = Mathf.RoundToInt((int)(TimeTool.DateTimeToTimestamp(DateTime.Now) - SingletonBase<PlayerData>.Instance.OfflineTS) / 20);
        DropFreeCar(getCarNumber, CarBoxType.Free);
    }

    void JudgeDropRichCar()
    {
        if (SingletonBase<PlayerData>.Instance.CarBoxNum > 0)
        {
            // The stored count drops by the capped request: 4 stored with 2 slots drops 2 and
            // keeps 2. Ids skipped in CreateFreeDropCar still count as created.
            int createNum = DropFreeCar(SingletonBase<PlayerData>.Instance.CarBoxNum, CarBoxType.Car, true);
            SingletonBase<PlayerData>.Instance.CarBoxNum -= createNum;
        }
    }

    int DropFreeCar(int carCount, CarBoxType boxType, bool isAds = false)
    {
        int maxSeatNumber = SingletonBase<CarHelper>.Instance.GetNoHaveCarsLength();
        carCount = carCount < maxSeatNumber ? carCount : maxSeatNumber;
        if (carCount > 0)
        {
            CreateFreeDropCar(carCount, boxType, isAds);
        }
        return carCount;
    }

    public void OnUpdate(float deltaTime)
    {
        UpdateFreeDropCar(deltaTime);
        UpdateCarEarn(deltaTime);
    }
   
    void UpdateFreeDropCar(float deltaTime)
    {
        m_CurDropCarTime -= deltaTime;
        // The timer resets every 20 seconds even when no slot is free, and such a tick doesn't
        // advance the box counter. Otherwise five free boxes drop, then the sixth tick gives a
        // rich box and the count restarts.
        if (m_CurDropCarTime <= 0)
        {
            m_CurDropCarTime = 20f;
            if (SingletonBase<CarHelper>.Instance.GetNoHaveCarsLength() == 0)
            {
                return;
            }
            freeCarBoxNumber++;
            if(freeCarBoxNumber > 5)
            {
                freeCarBoxNumber = 0;
                CreateFreeDropCar(1, CarBoxType.Rich);
            }
            else
            {
                CreateFreeDropCar(1, CarBoxType.Free);
            }

        }
    }

    void UpdateCarEarn(float deltaTime)
    {
        for (int i = 0; i < seatItemList.Count; i++)
        {  
            seatItemList[i].OnUpdate(deltaTime);
        }
    }

    /// <summary>
    /// 创建免费赠送的盒子
    /// </summary>
    public void CreateFreeDropCar(int carCount, CarBoxType boxType, bool isAds = false)
    {
        for (int j = 0; j < carCount; j++)
        {
            int seatIndex = SingletonBase<CarHelper>.Instance.GetRandomSeatIndex();
            int carId = SingletonBase<CarHelper>.Instance.GetFreeDropCarId(isAds);
            // Ids of zero or less are skipped, so fewer boxes than requested can appear.
            if (carId > 0)
            {
                CreateCarBox(seatIndex, boxType, carId);
            }
        }
    }

    void CreateCarBox(int seatIndex, CarBoxType boxType, int carId)
    {
        string boxName = "FreeBoxItem";
        // Types not listed fall back to the free box prefab.
        switch(boxType)
        {
            case CarBoxType.Free:
                boxName = "FreeBoxItem";
                break;
            case CarBoxType.Car:
                boxName = "CarBoxItem";
                break;
            case CarBoxType.Shop:
                boxName = "ShopBoxItem";
                break;
            case CarBoxType.Rich:
                boxName = "RichBoxItem";
                break;
        }
        Transform boxTran = uiPool.Spawn(boxName, seatItemList[seatIndex].transform);
        boxTran.localScale = Vector3.one;
        boxTran.localPosition = Vector3.zero;
        BoxItem boxItem = boxTran.GetComponent<BoxItem>();
        // A rich box carries no car, so the seat keeps its id; every box type is stored as its
        // integer value in boxId.
        if (boxType != CarBoxType.Rich)
        {
            seatParamList[seatIndex].carId = carId;
        }
        seatParamList[seatIndex].boxId = (int)boxType;
        boxItem.Init(seatIndex, boxType);
    }

    public void OpenBox(int seatIndex, Transform boxTran, CarBoxType boxType)
    {
        uiPool.Despawn(boxTran);

        seatParamList[seatIndex].boxId = 0;
        // Rich boxes leave the car untouched, so only other box types redraw the seat and report a
        // new car. The sound plays only while the panel's parent is active.
        if (boxType != CarBoxType.Rich)
        {
            seatItemList[seatIndex].ChangeCarId();
            EventManager.Trigger("GetNewCar", seatParamList[seatIndex].carId);
        }

        if(transform.parent.gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySound(SoundName.Merge);
        }
    }

    public void BuyCar(int carId)
    {
        int seatIndex = SingletonBase<CarHelper>.Instance.GetRandomSeatIndex();
        seatParamList[seatIndex].carId = carId;
        seatItemList[seatIndex].ChangeCarId();

        // The free level-up check reads the car just placed, so it must come after the assignment.
        CheckNeedShowBuyCarFreeLevelUp(seatIndex);

        EventManager.Trigger("GetNewCar", carId);

        SingletonBase<PlayerData>.Instance.AddBuyCount(carId, 1);

        EventManager.Trigger("MostEffectiveCar");
        EventManager.Trigger("CarBuyCount" + carId);
    }

    public void ShopBuyCar(int carId)
    {
        int seatIndex = SingletonBase<CarHelper>.Instance.GetRandomSeatIndex();
        // Shop purchases arrive in a box; GetNewCar is raised when that box is opened, and the
        // per-car buy count event isn't raised here.
        CreateCarBox(seatIndex, CarBoxType.Shop, carId);

        CheckNeedShowBuyCarFreeLevelUp(seatIndex);

        SingletonBase<PlayerData>.Instance.AddBuyCount(carId, 1);

        EventManager.Trigger("MostEffectiveCar");
    }

    void CheckNeedShowBuyCarFreeLevelUp(int seatIndex)
    {
        // Runs only when the max car is at least 7 and the last free-upgrade stamp is unset or at
        // least 180 seconds old.
        if (SingletonBase<PlayerData>.Instance.MaxCarId >= 7)
        {
            long lastFreeCarUpgradeTS = SingletonBase<PlayerData>.Instance.LastFreeCarUpgradeTS;
            float offTs = TimeTool.DateTimeToTimestamp(DateTime.Now) - lastFreeCarUpgradeTS;
            if (lastFreeCarUpgradeTS <= 0 || offTs >= 180f)
            {
                int unLockCarId = SingletonBase<CarData>.Instance.GetUnLockBuyGoldLevel(SingletonBase<PlayerData>.Instance.MaxCarId);
                int curCarId = seatParamList[seatIndex].carId;
                int idGap = unLockCarId - curCarId;
                if(idGap == 0)
                {
                    return;
                }

                // Any gap up to 5, including a negative one, rolls 0 to 9999 against the
                // configured chance, so a chance of 2500 gives a 25% offer.
                if (idGap <= 5 && UnityEngine.Random.Range(0, 10000) < SingletonBase<FreeCarLevelUpData>.Instance.GetChance(idGap))
                {
                    FreeCarLevelUpPanel.Instance.SetData(curCarId, unLockCarId, seatIndex);
                    MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.FreeCarLevelUpPanel);
                }
            }
        }
    }

    public void BuyCarFreeLevelUp(int seatIndex, int upCarId)
    {
        seatParamList[seatIndex].carId = upCarId;
        seatItemList[seatIndex].ChangeCarId();
    }
}
