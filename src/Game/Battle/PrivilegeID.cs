// VIP特权类型（同 KKVipLocalDataMgr.VipTypePermission）
public enum PrivilegeID
{
    PID_PLUNDER_NUM = 4,
}
