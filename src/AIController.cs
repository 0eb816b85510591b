/*
 * Drives one AI racer along a Dreamteck spline, keeping it near the player and reacting to track
 * triggers and collisions. SetModels spawns a random car model and a hidden crown from the
 * "ItemPool" pool, StartGame turns following on, and Recycle returns both objects to the pool.
 * Each frame Update calls Follow unless a knock coroutine has set beForwardOrBackKnock. Follow
 * picks a speed at random intervals from the spline distance gap to the player. Trigger hits start
 * coroutines that write followSpeed directly for a while, so Follow must stay paused while that
 * flag is set.
 */
using Dreamteck.Splines;
using PathologicalGames;
using System.Collections;
using UnityEngine;
using DG.Tweening;
public class AIController : MonoBehaviour
{
    [Header(" Spline Management ")]
    //This is client's follower. The follower that follows the main spline.
    public SplineFollower follower;

    public float propQuickSpeed;
    
    public float propSlowSpeed;

    public float boostSpeed;

    public float explodeSpeed;
    
    public float smooth;
    /// <summary>
    /// Target speed chosen by Follow at each timed change and written to the follower every frame
    /// in between.
    /// </summary>
    private float speed;
    public float normalSpeed = 12;
    
    private bool canBoost = true;

    [HideInInspector]
    public bool canFollow = false;

    private Rigidbody rig;

    public TextMesh nameText;

    private Transform parentFollower;

    /// <summary>
    /// Seconds since the last speed change; because nextTime starts at 0, the first Follow call
    /// picks a speed at once.
    /// </summary>
    private float timer = 0;

    private float nextTime;

    public bool isFinish = false;

    public Transform skinParent;
    private GameObject crown;

    /// <summary>
    /// Rest offset under AiParent, restored by SetModels, by Recycle and after flying.
    /// </summary>
    private Vector3 initialLocalPosition = new Vector3(0,-0.46f,0);
    [Header(" Behavior ")]
    public float timeBetweenChange = 3.0f;
    public float maxAngle = 80.0f;
    public float angleSmooth = 2f;

    public bool canRotate = true;

    [Header(" AIState ")]
    public Transform AiParent;

    /// <summary>
    /// Absolute z rotation offset in degrees beyond which Follow uses the player's road speed
    /// instead of water speed.
    /// </summary>
    private float bubbleAngle = 32;
    /// <summary>
    /// While true, Update skips Follow so the followSpeed value a coroutine sets is not
    /// overwritten.
    /// </summary>
    public bool beForwardOrBackKnock = false;
    /// <summary>
    /// True only while PropAddSpeed runs; checked on stone hits and when meeting the player.
    /// </summary>
    public bool IsSpeedAddState;
    public bool FollwAdd;
    public bool IsFly = false;

    /// <summary>
    /// Set while Follow is catching up by at least 10 units; props are then ignored, and stones too
    /// when IsSpeedAddState is also set.
    /// </summary>
    public bool SuperFollow = false;

    public  GameObject Effect;

    /// <summary>
    /// Resets the race flags; normalSpeed starts from the player's water speed until Follow
    /// recomputes it.
    /// </summary>
    public void StartGame()
    {
        canFollow = true;
        canRotate = true;
        beForwardOrBackKnock = false;
        SuperFollow = false;
        normalSpeed = PlayerController.Instance.WaterSpeed;
        isFinish = false;
        follower.autoFollow = true;
    }

    private Transform actorTran;

    private AnimatorManager animatorManager;

