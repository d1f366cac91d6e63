/*
 * Places the six vertex transforms of a hexagon chart at distances proportional to six values
 * capped at 31. SetAbilityPoint snaps the vertices to m_abilityList. MoveNextPoint copies a new
 * list, saves the current positions and starts a half-second linear move that Update advances each
 * frame. Only an instance of this exact class registers as the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

// 个体值六边形图：六个顶点按六维值（0~31）离中心的距离摆放，可平滑移动到新值
public class KKUICharacterDrawAblityLine : MonoBehaviour
{
    private const int CST_MAX_ABILITY = 31;     // 个体值上限
    private const float CST_MOVE_TIME = 0.5f;

    public List<int> m_abilityList = new List<int>();   // 六维值：HP、特攻、特防、速度、物防、物攻
    public Transform[] m_points;                        // 六个顶点，顺时针，自正上方开始
    public float m_radius = 100f;

    private static KKUICharacterDrawAblityLine m_staInstance;
    private Vector3[] m_fromPos;
    private float m_moveTime = -1f;

    public static KKUICharacterDrawAblityLine GetInstance()
    {
        return m_staInstance;
    }

    void Awake()
    {
        if (m_points == null || m_points.Length == 0)
        {
            // Vertices not assigned in the inspector are looked up as the children Point1 to
            // Point6.
            m_points = new Transform[6];
            for (int i = 0; i < m_points.Length; i++)
            {
                m_points[i] = transform.Find("Point" + (i + 1));
            }
        }
        // 改造面板里当前值/复制值的图是子类，不作为全局实例
        if (GetType() == typeof(KKUICharacterDrawAblityLine))
        {
            m_staInstance = this;
        }
    }

    void OnDestroy()
    {
        if (m_staInstance == this)
        {
            m_staInstance = null;
        }
    }

    // 直接摆到当前值
    public void SetAbilityPoint()
    {
        m_moveTime = -1f;
        for (int i = 0; i < m_points.Length && i < m_abilityList.Count; i++)
        {
            m_points[i].localPosition = GetPointPos(i, m_abilityList[i]);
        }
    }

    // 从当前位置移动到新值
    public void MoveNextPoint(List<int> abilityList)
    {
        m_abilityList.Clear();
        m_abilityList.AddRange(abilityList);
        m_fromPos = new Vector3[m_points.Length];
        for (int i = 0; i < m_points.Length; i++)
        {
            m_fromPos[i] = m_points[i].localPosition;
        }
        // A negative move time means idle; zero starts the animation in the next Update.
        m_moveTime = 0f;
    }

    void Update()
    {
        if (m_moveTime < 0f)
        {
            return;
        }

        m_moveTime += Time.deltaTime;
        // After 0.25 s, t is 0.5, so each vertex is halfway between its start and its target.
        float t = Mathf.Clamp01(m_moveTime / CST_MOVE_TIME);
        for (int i = 0; i < m_points.Length && i < m_abilityList.Count; i++)
        {
            m_points[i].localPosition = Vector3.Lerp(m_fromPos[i], GetPointPos(i, m_abilityList[i]), t);
        }
        if (t >= 1f)
        {
            m_moveTime = -1f;
        }
    }

    private Vector3 GetPointPos(int index, int value)
    {
        // Index 0 sits at 90 degrees, straight up, and with six points each following index is 60
        // degrees further clockwise.
        double angle = System.Math.PI / 2 - index * System.Math.PI * 2 / m_points.Length;
        // The value is clamped to the range 0 to 31: 31 or more reaches the full radius, and 15
        // gives about 48% of it.
        float len = m_radius * Mathf.Clamp01((float)value / CST_MAX_ABILITY);
        return new Vector3((float)System.Math.Cos(angle) * len, (float)System.Math.Sin(angle) * len, 0f);
    }
}
