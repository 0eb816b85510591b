/*
 * Central race controller, reached through the static Instance. StartGame starts the road, camera,
 * player and AIs in that order, then fills followers with the player at slot 0 and AI i at slot i
 * + 1. The guide check and countdown then call Run to set everyone moving. While isStart is true
 * and the state is GAME, Update ranks the player each frame and rebuilds NPCAndPlayerRankList for
 * the UI. Revive, game over and level complete switch gameState and show a panel; GAMEOVER and
 * LEVELCOMPLETE also clear isStart, which AiLogic checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;
using System.Linq;

public class GameController : MonoBehaviour
{

    public static GameController Instance;

    public bool CanRevive;

    public int ReviveCount;//每一局内复活的次数

    public bool isStart = false;

    /// <summary>
    /// The previous rank is kept so SetRankText can be told whether the rank changed.
    /// </summary>
    private int oldRank=0;

    public int playerRank;


    public SplineFollower[] followers;


    public GameState gameState = GameState.MENU;

    ////存储角色和进度值的列表
    public List<PlayerInfo> NPCAndPlayerRankList = new List<PlayerInfo>();


    /// <summary>
    /// 复活的进度
    /// </summary>
    [Header("复活的进度")]
    public double Progress;

    private int killCount;

    public enum GameState
    {
        MENU,
        GAME,
        LEVELCOMPLETE,
        GAMEOVER,
        GAMEREVIVE
    }

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

        MonoSingletonBase<PropController>.Instance.Init();
        RoadController.Instance.Init();
    }

    void Update()
    {


        // Pressing P spawns a speed-up prop in any state.
        if (Input.GetKeyUp(KeyCode.P))
        {
            PropController.Instance.CreateSpeedUp();

        }

        if (isStart&& gameState== GameState.GAME)
        {

            RankPlayers();
        } 
    }

    public void StartGame()
    {
        killCount = 0;

        isStart = true;
        RoadController.Instance.StartGame();
        CameraController.Instance.StartGame();
        PlayerController.Instance.StartGame();
        AIManager.Instance.StartGame();

        // followers is not resized here, so it must already hold one slot more than the AI count.
        // aIControllers is filled by AIManager.StartGame just above.
        followers[0] = PlayerController.Instance.playerFollower;
        for (int i = 0; i < AIManager.Instance.aIControllers.Count; i++)
        {
            // Each AI's follower is the parent of its AIController object, matching AIManager's
            // layout.
            followers[i + 1] = AIManager.Instance.aIControllers[i].transform.parent.GetComponent<SplineFollower>();

        }

        CanRevive = true;

        CheckGuideAndStartGame();

        // From here Update starts ranking; it does not wait for Run.
        gameState = GameState.GAME;

      
    }

    private void CheckGuideAndStartGame()
    {
        if (SingletonBase<PlayerData>.Instance.IsFinishShowPlayGameGuide)
        {
            // Run is passed to the countdown as its callback.
            GamePanel.Instance.StartDownTime(Run);
        }
        else
        {
            // If the guide has not been shown, this method subscribes itself to the guide's start
            // event, so it runs again and reaches the countdown when that event fires.
            GamePlayGuidePanel.Instance.StartGameEvent += CheckGuideAndStartGame;
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.GamePlayGuidePanel);
        }
    }
    void Run()
    {
        PlayerController.Instance.Run();
        AIManager.Instance.Run();

    }

    public void KillShow()
    {

        Vibrate(100);
        killCount++;
        GamePanel.Instance.ShowKill(killCount);
        
    }

    public void Vibrate(long time)
    {
        Handheld.Vibrate();
    }

    void RankPlayers()
    {

        oldRank = playerRank;

        // Rank starts at last place and moves up once for each rival strictly behind. For example,
        // with 6 followers and 2 rivals behind, the rank is 4. A tie counts as the rival being
        // ahead.
        playerRank = followers.Length;
        for (int i = 1; i < followers.Length; i++)
        {
            if (followers[0].result.percent > followers[i].result.percent)

                playerRank--;
        }


        GamePanel.Instance.SetRankText(playerRank, !(oldRank == playerRank));
        GamePanel.Instance.SetPlayerProgress((float)followers[0].result.percent);

        NpcAndPlayerRank();
        // After sorting, index 0 is the leader, so this passes the leading progress to the UI.
        GamePanel.Instance.SetFirstProgress((float)NPCAndPlayerRankList[0].PlayerPercent);
    }


    public void NpcAndPlayerRank()
    {
        NPCAndPlayerRankList.Clear();

        for (int m = 0; m < followers.Length; m++)
        {
            if (m == 0)
            {
                PlayerInfo player = new PlayerInfo { PlayerName = SingletonBase<PlayerData>.Instance.UserName, PlayerPercent = followers[0].result.percent,
                    PlayerTypeEnum = EnumPlayerType.Player, PlayerTransform = followers[0].transform };
                NPCAndPlayerRankList.Add(player);

            }
            else {
                // Names are looked up by m - 1, which relies on NpcNameList and followers sharing
                // AIManager's child order.
                PlayerInfo npc = new PlayerInfo {PlayerName= AIManager.Instance.NpcNameList[m-1],  PlayerPercent = followers[m].result.percent,
                    PlayerTypeEnum = EnumPlayerType.NPC, PlayerTransform=followers[m].transform };

                NPCAndPlayerRankList.Add(npc);
            }
        
        }
        // OrderByDescending is stable, so on equal progress the player, added first, stays ahead
        // of the NPCs.
        var arr = NPCAndPlayerRankList.OrderByDescending(p => p.PlayerPercent ).ToArray();
        NPCAndPlayerRankList.Clear();
        // The field is replaced with a new list, so any reference to the old list held elsewhere
        // no longer sees updates.
        NPCAndPlayerRankList = arr.ToList<PlayerInfo>();


    }





    public void ResetRank()
    {
        Debug.Log("playerRank" + playerRank);
        NPCAndPlayerRankList.Clear();

        for (int m = 0; m < followers.Length; m++)
        {
            if (m == 0)
            {
                // The player's progress is fixed at 0.999, so the player sorts above every NPC
                // below that value; NPCs keep their live progress.
                PlayerInfo player = new PlayerInfo
                {
                    PlayerName = SingletonBase<PlayerData>.Instance.UserName,
                    PlayerPercent = 0.999f,
                    PlayerTypeEnum = EnumPlayerType.Player,
                    PlayerTransform = followers[0].transform
                };
                NPCAndPlayerRankList.Add(player);

            }
            else
            {
                PlayerInfo npc = new PlayerInfo
                {
                    PlayerName = AIManager.Instance.NpcNameList[m - 1],
                    PlayerPercent = followers[m].result.percent,
                    PlayerTypeEnum = EnumPlayerType.NPC,
                    PlayerTransform = followers[m].transform
                };
                Debug.Log(m + "~~~~~~~~~~~~~~~~~" + npc.PlayerPercent);

                NPCAndPlayerRankList.Add(npc);
            }

        }
        var arr = NPCAndPlayerRankList.OrderByDescending(p => p.PlayerPercent).ToArray();
        NPCAndPlayerRankList.Clear();
        NPCAndPlayerRankList = arr.ToList<PlayerInfo>();

    }



    public void SetRevivePlayerAndNPCPosition()
    {

    }

    public void ReviveCallBack(bool success)
    {
        if (success)
        {
            // The player is reattached before the AIs are reset, because ReSetAI places them
            // around the player's current percent.
            PlayerController.Instance.ReviveAttachToRoad();
            AIManager.Instance.ReSetAI();
            gameState = GameState.GAME;
            // ReviveCount goes down on every successful revive; CanRevive allows only one revive
            // per StartGame.
            ReviveCount--;
            CanRevive = false;
           
        }
        else
        {
            SetGameOver();
        }
    }


    //复活
    public void SetGameRevive()
    {
        // GAMEREVIVE stops ranking in Update, but isStart stays true, so AiLogic keeps running for
        // rivals that are still following.
        gameState = GameState.GAMEREVIVE;
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.RebornPanel);
    }

    //游戏失败
    public void SetGameOver()
    {
        // Clearing isStart halts ranking and every AiLogic update.
        isStart = false;
        gameState = GameState.GAMEOVER;
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.LosePanel);
    }

    //游戏胜利
    public void SetLevelComplete()
    {
        isStart = false;
        gameState = GameState.LEVELCOMPLETE;
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.WinPanel);
    }

    public void Recycle()
    {
        // Tears down the AIs, player, props and road, in that order.
        AIManager.Instance.Recycle();
        PlayerController.Instance.Recycle();
        MonoSingletonBase<PropController>.Instance.RecycleAll();
        RoadController.Instance.Recycle();
    }



    public enum EnumPlayerType
    {
        Player,
        NPC
        
    }

    /// <summary>
    /// One ranking entry, built fresh each time the list is rebuilt.
    /// </summary>
    public class PlayerInfo
    {


        [SerializeField]
        public string PlayerName;

        [SerializeField]
        public double  PlayerPercent;

        [SerializeField]
        public EnumPlayerType PlayerTypeEnum;


        [SerializeField]
        public Transform PlayerTransform;

        [SerializeField]
        public int PlayerRank;

    }
}