    SpawnPool itemPool;
    public void SetModels()
    {
        transform.SetParent(AiParent);
        transform.localPosition = initialLocalPosition;
        itemPool = PoolManager.Pools["ItemPool"];
        // The upper bound is the larger of CurGameCarId + 2 and 50, e.g. car 60 gives 62 while car
        // 10 gives 50.
        int maxCarId = SingletonBase<PlayerData>.Instance.CurGameCarId + 2 > 50 ? SingletonBase<PlayerData>.Instance.CurGameCarId + 2 : 50;
        int randomCarId = Random.Range(1, maxCarId + 1);
        var name = SingletonBase<CarData>.Instance.GetName(randomCarId.ToString());

        float height = 0;
        Vector3 crownPos = Vector3.zero;
        // Groups ids in tens: 1–10 is case 0 and 41–50 is case 4; ids above 50 match no case and
        // keep height 0 and a zero crown offset.
        switch ((randomCarId - 1)/ 10)
        {
            case 0:
                height = -0.02f;
                crownPos = new Vector3(0, 0.14f, 0);
                break;
            case 1:
                height = 0f;
                crownPos = new Vector3(0, 0.17f, 0);
                break;
            case 2:
                height = -0.02f;
                crownPos = new Vector3(0, 0.11f, 0.06f);
                break;
            case 3:
                height = 0f;
                crownPos = new Vector3(0, 0.16f, 0.01f);
                break;
            case 4:
                height = -0.03f;
                crownPos = new Vector3(0, 0.16f, 0);
                break;
        }
        // The spawned model is parented, its rotation zeroed and its scale set to 0.75, so it sits
        // at the group's height offset.
        actorTran = itemPool.Spawn(name,transform);
        actorTran.parent = transform;
        actorTran.localEulerAngles = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        actorTran.localPosition = new Vector3(0, height, 0);
        actorTran.localEulerAngles = Vector3.zero;
        actorTran.localScale = Vector3.one * 0.75f;
        Util.ChangeSkinShadow(actorTran);
        animatorManager = actorTran.GetComponent<AnimatorManager>();
        animatorManager.Init();
        animatorManager.Slide();
        
        rig = transform.GetComponent<Rigidbody>();

        // The crown is spawned inactive and handed to the CrownController on AiParent, which is
        // where Recycle fetches it back from.
        Transform crownTran = itemPool.Spawn("Crown", transform);
        crownTran.name = "Crown";
        crownTran.localPosition = crownPos;
        crownTran.localEulerAngles = Vector3.zero;
        crownTran.localScale = Vector3.one * 0.75f;
        crownTran.gameObject.SetActive(false);
        AiParent.GetComponent<CrownController>().SetCrownGO(crownTran.gameObject);
    }
    
    // Update is called once per frame
    void Update()
    {
        // Hides the speed effect once speed falls below 13.5, the same threshold KnockSpeedAdd
        // uses.
        if (follower.followSpeed < 13.5f)
        {
            Effect.SetActive(false);
        }
        
        // Caps speeds above 20 that were set elsewhere; Follow writes its own value after this in
        // the same frame.
        if (follower.followSpeed > 20)
        {
            follower.followSpeed = 20;
        }
        if (isFinish)
        {
            Effect.SetActive(false);   
        }
        if (canFollow)
        {
            if (beForwardOrBackKnock == false)
            {
                Follow();
            }
        }
        else
        {
            // With following disabled, the follower is held still every frame.
            follower.followSpeed = 0;
        }
    }

    void Follow()
    {
        // Both distances are spline lengths from the start to each follower's current percent, so
        // their difference is how far the player leads.
        double playerDis = PlayerController.Instance.playerFollower.computer.CalculateLength(0.0, PlayerController.Instance.playerFollower.result.percent);
        double aiDis = follower.computer.CalculateLength(0.0, follower.result.percent);

        follower.followSpeed = speed;
        // A steep side tilt, set by RotateCoroutine, switches to road speed; both speeds get +0.5.
        if (Mathf.Abs(follower.motion.rotationOffset.z) > bubbleAngle)
        {
            normalSpeed = PlayerController.Instance.roadSpeed + 0.5f;
        }
        else
        {
            normalSpeed = PlayerController.Instance.WaterSpeed+ 0.5f ;
        }

        timer += Time.deltaTime;
        if (timer >= nextTime)
        {
            timer = 0;
            // With timeBetweenChange at 3, the next change comes after 1 to 5 seconds.
            nextTime = timeBetweenChange + Random.Range(-2.0f, 2.0f);
            // Catch-up tiers: with normalSpeed 12.5, a 30-unit lead gives 15 and a 60-unit lead
            // gives 25; under 10 units the speed stays normal.
            if ((float)(playerDis - aiDis) >= 50)
            {
                SuperFollow = true;
                speed = normalSpeed * 2f;
            }
            else if ((float)(playerDis - aiDis) >= 10)
            {
                speed = normalSpeed * 1.2f;
                SuperFollow = true;
            }
            else 
            {
                speed = normalSpeed;
                SuperFollow = false;
            }

            if (canRotate)
            {
                // Started by name; canRotate stays false until the tilt finishes, so only one
                // rotation runs at a time.
                StartCoroutine("RotateCoroutine");
            }
        }
    }

