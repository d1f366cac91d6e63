/*
 * Plain data holder for one battle wave: its index, its state and the characters in it.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattleWavesPool
{
    public enum State : int
    {
        E_IDLE = 0,
        E_IN_BATTLE,
        E_ALL_DEAD,
        E_MAX
    }

    public int m_index;
    public State m_state;
    public List<KKCharacterEntity> m_characterList = new List<KKCharacterEntity>();
}
