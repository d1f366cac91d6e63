/*
 * Shows one combination-skill group in battle, with two portraits, a fury bar and a full-bar
 * effect, and keeps the group's fury in a nested Info object. Messenger broadcasts drive it: fury
 * broadcasts add to Info and redraw the bar, an add-entity broadcast empties it, a death broadcast
 * greys a portrait and freezes the item, and hide broadcasts toggle the effect. A full bar flags
 * every member of the group ready.
 */
using System.Collections.Generic;

using UnityEngine;

using LocalDataProto;

public class KKBattleCombineGroupItem : MonoBehaviour
{
    /// <summary>
    /// Picks which increment from the skill info is added to fury; E_MAX has no case and reaches
    /// the logged default.
    /// </summary>
    public enum AddFuryType
    {
        E_NORMAL = 0,
        E_SUPER,
        E_KILL,
        E_MAX,
    }

    /// <summary>
    /// Per-group fury state; UpdateFury(type) and GetFuryPercent read m_groupSkillInfo, so Show
    /// must have set it before any fury broadcast arrives.
    /// </summary>
    public class Info
    {
        public int m_groupId;
        public KKLocalCombineSkillInfo m_groupSkillInfo;
        public List<KKCharacterEntity> m_characterList;

        public float m_currFury;

        public void UpdateFury(KKBattleCombineGroupItem.AddFuryType type)
        {
            switch (type)
            {
                case AddFuryType.E_NORMAL:
                    {
                        UpdateFury(m_groupSkillInfo.m_normalAtkAddFury);
                        break;
                    }
                case AddFuryType.E_SUPER:
                    {
                        UpdateFury(m_groupSkillInfo.m_superSkillAddFury);
                        break;
                    }
                case AddFuryType.E_KILL:
                    {
                        UpdateFury(m_groupSkillInfo.m_killAddFury);
                        break;
                    }
                default:
                    {
                        Debug.LogError("UpdateFury wrong type=" + type);
                        break;
                    }
            }
        }

        public void UpdateFury(float val)
        {
            m_currFury += val;
        }

        public void ResetCSkillFury()
        {
            m_currFury = 0;
        }

        /// <summary>
        /// Fury over m_combineValueNeed, e.g. 50 of 200 gives 0.25; fury past the need gives more
        /// than 1, and a need of 0 makes the float division give infinity or NaN.
        /// </summary>
        public float GetFuryPercent()
        {
            return m_currFury / m_groupSkillInfo.m_combineValueNeed;
        }
    }

    public UITexture m_portraitTex1;
    public UITexture m_portraitTex2;
    public UISprite m_spBarSprite;
    public UILabel m_fetterNameLabel;
    public GameObject m_spFullEff;

    public GameObject m_itemRoot;

    Info m_info = new Info();
    int m_groupId;
    List<KKCharacterEntity> m_characterList;

    float m_furyPercent;
    /// <summary>
    /// Last hide flag received, kept so a bar that fills while the UI is hidden does not show its
    /// effect.
    /// </summary>
    bool isHide = false;
    /// <summary>
    /// Set on any member's death and never cleared; it stops fury updates and hide handling for
    /// this item.
    /// </summary>
    bool isDead = false;

