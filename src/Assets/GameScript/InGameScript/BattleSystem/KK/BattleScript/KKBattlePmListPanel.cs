/*
 * Builds one battle slot per player-side wave pool in a UI grid and later updates a slot's state
 * by the serial id of its item.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattlePmListPanel : MonoBehaviour 
{
    public UIGrid m_gridCS;
    private List<KKUICharacterBattleSlot> m_slotsList = new List<KKUICharacterBattleSlot>();


    public void UpdateState(long serId,KKUICharacterBattleSlot.State state)
    {
        // Linear search by serial id; only the first match is updated, and an unknown id is
        // ignored.
        for (int i=0;i<m_slotsList.Count;i++)
        {
            if (m_slotsList[i].GetItemSerId()==serId)
            {
                m_slotsList[i].UpdateState(state);
                break;
            }
        }
    }

    /// <summary>
    /// 初始化之属于玩家一方的角色
    /// </summary>
    /// <param name="wavePoolList"></param>
    public void InitPmList(List<KKBattleWavesPool> wavePoolList,KKCharacterEntity.CampType camp)
    {
        // Only the player camp gets slots; other camps leave the list empty.
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            int index = 0;
            // Empty pools are skipped, and index only advances for added slots. For example, pools
            // holding 2, 0 and 1 characters give slots 0 and 1, each built from its pool's first
            // character.
            for (int i = 0; i < wavePoolList.Count; i++)
            {
                if (wavePoolList[i].m_characterList.Count>0)
                {
                    KKUICharacterBattleSlot item = KKUICharacterBattleSlot.Create(wavePoolList[i].m_characterList[0].m_cardInfo, index++, wavePoolList[i].m_characterList[0], m_gridCS.transform);
                    m_slotsList.Add(item);
                }
            }
            m_gridCS.repositionNow = true;
        }
    }
}
