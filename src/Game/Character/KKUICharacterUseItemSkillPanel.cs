/*
 * Lists an entity's active skills from a template, destroying the previous rows first. In preview
 * mode, or without an item, the rows are only displayed. Otherwise each row, when clicked, uses
 * the item on that skill with the HP/PP use type and then destroys the whole window root.
 */
using System.Collections.Generic;
using UnityEngine;

// 战斗中精灵的技能面板：换精灵时预览其技能；对单个技能用道具（回复 PP）时点技能使用
public class KKUICharacterUseItemSkillPanel : MonoBehaviour
{
    public UIGrid m_skillGrid;
    public GameObject m_skillItem;      // KKShowSkillItem 模板

    [HideInInspector]
    public KKCharacterEntity m_currEntity;

    private KKUIItemBaseItem m_itemInfo;
    private List<GameObject> m_skillItemList = new List<GameObject>();

    public void Show(KKCharacterEntity entity, KKUIItemBaseItem itemInfo, bool isPreview, KKCharacterEntity opponentEntity)
    {
        m_currEntity = entity;
        m_itemInfo = itemInfo;

        for (int i = 0; i < m_skillItemList.Count; i++)
        {
            Destroy(m_skillItemList[i]);
        }
        m_skillItemList.Clear();

        for (int i = 0; i < entity.m_activeSkillInfoList.Count; i++)
        {
            KKSkillInfo skillInfo = entity.m_activeSkillInfoList[i];
            GameObject go = Instantiate(m_skillItem) as GameObject;
            go.transform.parent = m_skillGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            // 克制箭头按场上敌方计算
            go.GetComponent<KKShowSkillItem>().Create(skillInfo);
            if (!isPreview && itemInfo != null)
            {
                // skillInfo is declared inside the loop, so each delegate captures its own skill.
                UIEventListener.Get(go).onClick = delegate(GameObject obj) { UseItemOnSkill(skillInfo); };
            }
            m_skillItemList.Add(go);
        }
        m_skillGrid.repositionNow = true;
    }

    private void UseItemOnSkill(KKSkillInfo skillInfo)
    {
        m_currEntity.UseItem(m_itemInfo, KKItem.BattleUseType.E_HP_PP, skillInfo);
        // Destroying transform.root closes the entire window, not just this panel.
        Destroy(transform.root.gameObject);
    }
}
