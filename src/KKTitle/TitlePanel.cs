/*
 * Shows the player's title screen: a UI avatar, one category button per TitleTypeBtns value and a
 * list of title items for the chosen category. Category clicks and server responses arrive through
 * Messenger while the panel is enabled. A title-info response stores the server snapshot in
 * m_titleInfoSyncS and rebuilds the whole panel. A choose-title response moves the "in use" state
 * between items found through m_curItems, which SetTitleList refills for whatever list is on
 * screen.
 */
using System;
using System.Collections.Generic;
using LocalDataProto;
using KKNetworkProtocol;
using protocol;
using UnityEngine;

public class TitlePanel : MonoBehaviour
{
	public GameObject TitleTypeBtnModel;
	public UIGrid TitleTypeBtnGrid;
	public GameObject TitleItemModel;
	public UIGrid TitleItemGrid;
	public Transform ModelHang;
	/// <summary>
	/// Latest server snapshot; while it is null, items get no server entry and none is marked in
	/// use.
	/// </summary>
	private TitleInfoSyncS m_titleInfoSyncS;
	/// <summary>
	/// Title id to displayed item for the current list only, used by ChangeUseTitle to switch the
	/// worn state.
	/// </summary>
	private Dictionary<int, KKTitleItem> m_curItems = new Dictionary<int, KKTitleItem>();

