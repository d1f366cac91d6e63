/*
 * Reward popup shown after a task is completed. Create instantiates the prefab, builds one hidden
 * slot per dropped item and stores the close callback. A coroutine then reveals the slots in list
 * order, one every 0.2 seconds. When the list is empty and a card was among the drops, it opens
 * KKGetCharacterWindow with the card taken from the latest 1401 reply, which is only handled while
 * the window is enabled. Clicking the cover background runs the callback, clears the task
 * controller's active flag and destroys the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;

public class KKTaskRewardWindow : MonoBehaviour
{

    /// <summary>
    /// 容器、子对象.
    /// </summary>
    public GameObject m_coverBackg;
    public UIGrid m_itemNode;

    private Callback FinishedCallBack;
    /// <summary>
    /// Pet id of the last card drop; 0 means no card, and a later card overwrites an earlier one.
    /// </summary>
    private int m_dropPetId;

    public UITexture m_backGround;
    public GameObject m_rewardItem;
    /// <summary>
    /// Queue of hidden slots that the coroutine consumes from the front.
    /// </summary>
    public List<GameObject> m_rewardItemList = new List<GameObject>();
    /// <summary>
    /// Set from the first card of a 1401 reply, and cleared by either callback of the character
    /// window.
    /// </summary>
    private Card m_updateCard;

    #region Unity positoin methods

    void Start()
    {
        UIEventListener.Get(m_coverBackg).onClick = ClosePanelListen;
    }

    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    #endregion

    #region Unity manages methods
    public static void Create(List<KKLocalItemDrop.DropInfo> dropInfoList, Callback Finished)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("CityPrefab/Task/TaskRewardWindow_UI Root"));
        go.transform.localPosition = new Vector3(0, -500f, -2000f);
        go.transform.localScale = Vector3.one;
        KKTaskRewardWindow window = go.GetComponent<KKTaskRewardWindow>();
        window.ShowRewardItem(dropInfoList);
        // Assigned after the slots are built; nothing reads it until the cover is clicked.
        window.FinishedCallBack = Finished;

    }

    private void ClosePanelListen(GameObject go)
    {
        
        if(FinishedCallBack != null)
        {
            FinishedCallBack();
            KKTaskController.GetInstance().m_isActive = false;
        }
        KKTaskController.GetInstance().m_isActive = false;
        Destroy(gameObject);
    }

    private void ShowRewardItem(List<KKLocalItemDrop.DropInfo> dropInfoList)
    { 
        // Card items get a slot from the Resources prefab, and other items clone m_rewardItem.
        // Both kinds start hidden and are queued in m_rewardItemList.
        for (int i = 0; i < dropInfoList.Count; i++)
        {
            //道具是英雄时
            if( KKItemDataMgr.SharedInstance().IsCard(dropInfoList[i].m_itemId) )
            {
                this.m_dropPetId = KKItemDataMgr.SharedInstance().GetCharacterPetId(dropInfoList[i].m_itemId);
                InstantiatePetCard(m_itemNode.gameObject, dropInfoList[i].m_itemId);
            }
            else
            {
                GameObject oneItem = GameObject.Instantiate(m_rewardItem) as GameObject;
                oneItem.transform.parent = m_itemNode.transform;
                oneItem.transform.localPosition = Vector3.zero;
                // Non-card slots are scaled to 0.9 in x and y; card slots keep scale 1.
                oneItem.transform.localScale = new Vector3(0.9f,0.9f,0);
                m_rewardItemList.Add(oneItem);
                KKMateralForgingSlot forgingSlot = oneItem.GetComponent<KKMateralForgingSlot>();
                KKUIItemBaseItem rewardItemData = new KKUIItemBaseItem();
                ItemMsg pbItem = new ItemMsg();
                pbItem.itemId = dropInfoList[i].m_itemId;
                KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(dropInfoList[i].m_itemId);
                pbItem.itemCount = dropInfoList[i].m_amount;
                rewardItemData.m_pbItem = pbItem;
                rewardItemData.m_iconName = "test01";
                rewardItemData.m_localItem = localItem;
                forgingSlot.m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(localItem.m_name, localItem.m_qulity);
                forgingSlot.m_itemData = rewardItemData;
                forgingSlot.CreateIconSet();
                oneItem.SetActive(false);
            }
            // This runs on every iteration. Each restart stops the previous coroutine, so only one
            // reveal loop runs, and its first 0.2-second wait starts after the last item is added.
            m_itemNode.repositionNow = true;
            DelayShowItem();
        }
    }
    /// <summary>
    /// 协程延时加载item
    /// </summary>
    private void DelayShowItem()
    {
        // Stopping by name works only for coroutines started by name, which is why both calls use
        // the string form.
        StopCoroutine("_DelayShowItem");
        StartCoroutine("_DelayShowItem");
    }
    /// <summary>
    /// 实例宠物卡
    /// </summary>
    /// <param name="cardId"></param>
    private void InstantiatePetCard(GameObject itemNode ,int cardId)
    {
        
        KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(cardId);
        GameObject petCard = (GameObject)Instantiate(Resources.Load("Buildings/Blacksmith/UIMateralForgingSlot"));
        petCard.transform.parent = itemNode.transform;
        petCard.transform.localScale = Vector3.one;
        petCard.transform.localPosition = Vector3.zero;
        petCard.SetActive(false);
        m_rewardItemList.Add(petCard);
        KKMateralForgingSlot updateCardSlot = petCard.GetComponent<KKMateralForgingSlot>();
        KKUIItemBaseItem updateCard = new KKUIItemBaseItem();
        updateCard.m_id = cardId;
        protocol.ItemMsg pbItem = new protocol.ItemMsg();
        pbItem.itemId = cardId;
        updateCard.m_pbItem = pbItem;
        updateCard.m_pbItem.itemCount = pbItem.itemCount;
        updateCard.m_localItem = localItem;
        updateCard.m_iconName = "test001";
        updateCardSlot.m_itemData = updateCard;
        updateCardSlot.m_MateralNameLabel.text = KKItemDataMgr.GetItemNameByQuality(updateCard.m_localItem.m_name, updateCard.m_localItem.m_qulity);
        updateCardSlot.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_SHOW_ATTR;
        updateCardSlot.CreateIconSet();
    }
    /// <summary>
    /// 协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator _DelayShowItem()
    {

        while (true)
        {
            // Example: with 3 slots, they appear at about 0.2, 0.4 and 0.6 seconds. The check at
            // 0.8 seconds finds the list empty, waits 0.1 seconds more, then handles the card.
            yield return new WaitForSeconds(0.2f);
            if(m_rewardItemList.Count > 0)
            {
                m_rewardItemList[0].SetActive(true);
                // Remove by value drops the first matching element, which is the one just shown at
                // index 0.
                m_rewardItemList.Remove(m_rewardItemList[0]);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                if (m_dropPetId != 0)
                {
                    LocalDataProto.KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_dropPetId);
                    // m_updateCard holds whatever the latest 1401 reply stored, or null if no
                    // reply has arrived. ClearCardInfo is passed for both callbacks.
                    KKGetCharacterWindow.Create(m_updateCard, info.m_name, ClearCardInfo, ClearCardInfo);

                }
                // Stops this coroutine at its next yield, so the card step runs once.
                StopCoroutine("_DelayShowItem");
            }
            
        }

    }

    private void ClearCardInfo()
    {
        m_updateCard = null;
    }

    #endregion

    #region Private method

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {

        switch (msgCntx.msgType)
        {
            case ProtocolId.E_GET_CHARACTER_LIST_1401:
             {
                    // Code 0 is success here. Only the first card of the reply is kept, so the
                    // reply must contain at least one card.
                    if (msgCntx.code == 0)
                    {
                        GetCardsSC worldSC = new GetCardsSC();
                        KKProtocol.PBDeserialize<GetCardsSC>(worldSC, msgCntx.cmd);
                        m_updateCard = worldSC.cards[0];
                    }
                    else
                    {
                        ErrSC errMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(errMsg.msg);
                    }
                }
                break;
        }
    }
    #endregion
}
