/*
 * Builds the scene at start-up in a fixed order: pool folders, a canvas, the camera rig, the
 * singleton prefabs from Resources, the player and five rivals on spline followers, and then the
 * GameController. It then pads the mission progress and resets the daily missions, initialises the
 * managers with UIManager last, runs the auto-panel check and opens MainPanel. Each frame it
 * advances SeatPanel and the timed boosts, and advances the particle pool after all Updates.
 * Pausing or quitting stamps the offline time and saves both data stores.
 */
using System;
using Dreamteck.Splines;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 游戏入口：搭建场景中代码按路径或 Instance 查找的对象，初始化各管理器，加载界面并显示主界面；
/// 每帧驱动座位收益、特效回收和限时加成倒计时；暂停和退出时记录离线时间并存档。
/// </summary>
public class GameManager : MonoBehaviour
{
    //对手数量
    private const int RivalCount = 5;

    private void Awake()
    {
        PoolManager.Pools["UIPool"].prefabFolders.Add("UI/Item/");
        PoolManager.Pools["ItemPool"].prefabFolders.AddRange(new[] { "Car/", "Item/" });
        PoolManager.Pools["GamePSPool"].prefabFolders.Add("Particle/");

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        // UIManager.Init finds this object by the path "Canvas/UI" and parents every panel under
        // it.
        new GameObject("UI").transform.SetParent(canvas.transform, false);

        CameraController cameraController = Make<CameraController>(null);
        //相机是相机架的第一个子物体
        Transform mainCamera = new GameObject("Main Camera").AddComponent<Camera>().transform;
        mainCamera.SetParent(cameraController.transform, false);
        mainCamera.SetSiblingIndex(0);

        Make<RoadController>(null);
        Make<GamePSPool>(null);
        Make<ShowCarPanel>(null);
        Make<RedPointMgr>(null);

        //玩家：跟随者即旋转中心，玩家挂在其下
        SplineFollower playerFollower = new GameObject("PlayerFollower").AddComponent<SplineFollower>();
        playerFollower.gameObject.AddComponent<CrownController>();
        PlayerController player = Make<PlayerController>(playerFollower.transform);
        player.gameObject.tag = "Player";
        // The player's box starts disabled, while each rival's box stays enabled.
        AddBody(player.gameObject).enabled = false;
        player.playerFollower = playerFollower;
        player.rotationCenter = playerFollower.transform;
        cameraController.playerFollower = playerFollower;

        //对手：AIManager 的每个子物体是一个跟随者，其第一个子物体是 AIController
        AIManager aiManager = Make<AIManager>(null);
        //赛道在比赛开始时才交给 AIManager，子物体只留对手
        Destroy(aiManager.splineComputer.gameObject);
        for (int i = 0; i < RivalCount; i++)
        {
            SplineFollower follower = new GameObject("AI" + (i + 1)).AddComponent<SplineFollower>();
            follower.gameObject.AddComponent<CrownController>();
            follower.transform.SetParent(aiManager.transform);
            // Rivals start 10 units apart along x: AI1 at 10, AI5 at 50.
            follower.transform.position = new Vector3(10 * (i + 1), 0, 0);
            AIController ai = Make<AIController>(follower.transform);
            ai.gameObject.AddComponent<AiLogic>();
            ai.gameObject.tag = "Ai";
            AddBody(ai.gameObject);
            ai.follower = follower;
            ai.AiParent = follower.transform;
        }
        GameController gameController = Make<GameController>(null);
        // One slot for each racer, the player plus RivalCount rivals, which makes 6.
        gameController.followers = new SplineFollower[RivalCount + 1];

        //任务进度列表按任务表补齐
        MissionInfoParam missionInfo = PlayerData.Instance.GetMissionInfo();
        // Saves made with a shorter mission table get a 0 count and a false state for each new
        // row, so the id - 1 indexing below has a slot for every table row when ids run from 1.
        while (missionInfo.countList.Count < MissionData.Instance.GetDataRow())
        {
            missionInfo.countList.Add(0);
            missionInfo.finishStateList.Add(false);
        }
        //每日任务（task_type 1）每天重新开始
        if (!Util.IsSameDay(DateTime.Now, TimeTool.TimestampToDateTime(missionInfo.lastRefreshMissonTS + "")))
        {
            missionInfo.lastRefreshMissonTS = TimeTool.DateTimeToTimestamp(DateTime.Now);
            foreach (int id in MissionData.Instance.GetIdListByTaskType(1))
            {
                missionInfo.countList[id - 1] = 0;
                missionInfo.finishStateList[id - 1] = false;
            }
        }
        EventManager.Add<int>("GetNewCar", PlayerData.Instance.AddMissionCount);

        ResourcesManager.Instance.Init();
        AudioManager.Instance.Init();
        AtlasManager.Instance.Init();
        AdManager.Instance.Init();
        SceneParticleController.Instance.Init();
        GamePSPool.Instance.Init();
        // UIManager is initialised last because it loads every panel through ResourcesManager,
        // which is initialised first.
        UIManager.Instance.Init();

        AutoShowPanel.Instance.CheckAutoPanel();
        UIManager.Instance.ShowPanel(PanelType.MainPanel);
    }

    /// <summary>
    /// 按类名从 Resources 生成场景对象（如同场景中摆放的预制体），挂到 parent 下。
    /// </summary>
    private static T Make<T>(Transform parent) where T : Component
    {
        // Resources must hold a prefab named exactly after the class, with that component on its
        // root. The name is reset to the bare class name, which drops Unity's "(Clone)" suffix.
        GameObject go = Instantiate(Resources.Load<GameObject>(typeof(T).Name));
        go.name = typeof(T).Name;
        // A null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// 车手的刚体（运动学，起飞时由代码交给物理）和触发盒：一辆车大小，远小于车道间距（约 0.46）和起跑间距（约 1）。
    /// </summary>
    private static BoxCollider AddBody(GameObject go)
    {
        go.AddComponent<Rigidbody>().isKinematic = true;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(0.2f, 0.15f, 0.4f);
        return box;
    }

    private void Update()
    {
        // SeatPanel receives the frame's delta time from here once per frame.
        SeatPanel.Instance.OnUpdate(Time.deltaTime);

        //限时加成倒计时，到时清零
        PlayerData data = PlayerData.Instance;
        if (data.EarnCoinSpeedTime > 0)
        {
            // Example: with 0.5 s left and frames of 1/30 s, the timer reaches 0 after 15 frames
            // and the boost is cleared in that same frame. A timer that ends below zero fails the
            // > 0 test and is not decremented again.
            data.EarnCoinSpeedTime -= Time.deltaTime;
            if (data.EarnCoinSpeedTime <= 0)
            {
                data.EarnCoinSpeed = 0;
            }
        }
        if (data.TurnEarnCoinPercentTime > 0)
        {
            data.TurnEarnCoinPercentTime -= Time.deltaTime;
            if (data.TurnEarnCoinPercentTime <= 0)
            {
                data.TurnEarnCoinPercent = 0;
            }
        }
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate, so particles are recycled after every Update of the frame.
        GamePSPool.Instance.LateUpdateFrame(Time.deltaTime);
    }

    private void OnApplicationPause(bool pause)
    {
        // Only going into pause saves; resuming does nothing here.
        if (pause)
        {
            Save();
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        // The offline time is stamped before PlayerData.SaveData runs, so the written file
        // includes it.
        PlayerData.Instance.OfflineTS = TimeTool.DateTimeToTimestamp(DateTime.Now);
        PlayerData.Instance.SaveData();
        SettingData.Instance.SaveData();
    }
}
