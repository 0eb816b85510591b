/// <summary>
/// 任务状态：可领取 / 未完成 / 已领取。值即 MissionItem 按钮节点的子物体序号，成就页按此升序排列。
/// </summary>
public enum MissionState
{
    CanGet,
    UnFinish,
    HasGet
}
