/*
 * Shows one party member in the battle UI. Create builds the slot from a prefab, Show fills it
 * with the card, its index and the battle entity, and UpdateInfo refreshes it on Show and on every
 * enable. UpdateInfo sets the HP and experience bars, derives the slot state and status icon, and
 * shows an up or down arrow from how the entity's skills match the first enemy's elements.
 * Clicking a slot that passes every check opens a skill window and hands it ChangePM, which
 * broadcasts CST_BATTLE_CHANGE_PM with this slot's entity.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;

public class KKUICharacterBattleSlot : KKUICharacterBaseSlot
{
    public enum State
    {
        E_NORMAL = 0,//无状态
        E_BATTLE,    //战斗中
        E_DEAD,      //阵亡
        E_MAX
    };
    private State m_state;
    public UISlider m_hpSlider;
    public UISlider m_expSlider;
    public UISprite m_upDownSprite;

    private KKCharacterEntity m_owerEntity = null;

    private bool isInit = false;//是否初始化过--每个slot称为视图，虽然重复利用，但实际上有同意视图，只需要初始化一次即可

    #region 基类接口

    public override void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;

        base.Init();

        InitBgSprite();
        m_eSlotType = SlotType.E_TYPE_BATTLE;
        SetLongPressable(false);
    }

    public override void Deinit()
    {
        base.Deinit();
    }

    public void InitBgSprite()
    {
        // The lookups run only while the references are unset, so calling this from both Init and
        // Show repeats no work; transform.Find returns null for a missing child, and the chained
        // call then throws.
        if (bg == null)
        {
            bg = transform.Find("BgSprite").GetComponent<UISprite>();
        }
        if (depthBg == null)
        {
            depthBg = transform.Find("BgSprite1").GetComponent<UISprite>();
        }
    }

    public override void DoOnEnableProc()
    {
        base.DoOnEnableProc();

        UpdateInfo();
    }

    public override void DoOnDisableProc()
    {
        base.DoOnDisableProc();
    }

    #endregion//End 基类接口


    public void UpdateState(State state)
    {
        m_state = state;
        switch (state)
        {
            case State.E_NORMAL:
                // In the idle state, an index above zero from the entity picks the sprite
                // spe_status_<index>, so 5 gives spe_status_5; zero or below clears the icon. This
                // needs m_owerEntity to be set.
                int decIdx = m_owerEntity.FindExpceptionDebufferType();
                if (decIdx > 0)
                {
                    SetStatusSprite(string.Format("spe_status_{0}", decIdx));
                }
                else
                {
                    SetStatusSprite(string.Empty);
                }
                break;
            case State.E_BATTLE:
                SetStatusSprite(string.Format("spe_status_battle"));
                break;
            case State.E_DEAD:
                SetStatusSprite(string.Format("spe_status_3006"));
                break;
            default:
                break;
        }
    }

    private void ChangePM()
    {
        Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_BATTLE_CHANGE_PM, m_owerEntity);
    }

    public override void ClickHandler()
    {
        // The checks run in order: in battle, dead, auto-play, then whether the current player
        // entity may leave battle; the first one that fails shows its message and stops.
        if (m_state == State.E_BATTLE)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_001"));
            return;
        }
        else if (m_state == State.E_DEAD)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_004"));
            return;
        }

        if (KKBattleEntityManager.m_staIsAutoPlay)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_003"));
            return;
        }
        KKCharacterEntity owner = KKBattleEntityManager.GetCurrPlayerEntity();
        if (!owner.CanLeaveBattle())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_0012"));
            return;
        }

        // ChangePM is passed to the window as a callback, so the broadcast happens only if the
        // window invokes it.
        KKShowSkillWindow.Create(m_owerEntity.m_activeSkillInfoList,
            Localization.Get("BATTLE_TIP_011"),
            Localization.Get("BATTLE_TIP_012"),
            Localization.Get("CANCEL"),
            Localization.Get("REPLACE"),
            null,
            ChangePM);
    }

    //更新配方属性加成箭头指示
    private void UpdateInfo()
    {
        // Empty slots skip the whole refresh, leaving the bars and the arrow as they were.
        if (!IsEmpty())
        {
            KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_owerEntity.GetHpLeftPercent());
            m_expSlider.value = KKCharacterDataMgr.GetCurrCardExpPercent(m_itemData.GetCardInfo());
            // A member whose HP bar reads above zero is lifted from dead back to normal, and
            // UpdateState then rebuilds the icon for the resulting state.
            if (m_state == State.E_DEAD && m_hpSlider.value > 0)
            {
                m_state = State.E_NORMAL;
            }
            UpdateState(m_state);

            List<KKCharacterEntity> ls = KKBattleEntityManager.GetCharacterListByCamp(KKCharacterEntity.CampType.E_ENEMY);
            // factor1 ends as the last factor computed, or stays 1 when there is no enemy or no
            // non-physical skill; factor1Less keeps the last factor below 1.
            float factor1 = 1f;//单倍
            float factor1Less = 1f;
            if (ls.Count > 0)
            {
                int num = m_owerEntity.m_activeSkillInfoList.Count;
                // The loop stops at the first skill with a factor above 1, so the up arrow wins
                // over any weaker skill. Factors 0.5 then 2 give factor1 = 2 and arrow_up; factors
                // 0.5 then 1 leave factor1 = 1 and factor1Less = 0.5, giving arrow_down.
                for (int k = 0; k < num; k++)
                {
                    if (m_owerEntity.m_activeSkillInfoList[k].m_classType != 3)////由物理攻击(3)以外的属性技能进行克制..
                    {
                        // Only the first enemy in the list is compared, using its two elements and
                        // whether it has the Foresight buff.
                        factor1 = KKPMElementCntx.GetElementFactor((KKPMElementType)m_owerEntity.m_activeSkillInfoList[k].m_elementType, ls[0].GetElement1(), ls[0].GetElement2(), ls[0].IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));
                        if (factor1 > 1f)
                        {
                            break;
                        }
                        if (factor1 < 1f)
                        {
                            factor1Less = factor1;
                        }
                    }
                }
            }

            // The arrow is turned on first, then hidden in the last branch when no skill comes out
            // stronger or weaker than neutral.
            m_upDownSprite.gameObject.SetActive(true);

            if (factor1 > 1f)
            {
                m_upDownSprite.spriteName = "arrow_up";
            }
            else if (factor1Less < 1f)
            {
                m_upDownSprite.spriteName = "arrow_down";
            }
            else
            {
                m_upDownSprite.gameObject.SetActive(false);
            }
        }

    }

    public void Show(protocol.Card card, int index, KKCharacterEntity entity)
    {
        InitBgSprite();
        Create(card);
        m_slotIndex = index;
        // The entity must be stored before UpdateInfo, which reads it for HP, status and skills.
        m_owerEntity = entity;
        HideNameLabel(true);

        // Only hp 0 forces the dead state; otherwise m_state keeps whatever the reused slot last
        // held.
        if (card.hp == 0)
        {
            m_state = State.E_DEAD;
        }

        UpdateInfo();
    }

    static public KKUICharacterBattleSlot Create(protocol.Card card, int index, KKCharacterEntity entity, Transform parent)
    {
        GameObject go = Instantiate(Resources.Load("Characters/UICharacterBattleItem")) as GameObject;
        // The name pads the index to three digits, so index 7 gives slot007.
        go.name = string.Format("slot{0:d3}", index);
        go.transform.parent = parent;
        // Scale and position are reset after reparenting so the instance sits at the parent's
        // origin at unit scale.
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        KKUICharacterBattleSlot slotCS = go.GetComponentInChildren<KKUICharacterBattleSlot>();
        slotCS.Show(card, index, entity);
        return slotCS;
    }
}
