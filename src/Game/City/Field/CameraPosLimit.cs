// 跟随摄像机在室内的活动范围（取自建筑表的摄像机偏移）
public class CameraPosLimit
{
    /// <summary>
    /// World-space bounds: left/right limit x and top/bottom limit z. KKFollowPlayer orders each
    /// pair itself.
    /// </summary>
    public float m_left;
    public float m_right;
    public float m_top;
    public float m_bottom;

    public CameraPosLimit(float left, float right, float top, float bottom)
    {
        m_left = left;
        m_right = right;
        m_top = top;
        m_bottom = bottom;
    }
}
