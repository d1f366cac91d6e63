using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// KK行为信息
/// </summary>
public class KKActionInfo
{
    /// <summary>
    /// 行为ID
    /// </summary>
    public int m_actionId;

    /// <summary>
    /// 行为类型
    /// </summary>
    public Type m_type;

    /// <summary>
    /// 行为步骤列表
    /// </summary>
    public List<Step> m_stepList = new List<Step>();

    /// <summary>
    /// 行为类型
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// 普通攻击
        /// </summary>
        NORMAL_ATTACK,

        /// <summary>
        /// 普通技能
        /// </summary>
        NORMAL_SKILL,

        /// <summary>
        /// 必杀技
        /// </summary>
        SUPER_SKILL,

        /// <summary>
        /// 连发技
        /// </summary>
        MULTY_SKILL,

        PASSIVE_SKILL
    }

    /// <summary>
    /// 行为步骤
    /// </summary>
    public class Step
    {
        /// <summary>
        /// 动画名
        /// </summary>
        public string m_animationName;

        /// <summary>
        /// 动画长度
        /// </summary>
        public float m_animationLength;

        /// <summary>
        /// 是否循环播放动画
        /// </summary>
        public bool m_animationIsLoop;

        /// <summary>
        /// 步骤
        /// </summary>
        public int m_step = 1;

        /// <summary>
        /// 是否需要移动
        /// </summary>
        public bool m_needMove = false;

        /// <summary>
        /// 目标点
        /// </summary>
        public Vector3 m_targetPos;

        /// <summary>
        /// 移动速度
        /// </summary>
        public float m_moveSpeed;

        /// <summary>
        /// 移动动画播放系数
        /// </summary>
        public float m_moveAlpha;

        public int bulletId;
    }
}
