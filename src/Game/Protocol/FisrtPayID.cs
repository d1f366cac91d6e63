namespace protocol
{
    // 首充/累充各档奖励的领取状态 (服务器下发的数值; KKFirstRechargePanel 按 0 可领取, 1 去充值比较)
    public enum FisrtPayID
    {
        KOPT_GETAWARD_CAN = 0,
        KOPT_GETAWARD_NONE = 1,
        KOPT_GETAWARD_FINISH = 2
    }
}
