/*
 * Places the end-of-course prop at the far end of the road spline (percent 1) and holds it there
 * by turning off auto-follow and setting speed 0.
 */
using DG.Tweening;
using Dreamteck.Splines;
using PathologicalGames;
using UnityEngine;
public class GameEnd : MonoBehaviour
{
    private SplineFollower propFollower;
    public void Init()
    {
        propFollower = transform.GetComponent<SplineFollower>();
        propFollower.computer = RoadController.Instance.GetSplineComputer();
        propFollower.SetPercent(1);
        transform.eulerAngles = Vector3.zero;

        propFollower.autoFollow = false;
        propFollower.followSpeed = 0;
    }
}
