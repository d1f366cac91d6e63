// 抽奖结果界面的类型（光之神殿按钮序号 1~6）
public enum LotteryResultStyle
{
    SHOW_GOLD_ONE = 1,      //金币单抽
    SHOW_GOLD_TEN = 2,      //金币十连
    SHOW_DIAMOND_ONE = 3,   //钻石单抽
    SHOW_DIAMOND_TEN = 4,   //钻石十连
    SHOW_VIP_ONE = 5,       //VIP单抽
    SHOW_VIP_TEN = 6,       //VIP十连
}
