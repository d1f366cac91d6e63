/// <summary>
/// Handles item use during battle: while enabled it listens for an item slot being picked and for
/// network responses. Healing and status items open a target window over the hero list. Poke balls,
/// allowed only in normal instances, start a coroutine that hides the skill panel, locks the
/// screen, shows a dialog line, waits 1.5 seconds and sends a catch request with the enemy's card
/// id, current HP and buffs. The response handler only acts on the catch protocol, and on success
/// passes the result and the ball id stored with the request to KKBattleEntityManager, so
/// m_currItemSlot and m_currUsePokeBallId carry state from request to response.
/// </summary>
public class KKBattleItemMgr : UnityEngine.MonoBehaviour {

    private KKUIBattleUsingItemSlot m_currItemSlot;
    private KKItem.PokeBallId m_currUsePokeBallId;

    public KKBattleItemMgr() {
    }

    private void Start() {
    }

    /// <summary>
    /// Listeners follow the enable state, so a disabled manager gets neither item nor network
    /// messages.
    /// </summary>
    private void OnEnable() {
        Messenger.AddListener<KKUIBattleUsingItemSlot>(KKMacro.CST_BATTLE_PRE_USING_ITEM, new Callback<KKUIBattleUsingItemSlot>(PreUsingItem));
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKNetworkProtocol.KKProtocol.RspMsgCntx>(NetworkProc));
    }

    private void OnDisable() {
        Messenger.RemoveListener<KKUIBattleUsingItemSlot>(KKMacro.CST_BATTLE_PRE_USING_ITEM, new Callback<KKUIBattleUsingItemSlot>(PreUsingItem));
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKNetworkProtocol.KKProtocol.RspMsgCntx>(NetworkProc));
    }

    /// <summary>
    /// The slot is remembered for every type; battle-type and unknown items do nothing further
    /// here.
    /// </summary>
    private void PreUsingItem(KKUIBattleUsingItemSlot slot) {
        KKItem.BattleUseType currUseType = (KKItem.BattleUseType)slot.m_itemData.m_localItem.m_useType;
        m_currItemSlot = slot;
        switch (currUseType) {
        case KKItem.BattleUseType.E_HP_PP:
            KKUICharacterUseItemWindow.Create(KKBattleEntityManager.GetHeroesList(), slot.m_itemData);
            return;
        case KKItem.BattleUseType.E_STATUS:
            KKUICharacterUseItemWindow.Create(KKBattleEntityManager.GetHeroesList(), slot.m_itemData);
            return;
        case KKItem.BattleUseType.E_BATTLE:
            return;
        case KKItem.BattleUseType.E_POKEBALL:
            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NORMAL) {
                bool isSuccUse = true;
                // One specific ball item is refused with a tip unless the current enemy's card id
                // is one specific value.
                if (m_currItemSlot.m_itemData.m_localItem.m_id == 100200005 && KKBattleEntityManager.GetCurrEnemyEntity().m_cardInfo.cardId != 170100013) {
                    isSuccUse = false;
                    KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_0014"));
                }
                if (isSuccUse) {
                    // Another specific ball item asks for confirmation first; the capture then
                    // starts only from the confirm callback.
                    if (m_currItemSlot.m_itemData.m_localItem.m_id == 100200004) {
                        KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("BATTLE_TIP_0015"), null, null, new Callback(DoUsingPokeball), null);
                    } else {
                        DoUsingPokeball();
                    }
                }
            } else {
                // Outside normal instances, poke balls cannot be used and only a tip is shown.
                KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_008"));
            }
            return;
        default:
            return;
        }
    }

    private void DoUsingPokeball() {
        base.StartCoroutine("UsingPokeball");
    }

    private System.Collections.IEnumerator UsingPokeball() {
        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
        KKLockScreenWindow.Create(20f);
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_022"), KKPlayer.sharedInstance().GetName(), m_currItemSlot.m_itemData.m_localItem.m_name));
        yield return new UnityEngine.WaitForSeconds(1.5f);
        // Request: enemy card id, the slot's item serial id and the enemy's current HP cast to
        // int.
        protocol.CatchPetCS req = new protocol.CatchPetCS();
        req.petId = KKBattleEntityManager.GetCurrEnemyEntity().m_cardInfo.cardId;
        req.itemId = m_currItemSlot.GetItemSerId();
        req.hp = (int)KKBattleEntityManager.GetCurrEnemyEntity().GetCurrHp();
        // The serial id is kept as a poke ball id so the response handler can pass it on.
        m_currUsePokeBallId = (KKItem.PokeBallId)req.itemId;
        System.Collections.Generic.List<KKCharacterBuffer> buffList = KKBattleEntityManager.GetCurrEnemyEntity().BufferList;
        if (buffList.Count > 0) {
            // Each enemy buffer is sent with its id and remaining turn count.
            for (int i = 0; i < buffList.Count; i++) {
                protocol.Buff bufferPk = new protocol.Buff();
                bufferPk.buffId = buffList[i].GetInfo().m_id;
                bufferPk.rounds = buffList[i].m_turnCount;
                req.buff.Add(bufferPk);
            }
        }
        HttpMgr.HttpCmdWaitingRequest<protocol.CatchPetCS>(KKNetworkProtocol.ProtocolId.E_CATCH_PET_2006, req);
        yield return null;
    }

    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx) {
        KKNetworkProtocol.ProtocolId id = msgCntx.msgType;
        if (id != KKNetworkProtocol.ProtocolId.E_CATCH_PET_2006) {
            return;
        }
        // A nonzero code shows the server's error text and skips capture processing.
        if (msgCntx.code != 0) {
            protocol.ErrSC errMsg = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
            KKPopupWindow.ShowPopupWindow(errMsg.msg);
            return;
        }
        protocol.CatchPetSC rsp = new protocol.CatchPetSC();
        KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.CatchPetSC>(rsp, msgCntx.cmd);
        KKBattleEntityManager.CatchPetSuccProc(rsp, m_currUsePokeBallId);
    }
}
