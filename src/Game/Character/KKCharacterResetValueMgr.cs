// 改造面板里“当前个体值”的六边形图
public class KKCharacterResetValueMgr : KKUICharacterDrawAblityLine
{
}
