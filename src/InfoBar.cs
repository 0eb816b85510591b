/*
 * Keeps the top bar's coin and jewel counters in step with PlayerData and plays the effect of
 * earned coins or jewels flying to their counter. OnEnable fills both labels from PlayerData,
 * subscribes to its change events and fetches the "UIPool" spawn pool, and OnDisable removes the
 * subscriptions. A coin change rewrites its label at once, while a jewel change counts to the new
 * value over one second. Both Play methods spawn from the pool, so they need OnEnable to have run
 * first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static CustomFunc.UI.GoJUISequencer;

public class InfoBar : MonoBehaviour
{
    public TextMeshProUGUI coinTxt;
    public TextMeshProUGUI jewelTxt;
    public Transform coinTransfrom;
    public Transform jewelTransform;

    public decimal coinCount;
    public int jewelCount;

    PathologicalGames.SpawnPool pool;

    private void OnEnable()
    {
        coinCount = SingletonBase<PlayerData>.Instance.Coin;
        coinTxt.text = Util.Format(coinCount);
        jewelCount = SingletonBase<PlayerData>.Instance.Jewel;
        jewelTxt.text = Util.Format(jewelCount);

        // These handlers are removed in OnDisable, so enabling the bar again does not stack
        // subscriptions.
        SingletonBase<PlayerData>.Instance.CoinChange += CoinChange;
        SingletonBase<PlayerData>.Instance.JewelChange += JewelChange;
        pool = PathologicalGames.PoolManager.Pools["UIPool"];
    }

    private void OnDisable()
    {
        SingletonBase<PlayerData>.Instance.CoinChange -= CoinChange;
        SingletonBase<PlayerData>.Instance.JewelChange -= JewelChange;
    }

    public void CoinChange(decimal coin)
    {
        coinTxt.text = Util.Format(coin);
    }

    public void JewelChange(int jewel)
    {
        // Counts the shown jewelCount from its current value to the new total over 1 s and
        // rewrites the label on every step, so going from 10 to 20 shows the values in between.
        DOTween.To(() => jewelCount, x => jewelCount = x, jewel, 1.0f).OnUpdate(() =>
        {
            jewelTxt.text = Util.Format(jewelCount);
        });
    }

    public void PlayGetJewelAnimation(Vector3 pos)
    {
        int count = 8;
        float radius = 50.0f;

        for (int i = 0; i < count; i++)
        {
            Transform jewelTran = pool.Spawn("JewelIcon");
            jewelTran.SetParent(transform);
            // Each of the 8 icons starts at a random point within ±50 units of pos on x and y, so
            // a pos of (300,200,0) puts icons between x 250 and 350 and y 150 and 250.
            Vector3 targetPos = pos + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0.0f);
            jewelTran.position = targetPos;
            jewelTran.localScale = Vector3.zero;
            
            Sequence animationSeq = DOTween.Sequence();
            animationSeq.Append(jewelTran.DOScale(1.0f, Random .Range(0.2f,0.5f)));
            animationSeq.Append(jewelTran.DOMove(jewelTransform.position, 0.4f));
            // The icon is despawned only after its move ends, so it stays visible for the whole
            // flight.
            animationSeq.OnComplete(() => {
                pool.Despawn(jewelTran);
                jewelTran.SetParent(pool.transform);
            });
        }

        // A separate 0.5 s timer fires the particle on the counter while the icons are still
        // flying.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.OnComplete(() =>
        {
            MonoSingletonBase<SceneParticleController>.Instance.PlayParticle("UI_Diamond", jewelTransform.position, 2.0f, jewelTransform);
        });
    }

    public void PlayGetCoinAnimation(Vector3 pos)
    {
        int count = 8;
        float radius = 50.0f;

        for (int i = 0; i < count; i++)
        {
            Transform coinTran = pool.Spawn("CoinIcon");
            coinTran.SetParent(transform);
            Vector3 targetPos = pos + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0.0f);
            coinTran.position = targetPos;
            coinTran.localScale = Vector3.zero;

            Sequence animationSeq = DOTween.Sequence();
            animationSeq.Append(coinTran.DOScale(1.0f, Random.Range(0.2f, 0.5f)));
            animationSeq.Append(coinTran.DOMove(coinTransfrom.position, 0.4f));
            animationSeq.OnComplete(() => {
                pool.Despawn(coinTran);
                coinTran.SetParent(pool.transform);
            });
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() => {
            MonoSingletonBase<SceneParticleController>.Instance.PlayParticle("UI_Gold", coinTransfrom.position, 2.0f, coinTransfrom);
        });
    }
}
