// 主角外观的部位
public enum EquipMentPart
{
    EquipMent_Body,     //身体
    EquipMent_Eye,      //眼睛
    EquipMent_Fish,     //钓鱼竿
}
