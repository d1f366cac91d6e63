// KKTimerMgr 计时器id
public enum KKTimerID
{
    E_UNKOWN_1,
    E_STOP_ACTIVEEFFECT,     // 停止主动技能特效
    E_DELAY_SKIP_THIS_TURN,  // 延时检查回合结束
}
