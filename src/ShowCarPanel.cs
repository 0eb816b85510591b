/*
 * Displays the player's chosen car on a turning platform. On enable it spawns the car model from
 * ItemPool if the chosen id differs from the one shown, then starts a loop. ActorShow snaps the
 * platform to 180 degrees and plays the model's show animation. ActorShowEnd turns the platform
 * 180 degrees over 10 seconds, ActorTurnBack turns it another 180, and then ActorShow runs again.
 * Clicking opens the car select panel.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ShowCarPanel : MonoBehaviour
{
    public static ShowCarPanel Instance;
    public Transform carContainer;
    public Transform aoteManContainer;
    public Transform platformTranform;
    public Transform effectTransform;
    Transform carTran;

    int aotemanId = -1;
    /// <summary>
    /// Starts at -1, so the first enable always spawns a model.
    /// </summary>
    int carId = -1;

    private DateTime playerEffectTime;

    PathologicalGames.SpawnPool itemPool;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {

    }

    AnimatorManager animator;

    void ActorShow()
    {
        // Killing tweens first stops a running turn from carrying on after the snap.
        platformTranform.DOKill();
        platformTranform.localEulerAngles = new Vector3(0, 180);
        animator.Show();
    }

    public void ActorShowEnd()
    {
        platformTranform.DOBlendableLocalRotateBy(new Vector3(0, 180), 10).SetEase(Ease.Linear).OnComplete(ActorTurnBack);
    }

    public void ActorTurnBack()
    {
        platformTranform.DOBlendableLocalRotateBy(new Vector3(0, 180), 10).SetEase(Ease.Linear).OnComplete(ActorShow);
    }

    private void OnEnable()
    {
        if(itemPool == null)
            itemPool = PathologicalGames.PoolManager.Pools["ItemPool"];

        PlayerInfoParam param = SingletonBase<PlayerData>.Instance.GetPlayerInfo();
        if(param.gameCarId != carId)
        {
            RefreshCarModel(param.gameCarId);
        }

        ActorShow();
    }

    public void RefreshCarModel(int carId)
    {
        this.carId = carId;
        // The previous model goes back to the pool before the new one is spawned under the name
        // CarData gives for the id.
        if (carTran != null)
        {
            itemPool.Despawn(carTran);
        }

        string name = SingletonBase<CarData>.Instance.GetName(this.carId.ToString());
        carTran = itemPool.Spawn(name);
        carTran.SetParent(carContainer);
        carTran.localPosition = Vector3.zero;
        carTran.localScale = Vector3.one;
        carTran.localRotation = Quaternion.identity;
        animator = carTran.GetComponent<AnimatorManager>();
        animator.Init();
    }

    public void OnClick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.CarSelectPanel);
    }
}
