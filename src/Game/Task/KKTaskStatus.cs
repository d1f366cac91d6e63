// 任务状态（与 TaskData.state 一致）
public enum KKTaskStatus
{
    /// <summary>
    /// Values must equal TaskData.state; 0 is also the enum default.
    /// </summary>
    TASK_STATUS_UNCOMPLETE = 0,     // 未完成
    TASK_STATUS_COMPLETE = 1,       // 完成
}
