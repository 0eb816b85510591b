/*
 * Rubber-band logic for one AI rival, run from Update only while the race is started and the rival
 * is following. When the player's rank is 4 or better, SpeedChange measures the spline length from
 * the rival to the player, GameController.followers[0]. A gap over 50 with the rival within 7
 * ranks teleports the rival to 3 to 5 units behind the player and starts the 3.5-second boost
 * startSuperAdd2. A gap over 3 with a smaller rank difference starts the shorter random boost
 * startSuperAdd instead. Both boosts raise followSpeed and hold IsSuperSpeed, which blocks a new
 * short boost until they end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class AiLogic : MonoBehaviour
{
    
    public int NpcRank;

    public int Aigravity;
    public Collider[] OtherProp;
    public Collider[] OtherCha;

    public SplineFollower follower;
    public AIController aIController;
    public AiBigState aiBigState;
    public AiSmallState aiSmallState;
    public TextMesh rankText;
    private int time;

    public bool IsSuperSpeed;
    public bool IsSuperSpeedB;
    public int IQ = 2;
    public bool canRotate = true;
    void Start()
    {
        // Both values are cached from this object's AIController, which overwrites any follower
        // assigned in the Inspector.
        aIController = transform.GetComponent<AIController>();
        follower = transform.GetComponent<AIController>().follower;
    }
    // Update is called once per frame
    void Update()
    {
        if (!GameController.Instance.isStart || !aIController.canFollow)
        {
            return;
        }
        SpeedChange();
    }


    //AI变速
    public void SpeedChange()
    {
        if (GameController.Instance.playerRank <= 4)
        {
            double  playerPercent = GameController.Instance.followers[0].result.percent;
            double rivalPercent = follower.result.percent; 
            // A negative rank difference (rival ranked ahead) always passes. For example, NpcRank
            // 9 and playerRank 3 give 6, which also passes.
            if (  follower.computer.CalculateLength(rivalPercent, playerPercent, 1) >50    &&   NpcRank - GameController.Instance.playerRank <7   &&   !IsSuperSpeedB  )
            {

                follower.computer.CalculateLength(0, 1, 1);
                // The target is the player's distance from the spline start minus 3, 4 or 5, since
                // integer Random.Range excludes 6.
                float targetDistance = GameController.Instance.followers[0].computer.CalculateLength(0, GameController.Instance.followers[0].result.percent, 1) - Random.Range(3, 6);
                float rivalDistance = follower.computer.CalculateLength(0, follower.result.percent, 1);

                // The boost is started by name so that StopCoroutine with the same name can end it
                // later.
                StartCoroutine("startSuperAdd2");
                // Move takes a signed distance along the spline, so targetDistance - rivalDistance
                // jumps the rival forward by exactly the gap to the target.
                follower.Move(targetDistance - rivalDistance);
                
            }
            // Random.Range(4, 6) gives 4 or 5 and is drawn again each frame this check runs.
            if (follower.computer.CalculateLength(rivalPercent, playerPercent, 1) > 3 &&NpcRank - GameController.Instance.playerRank < Random.Range(4, 6)  && !IsSuperSpeed)
            {

                // Stopping the jump boost here skips its end step, so IsSuperSpeedB is cleared
                // here to let the rival jump again.
                StopCoroutine("startSuperAdd2");
                IsSuperSpeedB = false;
                StartCoroutine("startSuperAdd");

            }
     
        }  
      
    }


    IEnumerator startSuperAdd()
    {
         
        IsSuperSpeed = true;
        aIController.beForwardOrBackKnock = true;
        // Integer Random.Range, so the boosted speed is 14, 15 or 16.
        follower.followSpeed = Random.Range(14, 17);
        // The boost lasts 2, 3 or 4 whole seconds of scaled time.
        yield return new WaitForSeconds(Random.Range(2, 5));

        aIController.beForwardOrBackKnock = false;
        IsSuperSpeed = false;
    }
    IEnumerator startSuperAdd2()
    {

        // This also sets IsSuperSpeed, so the shorter boost in SpeedChange cannot start while this
        // one runs.
        IsSuperSpeedB = true;
        IsSuperSpeed = true;
        aIController.beForwardOrBackKnock = true;
        follower.followSpeed = Random.Range(14, 17);
        yield return new WaitForSeconds(3.5f);

        aIController.beForwardOrBackKnock =false;
        IsSuperSpeedB = false;
        IsSuperSpeed = false;



    }
}
public enum AiSmallState
{
    NoProgress=0,//进度0
    HasProgress=1,//进度高
    HasProgressLow=2//进度低
}



public enum AiBigState
{
    NontChange,//不切换状态
    ChangeState,//高频切换
    RandomState//低频切换
   
}
