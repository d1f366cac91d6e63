/*
 * Shows a collection view for the pets in KKMapWindow.LocalAreaPetList and a reward panel for
 * completing it. Each time the panel is enabled it counts the collected pets, sorts the shared
 * list and builds one row per pet in m_PetGrid; disabling it destroys those rows. The reward
 * button opens m_RewardPanel, sets the receive button's state and fills itemGrid with the drop's
 * item slots, which closing the panel destroys. Receiving sends a request carrying the current
 * scene id, and SetRewardStateGray is public so other code can mark the reward as taken.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;

public class KKHandBookPanel : MonoBehaviour {

    /// <summary>
    /// Holds the most recently awakened panel; Awake assigns it and nothing here clears it.
    /// </summary>
    public static KKHandBookPanel Instance
    {
        get; private set;
    }

    public GameObject m_RewardBtn;
    public GameObject m_BgBtn;
    public GameObject m_RewardPanel;

    public UILabel m_CollectionNum;

    public UIButton m_ReceiveRewardBtn;
	
    public UIGrid m_PetGrid;
    public GameObject m_PetItem;
    /// <summary>
    /// Rows built by RestPetItem, kept so OnDisable can destroy them and the next enable starts
    /// from an empty grid.
    /// </summary>
    private List<GameObject> m_PetItemList = new List<GameObject>();

    public UIGrid itemGrid;
    /// <summary>
    /// Reward slots created by HandBookReward and destroyed by CloseRewardPanel.
    /// </summary>
    public List<GameObject> m_RewardItemList = new List<GameObject>();

    void Awake()
    {
        Instance = this;
        UIEventListener.Get(m_RewardBtn).onClick = HandBookReward;
        UIEventListener.Get(m_BgBtn).onClick = CloseRewardPanel;
        UIEventListener.Get(m_ReceiveRewardBtn.gameObject).onClick = ReceiveReward;
    }

    void OnEnable()
    {
        RestPetItem();
    }

    void OnDisable()
    {
        if (m_PetItemList == null || m_PetItemList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_PetItemList.Count; i++)
        {
            Destroy(m_PetItemList[i]);
        }

        m_PetItemList.Clear();
    }

    private void RestPetItem()
    {
        KKMapWindow mapWindow = KKMapWindow.Instance;

        // With no pets the reward button stops taking clicks and the count label and grid are left
        // as they are.
        if (mapWindow.LocalAreaPetList.Count == 0)
        {
            m_RewardBtn.GetComponent<Collider>().enabled = false;
            return;
        }
        else
        {
            m_RewardBtn.GetComponent<Collider>().enabled = true;
        }


        // cachLen counts non-flash pets for which IsLockPetIllustrated is true; flash pets are
        // left out of both sides of the ratio. For example, with 5 pets, 1 flash and 3 passing the
        // check, the label reads "3/4".
        int cachLen = 0;
        int flashNumber = 0;
        for (int i = 0; i < mapWindow.LocalAreaPetList.Count; i++)
        {
            KKLocalCharacterInfo item = mapWindow.LocalAreaPetList[i];
            if (item.m_isFlash == 1)
            {
                flashNumber++;
            }
            if (mapWindow.IsLockPetIllustrated(item.m_id) && item.m_isFlash == 0)
            {
                cachLen++;
            }
        }
        m_CollectionNum.text = cachLen + "/" + (mapWindow.LocalAreaPetList.Count - flashNumber);

        // Sorting runs after counting, so the order doesn't affect the label; it does set the row
        // order in the grid.
        SortPet(mapWindow.LocalAreaPetList);

        GameObject petItem = null;
        for (int i = 0; i < mapWindow.LocalAreaPetList.Count; i++)
        {
            petItem = (GameObject)Instantiate(m_PetItem);
            m_PetItemList.Add(petItem);

            SetPetItemInfo(petItem, mapWindow.LocalAreaPetList[i]);
            m_PetGrid.AddChild(petItem.transform);
            // Scale is reset to one after the row is parented, and each copy is activated
            // explicitly.
            petItem.transform.localScale = Vector3.one;
            petItem.SetActive(true);
        }
    }
    /// <summary>
    /// Sorts the list in place by ascending m_pokeIndexId, so the list owned by KKMapWindow keeps
    /// the new order. It swaps whenever a later entry is smaller, so equal ids may change order.
    /// For example, [3,1,2] becomes [1,3,2] and then [1,2,3].
    /// </summary>
    private void SortPet(List<KKLocalCharacterInfo> petList)
    {
        for (int i = 0; i < petList.Count; i++)
        {
            KKLocalCharacterInfo item = petList[i];
            for (int m = i + 1; m < petList.Count; m++)
            {
                if (item.m_pokeIndexId > petList[m].m_pokeIndexId)
                {
                    petList[i] = petList[m];
                    petList[m] = item;
                    item = petList[i];
                }
            }
        }
    }

    private void HandBookReward(GameObject go)
    {
        m_RewardPanel.SetActive(true);

        // An already received reward takes priority; only otherwise does completion decide whether
        // the button is enabled.
        bool isreceivet = KKSceneDataMgr.SharedInstance().CheckReceiveAreaReward();
        UILabel labelTemp = m_ReceiveRewardBtn.transform.Find("Label").GetComponent<UILabel>();
        if (isreceivet)
        {
            SetRewardStateGray();
        }
        else
        {
            if (KKMapWindow.Instance.IsFinishIllustrated())
            {
                m_ReceiveRewardBtn.GetComponent<Collider>().enabled = true;
                labelTemp.text = Localization.Get("RECEIVE_REWARD");
            }
            else
            {
                m_ReceiveRewardBtn.transform.Find("Background").GetComponent<UISprite>().SetGray();
                m_ReceiveRewardBtn.GetComponent<Collider>().enabled = false;
                labelTemp.text = Localization.Get("Condition_No_Satisfied");
            }
        }


        int dropId = KKSceneDataMgr.SharedInstance().GetAtlasRewardId();
        // A drop id of 0 leaves the panel open with the button state set but no item slots.
        if (dropId == 0)
        {
            return;
        }

        KKLocalItemDrop resultDrop = KKItemDataMgr.SharedInstance().GetDropInfo(dropId);
        for (int i = 0; i < resultDrop.m_dropInfoList.Count; i++)
        {
            ItemMsg item = new ItemMsg();

            item.itemId = resultDrop.m_dropInfoList[i].m_itemId;
            item.itemCount = resultDrop.m_dropInfoList[i].m_amount;

            KKUIBackpackSlot slot = KKUIBackpackSlot.Create(item, i, itemGrid.transform);
            // Each slot is created with its index i under itemGrid, and the grid is repositioned
            // after each one is added.
            slot.m_eSlotType = KKUIItemBaseSlot.SlotType.E_TYPE_NONE;

            m_RewardItemList.Add(slot.gameObject);
            itemGrid.Reposition();
        }
    }

    private void CloseRewardPanel(GameObject go)
    {
        m_RewardPanel.SetActive(false);

        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            Destroy(m_RewardItemList[i]);
        }

        m_RewardItemList.Clear();
    }

    private void ReceiveReward(GameObject go)
    {
        // Only sends the request; the button is not changed here.
        ReceiveAreaRewardCS receiveCS = new ReceiveAreaRewardCS();
        receiveCS.sceneId = KKSceneDataMgr.SharedInstance().currentSceneId;
        HttpMgr.HttpCmdWaitingRequest(ProtocolId.E_ReceiveAreaRewardCS_2011, receiveCS);
    }

    private void SetPetItemInfo(GameObject petItem, KKLocalCharacterInfo petInfo)
    {
        bool IsLock = KKMapWindow.Instance.IsLockPetIllustrated(petInfo.m_id);

        // Children are found by exact name, including the trailing space in "appearanceTime ".
        UILabel appearanceTime = petItem.transform.Find("appearanceTime ").GetComponent<UILabel>();
        UILabel labelName = petItem.transform.Find("PetName").GetComponent<UILabel>();
        UISprite spriteModle = petItem.transform.Find("PetHeadSprite/head").GetComponent<UISprite>();

        // The portrait atlas is chosen from the flash flag together with the index id.
        spriteModle.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(petInfo.m_isFlash, petInfo.m_pokeIndexId);

        string petName = petInfo.m_name;
        // Flash pets show the flash marker; other pets show a rarity label instead.
        if (petInfo.m_isFlash == 1)
        {
            GameObject labelFlashNode = petItem.transform.Find("FlashSprite").gameObject;
            labelFlashNode.SetActive(true);
        }
        else
        {
            GameObject QualityNode = petItem.transform.Find("QualityLabel").gameObject;
            UILabel QualityLabel = petItem.transform.Find("QualityLabel").GetComponent<UILabel>();
            KKCharacterDataMgr.SetPetRareLabel(petInfo.m_rare, QualityLabel);
            QualityNode.SetActive(true);
        }
        List<int> enemyIdList = KKCharacterDataMgr.SharedInstance().GetEnemyIdByPetId(petInfo.m_id);
        string appearTimeStr = KKSceneDataMgr.SharedInstance().GetPetAppearTime(enemyIdList);

        appearanceTime.text = appearTimeStr;
        labelName.text = petName;
        spriteModle.spriteName = petInfo.m_modelName;
        // Pets for which IsLockPetIllustrated is false get a grayed portrait.
        if (!IsLock)
        {
            spriteModle.SetGray();
        }
    }

    /// <summary>
    /// Grays the button, blocks clicks on it and shows the received text.
    /// </summary>
    public void SetRewardStateGray()
    {
        m_ReceiveRewardBtn.transform.Find("Background").GetComponent<UISprite>().SetGray();
        m_ReceiveRewardBtn.GetComponent<Collider>().enabled = false;
        m_ReceiveRewardBtn.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("HAD_RECEIVED");
    }
}
