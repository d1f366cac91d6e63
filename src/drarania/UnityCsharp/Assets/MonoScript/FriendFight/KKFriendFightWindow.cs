using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKFriendFightWindow : KKUIWindow {

    public UIGrid friendFightGrid;
    public GameObject closeBtn;
    public UIToggle shieldInviteToggle;
    public GameObject showNoFight;

    private Dictionary<int, KKFriendFightItem> m_FriendFightItem = new Dictionary<int, KKFriendFightItem>();


    private void Awake()
    {
        UIEventListener.Get(closeBtn.gameObject).onClick = OnclickClose;
        UIEventListener.Get(shieldInviteToggle.gameObject).onClick = OnToggleValueChange;
        // 设置状态
        shieldInviteToggle.value = KKInteractionDataMgr.SharedInstance().shieldInvite;
    }

    private void OnEnable()
    {
        Messenger.AddListener<FriendFightMsg>(KKMacro.CST_FRIEND_FIGHT_UPDATE, UpdateFriendFightItem);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<FriendFightMsg>(KKMacro.CST_FRIEND_FIGHT_UPDATE, UpdateFriendFightItem);
    }

    public void Show()
    {
        // 缓存后台的好友对战信息
        Dictionary<int, FriendFightMsg> friendFightDict = KKInteractionDataMgr.SharedInstance().friendFightDict;

        if (friendFightDict.Count == 0)
        {
            showNoFight.gameObject.gameObject.SetActive(true);
        }
        else
        {
            showNoFight.gameObject.gameObject.SetActive(false);

            foreach (KeyValuePair<int, FriendFightMsg> eachInfo in friendFightDict)
            {
                CreateFightItem(eachInfo.Value);
            }
        }

        Messenger.Broadcast(KKMacro.CST_CLOSE_FIGHT_WINDOW);
    }

    public void OnToggleValueChange(GameObject go)
    {
        KKInteractionDataMgr.SendShieldInviteMessage(shieldInviteToggle.value);
    }

    private void UpdateFriendFightItem(FriendFightMsg fight)
    {
        if (m_FriendFightItem.ContainsKey(fight.indexId))
        {
            m_FriendFightItem[fight.indexId].ShowOrUpdate(fight);
        }
        else
        {
            CreateFightItem(fight);
        }
    }

    private void CreateFightItem(FriendFightMsg fight)
    {
        KKFriendFightItem item = KKFriendFightItem.Create(friendFightGrid.gameObject, fight);

        friendFightGrid.Reposition();

        m_FriendFightItem.Add(fight.indexId, item);
    }

    private void OnclickClose(GameObject go)
    {
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINODW_ID_FRIEND_FIGHT);

        Messenger.Broadcast(KKMacro.CST_CLOSE_FIGHT_WINDOW);
    }


    public static void Create()
    {
        GameObject windowObj = Instantiate(Resources.Load("CityPrefab/FriendFight/FriendFightWindow")) as GameObject;

        if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINODW_ID_FRIEND_FIGHT, windowObj))
        {
            Destroy(windowObj);
            return;
        }

        windowObj.GetComponent<KKFriendFightWindow>().Show();
    }
}