    /// <summary>
    /// Each listener added here is removed in OnDestroy with the same event and type parameters, so
    /// the two lists must be kept in step.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener<long, KKBattleCombineGroupItem.AddFuryType>(KKMacro.CST_UPDATE_COMBINE_SKILL_FURY, UpdateFury);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_COMBINATION_SKILL_ADD_ENTITY, ClearFury);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, CharacterDead);
        Messenger.AddListener<long, float>(KKMacro.CST_SET_CURR_COMBINE_SKILL_FURY, SetCurrFury);

        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideEffects);
        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideEffects);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<long, KKBattleCombineGroupItem.AddFuryType>(KKMacro.CST_UPDATE_COMBINE_SKILL_FURY, UpdateFury);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_COMBINATION_SKILL_ADD_ENTITY, ClearFury);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, CharacterDead);
        Messenger.RemoveListener<long, float>(KKMacro.CST_SET_CURR_COMBINE_SKILL_FURY, SetCurrFury);

        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideEffects);
        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideEffects);
    }

    /// <summary>
    /// The effect shows only for a full bar while not hidden; after a death this returns early,
    /// which keeps the effect off. The second flag is not read here.
    /// </summary>
    void HideEffects(bool hide, bool hideDroppingItem)
    {
        if (isDead)
        {
            return;
        }

        isHide = hide;

        if (m_spBarSprite.fillAmount >= 1)
        {
            m_spFullEff.SetActive(!hide);
        }
        else
        {
            m_spFullEff.SetActive(false);
        }
    }

    /// <summary>
    /// characterList needs two or more entries: entries 0 and 1 supply the portraits, and entry 0's
    /// card id picks the skill info. If no skill info is found the label keeps its old text.
    /// </summary>
    public void Show(int groupId, List<KKCharacterEntity> characterList, bool isShow)
    {
        m_info.m_groupId = groupId;
        m_info.m_characterList = characterList;

        m_portraitTex1.mainTexture = Resources.Load(string.Format("Texture/BattlePortrait/{0}", characterList[0].m_characterName)) as Texture2D;
        m_portraitTex2.mainTexture = Resources.Load(string.Format("Texture/BattlePortrait/{0}", characterList[1].m_characterName)) as Texture2D;

        m_info.m_groupSkillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(characterList[0].m_cardInfo.cardId);
        if (m_info.m_groupSkillInfo != null)
        {
            m_fetterNameLabel.text = m_info.m_groupSkillInfo.m_name;
        }

        m_itemRoot.SetActive(isShow);
    }

    /// <summary>
    /// Any entity added to a combination skill triggers this; only a member of this group empties
    /// the fury, bar and effect, and the members' ready flags are left as they are.
    /// </summary>
    void ClearFury(KKCharacterEntity entity)
    {
        bool isRight = false;
        for (int i = 0; i < m_info.m_characterList.Count; i++)
        {
            if (m_info.m_characterList[i].GetId() == entity.GetId())
            {
                isRight = true;
                break;
            }
        }
        if (isRight)
        {
            m_info.ResetCSkillFury();
            m_spBarSprite.fillAmount = 0;
            m_spFullEff.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored after a death. If id is a member, adds the type's increment and redraws the bar; a
    /// fill of exactly 1 marks every member ready and shows the effect unless hidden.
    /// </summary>
    void UpdateFury(long id, KKBattleCombineGroupItem.AddFuryType type)
    {
        bool isRight = false;

        if (isDead)
        {
            return;
        }

        for (int i = 0; i < m_info.m_characterList.Count; i++)
        {
            if (m_info.m_characterList[i].GetId() == id)
            {
                isRight = true;
                break;
            }
        }

        if (isRight)
        {
            m_info.UpdateFury(type);

            m_spBarSprite.fillAmount = m_info.GetFuryPercent();

            if (m_spBarSprite.fillAmount == 1)
            {
                for (int i = 0; i < m_info.m_characterList.Count; i++)
                {
                    m_info.m_characterList[i].m_isCombineSkillReady = true;
                }

                if (!isHide)
                {
                    m_spFullEff.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Adds val to the current fury rather than replacing it, then runs the same bar and ready
    /// logic as UpdateFury, but without the isDead check.
    /// </summary>
    void SetCurrFury(long id, float val)
    {
        bool isRight = false;
        for (int i = 0; i < m_info.m_characterList.Count; i++)
        {
            if (m_info.m_characterList[i].GetId() == id)
            {
                isRight = true;
                break;
            }
        }

        if (isRight)
        {
            m_info.UpdateFury(val);

            m_spBarSprite.fillAmount = m_info.GetFuryPercent();

            if (m_spBarSprite.fillAmount == 1)
            {
                for (int i = 0; i < m_info.m_characterList.Count; i++)
                {
                    m_info.m_characterList[i].m_isCombineSkillReady = true;
                }

                if (!isHide)
                {
                    m_spFullEff.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Position 0 in the list greys the first portrait and any other position the second; only the
    /// first id match is handled.
    /// </summary>
    void CharacterDead(KKCharacterEntity entity)
    {
        for (int i = 0; i < m_info.m_characterList.Count; i++)
        {
            if (m_info.m_characterList[i].GetId() == entity.GetId())
            {
                if (i == 0)
                {
                    m_portraitTex1.color = new Color(0.313f, 0.313f, 0.313f);
                }
                else
                {
                    m_portraitTex2.color = new Color(0.313f, 0.313f, 0.313f);
                }
                m_spFullEff.SetActive(false);
                isDead = true;

                // Clears the ready flag on the dead entity's m_fetterEntity and broadcasts that
                // entity so its effect state refreshes.
                entity.m_fetterEntity.m_isCombineSkillReady = false;
                Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_ATB_ITEM_UPDATE_EFF_STATE, entity.m_fetterEntity);
                break;
            }
        }
    }
}
