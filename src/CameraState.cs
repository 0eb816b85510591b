/// <summary>
/// 相机状态。
/// </summary>
public enum CameraState
{
    None,
    FollowRun,
    FollowFly,
    CloseUp,
    Swim
}