    /// <summary>
    /// Tilts the follower sideways to a random z offset within ±maxAngle at 2 degrees per frame,
    /// e.g. 0 to 60 takes 30 frames; it does nothing when following is off.
    /// </summary>
    private IEnumerator RotateCoroutine()
    {
        if (canFollow)
        {
            canRotate = false;
            float angle = Random.Range(-maxAngle, maxAngle);
            Vector3 targetAngles = follower.motion.rotationOffset;
            targetAngles.z = angle;
            while (follower.motion.rotationOffset != targetAngles)
            {
                follower.motion.rotationOffset = Vector3.MoveTowards(follower.motion.rotationOffset, targetAngles, 2f);
                yield return null;
            }
            canRotate = true;
        }
        yield return null;
    }

    private void OnTriggerEnter(Collider other)
    {
        string tag = other.gameObject.tag;

        if (tag == "Finish_Line")
        {
            // On finish the AI snaps to the spline end, hands its body to physics, and is thrown
            // along (forward + 1.5 up) at a random 3–6 speed.
            SetPercent(1);
            canFollow = false;
            animatorManager.End();
            rig.isKinematic = false;
            rig.useGravity = true;
            rig.drag = Random.Range(0.45f, 0.55f);
            rig.velocity = (transform.forward + Vector3.up * 1.5f) * Random.Range(3.0f, 6.0f);
            isFinish = true;
        }
        else if (tag == "Finish_Water")
        {
            //疑似黏水面滑行0.15f后执行
            rig.velocity = new Vector3(0, rig.velocity.y, 0);
            // Horizontal motion is cleared and gravity is off, so the tween alone drives height,
            // rising to y 3.8 over 1.2 s with an OutBack overshoot.
            rig.useGravity = false;
            float posY = 3.8f;
            transform.DOMoveY(posY, 1.2f).SetEase(Ease.OutBack).SetDelay(0.15f).OnComplete(() =>
            {
                if (rig != null)
                {
                    rig.velocity = Vector3.zero;
                    rig.useGravity = false;
                }
            }).OnStart(() =>
            {
                // OnStart runs when the delayed tween begins: swim animation, a 10% step toward y
                // 3.2, and a random facing.
                animatorManager.Swim();
                var pos = transform.position;
                pos.y = Mathf.Lerp(pos.y, posY - 0.6f, 0.1f);
                transform.position = pos;

                transform.localEulerAngles = Vector3.up * Random.Range(0, 360);
            });
        }
        else if (tag == "Stone")
        {
            other.transform.parent.GetComponent<Stone>().BeAttack();

            AudioManager.Instance.PlaySound(SoundName.Crash);

            // The stone always breaks and plays its sound; the slowdown is skipped only when prop
            // boost and catch-up are both active.
            if (IsSpeedAddState && SuperFollow)
            {
                return;
            }
            
            StartCoroutine("StoneCutSpeed");
        }
        else if (tag == "Prop")
        {
            if (SuperFollow)
            {
                return;
            }

            StartCoroutine("PropAddSpeed");
        }

        if (tag == "Player")
        {
            // Once finished, contact with the player is ignored.
            if (isFinish)
            {
                return;
            }

            GameController.Instance.Vibrate(100L);
            float playerDis = (float)PlayerController.Instance.playerFollower.computer.CalculateLength(0.0, PlayerController.Instance.playerFollower.result.percent);
            float aiDis = (float)follower.computer.CalculateLength(0.0, follower.result.percent);
            Debug.Log(playerDis - aiDis);
            PlayerController player = other.transform.GetComponent<PlayerController>();

            // Gap = playerDis - aiDis; above 0.1 the player is ahead, so the player is knocked and
            // this AI slows.
            if (playerDis - aiDis > 0.1f)
            {
                Debug.Log("a");
                player.Knock(false, this);
                StartCoroutine(KnockSpeedCut());
                return;
            }

            // A boosted player hitting a non-boosted AI knocks it flying to the right.
            if (player.IsSpeedAddState && !IsSpeedAddState)
            {
                Debug.Log("b");
                KnockFly(false, true);
                return;
            }

            // Near side-by-side contact (gaps above 0.1 have already returned): the side comes
            // from the tilt difference, e.g. player 20 and AI 10 gives 10, so the AI flies left;
            // within ±5 nothing happens.
            if (playerDis - aiDis > -0.14f && playerDis - aiDis < 0.13f)
            {
                float offsetZ = other.transform.parent.GetComponent<SplineFollower>().motion.rotationOffset.z - follower.motion.rotationOffset.z;
                if (offsetZ > 5f)
                {
                    Debug.Log("c");
                    KnockFly(true, true);
                }
                else if (offsetZ < -5f)
                {
                    Debug.Log("d");
                    KnockFly(false, true);
                }
            }
            else
            {
                // The remaining case is the AI leading by at least 0.14: it knocks the player and
                // restarts its own boost.
                Debug.Log("e");
                player.Knock(true, this);
                StopCoroutine("KnockSpeedAdd");
                StartCoroutine("KnockSpeedAdd");
            }
        }
        else if (tag == "Ai")
        {
            AIController otherAI = other.gameObject.GetComponent<AIController>();
            float otherDis = (float)otherAI.follower.computer.CalculateLength(0.0, otherAI.follower.result.percent);
            float selfDis = (float)follower.computer.CalculateLength(0.0, follower.result.percent);
            // Both AIs get this trigger, but only the one ahead by more than 0.25 acts, slowing
            // the other; the coroutine runs on this component while changing the other AI's
            // follower.
            if (selfDis - otherDis > 0.25f)
            {
                StartCoroutine(otherAI.KnockSpeedCut());
                StopCoroutine("KnockSpeedAdd");
                StartCoroutine("KnockSpeedAdd");
            }
        }
    }
    public void SetPercent(double percent)
    {
        follower.SetPercent(percent);
    }

