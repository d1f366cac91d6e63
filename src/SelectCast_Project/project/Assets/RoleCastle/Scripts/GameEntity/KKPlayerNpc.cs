/*
 * Adds to the NPC behaviour a flag, an index and a protocol ChampionTarget, all public but hidden
 * from the Inspector.
 */
using UnityEngine;

/// <summary>
/// 有无登陆的Npc
/// </summary>
public class KKPlayerNpc : KKNpc
{
    [HideInInspector]
    public bool isCarnet;   //是否出现过
    [HideInInspector]
    public int index;

    private protocol.ChampionTarget mChampionTarget;
    public protocol.ChampionTarget MChampionTarget { get { return mChampionTarget; } set { mChampionTarget = value; } }
    
}
