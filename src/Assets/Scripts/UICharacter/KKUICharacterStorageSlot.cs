/*
 * A storage-list character slot that listens for the grey-icon message through GreyIconSet while
 * initialized. On a click or a drop, it broadcasts requests to put its character on a team or take
 * one off. Both actions are refused while KKTeamsData.CheckIfCanModifyPvpFormation returns false.
 */
using UnityEngine;

public class KKUICharacterStorageSlot : KKUICharacterBaseSlot
{
    public override void Init(){
        base.Init();

        Messenger.AddListener<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, GreyIconSet);
        // Marked permanent in Messenger, and still removed explicitly in Deinit.
        Messenger.MarkAsPermanent(KKMacro.CST_GREY_CHARACTER_ICON_SET);
    }
    public override void Deinit(){
        base.Deinit();
        Messenger.RemoveListener<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, GreyIconSet);
    }

    public override bool Replace(KKUITeamBaseSlot slot){
        // Only a slot dragged from a team is accepted, and its character is taken off the team by
        // serial id; any other slot type is rejected.
        if (slot.m_eSlotType == KKUITeamBaseSlot.SlotType.E_TYPE_TEAM){
            if (!KKTeamsData.CheckIfCanModifyPvpFormation()){
                return false;
            }

            Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_OFF_TEAM, slot.GetItemSerId());
            return true;
        }

        return false;
    }

    public override void ClickHandler(){	
        if (!KKTeamsData.CheckIfCanModifyPvpFormation()){
            return;
        }
        // An empty slot ignores clicks; otherwise the hero goes on the team unless either team
        // panel already holds it, in which case it is taken off.
        if (!IsEmpty()){
            if (!KKUIHeroTeamsPanel.HeroIsOnCurrSelectedTeam(GetItemSerId())
                && !KKInstanceFormationPanel.CurrTeamIsContainHero(this))
                Messenger.Broadcast<KKUIBaseSlot>(KKMacro.CST_CHARACTER_ON_TEAM, this);
            else
                Messenger.Broadcast<long>(KKMacro.CST_CHARACTER_OFF_TEAM, this.GetItemSerId());
        }	
    }
}
