/*
 * A Unity panel that sets a character's current ability values beside a backed-up copy and, after
 * a confirmation dialog, asks the server to back up or restore them. Show copies the reset panel's
 * values into the current-side manager. If the card has any ability history, Show fills the copy
 * side with six backup values; otherwise it fills it with zeros and hides the restore controls.
 * Copy and restore both call IsCopyAbility first, so identical lists give a popup instead of a
 * request. Closing hands the reset panel's values back to the shared ability line drawer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using protocol;
using KKNetworkProtocol;

public class KKCharacterCopyValue : MonoBehaviour
{
    public GameObject m_closeBtn;
    public GameObject m_copyValueBtn;
    public GameObject m_restoreValueBtn;
    public KKUICharacterResetPanel m_resetPanel;
    public GameObject m_currMeshMode;
    public GameObject m_copyMeshMode;
    public GameObject m_currMode;
    public GameObject m_copyMode;
    public KKUICharacterBaseItem m_characterSlotData;
    /// <summary>
    /// Holds six backup values in the fixed order HP, special damage, special defense, speed,
    /// physical defense, physical damage, rebuilt by each SetCopyAbilityList call.
    /// </summary>
    public List<int> m_copyAblityList = new List<int>();
    public GameObject m_nullCopyState;
    public GameObject m_copyAbilityLabel;

    void Start()
    {
        // The UI button handlers take a GameObject, so these bind the overloads that open a
        // confirmation dialog rather than the ones that send requests.
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        UIEventListener.Get(m_copyValueBtn).onClick = CopyListen;
        UIEventListener.Get(m_restoreValueBtn).onClick = RestoreListen;
    }

    public void Show()
    {
        // Cached here so later copy and restore requests use the card id of the character shown
        // when Show last ran.
        m_characterSlotData = m_resetPanel.m_characterSlotData;
        // Cleared first so repeated Show calls replace the values instead of appending to them.
        m_currMeshMode.GetComponent<KKCharacterResetValueMgr>().m_abilityList.Clear();
        for (int i = 0; i < m_resetPanel.m_abilityList.Count; i++)
        {
            m_currMeshMode.GetComponent<KKCharacterResetValueMgr>().m_abilityList.Add(m_resetPanel.m_abilityList[i]);
        }
        m_currMeshMode.GetComponent<KKCharacterResetValueMgr>().SetAbilityPoint();

        // Any history entry counts as a backup, but the shown values come from the data manager,
        // not from the history list.
        if (m_resetPanel.m_characterSlotData.m_pbCharacter.individualAbilitiesHistory.Count > 0)
        {
            SetCopyActive(true);

            m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().m_abilityList.Clear();
            // IsCopyAbility compares the two sides slot by slot, so these entries line up with the
            // reset panel's list only by position.
            SetCopyAbilityList();

            for (int i = 0; i < m_copyAblityList.Count; i++)
            {
                m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().m_abilityList.Add(m_copyAblityList[i]);
            }
            m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().SetAbilityPoint();
        }
        else
        {
            NullCopyState();
        }
    }

    public void SetCopyAbilityList()
    {
        m_copyAblityList.Clear();
        Card card = m_resetPanel.m_characterSlotData.m_pbCharacter;
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_HP));
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG));
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF));
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_SPEED));
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_PHYDEF));
        m_copyAblityList.Add(KKCharacterDataMgr.SharedInstance().GetPbCardCopyAblity(card, KKCharacterDataMgr.PBCardAblityType.E_PHYDMG));
    }

    public void NullCopyState()
    {
        SetCopyActive(false);

        m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().m_abilityList.Clear();
        Card card = m_resetPanel.m_characterSlotData.m_pbCharacter;
        // One zero per current value keeps both lists the same length, so IsCopyAbility can
        // compare them; six current values give six zeros.
        List<int> nullList = new List<int>();
        for (int i = 0; i < m_resetPanel.m_abilityList.Count; i++)
        {
            nullList.Add(0);
        }
        for (int i = 0; i < nullList.Count; i++)
        {
            m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().m_abilityList.Add(nullList[i]);
        }
        m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>().SetAbilityPoint();
    }

    /// <summary>
    /// hide or show copy State 
    /// </summary>
    /// <param name="active"></param>
    public void SetCopyActive(bool active)
    {
        if (active)
        {
            m_nullCopyState.SetActive(false);
            m_restoreValueBtn.SetActive(true);
            m_copyAbilityLabel.SetActive(true);
        }
        else
        {
            m_nullCopyState.SetActive(true);
            m_restoreValueBtn.SetActive(false);
            m_copyAbilityLabel.SetActive(false);
        }
    }

    private void CloseListen(GameObject go)
    {
        this.gameObject.SetActive(false);
        m_resetPanel.m_abilityMode.SetActive(true);

        // The drawer is a shared singleton, so it is refilled from the reset panel after closing
        // and the ability chart shows current values again.
        KKUICharacterDrawAblityLine.GetInstance().m_abilityList.Clear();
        for (int i = 0; i < m_resetPanel.m_abilityList.Count; i++)
        {
            KKUICharacterDrawAblityLine.GetInstance().m_abilityList.Add(m_resetPanel.m_abilityList[i]);
        }
        KKUICharacterDrawAblityLine.GetInstance().SetAbilityPoint();
    }

    private void CopyListen(GameObject go)
    {
        // The confirm callback is the parameterless overload, which does the real check and
        // request.
        KKQueryWindow.ShowQueryWindow(Localization.Get("VALUE_COPY"), Localization.Get("IS_VALUE_COPY"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), CopyListen, null, false);
    }

    private void CopyListen()
    {
        // The request is sent only when current and backup values differ; handling of the server's
        // reply is not in this class.
        if (IsCopyAbility())
        {
            BackupIndividualAbilitiesCS cs = new BackupIndividualAbilitiesCS();
            cs.cardId = m_characterSlotData.m_pbCharacter.id;
            HttpMgr.HttpCmdRequest<protocol.BackupIndividualAbilitiesCS>(ProtocolId.E_COPY_ABILITY_1426, cs,true);
        }
        else
        {
            // Identical lists mean the current values are already backed up, so a notice is shown
            // instead.
            KKPopupWindow.ShowPopupWindow(Localization.Get("COPYED"));
        }
    }

    private void RestoreListen(GameObject go)
    {
        KKQueryWindow.ShowQueryWindow(Localization.Get("VALUE_RESTORE"), Localization.Get("IS_VALUE_RESTORE"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), RestoreListen, null, false);
    }

    private void RestoreListen()
    {
        if (IsCopyAbility())
        {
            RestoreIndividualAbilitiesCS cs = new RestoreIndividualAbilitiesCS();
            cs.cardId = m_characterSlotData.m_pbCharacter.id;
            HttpMgr.HttpCmdRequest<protocol.RestoreIndividualAbilitiesCS>(ProtocolId.E_RESTORE_ABILITY_1427,cs,true);
        }
        else
        {
            // Identical lists mean the current values already match the backup, so there is
            // nothing to restore.
            KKPopupWindow.ShowPopupWindow(Localization.Get("RESTOREED"));
        }
    }

    /// <summary>
    /// Returns false only when both lists have the same length and every slot matches, and true
    /// otherwise; with [5,3,7] against [5,3,7] it returns false, and against [5,4,7] it returns
    /// true at index 1. Lists of different length return true, and so do two empty lists because
    /// the loop never runs.
    /// </summary>
    private bool IsCopyAbility()
    {
        KKCharacterResetValueMgr curr = m_currMeshMode.GetComponent<KKCharacterResetValueMgr>();
        KKCharacterRestoreValueMgr copy = m_copyMeshMode.GetComponent<KKCharacterRestoreValueMgr>();
        if (curr.m_abilityList.Count == copy.m_abilityList.Count)
        {
            for (int i = 0; i < curr.m_abilityList.Count; i++)
            {
                // This is reached at the last index only if all earlier slots matched, so a match
                // here means the lists are equal.
                if (curr.m_abilityList[i] == copy.m_abilityList[i] && i == (curr.m_abilityList.Count - 1))
                {
                    return false;
                }
                if (curr.m_abilityList[i] != copy.m_abilityList[i])
                {
                    return true;
                }
            }
        }
        return true;
    }
}
