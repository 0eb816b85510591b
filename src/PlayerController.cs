/*
 * Drives the player's slider through three modes: Road, where a SplineFollower carries it along
 * the course and horizontal drags roll it sideways; Fly, where it detaches, becomes a
 * non-kinematic rigidbody and is steered by yaw; and None, where Update ignores input. StartGame
 * spawns the actor, plane and crown and parks the player at the start, and Run then begins
 * sliding. Rolling past toFlyAngle calls StartFlying, and after balanceFlyTime a Road trigger
 * contact calls AttachToRoad to return to the spline. Trigger tags drive pickups, stones, the
 * finish and deaths, with isFinish gating them all. Reset and Recycle put the player back and
 * return pooled objects.
 */
using DG.Tweening;
using Dreamteck.Splines;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    /// <summary>
    /// Caps the Road-mode roll offset at ±90 degrees; moveSpeedCoef below turns a drag into degrees
    /// for both rolling and flight steering.
    /// </summary>
    private float maxAngle = 90f;
    private float moveSpeedCoef = 100f;
    /// <summary>
    /// Local offset under rotationCenter that every return to the road restores.
    /// </summary>
    private Vector3 initialLocalPos = new Vector3(0, -0.46f, 0);

    [Header(" 滑道基础速度 ")]
    public float roadSpeed = 12f;
    public float WaterSpeed = 13f;
    [Header(" 飞行基础速度 ")]
    public float flySpeed = 10f;
    [Header(" 下落起始速度 ")]
    public float fallingSpeed = -1;
    [Header(" 下落加速度 ")]
    public float fallingSpeedIncreaseCoef = 0.03f;
    [Header(" 平行飞行时间 ")]
    public float balanceFlyTime = 1f;
    [Header(" 跳入水池速度 ")]
    public float waterJumpVelocity = 5f;
    [Header(" 滑道拖尾角度 ")]
    public float bubbleAngle = 32;
    [Header(" 飞出滑道角度 ")]
    public float toFlyAngle = 60f;
    [Header(" 滑道检测范围 ")]
    public float roadTestRange = 0.7f;
    [Header(" 冲刺特写时间缩放 ")]
    public float jumpTimeScale = 0.5f;

    /// <summary>
    /// canInput gates all of Update; canFly is cleared for 0.1 seconds after landing or revive;
    /// beForwardOrBackKnock means a coroutine owns followSpeed, so Update must not overwrite it.
    /// </summary>
    private bool canInput = false;
    private bool canFly = false;
    private bool isRelease = false;
    private bool canCheckRoad = false;
    public bool beLeftOrRightKnock = false;
    public bool beForwardOrBackKnock = false;

    private bool passFinishLine = false;
    [HideInInspector]
    public bool IsSpeedAddState;

    private Vector3 slidePressedPos;
    private Vector3 slideReleasedPos;
    private float pressedRot;
    private float flyingPressedRot;

    private ControlMode controlMode;
    private Rigidbody rigidbody;
    private float initialFallingSpeed;

    public SplineProjector projector;
    public SplineFollower playerFollower;
    public Transform rotationCenter;

    //Active effects
    [Header(" 滑道拖尾特效 ")]

    [Header(" 结算彩带特效 ")]
    public ParticleSystem confettiParticles;

    [Header(" 水池冲刺特效 ")]
    public GameObject SpeedAdd;

    private Transform planeTran;

    private SpawnPool itemPool;
    private Transform actorTran;
    private AnimatorManager animatorManager;
    private AnimatorManager planeAnimator;

    /// <summary>
    /// Starts true so triggers are ignored until Run clears it; Finish_Water and death hits set it
    /// again.
    /// </summary>
    public bool isFinish = true;

    private void Awake()
    {
        Instance = this;
    }
    private void SetActor()
    {
        string actorName = SingletonBase<CarData>.Instance.GetName(SingletonBase<PlayerData>.Instance.CurGameCarId.ToString());
        itemPool = PoolManager.Pools["ItemPool"];
        actorTran = itemPool.Spawn(actorName, transform);
        float localY = 0;
        Vector3 crownPos = Vector3.zero;

        // Car ids are grouped in tens: id 23 gives (23 - 1) / 10 = 2, so localY is -0.02 and the
        // crown sits at (0, 0.11, 0.06). Rarity 5 or more (id 51 and up) matches no case and keeps
        // zero offsets.
        int rarity = (SingletonBase<PlayerData>.Instance.CurGameCarId - 1) / 10;
        switch (rarity)
        {
            case 0:
                localY = -0.02f;
                crownPos = new Vector3(0f, 0.14f, 0f);
                break;
            case 1:
                localY = 0f;
                crownPos = new Vector3(0f, 0.17f, 0f);
                break;
            case 2:
                localY = -0.02f;
                crownPos = new Vector3(0f, 0.11f, 0.06f);
                break;
            case 3:
                localY = 0f;
                crownPos = new Vector3(0f, 0.16f, 0.01f);
                break;
            case 4:
                localY = -0.03f;
                crownPos = new Vector3(0f, 0.16f, 0f);
                break;
        }
        actorTran.localPosition = new Vector3(0, localY, 0);


        actorTran.localEulerAngles = Vector3.zero;
        actorTran.localScale = Vector3.one * 0.75f;
        Util.ChangeSkinShadow(actorTran);
        animatorManager = actorTran.GetComponent<AnimatorManager>();
        animatorManager.Init();

        planeTran = itemPool.Spawn("Plane", transform);
        planeTran.localPosition = new Vector3(0, 0.12f, 0);
        planeTran.localEulerAngles = Vector3.zero;
        planeTran.localScale = Vector3.one;
        Util.ChangeSkinShadow(planeTran);
        planeAnimator = planeTran.GetComponent<AnimatorManager>();
        planeAnimator.Init();
        ClosePlaner(false);

        rigidbody = transform.GetComponent<Rigidbody>();

        controlMode = ControlMode.None;
        canInput = true;
        canFly = true;

        // These assignments replace any inspector values on every spawn. initialFallingSpeed is
        // taken afterwards, so later resets return the fall speed to 2.
        roadSpeed = 12f;
        WaterSpeed = 13f;
        fallingSpeed = 2f;
        initialFallingSpeed = fallingSpeed;
        fallingSpeedIncreaseCoef = 0.01f;
        balanceFlyTime = 1f;
        flyPercent = 0;
        initialPercent = 0.005f;
        nameText.text = SingletonBase<PlayerData>.Instance.UserName;
        //Crown
        Transform crownTran = itemPool.Spawn("Crown", transform);
        crownTran.name = "Crown";
        crownTran.localPosition = crownPos;
        crownTran.localEulerAngles = Vector3.zero;
        crownTran.localScale = Vector3.one * 0.75f;
        crownTran.gameObject.SetActive(false);
        rotationCenter.GetComponent<CrownController>().SetCrownGO(crownTran.gameObject);
    }

    private double flyPercent;
    private double initialPercent;
    public TextMesh nameText;

    private void Update()
    {
        // F jumps the follower to 95 percent of the spline and W forces flight, both regardless of
        // mode.
        if (Input.GetKeyDown(KeyCode.F))
        {
            playerFollower.SetPercent(0.95f);
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            StartFlying();
        }
        if (controlMode != ControlMode.None && canInput)
        {
            if (controlMode == ControlMode.Road)
            {
                // 水池中自动加速
                if (!beForwardOrBackKnock && !IsSpeedAddState)
                {
                    // While no knock or boost coroutine owns the speed, a roll beyond bubbleAngle
                    // (32 degrees) uses roadSpeed 12 and a flatter roll uses WaterSpeed 13.
                    // followSpeed is rewritten this way every frame.
                    if (Mathf.Abs(playerFollower.motion.rotationOffset.z) > bubbleAngle)
                    {
                        playerFollower.followSpeed = roadSpeed;
                    }
                    else
                    {
                        playerFollower.followSpeed = WaterSpeed;
                    }
                }
            }

            // Fly mode returns early so roll control never runs mid-air. For the first
            // balanceFlyTime seconds the flight is level; after that the velocity gains a growing
            // downward part.
            if (controlMode == ControlMode.Fly)
            {
                ManageFlying();
                if (canCheckRoad)
                {
                    ManageSpeed();
                }
                else
                {
                    ManageSpeedUp();
                }
                return;
            }
            if (canFly)
            {
                ManageRotationControl();
            }
        }
    }
    /// <summary>
    /// Spawns the actor, parents the player to rotationCenter and places the follower at
    /// initialPercent (0.005) with speed 0. controlMode stays None, so nothing moves until Run.
    /// </summary>
    public void StartGame()
    {
        SetActor();
        transform.SetParent(rotationCenter);
        transform.localPosition = initialLocalPos;

        projector.computer = RoadController.Instance.GetSplineComputer();
        playerFollower.computer = RoadController.Instance.GetSplineComputer();
        projector.autoProject = true;
        playerFollower.wrapMode = SplineFollower.Wrap.Default;
        playerFollower.followSpeed = 0;
        playerFollower.SetPercent(initialPercent);

        animatorManager.Slide();
        controlMode = ControlMode.None;
    }
    /// <summary>
    /// Sets Road mode and the starting speed, enables the collider, and clears isFinish and
    /// passFinishLine so triggers take effect again.
    /// </summary>
    public void Run()
    {
        controlMode = ControlMode.Road;
        playerFollower.followSpeed = roadSpeed;
        transform.GetComponent<BoxCollider>().enabled = true;
        isFinish = false;
        passFinishLine = false;
    }

    /// <summary>
    /// The actor and crown are despawned only if an actor exists. The rest needs the rigidbody,
    /// which SetActor fetches, so a Reset before the first StartGame changes nothing there. It
    /// leaves the mode at Road, but with canInput false and speed 0.
    /// </summary>
    public void Reset()
    {
        if (actorTran != null)
        {
            itemPool.Despawn(actorTran);
            itemPool.Despawn(rotationCenter.GetComponent<CrownController>().GetCrownGO().transform);
        }
        if (rigidbody != null)
        {
            // Kills this transform's tweens first so a pending rise or float tween cannot move it
            // after it is placed back.
            transform.DOKill(false);
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            rigidbody.drag = 0f;
            transform.SetParent(rotationCenter);
            playerFollower.motion.rotationOffset = Vector3.zero;
            playerFollower.followSpeed = 0f;
            playerFollower.SetPercent(initialPercent);
            canInput = false;
            SpeedAdd.SetActive(false);
            ClosePlaner(true);
            transform.localPosition = initialLocalPos;
            transform.localEulerAngles = Vector3.zero;
            fallingSpeed = initialFallingSpeed;
            controlMode = ControlMode.Road;
            transform.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Returns the mouse position relative to the screen centre: on a 1080-pixel-wide screen, x 540
    /// becomes 0 and x 0 becomes -540.
    /// </summary>
    private Vector3 GetCorrectedMousePosition()
    {
        return new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2, Input.mousePosition.z);
    }

    private void ManageRotationControl()
    {
        // Pressing stores the drag origin and the current roll, so each drag rotates relative to
        // where it started.
        if (Input.GetMouseButtonDown(0))
        {
            isRelease = false;
            slidePressedPos = GetCorrectedMousePosition();
            slideReleasedPos = GetCorrectedMousePosition();
            pressedRot = playerFollower.motion.rotationOffset.z;
        }
        else if (Input.GetMouseButton(0))
        {
            slideReleasedPos = GetCorrectedMousePosition();
            // Worked example: a 200-pixel drag on a 1000-pixel screen gives an xDiff of 360 and a
            // target 36 degrees beyond pressedRot. Each frame the roll moves 70 percent of the way
            // there and is then clamped to ±90.
            float xDiff = (slideReleasedPos - slidePressedPos).x * 1.8f;
            Vector3 euler = playerFollower.motion.rotationOffset;
            float targetRot = pressedRot + xDiff * moveSpeedCoef / Screen.width;
            euler.z = Mathf.Lerp(euler.z, targetRot, 0.7f);
            euler.z = Mathf.Clamp(euler.z, -maxAngle, maxAngle);
            // 飞出判定
            if (Mathf.Abs(euler.z) > toFlyAngle)
            {
                StartFlying();
            }
            playerFollower.motion.rotationOffset = euler;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            isRelease = true;
        }

        // After release the roll eases toward zero by 4 percent of its value per frame, for
        // example from 50 to 48.
        if (isRelease)
        {
            Vector3 euler = playerFollower.motion.rotationOffset;
            euler.z = Mathf.Lerp(euler.z, 0f, 0.04f);
            playerFollower.motion.rotationOffset = euler;
        }
    }
    /// <summary>
    /// Started from StartFlying with balanceFlyTime. Until it fires, flight stays level and road
    /// contact is ignored.
    /// </summary>
    private IEnumerator CanCheckRoadCoroutine(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        canCheckRoad = true;
    }
    private IEnumerator CanFlyCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        canFly = true;
    }
    /// <summary>
    /// A stone hit drops the speed to 6 and holds it for one second by claiming the knock flag;
    /// Update then restores road or water speed.
    /// </summary>
    private IEnumerator StoneCutSpeed()
    {
        playerFollower.followSpeed = 6;
        beForwardOrBackKnock = true;
        yield return new WaitForSeconds(1);
        beForwardOrBackKnock = false;
    }
    private IEnumerator PropAddSpeed()
    {
        IsSpeedAddState = true;
        SpeedAdd.SetActive(true);
        // The boost holds 18 for three seconds; a new pickup restarts it.
        playerFollower.followSpeed = 18;
        beForwardOrBackKnock = true;
        yield return new WaitForSeconds(3);
        SpeedAdd.SetActive(false);
        beForwardOrBackKnock = false;
        IsSpeedAddState = false;
    }
    /// <summary>
    /// Climbs from 10 by 0.5 every 0.2 seconds until roadSpeed is reached; with 12 that takes four
    /// steps, about 0.8 seconds.
    /// </summary>
    private IEnumerator KnockSpeedAdd(AIController ai)
    {
        beForwardOrBackKnock = true;
        playerFollower.followSpeed = 10;
        while (playerFollower.followSpeed < roadSpeed)
        {
            playerFollower.followSpeed = playerFollower.followSpeed + 0.5f;
            yield return new WaitForSeconds(0.2f);
        }
        beForwardOrBackKnock = false;
    }
    /// <summary>
    /// Starts at 15 and drops 0.5 every 0.13 seconds while the speed is at least 12. Seven steps
    /// end at 11.5, and the effect turns off at the fourth step, when the speed reaches 13.
    /// </summary>
    private IEnumerator KnockSpeedCut(AIController ai)
    {
        beForwardOrBackKnock = true;
        SpeedAdd.SetActive(true);
        playerFollower.followSpeed = 15;
        while (playerFollower.followSpeed >= 12)
        {
            playerFollower.followSpeed = playerFollower.followSpeed - 0.5f;
            if (playerFollower.followSpeed < 13.5f)
            {
                SpeedAdd.SetActive(false);
            }
            yield return new WaitForSeconds(0.13f);
        }
        beForwardOrBackKnock = false;
    }

    /// <summary>
    /// Add picks the dip-and-recover coroutine; otherwise the burst-and-decay one runs. Overlapping
    /// calls run side by side and both write followSpeed.
    /// </summary>
    public void Knock(bool Add, AIController ai)
    {
        if (Add == true)
        {
            StartCoroutine(KnockSpeedAdd(ai));
        }
        else
        {
            StartCoroutine(KnockSpeedCut(ai));
        }
    }

    /// <summary>
    /// After the level phase, the velocity keeps the forward part at flySpeed but its vertical part
    /// becomes -fallingSpeed, which ManageFlying raises each frame. For example, fallingSpeed 2
    /// with a coefficient of 0.01 gives a fall rate of 3 after 100 frames.
    /// </summary>
    private void ManageSpeed()
    {
        Vector3 velocity = transform.forward * flySpeed;
        velocity.y = -fallingSpeed;
        rigidbody.velocity = velocity;
    }
    /// <summary>
    /// Level phase: the velocity follows the facing at flySpeed. Because StartFlying reduced the
    /// rotation to yaw only, this velocity is horizontal.
    /// </summary>
    private void ManageSpeedUp()
    {
        Vector3 velocity = transform.forward * flySpeed;
        rigidbody.velocity = velocity;
    }

    private void OpenPlaner()
    {
        planeTran.gameObject.SetActive(true);
        planeTran.localScale = Vector3.one;
        planeAnimator.Open();
    }
    /// <summary>
    /// Stores the percent of GameController's first follower as Progress, which ReviveAttachToRoad
    /// later uses to place the player back on the spline.
    /// </summary>
    private void RecordFlyPosition()
    {
        GameController.Instance.Progress = GameController.Instance.followers[0].result.percent;
    }

    /// <summary>
    /// The roll is zeroed and the transform unparented before its rotation is cut to yaw only, so
    /// flight starts level in the heading it had on the road. The drag origin and flyingPressedRot
    /// are reset so steering begins from this heading.
    /// </summary>
    private void StartFlying()
    {
        flyPercent = playerFollower.result.percent;
        GameController.Instance.Vibrate(100);
        OpenPlaner();
        CameraController.Instance.RunToFly();
        RecordFlyPosition();
        SpeedAdd.SetActive(false);
        animatorManager.Fly();
        controlMode = ControlMode.Fly;
        if (rigidbody != null)
        {
            transform.DOBlendableLocalMoveBy(Vector3.up * 1f, 1f).SetEase(Ease.OutExpo);
        }
        playerFollower.motion.rotationOffset = Vector3.zero;
        transform.SetParent(null);
        if (rigidbody != null)
        {
            rigidbody.isKinematic = false;
            rigidbody.useGravity = false;
        }
        Vector3 euler = Vector3.zero;
        euler.y = transform.localEulerAngles.y;
        transform.localEulerAngles = euler;
        canCheckRoad = false;
        // The string form of StartCoroutine passes balanceFlyTime as the single argument.
        StartCoroutine("CanCheckRoadCoroutine", balanceFlyTime);
        slidePressedPos = GetCorrectedMousePosition();
        slideReleasedPos = GetCorrectedMousePosition();
        flyingPressedRot = transform.localEulerAngles.y;
    }

    /// <summary>
    /// Yaw is the heading at press plus the drag share, so a 300-pixel drag on a 1000-pixel screen
    /// turns 30 degrees. fallingSpeed grows every frame, including during the level phase, so the
    /// fall starts above its initial value.
    /// </summary>
    private void ManageFlying()
    {
        fallingSpeed += fallingSpeedIncreaseCoef;
        if (Input.GetMouseButtonDown(0))
        {
            slidePressedPos = GetCorrectedMousePosition();
            slideReleasedPos = GetCorrectedMousePosition();
            flyingPressedRot = transform.localEulerAngles.y;
        }
        else if (Input.GetMouseButton(0))
        {
            slideReleasedPos = GetCorrectedMousePosition();
            Vector3 euler = transform.localEulerAngles;
            float xDiff = (slideReleasedPos - slidePressedPos).x * 1f * moveSpeedCoef / Screen.width;
            euler.y = xDiff + flyingPressedRot;
            transform.localEulerAngles = euler;
        }
    }

    /// <summary>
    /// The plane's tweens are killed first so a close cannot overlap an earlier one. With animation
    /// the plane shrinks to zero over 0.3 seconds after a 0.1-second delay; otherwise it shrinks at
    /// once. It stays active at scale zero.
    /// </summary>
    private void ClosePlaner(bool useAni = true)
    {
        planeTran.DOKill(false);
        if (useAni)
        {
            planeTran.DOScale(0, 0.3f).SetEase(Ease.OutCubic).SetDelay(0.1f);
        }
        else
        {
            planeTran.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Puts the player back on the road at the stored Progress percent. DOTween.KillAll first stops
    /// every running tween anywhere, such as the finish or death rise tweens, and Run restarts
    /// sliding.
    /// </summary>
    public void ReviveAttachToRoad()
    {
        DOTween.KillAll(false);
        CameraController.Instance.FlyToRun();
        GameController.Instance.Vibrate(100);
        ClosePlaner(true);
        canFly = false;
        playerFollower.SetPercent(GameController.Instance.Progress);
        playerFollower.motion.rotationOffset = Vector3.zero;
        transform.SetParent(rotationCenter);
        transform.localPosition = initialLocalPos;
        transform.localEulerAngles = Vector3.zero;
        actorTran.localEulerAngles = Vector3.zero;
        animatorManager.Idle();
        animatorManager.Slide();
        fallingSpeed = initialFallingSpeed;
        controlMode = ControlMode.None;
        playerFollower.followSpeed = 0f;
        rigidbody.isKinematic = true;

        StartCoroutine("CanFlyCoroutine");
        Run();
    }
    private void AttachToRoad()
    {
        print("AttachToRoad");
        GameController.Instance.Vibrate(100);
        ClosePlaner(false);

        animatorManager.Slide();
        canFly = false;
        StartCoroutine("CanFlyCoroutine");
        rigidbody.isKinematic = true;
        Vector3 lastPosition = transform.position;

        // The projector holds the spline percent nearest the player, so the follower jumps to the
        // point below where it lands.
        playerFollower.SetPercent(projector.result.percent);
        transform.SetParent(rotationCenter);
        Vector3 followerOrigin = playerFollower.transform.position;
        // from is the player's offset from the follower origin and to is straight down. Their
        // angle becomes the roll, capped at toFlyAngle minus 1 (59) so the landing roll stays
        // below the fly-off threshold, and the sign of the cross product's y picks the side.
        Vector3 from = lastPosition - followerOrigin;
        Vector3 to = followerOrigin + Vector3.down - followerOrigin;
        float angle = Mathf.Min(toFlyAngle - 1f, Vector3.Angle(from, to));
        if (Vector3.Cross(playerFollower.transform.forward, from).y < 0)
        {
            angle = -angle;
        }
        playerFollower.motion.rotationOffset = Vector3.forward * angle;

        fallingSpeed = initialFallingSpeed;
        isRelease = true;
        controlMode = ControlMode.Road;
        transform.localPosition = initialLocalPos;
        transform.DOLocalRotate(Vector3.zero, 0.5f);
        slidePressedPos = GetCorrectedMousePosition();
        slideReleasedPos = GetCorrectedMousePosition();
        // Seeding pressedRot and the drag origin lets a held press continue from the landing roll;
        // isRelease set to true lets the roll ease toward zero otherwise.
        pressedRot = playerFollower.motion.rotationOffset.z;

        CameraController.Instance.FlyToRun();
    }
    private void OnTriggerStay(Collider other)
    {
        // 保证角色在道路上方进行滑道轨迹吸附
        if (controlMode == ControlMode.Fly && canCheckRoad)
        {
            // This is checked every physics step while overlapping, so landing happens on the
            // first step after balanceFlyTime that finds a Road collider.
            if (other.gameObject.tag == "Road")
            {
                AttachToRoad();
            }
        }
    }

    /// <summary>
    /// Slows time to jumpTimeScale (0.5 by default) and launches with (forward + 1.5 up) times
    /// waterJumpVelocity. With a level forward and a value of 5, that is 5 forward and 7.5 up.
    /// </summary>
    public void JumpInWater(bool isFinishLine = true)
    {
        GameController.Instance.isStart = false;
        CameraController.Instance.RunToCloseUp();

        animatorManager.End();

        Time.timeScale = jumpTimeScale;
        controlMode = ControlMode.None;
        transform.SetParent(null);
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.drag = 0.5f;
        rigidbody.velocity = (transform.forward + Vector3.up * 1.5f) * waterJumpVelocity;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Every trigger reaction is blocked while isFinish is set.
        if (isFinish)
            return;

        string tag = other.gameObject.tag;
        if (tag == "Finish_Line")
        {
            print("Finish_Line");
            GameController.Instance.gameState = GameController.GameState.LEVELCOMPLETE;
            passFinishLine = true;
            JumpInWater();
            SpeedAdd.SetActive(false);
        }
        else if (tag == "Finish_Water")
        {
            AudioManager.Instance.PlaySound(SoundName.Diving);
            GameController.Instance.Vibrate(100);
            // Reaching the pool without the finish-line trigger runs the level-complete setup
            // here. After Finish_Line it is skipped, because that branch already set the state and
            // passFinishLine.
            if (!passFinishLine)
            {
                GameController.Instance.gameState = GameController.GameState.LEVELCOMPLETE;
                passFinishLine = true;
                controlMode = ControlMode.None;
                transform.SetParent(null);
                rigidbody.isKinematic = true;
                rigidbody.drag = 0.5f;
                SpeedAdd.SetActive(false);
                GameController.Instance.ResetRank();
            }
            isFinish = true;
            GameController.Instance.SetLevelComplete();
            rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
            rigidbody.useGravity = false;
            CameraController.Instance.CloseUpToPool();
            ClosePlaner(true);

            // Tweens a local copy of timeScale back to 1 over one second and writes it to
            // Time.timeScale on each update, undoing the slow motion from JumpInWater.
            float timeScale = Time.timeScale;
            DOTween.To(() => { return timeScale; }, x =>
            {
                timeScale = x;
            }, 1f, 1).SetEase(Ease.Linear).OnUpdate(() =>
            {
                Time.timeScale = timeScale;
            });

            // Rises to height 3.8 with an overshooting ease after 0.15 seconds, zeroing the
            // velocity when the tween starts. On completion the player swims and moves 10 percent
            // of the way toward height 3.2.
            float posY = 3.8f;
            transform.DOMoveY(posY, 1.2f).SetEase(Ease.OutBack).SetDelay(0.15f).OnStart(() =>
            {
                if (rigidbody != null)
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.useGravity = false;
                }
            }).OnComplete(() =>
            {
                animatorManager.Swim();
                Vector3 pos = transform.position;
                pos.y = Mathf.Lerp(pos.y, (posY - 0.6f), 0.1f);
                transform.position = pos;
                transform.localEulerAngles = Vector3.zero;
            });
        }
        else if (tag == "Stone")
        {
            GameController.Instance.Vibrate(100);
            other.transform.parent.GetComponent<Stone>().BeAttack();
            // During a boost, stones are destroyed without slowing the player.
            if (!IsSpeedAddState)
            {
                StartCoroutine(StoneCutSpeed());
            }
            AudioManager.Instance.PlaySound(SoundName.Crash);
        }
        else if (tag == "Prop")
        {
            GameController.Instance.Vibrate(100);
            // Stopping and starting by name restarts the boost, because StopCoroutine with a
            // string only finds coroutines started with a string.
            StopCoroutine("PropAddSpeed");
            StartCoroutine("PropAddSpeed");
            AudioManager.Instance.PlaySound(SoundName.SpeedUp);
        }
        else if (tag.Contains("Death_") && controlMode != ControlMode.None)
        {
            isFinish = true;
            ClosePlaner(true);
            GameController.Instance.Vibrate(100);
            if (tag == "Death_Water")
            {
                transform.DOMoveY(0.16f, 1.2f).SetEase(Ease.OutBack).SetDelay(0.15f).OnStart(() =>
                {
                    if (rigidbody != null)
                    {
                        rigidbody.velocity = Vector3.zero;
                        rigidbody.useGravity = false;
                    }
                }).OnComplete(() =>
                {
                    animatorManager.Swim();
                    Vector3 pos = transform.position;
                    pos.y = Mathf.Lerp(pos.y, -0.1f, 0.1f);
                    transform.position = pos;
                    transform.localEulerAngles = Vector3.zero;
                    actorTran.localEulerAngles = new Vector3(0, 180, 0);
                });
            }
            else
            {
                transform.DOMoveY(3.95f, 0.2f);
                animatorManager.Idle();
                actorTran.localEulerAngles = new Vector3(0, 180, 0);
            }
            // Either offers a revive or ends the game, setting ReviveCount to 1 first.
            if (GameController.Instance.CanRevive)
            {
                rigidbody.velocity = Vector3.zero;
                controlMode = ControlMode.None;
                GameController.Instance.SetGameRevive();
            }
            else
            {
                GameController.Instance.ReviveCount = 1;
                controlMode = ControlMode.None;
                rigidbody.velocity = Vector3.zero;
                GameController.Instance.SetGameOver();
            }
            transform.GetComponent<BoxCollider>().enabled = false;
        }
    }
    /// <summary>
    /// Reset returns the actor and crown to the pool; the plane is despawned here as well.
    /// </summary>
    public void Recycle()
    {
        Reset();
        itemPool.Despawn(planeTran);
    }
}
