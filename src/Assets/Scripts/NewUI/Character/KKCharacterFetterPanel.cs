/*
 * Builds the list of combined skill items and shows how many of the upgrade item the player holds.
 * Start creates one KKCharacterFetterItem per combined skill under the grid, choosing which two
 * characters each item shows from what the player owns. It then fills the item count and red point
 * and subscribes to network responses. Each successful backpack update refreshes the count and the
 * red point.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;

public class KKCharacterFetterPanel : MonoBehaviour
{
    public UIGrid m_itemGrid;
    public UILabel m_upgradeMatTotalLabel;
    public UISprite m_matSprite;
    public GameObject m_redPoint;

    // Use this for initialization
    void Start ()
    {
        CreateFetterItems();
        m_matSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas();
        m_matSprite.spriteName = 110000021.ToString();
        UpdateUpgradeMat();

        // Subscribed after the first UpdateUpgradeMat and removed only in OnDestroy, so the panel
        // keeps receiving backpack updates while disabled.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// The broadcast goes out only when the red point turns off; turning it on sends nothing.
    /// </summary>
    public void CheckAndUpdateRedPoint()
    {
        if (KKCharacterDataMgr.SharedInstance().CheckIfFetterNeedShowRedPoint())
        {
            m_redPoint.SetActive(true);
        }
        else
        {
            m_redPoint.SetActive(false);
            Messenger.Broadcast(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT);
        }
    }

    private void UpdateUpgradeMat()
    {
        // A missing item record counts as zero and shows "x0"; otherwise, holding 12 shows "x12".
        protocol.ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(110000021);
        if (itemMsg == null)
        {
            m_upgradeMatTotalLabel.text = "x0";
        }
        else
        {
            m_upgradeMatTotalLabel.text = "x" + itemMsg.itemCount.ToString();
        }

        CheckAndUpdateRedPoint();
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
                {
                    if (msgCntx.code == 0)
                    {
                        UpdateUpgradeMat();
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// For each combined skill, picks the pair of characters to show: the owned ones where
    /// possible, otherwise the partner at the same index in the other list, and the first entry of
    /// each list when neither side is owned. The two character lists are indexed together, so index
    /// j in one pairs with index j in the other, and both need an entry at index 0 for the last
    /// case.
    /// </summary>
    private void CreateFetterItems()
    {
        List<LocalDataProto.KKLocalCombineSkillInfo> skillInfos = KKSkillDataMgr.SharedInstance().GetCombineSkillInfoList();
        List<protocol.Card> firstCardList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

        List<KKCharacterFetterItem> itemList = new List<KKCharacterFetterItem>();

        for (int i = 0; i < skillInfos.Count; i++)
        {

            protocol.Card tempCardInfo1 = null;
            int tempconcealId1 = 0;
            // Walks from the end, so the owned character with the highest index wins. If none is
            // owned, the loop ends with tempCardInfo1 null, because each pass overwrites it.
            // Example: first list [A, B], second list [C, D], only B owned gives B, with D as its
            // partner.
            for (int j = skillInfos[i].m_firstCharacterInfoList.Count - 1; j >= 0; j--)
            {
                tempCardInfo1 = KKCharacterDataMgr.SharedInstance().GetPbCharacter(skillInfos[i].m_firstCharacterInfoList[j].m_id);
                if (tempCardInfo1 != null)
                {
                    tempconcealId1 = skillInfos[i].m_secondCharacterInfoList[j].m_id;

                    break;
                }
            }

            protocol.Card tempCardInfo2 = null;
            int tempconcealId2 = 0;
            for (int j = skillInfos[i].m_secondCharacterInfoList.Count - 1; j >= 0; j--)
            {
                tempCardInfo2 = KKCharacterDataMgr.SharedInstance().GetPbCharacter(skillInfos[i].m_secondCharacterInfoList[j].m_id);
                if (tempCardInfo2 != null)
                {
                    tempconcealId2 = skillInfos[i].m_firstCharacterInfoList[j].m_id;
                    break;
                }
            }

            LocalDataProto.KKLocalCharacterInfo firstLocalCharacter = null;
            LocalDataProto.KKLocalCharacterInfo secondLocalCharacter = null;

            // In the example above the second loop finds nothing, so the second branch applies and
            // the item shows B with D.
            if (tempCardInfo1 != null && tempCardInfo2 != null)
            {
                firstLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempCardInfo1.cardId);
                secondLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempCardInfo2.cardId);
            }
            else if (tempCardInfo1 != null && tempCardInfo2 == null)
            {
                firstLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempCardInfo1.cardId);
                secondLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempconcealId1);
                
            }
            else if (tempCardInfo1 == null && tempCardInfo2 != null)
            {
                firstLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempconcealId2);
                secondLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempCardInfo2.cardId);
            }
            else
            {
                firstLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(skillInfos[i].m_firstCharacterInfoList[0].m_id);
                secondLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(skillInfos[i].m_secondCharacterInfoList[0].m_id);
            }

            string path = "Characters/NewFetterCollectedItem";

            // Show runs right after the item is parented, so m_state is already set when the loop
            // below reads it.
            GameObject temp = Instantiate(Resources.Load(path)) as GameObject;
            temp.transform.parent = m_itemGrid.transform;
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
            temp.name = string.Format("NewFetterCollectedItem_{0:D3}", i);
            KKCharacterFetterItem item = temp.GetComponent<KKCharacterFetterItem>();
            item.Show(skillInfos[i], firstLocalCharacter, secondLocalCharacter);
            itemList.Add(item);


        }

        // Renames the items into separate number blocks by state: both characters owned from 000
        // upward, one owned from 100, neither from 200. For example, states [one, both, none,
        // both] become 100, 000, 200 and 001.
        int posIndex = 0;
        int confirmedPos = 100;
        int nonActivatedPos = 200;

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].m_state == KKCharacterFetterItem.State.E_BOTH)
            {
                itemList[i].gameObject.name = string.Format("NewFetterCollectedItem_{0:D3}", posIndex++);
            }
            else if (itemList[i].m_state == KKCharacterFetterItem.State.E_ONLY_ONE)
            {
                itemList[i].gameObject.name = string.Format("NewFetterCollectedItem_{0:D3}", confirmedPos++);
            }
            else
            {
                itemList[i].gameObject.name = string.Format("NewFetterCollectedItem_{0:D3}", nonActivatedPos++);
            }
        }
        
    }
}