	private void OnEnable()
	{
		Messenger.AddListener<TitleTypeBtn>(KKMacro.CST_CHARACTER_TITLE_TYPE, new Callback<TitleTypeBtn>(ChangeType));
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKProtocol.RspMsgCntx>(NetworkProc));
		// Init runs on every enable, so both grids are rebuilt each time the panel is shown.
		Init();
	}

	private void OnDisable()
	{
		// New delegates still remove the ones added in OnEnable, because delegates compare equal
		// by target and method.
		Messenger.RemoveListener<TitleTypeBtn>(KKMacro.CST_CHARACTER_TITLE_TYPE, new Callback<TitleTypeBtn>(ChangeType));
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, new Callback<KKProtocol.RspMsgCntx>(NetworkProc));
	}

	private void Awake()
	{
        // Done in Awake rather than OnEnable, so the avatar is built once and kept across show and
        // hide.
        GameObject avatar = KKAvatarMgr.SharedInstance().CreateUiAvatar(KKPlayer.sharedInstance().m_avatarName, 0);
        avatar.transform.parent = this.ModelHang;
        avatar.transform.localScale = new Vector3(170f, 170f, 170f);
        avatar.transform.localPosition = Vector3.zero;

        UnityEngine.GameObject obj = Instantiate(UnityEngine.Resources.Load("Characters/UICharacterContainer")) as UnityEngine.GameObject;
        obj.transform.parent = this.ModelHang.transform;
        obj.transform.localPosition = UnityEngine.Vector3.zero;
        obj.transform.localScale = UnityEngine.Vector3.one;
	}

	public void Init()
	{
		//先重置项
		Reset();

		//定制左侧分类
		foreach (TitleTypeBtns type in Enum.GetValues(typeof(TitleTypeBtns)))
		{
			// One button per enum value; each button receives its value through Init.
			GameObject item = NGUITools.AddChild(this.TitleTypeBtnGrid.gameObject, TitleTypeBtnModel);
			item.SetActive(true);
			item.name = type.ToString();
			TitleTypeBtn titleItem = item.GetComponent<TitleTypeBtn>();
			titleItem.Init(type);
		}
		// After the buttons, the item list defaults to the full title list from the personality
		// data.
		this.TitleTypeBtnGrid.repositionNow = true;
		//NOTE:设置初始化数据类型（临时规定称号）
		SetTitleList(KKPersonalityDataMgr.SharedInstance().Data.m_TitleList);
	}

	/// <summary>
	/// 替换数据
	/// </summary>
	/// <param name="mTitleInfoSyncS">Title info sync.</param>
	private void SetDataByServer(TitleInfoSyncS mTitleInfoSyncS)
	{
		// Stored before Init so that SetTitleList can look up each title's server entry and the
		// worn title id.
		this.m_titleInfoSyncS = mTitleInfoSyncS;
		this.Init();
	}

	private void SetTitleList(List<KKTitleInfo> titleList)
	{
		NGUITools.DestroyChildren(this.TitleItemGrid.transform);
		m_curItems.Clear();
		for (int i = 0; i < titleList.Count; i++)
		{
			protocol.TitleInfo mNeedItem = null;
			//添加项
			GameObject item = NGUITools.AddChild(this.TitleItemGrid.gameObject, TitleItemModel);
			item.SetActive(true);
			item.name = "item" + i;
			KKTitleItem titleItem = item.GetComponent<KKTitleItem>();
			//设置数据
			if (m_titleInfoSyncS != null)
			{
				// Find gives null when the snapshot has no entry for this id, and the item is then
				// initialised with null.
				mNeedItem = m_titleInfoSyncS.titleInfo.Find(p => p.titleId == titleList[i].m_titleID);
			}
			titleItem.Init(titleList[i], mNeedItem);

			//如果是当前使用称号id，需更新状态
			if (m_titleInfoSyncS != null && m_titleInfoSyncS.titleId == titleList[i].m_titleID)
			{
				titleItem.UseTheTitle(true);
			}

			//若为第一项，默认点击下
            if (i == 0)
            {
                // Only the first item is auto-clicked, after a 0.1-second timer; the delegate
                // captures this iteration's titleItem.
                KKTimerMgr.StartTimer(KKTimerID.E_UNKOWN_1, 0.1f, delegate {
					titleItem.CurItemClick(null);                    
                });
            }

            // Add throws if a title id appears twice in one list.
            m_curItems.Add(titleList[i].m_titleID, titleItem);
		}
		this.TitleItemGrid.repositionNow = true;
		this.TitleItemGrid.GetComponent<UIScrollView>().ResetPosition();
	}

	private void Reset()
	{
		NGUITools.DestroyChildren(this.TitleTypeBtnGrid.transform);
		NGUITools.DestroyChildren(this.TitleItemGrid.transform);
	}

	/// <summary>
	/// 下方称号列表所对应的类型变动
	/// </summary>
	/// <param name="mTitleTypeBtn"></param>
	public void ChangeType(TitleTypeBtn mTitleTypeBtn)
	{
		if (mTitleTypeBtn == null)
		{
			return;
		}
        
		// Rebuilds the item list from the button's own list; the server snapshot is kept, so the
		// worn title is marked again if present.
		SetTitleList(mTitleTypeBtn.TypeList);

	}

    //改变佩戴称号
    void ChangeUseTitle(ChooseTitleIdCS chooseTitle)
    {
        KKTitleItem titleItem;
        // When the old worn id is not in the displayed list, titleItem stays null and no item is
        // cleared.
        m_curItems.TryGetValue(m_titleInfoSyncS.titleId, out titleItem);
        if (titleItem != null)
        {
            titleItem.UpdateTitleState(false);
        }        
        // Saved even if the new title is not shown, so a later SetTitleList marks it as in use.
        m_titleInfoSyncS.titleId = chooseTitle.titleId;
        if (m_curItems.ContainsKey(chooseTitle.titleId))
        {
            m_curItems.TryGetValue(chooseTitle.titleId,out titleItem);
            if (titleItem != null)
            {
                titleItem.UpdateTitleState(true);
            }
        }
    }
    
    //网络消息
    void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_CHARACTER_TITLE_INFO:
                // A non-zero code shows the server's error text and leaves all panel state
                // unchanged.
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                    return;
                }
                else
                {
                    TitleInfoSyncS titleInfoSyncS = new TitleInfoSyncS();
                    KKProtocol.PBDeserialize(titleInfoSyncS, msgCntx.cmd);
                    SetDataByServer(titleInfoSyncS);
                }
                break;
            
            case ProtocolId.E_CHARACTER_TITLE_CHOOSETITLE:
                if (msgCntx.code != 0)
                {
                    protocol.ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                    return;
                }
                else
                {
                    ChooseTitleIdCS chooseTitle = new ChooseTitleIdCS();
                    KKProtocol.PBDeserialize(chooseTitle, msgCntx.cmd);
                    ChangeUseTitle(chooseTitle);
                }
                break;
        }
    }
}