    /// <summary>
    /// Only player hits do anything; the flying coroutine is started by name with the side.
    /// </summary>
    public void KnockFly(bool isleft, bool IsPlayer)
    {
        if (IsPlayer)
        {
            AudioManager.Instance.PlaySound(SoundName.HitOut);
            GameController.Instance.KillShow();
            StartCoroutine("StartFlying", isleft);
        }
    }

    

    /// <summary>
    /// Undoes SetModels: returns the model and crown to the pool and resets transform, flags and
    /// physics for reuse.
    /// </summary>
    public void Recycle()
    {

        animatorManager.Slide();
        transform.SetParent(AiParent);
        transform.localPosition = initialLocalPosition;
        isFinish = false;
        transform.localEulerAngles = Vector3.zero;
        canFollow = false;
        nameText.text = null;
        itemPool.Despawn(actorTran);
        itemPool.Despawn(AiParent.GetComponent<CrownController>().GetCrownGO().transform);
        if (rig != null)
        {
            rig.useGravity = false;
            rig.drag = 0;
            rig.velocity = Vector3.zero;
            follower.motion.rotationOffset = Vector3.zero;
        }
    }
    
    /// <summary>
    /// Slows to propSlowSpeed and blocks Follow for one second; Follow then restores its chosen
    /// speed.
    /// </summary>
    IEnumerator StoneCutSpeed()
    {
        follower.followSpeed = propSlowSpeed;
        beForwardOrBackKnock = true;
        yield return new WaitForSeconds(1);
        beForwardOrBackKnock = false;
    }
    
