/*
 * Popup listing one card's six individual values. Create spawns the prefab, places it at y 5000
 * and calls Show, which writes each value into the label at the same index as in the order table.
 * Start runs later and wires up the close background and the popup animation.
 */
using UnityEngine;

// 精灵个体值弹窗：六维个体值
public class KKCharacterShowAbilityWindow : MonoBehaviour
{
    // 显示顺序：HP、特攻、特防、速度、物防、物攻
    private static readonly KKCharacterDataMgr.PBCardAblityType[] CST_ABILITY_ORDER =
    {
        KKCharacterDataMgr.PBCardAblityType.E_HP,
        KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DMG,
        KKCharacterDataMgr.PBCardAblityType.E_SPECIAL_DEF,
        KKCharacterDataMgr.PBCardAblityType.E_SPEED,
        KKCharacterDataMgr.PBCardAblityType.E_PHYDEF,
        KKCharacterDataMgr.PBCardAblityType.E_PHYDMG,
    };

    public GameObject m_closeBg;
    public UILabel m_nameLabel;
    public UILabel[] m_valueLabels;

    void Start()
    {
        UIEventListener.Get(m_closeBg).onClick = CloseListen;
        UICamera cameraNGUI = transform.GetComponentInChildren<UICamera>();
        KKUIPopupAnimation.Create(cameraNGUI.gameObject, null);
    }

    public static void Create(protocol.Card card)
    {
        GameObject popupWindow = (GameObject)Instantiate(Resources.Load("Characters/CharacterShowAbilityWindow_UI Root"));
        popupWindow.transform.localPosition = new Vector3(0, 5000, 0);
        popupWindow.transform.localScale = Vector3.one;
        // Show runs here, before Start has wired up the close button.
        popupWindow.GetComponent<KKCharacterShowAbilityWindow>().Show(card);
    }

    void Show(protocol.Card card)
    {
        m_nameLabel.text = KKCharacterDataMgr.GetNameByCard(card);
        for (int i = 0; i < CST_ABILITY_ORDER.Length; i++)
        {
            // Labels are matched by index, so m_valueLabels needs at least as many entries as the
            // order table; for example, index 3 shows speed.
            m_valueLabels[i].text = KKCharacterDataMgr.SharedInstance().GetPbCardAblity(card, CST_ABILITY_ORDER[i]).ToString();
        }
    }

    void CloseListen(GameObject go)
    {
        Destroy(gameObject);
    }
}
