/*
 * Shows one character avatar in a row of avatars. SetCharacterData loads a card and its local
 * config into the slot and refreshes the red-point marker. Messenger events keep the marker and
 * the local config current. A click opens the character window with every sibling avatar's slot.
 * Awake registers two listeners, and OnDestroy removes the same two.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

//角色头像
public class KKAvatar : MonoBehaviour {

    public GameObject m_avatarCollider;
    public KKUICharacterBaseSlot m_characterSlot;
    public GameObject m_redPoint;

    void Awake() {
        UIEventListener.Get( m_avatarCollider ).onClick = EnterCharacterWindow;
        Messenger.AddListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
        Messenger.AddListener<long>(KKMacro.CST_CHARACTER_UPGRADE_SUCC, UpgradeSucc);
    }

    void OnDestroy() {
        Messenger.RemoveListener(KKMacro.CST_CHARACTER_UPDATE_RED_POINT, UpdateRedPoint);
        Messenger.RemoveListener<long>(KKMacro.CST_CHARACTER_UPGRADE_SUCC, UpgradeSucc);
    }

    void UpgradeSucc(long serId) {
        // Only the avatar whose slot holds the upgraded card reacts, and it reloads only
        // m_localCharacter, leaving m_pbCharacter as it was.
        if( serId == m_characterSlot.GetItemSerId() ) {
            m_characterSlot.m_itemData.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_characterSlot.GetCardId());
        }
    }

    void UpdateRedPoint() {
        // An empty slot leaves the red point in whatever state it last had.
        if( !m_characterSlot.IsEmpty() ) {
            //判断是不是需要显示红点
            if( KKCharacterDataMgr.SharedInstance().CheckIfCharacterNeedShowRedPonit(m_characterSlot.m_itemData.m_pbCharacter) ) {
                m_redPoint.SetActive(true);
            }else {
                m_redPoint.SetActive(false);
            }
        }
    }

    void EnterCharacterWindow( GameObject go ) {
        // Collects the slots of all active KKAvatar components under the shared parent, this one
        // included, in hierarchy order; GetComponentsInChildren skips inactive objects by default.
        KKAvatar[] avatars = transform.parent.GetComponentsInChildren<KKAvatar>();
        KKUICharacterBaseSlot[] characterSlots = new KKUICharacterBaseSlot[avatars.Length];
        for(int i = 0; i < avatars.Length; i++) {
            characterSlots[i] = avatars[i].m_characterSlot;
        }

        //判断是不是在新手引导中
        if( KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_PLAYER_SELF ) {
            KKCharacterWindow.Create(m_characterSlot.m_itemData, characterSlots, true, true);
        }else {
            KKCharacterWindow.Create(m_characterSlot.m_itemData, characterSlots, false, false);
        }
    }

    public void SetDragScript( UIScrollView scrollView) {
        UIDragScrollView dragScrollView = m_avatarCollider.GetComponent<UIDragScrollView>();
        dragScrollView.scrollView = scrollView;
    }

    public void SetCharacterData(long serId) {
        //获取角色数据
        KKUICharacterBaseItem itemData = new KKUICharacterBaseItem();
        // Resolves the card by serial id, then its local config by card id; the two-argument
        // overload builds the slot's item from both and updates the red point.
        Card pbChar = KKCharacterDataMgr.SharedInstance().GetPbCharacter(serId);

        KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(pbChar.cardId);
        m_characterSlot.m_itemData = itemData;
        SetCharacterData(localCharacter, pbChar);
    }

    public void SetCharacterData(KKLocalCharacterInfo localCharacter, Card card) {
        KKUICharacterBaseItem itemData = new KKUICharacterBaseItem();
        itemData.m_pbCharacter = card;
        itemData.m_localCharacter = localCharacter;
        m_characterSlot.m_itemData = itemData;
        UpdateRedPoint();
    }
}
