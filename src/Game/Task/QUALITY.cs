// 档案任务的品质（与 questQuality 一致：1 青铜，2 白银，3 黄金，4 白金，5 钻石）
public enum QUALITY
{
    QUALITY_GREEN = 1,
    QUALITY_BLUE = 3,
    QUALITY_ORANGE = 4,
    QUALITY_PURPLE = 5,
}
