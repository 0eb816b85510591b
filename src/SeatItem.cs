/*
 * One parking seat's view and income timer. Init fetches the UI pool and subscribes to the
 * EarnCoinSpeed change, SetData binds a SeatParam and RefreshData draws the car and starts a
 * countdown. The owner drives OnUpdate every frame. Each time the countdown runs out, the seat
 * adds coins to PlayerData and spawns a floating EarnItem. Init must run before EarnCoin, which
 * needs the pool.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 车位的Item
/// </summary>
public class SeatItem : MonoBehaviour
{
    public Image carImage;
    public GameObject carLevel;
    public TextMeshProUGUI levelText;
    private SeatParam seatParam;
    private SpawnPool uiPool;
    private bool isShow;
    /// <summary>
    /// Seconds between payouts, derived from the car's interval in milliseconds.
    /// </summary>
    float earnInterval; //赚钱生成间隔
    float m_earnTime; //赚钱自增时间

    public void Init()
    {
        uiPool = PoolManager.Pools["UIPool"];
        SingletonBase<PlayerData>.Instance.EarnCoinSpeedChange += EarnCoinSpeedChange;
    }

    public bool hasCar()
    {
        return seatParam.carId > 0;
    }

    public void SetData(SeatParam seatParam)
    {
        this.seatParam = seatParam;
        RefreshData();
    }


    public void ChangeCarId()
    {
        EventManager.Trigger("EarnCoinSpeed");
        RefreshData();
    }

    /// <summary>
    /// An empty seat (carId 0) hides the car and level and stops the timer through isShow.
    /// </summary>
    private void RefreshData()
    {
        isShow = false;
        carImage.gameObject.SetActive(seatParam.carId > 0);
        carLevel.SetActive(seatParam.carId > 0);
        if (seatParam.carId > 0)
        {
            carImage.sprite =
                MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CarAtlas, seatParam.carId.ToString());
            carImage.SetNativeSize();
            levelText.text = seatParam.carId.ToString();
            // Example: 3000 ms becomes 3 s, and with EarnCoinSpeed 1 the next line makes it 1.5 s.
            earnInterval = SingletonBase<CarData>.Instance.GetGoldInterval(seatParam.carId) / 1000f;
            // A car set while a boost runs pays at the boosted interval.
            earnInterval /= 1 + SingletonBase<PlayerData>.Instance.EarnCoinSpeed;
            // A random start phase spreads payouts so seats with the same car don't all pay in the
            // same frame.
            m_earnTime = Random.Range(0f, earnInterval);
            isShow = true;
        }
    }

    private void EarnCoinSpeedChange(float speed)
    {
        if (speed == 1)
        {
            // The multiplier 1 (no boost) restores the base interval but leaves the current countdown as it is.
            earnInterval = SingletonBase<CarData>.Instance.GetGoldInterval(seatParam.carId) / 1000f;
        }
        else
        {
            // Any value other than 1 halves the base interval and the countdown in progress, e.g.
            // 4 s becomes 2 s and 3 s remaining becomes 1.5 s.
            earnInterval = (SingletonBase<CarData>.Instance.GetGoldInterval(seatParam.carId) / 1000f) / 2;
            m_earnTime = m_earnTime / 2;
        }
    }

    public void OnUpdate(float deltaTime)
    {
        if (!isShow)
        {
            return;
        }

        // Overshoot is dropped: the countdown restarts at the full interval, so each call pays out
        // at most once.
        m_earnTime -= deltaTime;
        if (m_earnTime <= 0)
        {
            m_earnTime = earnInterval;
            EarnCoin();
        }
    }

    private void EarnCoin()
    {
        decimal earnPercent = SingletonBase<CarHelper>.Instance.GetEarnCoinPercent();
        decimal gold = SingletonBase<CarData>.Instance.GetOutputGold(seatParam.carId) * earnPercent;
        // Coins are credited even when the seat is hidden; only the floating label is skipped.
        SingletonBase<PlayerData>.Instance.Coin += gold;
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        Transform effect = uiPool.Spawn("EarnItem", transform);
        effect.localScale = Vector3.one;
        effect.localPosition = Vector3.zero;
        effect.GetComponent<EarnItem>().Init(gold);
    }

    public void SetActive(bool active)
    {
        // Only the alpha changes: true makes the car half transparent, false shows it fully
        // opaque.
        carImage.color = new Color(1f, 1f, 1f, active ? .5f : 1f);
    }
}
