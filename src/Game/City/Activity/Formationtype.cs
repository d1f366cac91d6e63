// 出战界面的阵容类型
public enum Formationtype
{
    FORMATION_PVE,      //剧情/野外
    FORMATION_PVP,      //竞技场
    FORMATION_PVP2,     //实时对战
    FORMATION_PVP3,     //三队对战
}
