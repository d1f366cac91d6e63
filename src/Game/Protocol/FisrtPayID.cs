namespace protocol
{
    public enum FisrtPayID
    {
        KOPT_GETAWARD_NONE = 0,
        KOPT_GETAWARD_CAN = 1,
        KOPT_GETAWARD_FINISH = 2
    }
}
