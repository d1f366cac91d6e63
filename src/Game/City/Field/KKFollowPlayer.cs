/*
 * In LateUpdate, after the player has moved that frame, places the camera at the player's position
 * plus OffsetPos. Inside a room with a limit set, x and z are clamped to the room's bounds.
 */
using UnityEngine;

// 跟随摄像机：保持在主角的偏移位置；在室内时限制在房间范围内
public class KKFollowPlayer : MonoBehaviour
{
    public Vector3 OffsetPos = Vector3.zero;
    public bool IsInRoom = false;

    private CameraPosLimit m_posLimit;

    public void SetPosLimit(CameraPosLimit posLimit)
    {
        m_posLimit = posLimit;
    }

    void LateUpdate()
    {
        KKPlayerControllerEntity player = KKSceneDataMgr.SharedInstance().Player;
        if (player == null)
        {
            return;
        }
        Vector3 pos = player.transform.position + OffsetPos;
        if (IsInRoom && m_posLimit != null)
        {
            // Min/Max let the clamp work whichever order the bounds were given in; y is never
            // limited.
            pos.x = Mathf.Clamp(pos.x, Mathf.Min(m_posLimit.m_left, m_posLimit.m_right), Mathf.Max(m_posLimit.m_left, m_posLimit.m_right));
            pos.z = Mathf.Clamp(pos.z, Mathf.Min(m_posLimit.m_bottom, m_posLimit.m_top), Mathf.Max(m_posLimit.m_bottom, m_posLimit.m_top));
        }
        transform.position = pos;
    }
}
