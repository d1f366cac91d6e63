/*
 * Adds NGUI drag deltas into an offset clamped to m_radius. While the stick is pressed with a
 * nonzero offset, Update raises the static Holding event every frame; release zeroes the offset
 * and raises MoveEnd. Listeners read JoystickAxis for direction and strength.
 */
using UnityEngine;

// 虚拟摇杆（NGUI 按下/拖动消息）：按住时每帧派发 Holding，松开时派发 MoveEnd
public class Joystick : MonoBehaviour
{
    public delegate void JoystickHandler(Joystick joystick);

    public static event JoystickHandler On_JoystickHolding;
    public static event JoystickHandler On_JoystickMoveEnd;

    public float m_radius = 80f;        //摇杆最大拖动半径（像素）

    private Vector2 m_offset = Vector2.zero;
    private bool m_isPressed;

    // 方向轴，长度 0~1
    public Vector2 JoystickAxis
    {
        get { return m_offset / m_radius; }
    }

    void OnPress(bool isPressed)
    {
        m_isPressed = isPressed;
        if (!isPressed)
        {
            m_offset = Vector2.zero;
            if (On_JoystickMoveEnd != null)
            {
                On_JoystickMoveEnd(this);
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        m_offset += delta;
        float length = m_offset.magnitude;
        if (length > m_radius)
        {
            // Scales the offset back onto the circle; for example, (120,160) has length 200, and
            // with radius 80 it becomes (48,64).
            m_offset = m_offset * (m_radius / length);
        }
    }

    void Update()
    {
        if (m_isPressed && m_offset != Vector2.zero && On_JoystickHolding != null)
        {
            On_JoystickHolding(this);
        }
    }
}
