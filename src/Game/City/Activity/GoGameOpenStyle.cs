// 出战界面是否直接可出战
public enum GoGameOpenStyle
{
    /// <summary>
    /// The declared order gives NO the value 0 and YES the value 1.
    /// </summary>
    GOGAMEOPEN_NO,
    GOGAMEOPEN_YES,
}
