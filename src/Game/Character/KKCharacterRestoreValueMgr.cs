// 改造面板里“复制的个体值”的六边形图
public class KKCharacterRestoreValueMgr : KKUICharacterDrawAblityLine
{
}
