// 收集图鉴窗口的页签（按钮文字取同名本地化键）
public enum FunCollectTypeBtns
{
    FUNCOLLECT_TYPE_CHARACTER,  //精灵
    FUNCOLLECT_TYPE_MOUNT,      //坐骑
    FUNCOLLECT_TYPE_BADGE,      //徽章
}
