/*
 * Runs a horizontal car picker. Init spawns one pooled item for each CarData row, spaces them
 * itemLen apart and sizes the container. When a drag ends, CarScrollRectDragEnd picks the item
 * closest to world x 0, and SetShowCarByIndex tweens the ScrollRect to it. curShowCarId is the car
 * on display and curCarId is the one PlayerData says is in use. SetShowCarInfo rewrites the texts,
 * the buttons and the item selection from both. The first Show jumps to the highest unlocked car,
 * and later shows only refresh.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using TMPro;

public class CarSelectPanel : BasePanel
{
    public static CarSelectPanel Instance;
    public Transform carItemContainer;
    public ScrollRect carScrollRect;
    //当前显示的车的属性
    public TextMeshProUGUI carLvTxt;
    public TextMeshProUGUI carNameTxt;
    public TextMeshProUGUI carDescTxt;
    public TextMeshProUGUI unlockTxt;
    public GameObject curCarUseTipsGO;//当前车在使用
    public GameObject selectCarBtnGO;//选择车的按钮
    public GameObject graySelectCarBtnGO;//选择车的按钮
    public int curCarId = 1;//玩家当前使用的车
    public int curShowCarId=1;//当前展示的车
    public List<CarSelectCarItem> carItemList = new List<CarSelectCarItem>();//车条目列表
    private SpawnPool uiPool;
    //是否第一次显示车，第一次显示车取解锁的最大车作为显示车
    private bool isFirstShowCar = true;//如果是第一次显示车，需要滑动到解锁的最大车
    private float itemLen = 300;//每辆车item的宽度
    private float initX = 360;//初始第一辆车的x位置
    private float rectWidth = 720;//滑动列表的宽度

    public override void Init()
    {
        // CarScrollRect reaches this panel only through this static field.
        Instance = this;
        base.Init();
        uiPool = PoolManager.Pools["UIPool"];
        InitCar();
        SetShowCarInfo(); 
    }

    public override void Show()
    {
        base.Show();
        if (isFirstShowCar)
        {
            isFirstShowCar = false;
            int maxCarId = SingletonBase<PlayerData>.Instance.MaxCarId;
            // MaxCarId is 1-based while item indices are 0-based, so car 3 is at index 2.
            SetShowCarByIndex(maxCarId - 1);
            return;
        }
        SetShowCarInfo();
    }

    //初始化车条目
    private void InitCar()
    {
        int count = SingletonBase<CarData>.Instance.GetDataRow();
        for (int i = 1; i <= count; i++)
        {
            Transform go = uiPool.Spawn("CarSelectCarItem");
            go.SetParent(carItemContainer);
            go.gameObject.SetActive(true);
            // Ids start at 1, so car 1 sits at x 360, car 2 at 660 and car 3 at 960.
            go.localPosition = new Vector3(initX + (i - 1) * itemLen, 0, 0);
            CarSelectCarItem item = go.GetComponent<CarSelectCarItem>();
            item.SetData(i);//设置id
            carItemList.Add(item);//添加到显示的集合中


        }
        RectTransform rt = carItemContainer.GetComponent<RectTransform>();
        Vector2 curSize = rt.sizeDelta;
        // The width is (count+1)*itemLen. With 5 cars that is 1800, which leaves 1800-720=1080 of
        // scroll range for SetShowCarByIndex to divide by.
        rt.sizeDelta = new Vector2((count - 1) * itemLen + 2 * itemLen, curSize.y);//重设容器长度
    }

    //镜头移动结束
    public void CarScrollRectDragEnd()
    {
        int minIndex = 0;
        // minLen starts at int.MaxValue, so the first item always takes the lead. An empty list
        // falls back to index 0, which is car 1.
        float minLen = int.MaxValue;
        //找出距离中间最近的车条目，把这辆车设置为显示的车
        for (int i = 0; i < carItemList.Count; i++)
        {
            // Compares absolute world-space x, so world x 0 is treated as the centre of the view.
            float dis = Mathf.Abs(carItemList[i].transform.position.x);
            if (dis < minLen)
            {
                minLen = dis;
                minIndex = i;
            }
        }
        SetShowCarByIndex(minIndex);
    }

    //通过索引把车设置为显示车
    private void SetShowCarByIndex(int index)
    {
        float arriveX = -itemLen * index;//计算出车应该移动的位置
        Vector2 sizeDelta = carItemContainer.GetComponent<RectTransform>().sizeDelta;
        // Turns the item's offset into a normalized scroll position. With 5 cars, index 2 gives
        // 600/1080, about 0.56.
        float pos = Mathf.Abs(arriveX) / (sizeDelta.x - rectWidth);
        float curPos = carScrollRect.horizontalNormalizedPosition;
        // Tweens a local copy over 0.2 s and writes it into the ScrollRect on each update. The
        // info below therefore changes at once while the strip is still sliding.
        DOTween.To(() => curPos, x => curPos = x, pos, 0.2f).OnUpdate(() =>
           {
               carScrollRect.horizontalNormalizedPosition = curPos;

           });
        curShowCarId = index + 1;
        SetShowCarInfo();
    }



    public void SetShowCarInfo()
    {
        carLvTxt.text = "lv" + curShowCarId;
        //显示下方的内容
        string name = SingletonBase<CarData>.Instance.GetName(curShowCarId.ToString());//对应的预制体名字，用作名字的id
        string showName = SingletonBase<LanguageData>.Instance.GetValue(name);
        carNameTxt.text = showName;
        string desc= SingletonBase<LanguageData>.Instance.GetValue("CarOperate");
        // The format argument is the id times 5 followed by "%", so car 4 shows 20%.
        carDescTxt.text= string.Format(desc,(curShowCarId *5)+ "%") ;
    
        curCarId = SingletonBase<PlayerData>.Instance.CurGameCarId; //设置玩家当前正在使用的车
        // When the displayed car is already in use, the select button is hidden and its grey copy
        // is shown.
        bool isUse = curShowCarId == curCarId;
        curCarUseTipsGO.SetActive(isUse);
        selectCarBtnGO.SetActive(!isUse);
        graySelectCarBtnGO.SetActive(isUse);
        for (int i = 0; i < carItemList.Count; i++)
        {
            // Each item checks its lock again because maxCarId may have risen since the last show.
            carItemList[i].RefreshData();
            if (carItemList[i].carId == curShowCarId)
            {
                carItemList[i].SetSelect(true);
            }
            else
            {
                carItemList[i].SetSelect(false);
            }
        }
    }

    #region  按钮
    public void CloseClick()
    {
        UIManager.Instance.HidePanel();
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
    }

    public void SelectCarOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        // Locked cars stop here with a tip, so the current car only changes to ids up to MaxCarId.
        if (curShowCarId > SingletonBase<PlayerData>.Instance.MaxCarId)
        {
            //未解锁
            TipsPanel.Instance.ShowTips("车辆未解锁");
            return;
        }
        SingletonBase<PlayerData>.Instance.CurGameCarId = curShowCarId;
        SetShowCarInfo();
    }
    #endregion
}
