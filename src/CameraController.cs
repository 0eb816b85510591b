/*
 * Camera rig that tracks the player through a small state machine and stays idle in None until
 * StartGame. In FollowRun it does not chase the player's transform. Instead, each LateUpdate it
 * moves its own spline follower, bound to the road with auto-follow off, to the player's percent
 * and copies that follower's pose, so the view follows the road's shape. FollowFly and CloseUp
 * track the player's position with a world offset from followPos, and Swim slowly raises and turns
 * the rig. The child camera keeps followPos and followAngle as a local offset set once in
 * StartGame, which needs Start to have cached that child first.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour
{
    public static CameraController Instance;

    //游戏平滑总时长
    private float smoothTotalTime = 1.0f;

    public Dreamteck.Splines.SplineFollower playerFollower;
    public Dreamteck.Splines.SplineFollower cameraFollower;

    public Vector3 followPos;


    //跟踪时的位置和旋转，是修改最多的地方
    public Vector3 followAngle;

    private Transform cameraTran;

    private Transform playerTran;
    private Transform cameraFollowerTran;
    private float smoothTimeCount = 0;

    private CameraState cameraState = CameraState.None;

    private float maxPosY = 4.5f;
    //品控用 限制相机最高高度maxPosY
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        cameraTran = transform.GetChild(0);

    }
    //游戏开始初始化
    public void StartGame()
    {
        cameraFollower.computer = RoadController.Instance.GetSplineComputer();
        // With auto-follow off and speed zero, this follower moves only when LateUpdate sets its
        // percent.
        cameraFollower.autoFollow = false;
        cameraFollower.followSpeed = 0;
        cameraState = CameraState.FollowRun;
        playerTran = PlayerController.Instance.transform;
        cameraFollowerTran = cameraFollower.transform;
        cameraState = CameraState.FollowRun;

        cameraTran.localPosition = followPos;
        cameraTran.localEulerAngles = followAngle;

    }
    void LateUpdate()
    {

        if (cameraState == CameraState.None)
        {
            return;
        }
        if (smoothTimeCount > 0)
        {
            smoothTimeCount -= Time.deltaTime;
        }
        if (cameraState == CameraState.FollowRun)
        {
            cameraFollower.SetPercent(playerFollower.result.percent);
            transform.position = cameraFollowerTran.position;
            transform.eulerAngles = cameraFollowerTran.eulerAngles;
        }
        if (cameraState == CameraState.FollowFly)
        {
            // Only the x and y of followPos are added, in world axes; z is dropped.
            transform.position = playerTran.position + new Vector3(followPos.x, followPos.y, 0);
            transform.eulerAngles = playerTran.eulerAngles;
        }
        if (cameraState == CameraState.CloseUp)
        {
            // Rotation is left to the DORotate tween started in RunToCloseUp.
            transform.position = playerTran.position + new Vector3(followPos.x, followPos.y, 0);
        }
        if (cameraState == CameraState.Swim)
        {
            // The steps are per frame, not scaled by deltaTime, and LateUpdate runs even at
            // timeScale 0, so the rise toward maxPosY (4.5) continues while time is frozen. The
            // yaw turn of 0.1 degrees per frame has no limit.
            if (transform.position.y <maxPosY)
            {
                transform.position += new Vector3(0, 0.1f, 0);
            }
            transform.eulerAngles -= new Vector3(0, 0.1f, 0);
        }

    }
    //跟踪游戏转变为玩家飞行时候的跟踪
    public void RunToFly()
    {
        cameraState = CameraState.FollowFly;
        smoothTimeCount = smoothTotalTime;

    }
    public void FlyToRun()
    {
        cameraState = CameraState.FollowRun;
        smoothTimeCount = smoothTotalTime;
    }

    public void RunToCloseUp()
    {
        cameraState = CameraState.CloseUp;
        // The caller, JumpInWater, sets the slow-motion timeScale right after this, so the
        // close-up turn plays in scaled time.
        Time.timeScale = 0;
        transform.position = playerTran.position + new Vector3(followPos.x, followPos.y, 0);

        Vector3 rotation = playerTran.eulerAngles;
        // Roll is removed so the close-up starts level.
        rotation.z = 0;
        transform.eulerAngles = rotation;

        // The yaw goal is an absolute -120 degrees in world space, reached over 1.2 seconds.
        rotation.y = -120;
        transform.DORotate(rotation, 1.2f);
    }

    public void CloseUpToPool()
    {
        // This guard keeps repeated calls from snapping the rig back to the player in the middle
        // of the rise.
        if (cameraState == CameraState.Swim)
        {
            return;
        }
        cameraState = CameraState.Swim;
        transform.position = playerTran.position + new Vector3(followPos.x, followPos.y, 0);

    }
}
