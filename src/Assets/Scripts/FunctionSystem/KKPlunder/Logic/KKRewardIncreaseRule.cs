/*
 * Holds four public fields for a reward-increase rule, with no behavior.
 */
using UnityEngine;

public class KKRewardIncreaseRule
{
    public int m_occupyMapMinCount;
    public int m_winStreakCount;
    public float m_goldIncreasePercent;
    public float m_mineIncreasePercent;
}
