/*
 * Runs pooled particle effects from the PathologicalGames pool named GamePSPool. PlayPS spawns an
 * instance, stores it in the caller's GamePSParam and adds that object to PSList. LateUpdateFrame,
 * which must be called every frame from outside, waits out the delay, places and starts the
 * effect, then counts down recycleTime and despawns it. A GamePSParam is both the request and the
 * live state: delayTime -1 marks an effect already started, and Recycle clears the instance fields
 * so the same object can be played again. GamePause freezes or resumes every listed effect,
 * TryRecycle ends the first effect with a given name, and Init must run before PlayPS.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;
using TMPro;

public class GamePSPool : MonoBehaviour
{
    public static GamePSPool Instance;
    //特效池
    private SpawnPool gamePSPool;

    private List<GamePSParam> PSList = new List<GamePSParam>();


    private Camera mainCamera;
    private Vector2 screenSize;
    private void Awake()
    {
        Instance = this;
    }
    public void Init()
    {


        // The pool is looked up by name, so it must already be registered with the PoolManager
        // when Init runs.
        gamePSPool = PathologicalGames.PoolManager.Pools["GamePSPool"];


        mainCamera = Camera.main;
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;
    }
    /// <summary>
    /// 多站播放特效接口
    /// </summary>
    /// <param name="psParam">GamePSParam参数</param>
    public void PlayPS(ref GamePSParam psParam)
    {
        Transform psTran = gamePSPool.Spawn(psParam.psName);

        // On a null spawn nothing is registered, so the timers never touch this param.
        if (psTran == null)
        {
            Debug.LogError("No this PS : " + psParam.psName);
            return;
        }
        psParam.psTrans = psTran;
        psParam.ps = psTran.GetComponent<ParticleSystem>();
        psParam.anim = psTran.GetComponent<Animator>();
        if (null != psParam.anim)
        {
            // The Animator speed comes from the param and is restored from it after a pause.
            psParam.anim.speed = psParam.animSpeed;

        }

        // Timers restart from zero, so a reused parameter object gets its full lifetime again; one
        // that has already started (delayTime -1) starts again at once.
        psParam.recycleCountTime = 0;
        psParam.delayCountTime = 0;
        psParam.delayTime = Mathf.Max(psParam.delayTime, 0);


        // The param object itself is stored, so the caller's reference sees the spawned instance
        // and the timer state.
        PSList.Add(psParam);
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="psParam"></param>
    public void Recycle(GamePSParam psParam)
    {
        // A second Recycle on the same param finds psTrans null and returns, so the instance is
        // not despawned twice.
        if (psParam == null || psParam.psTrans == null) return;

        // Despawn returns the instance to the pool under this object's transform.
        gamePSPool.Despawn(psParam.psTrans, this.transform);
        PSList.Remove(psParam);
        // Resetting delayTime to -1 and clearing the instance fields lets the caller pass the same
        // object to PlayPS again.
        psParam.delayTime = -1;
        psParam.ps = null;
        psParam.psParent = null;
        psParam.psTrans = null;
        psParam.followTrans = null;
        psParam.isFirstFollow = true;
        psParam.childPSDict = null;
        psParam = null;
    }

    /// <summary>
    /// 尝试回收
    /// </summary>
    /// <param name="psName"></param>
    /// <returns></returns>
    public bool TryRecycle(string psName)
    {
        for (int i = 0; i < PSList.Count; i++)
        {
            // CompareTo uses culture-sensitive comparison. Only the first match is recycled, even
            // if several effects share the name.
            if (PSList[i].psName.CompareTo(psName) == 0)
            {
                Recycle(PSList[i]);
                return true;
            }
        }
        return false;
    }

    public void GamePause(bool isPause)
    {
        if (isPause)
        {
            // This walks the list backward, as LateUpdateFrame does; nothing is removed here.
            for (int i = PSList.Count - 1; i >= 0; i--)
            {
                if (null != PSList[i].ps)
                    PSList[i].ps.Pause();
                if (null != PSList[i].anim)
                    PSList[i].anim.speed = 0;
            }
        }
        else
        {
            for (int i = PSList.Count - 1; i >= 0; i--)
            {
                if (null != PSList[i].ps)
                    PSList[i].ps.Play();
                // On resume, each animator's speed comes back from animSpeed, not from a saved
                // value.
                if (null != PSList[i].anim)
                    PSList[i].anim.speed = PSList[i].animSpeed;
            }
        }
    }

    /// <summary>
    /// 必须在LateUpdate调用
    /// </summary>
    /// <param name="dt"></param>
    public void LateUpdateFrame(float dt)
    {

        // The loop goes backward because Recycle removes entries from PSList inside it; going
        // backward keeps the indices still to visit valid.
        for (int i = PSList.Count - 1; i >= 0; i--)
        {
            if (PSList[i].delayTime >= 0)
            {
                // The delay counts up by dt. For example, delayTime 0.5 with dt 0.2 reaches 0.6
                // after three calls and starts the effect on the fourth; delayTime 0 starts it on
                // the first call.
                if (PSList[i].delayTime > PSList[i].delayCountTime)
                {
                    PSList[i].delayCountTime += dt;
                }
                else
                {
                    if (null != PSList[i].psParent)
                        PSList[i].psTrans.SetParent(PSList[i].psParent);
                    PSList[i].psTrans.localPosition = PSList[i].m_pos;
                    PSList[i].psTrans.localScale = PSList[i].m_scale;
                    PSList[i].psTrans.localEulerAngles = PSList[i].m_rotate;
                    PSList[i].psTrans.gameObject.SetActive(true);

                    if (null != PSList[i].ps)
                        PSList[i].ps.Play();

                    // Trails are cleared so a reused instance does not draw a streak from where it
                    // was last shown.
                    if (PSList[i].needClearTrail)
                    {
                        //拖尾清除
                        Util.DoForAllChild(PSList[i].psTrans, (Transform obj) =>
                        {
                            if(obj.GetComponent<TrailRenderer>() != null)
                                    obj.GetComponent<TrailRenderer>().Clear();
                          
                        });
                    }
                    // -1 marks the effect as started, so later calls take the recycle branch
                    // instead.
                    PSList[i].delayTime = -1;
                }
            }
            else if (PSList[i].recycleTime >= 0)
            {

                // The recycle count starts on the call after the effect starts. For example,
                // recycleTime 2 despawns once the summed dt reaches 2 seconds, while recycleTime
                // -1 keeps the effect until it is recycled by hand.
                PSList[i].recycleCountTime += dt;
                if (PSList[i].recycleTime <= PSList[i].recycleCountTime)
                {
                    Recycle(PSList[i]);

                }
            }
        }
    }




}
/// <summary>
/// 粒子特效池参数
/// </summary>
public class GamePSParam
{
    public string psName;
    public Transform psParent;
    public float delayTime;

    //回收时间指定特效时长为-1时一直不回收
    public float recycleTime = -1;
    public float animSpeed = 1;
    public Transform psTrans;
    public ParticleSystem ps;
    public Animator anim;
    public Vector3 m_pos = Vector3.zero;
    /// <summary>
    /// Every constructor overwrites this value; the short overloads pass Vector3.one.
    /// </summary>
    public Vector3 m_scale = Vector3.zero;
    public Vector3 m_rotate = Vector3.zero;

    /// <summary>
    /// PlayPS sets this to 0, so the -1 default only holds before the first play.
    /// </summary>
    public float recycleCountTime = -1;
    public float delayCountTime = 0;

    public bool needClearTrail;


    public bool isFirstFollow = true;

    public Transform followTrans;

    public Dictionary<string, ParticleSystem> childPSDict;
    public string curKey;
    public Transform playerTrans;
    public TextMeshProUGUI distanceText;
    public bool isUnlockSkillPoint;

    /// <summary>
    /// Full constructor. The shorter overloads below fill in delay 0, position and rotation zero,
    /// scale one, animation speed 1 and no follow target unless those are given.
    /// </summary>
    public GamePSParam(string name, float recycletime, Transform psParent, float delaytime,
        Vector3 pos, Vector3 scale, Vector3 rotate, float animspeed, Transform followTrans)
    {

        this.psName = name;
        this.recycleTime = recycletime;
        this.delayTime = delaytime;

        this.psParent = psParent;

        this.m_pos = pos;
        this.m_scale = scale;
        this.m_rotate = rotate;
        this.animSpeed = animspeed;

        this.followTrans = followTrans;
    }

    public GamePSParam(string name, float recycletime, Transform psParent, float delaytime,
       Vector3 pos, Vector3 scale, Vector3 rotate)
        : this(name, recycletime, psParent, delaytime, pos, scale, rotate, 1, null)
    {
    }
    public GamePSParam(string name, float recycletime, Transform psParent)
        : this(name, recycletime, psParent, 0, Vector3.zero, Vector3.one, Vector3.zero, 1, null)
    {
    }
    public GamePSParam(string name, float recycletime, Vector3 pos)
        : this(name, recycletime, null, 0, pos, Vector3.one, Vector3.zero, 1, null)
    {
    }

    public GamePSParam(string name, float recycletime, Transform psParent, Vector3 pos)
           : this(name, recycletime, psParent, 0, pos, Vector3.one, Vector3.zero, 1, null)
    {
    }

    public GamePSParam(string name, float recycletime, Transform psParent, float animspeed)
      : this(name, recycletime, psParent, 0, Vector3.zero, Vector3.one, Vector3.zero, animspeed, null)
    { }
}
