/*
 * Places an obstacle at a given spline percent. posType is cast to StoneState, and Left, Center
 * and Right give a roll of -60, 0 and 60 degrees. Speed 0 keeps it in place.
 */
using DG.Tweening;
using Dreamteck.Splines;
using PathologicalGames;
using UnityEngine;

public class Stone : MonoBehaviour
{
    private SplineFollower propFollower;
    public StoneState stoneState;
    public void Init(int posType, float percent)
    {
        // Values outside the three cases keep a roll of 0.
        stoneState = (StoneState)posType;
        propFollower = transform.GetComponent<SplineFollower>();
        propFollower.computer = RoadController.Instance.GetSplineComputer();
        propFollower.SetPercent(percent);

        float rotX = 0;
        switch (stoneState)
        {
            case StoneState.Left:
                rotX = -60;
                break;
            case StoneState.Center:
                rotX = 0;
                break;
            case StoneState.Right:
                rotX = 60;
                break;
        }

        propFollower.motion.rotationOffset = new Vector3(0, 0, rotX);

        propFollower.autoFollow = true;
        propFollower.followSpeed = 0;
    }
    /// <summary>
    /// Called by PlayerController on a stone hit: recycles the stone, then plays the "Obstacle"
    /// effect at its position and rotation.
    /// </summary>
    public void BeAttack()
    {
        MonoSingletonBase<PropController>.Instance.Recycle(transform);

        GamePSParam param = new GamePSParam("Obstacle", 2f, null, 0f, transform.position, Vector3.one, transform.eulerAngles);
        GamePSPool.Instance.PlayPS(ref param);
    }
}
