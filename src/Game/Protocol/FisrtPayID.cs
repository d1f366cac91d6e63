namespace protocol
{
    // 首充/累充各档奖励的领取状态 (服务器下发的数值)
    public enum FisrtPayID
    {
        KOPT_GETAWARD_NONE = 0,
        KOPT_GETAWARD_CAN = 1,
        KOPT_GETAWARD_FINISH = 2
    }
}
