/*
 * Spawns a boost pickup on the player's spline 20 units ahead of the player and rolls it by a
 * random whole number of degrees from -50 to 49, moving forward at speed 8. It recycles itself
 * once it reaches the end of the spline.
 */
using DG.Tweening;
using Dreamteck.Splines;
using PathologicalGames;
using System;
using System.ComponentModel.Design;
using UnityEngine;

public class SpeedUp : MonoBehaviour
{
    private SplineFollower propFollower;
    private SplineFollower playerFollower;
    public void Init()
    {
        propFollower = transform.GetComponent<SplineFollower>();
        playerFollower = PlayerController.Instance.playerFollower;

        propFollower.computer = playerFollower.computer;
        propFollower.SetPercent(playerFollower.result.percent);
        // Move shifts the follower a distance along the spline from the player's percent.
        propFollower.Move(20f);
        propFollower.motion.rotationOffset = new Vector3(0, 0, UnityEngine.Random.Range(-50, 50));


        propFollower.followSpeed = followSpeed;
    }
    float followSpeed = 8f;
    private void Update()
    {
        if (propFollower.result.percent >= 1)
        {
            MonoSingletonBase<PropController>.Instance.Recycle(transform);
        }
    }
}