    /// <summary>
    /// Holds speed 20 with the effect on for three seconds, marking IsSpeedAddState for the stone
    /// and player checks.
    /// </summary>
    IEnumerator PropAddSpeed()
    {
        beForwardOrBackKnock = true;
        IsSpeedAddState = true;
        follower.followSpeed = 20;
        Effect.SetActive(true);
       yield return new WaitForSeconds(3);
       Effect.SetActive(false);
       beForwardOrBackKnock = false;
       IsSpeedAddState = false;
    }

    IEnumerator StartFlying(bool isLeft)
    {
        // The collider is off so no further triggers fire while flying.
        GetComponent<Collider>().enabled = false;
        //start flying
        beForwardOrBackKnock = true;
        IsFly = true;
        animatorManager.Fly();
        follower.motion.rotationOffset = Vector3.zero;
        rig.isKinematic = false;
        rig.useGravity = false;
        follower.followSpeed = 0;
        canFollow = false;
        int i = 0;
        // 200 frames of 0.1 steps up, sideways and forward in local space, about 20 units per
        // axis; clearing all rotation but yaw each frame keeps those axes level. Duration depends
        // on frame rate.
        while (i < 200)
        {
            i++;
            if (isLeft)
            {
                transform.Translate(Vector3.up * 0.1f, Space.Self);
                transform.Translate(Vector3.left * 0.1f, Space.Self);
                transform.Translate(Vector3.forward * 0.1f, Space.Self);
            }
            else
            {
                transform.Translate(Vector3.up * 0.1f, Space.Self);
                transform.Translate(Vector3.right * 0.1f, Space.Self);
                transform.Translate(Vector3.forward * 0.1f, Space.Self);
            }

            Vector3 flyingRot = Vector3.zero;
            flyingRot.y = transform.localEulerAngles.y;
            transform.localEulerAngles = flyingRot;
            yield return null;

        }

        yield return new WaitForSeconds(1f);
        IsFly = false;
        canFollow = true;
        GetComponent<Collider>().enabled = true;
        // Back under AiParent at the rest position before being moved along the spline.
        transform.SetParent(AiParent);
        transform.localPosition = initialLocalPosition;
        transform.localEulerAngles = Vector3.zero;
        
        //瞬移到玩家身后（直接改变了percent）
        float targetDis = (float)PlayerController.Instance.playerFollower.computer.CalculateLength(0.0, PlayerController.Instance.playerFollower.result.percent) - 40;
        float aiDis = (float)follower.computer.CalculateLength(0.0, follower.result.percent);
        // Move shifts by the signed difference, e.g. player at 500 and AI at 480 gives Move(460 -
        // 480), which is Move(-20).
        follower.Move(targetDis - aiDis);

    beForwardOrBackKnock = false;
}

IEnumerator KnockSpeedAdd()
    {
        // A new knock stops the running one first, so only the last clears beForwardOrBackKnock and
        // hands speed back to Follow.
        beForwardOrBackKnock = true;
        Effect.SetActive(true);
        // Falls from 15 by 0.5 every 0.13 s down to 12: six steps, about 0.8 s; the effect turns
        // off at 13.0, on the fourth step.
        follower.followSpeed = 15;
        while (follower.followSpeed > 12)
        {
            follower.followSpeed -= 0.5f;
            if (follower.followSpeed < 13.5f)
            {
                Effect.SetActive(false);   
            }
            
            yield return new WaitForSeconds(0.13f);
        }

        beForwardOrBackKnock = false; 
    }

    /// <summary>
    /// Drops to 10 and climbs 0.5 every 0.2 s back to 12: four steps, 0.8 s, with Follow paused
    /// throughout.
    /// </summary>
    IEnumerator KnockSpeedCut()
    {
        beForwardOrBackKnock = true;
        follower.followSpeed = 10;
        while (follower.followSpeed < 12)
        {
            follower.followSpeed += 0.5f;
            yield return new WaitForSeconds(0.2f);
        }

        beForwardOrBackKnock = false;
    }
}
