// 出战界面用途
public enum GoGameStyle
{
    GOGAME_ATTACK,      //进攻
    GOGAME_DEFEND,      //防守阵容
    GOGAME_recoil,      //后坐力
}
