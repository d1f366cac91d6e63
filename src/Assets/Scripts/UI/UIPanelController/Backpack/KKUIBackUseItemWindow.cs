/*
 * Window for using an item on a card in the current PVE team. Create instantiates the prefab, and
 * Show adds one card entry per occupied team position. RecoverSkillItem sends the use request once
 * a skill id has been chosen; the card and skill are held in public fields that this class does
 * not assign.
 */
using System.Collections.Generic;
using KKNetworkProtocol;
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKUIBackUseItemWindow : MonoBehaviour
{
    public GameObject m_closeBtn;
    public UIGrid m_cardNode;
    public GameObject m_cardItem;
    public KKUseItemShowPetSkillPanel m_showPetSkillPanel;
    private static KKUIBackUseItemWindow m_self;
    public int m_skillItemId;
    public long m_cardSerdId;
    private int m_itemId;
    void Start()
    {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;

        // m_self is set in Start, so GetInstance returns null until Start runs, which is after
        // Create returns, and again after the window is destroyed.
        m_self = this;
    }

    private void OnDestroy()
    {
        m_self = null;
    }

    public static KKUIBackUseItemWindow GetInstance()
    {
        return m_self;
    }

    public static void Create(int itemId)
    {
        GameObject window = (GameObject)Instantiate(Resources.Load("Backpack/BackPackUseItemWindow_UIRoot"));
        window.transform.localPosition = new Vector3(0, 5000, 0);
        window.transform.localScale = Vector3.one;
        window.GetComponent<KKUIBackUseItemWindow>().Show(itemId);
    }

    private void Show(int itemId)
    {
        m_itemId = itemId;
        List<Card> list = new List<Card>();
        KKTeamsData.TeamInfo _info = KKTeamsData.SharedInstance().GetPveTeamInfo();
        for (int i = 0; i < _info.m_heroList.Count; i++)
        {
            // Positions are read by key i + 1, so keys 1 to Count are visited; a key of 0 or less
            // marks an empty position and is skipped.
            long key = _info.m_heroList[i + 1];
            if (key > 0)
            {
                list.Add(KKCharacterDataMgr.SharedInstance().GetPbCharacter(key));
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            GameObject g = GameObject.Instantiate(m_cardItem);
            g.transform.parent = m_cardNode.transform;
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = Vector3.one;
            g.SetActive(true);
            KKBackCardUseItem item = g.GetComponent<KKBackCardUseItem>();
            item.Show(list[i], itemId);
        }
    }

    public void CloseListen(GameObject go)
    {
        GameObject.Destroy(gameObject);
    }

    public void RecoverSkillItem()
    {
        // Zero means no skill has been chosen, so the player is prompted instead of a request
        // being sent.
        if (m_skillItemId != 0)
        {
            OpenItemMsgCS backMsgCs = new OpenItemMsgCS();
            backMsgCs.cardPId = m_cardSerdId;
            backMsgCs.itemId = m_itemId;
            backMsgCs.skillId = m_skillItemId;
            HttpMgr.HttpCmdRequest<OpenItemMsgCS>(ProtocolId.E_UPDATE_BACKPACK_7002, backMsgCs, true);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CHOOSE_RECOVER_SKILL"));
        }
    }
}
