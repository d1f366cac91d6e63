// 操作结果状态, SUCCEED 与回包 code 的成功值相同
public enum State
{
    SUCCEED = 0,
}
