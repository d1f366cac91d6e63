// NPC/钓鱼台的朝向（地图编辑器里配置，整数存表）
public enum EditorNPCDir
{
    /// <summary>
    /// Cast straight from stored integers, so the values 0–4 must keep this order.
    /// </summary>
    NONE = 0,
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
