/*
 * Shows the player's mount collection and a 3D preview of the selected mount. Init builds one grid
 * entry per mount: usable mounts come first, with the current mount at their head, and the first
 * entry is then selected. ShowPanel runs whenever a MountItem is broadcast on CST_MOUNT_ITEM. It
 * rebuilds the preview, a mount avatar with the player's avatar seated on it. It then opens either
 * the ride panel, if the unlock item is owned, or the combine panel with forging materials.
 * NetworkProc only listens while the panel is enabled; it handles button requests and re-runs
 * ShowPanel on the current item shortly after each success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KKNetworkProtocol;
using UnityEngine;
using protocol;
using LocalDataProto;

public class MountPanel : MonoBehaviour {

	public GameObject MountItemModel;
	public UIGrid MountGrid;
	/// <summary>
	/// Material slots for the combine panel, filled by index in the order of the forging recipe's
	/// materials, so there must be at least as many slots as materials.
	/// </summary>
	public MountDebrisItem[] ChipItems;

	public Transform AvataRoot;
	public GameObject CombinePanel;
	public GameObject RidePanel;
	public GameObject CombineBtn;
	public GameObject RideBtn;
	public GameObject CancelRideBtn;
	public HaveNumItem Gold;
	public GameObject Tips;
	public UILabel LbTips;

    /// <summary>
    /// Receives drag input that spins the preview; ShowPanel moves it to follow the preview's
    /// height.
    /// </summary>
    public GameObject m_avatarCollider;

	//坐骑速度
	public UILabel LbSpeed;
	//遇怪概率
	public UILabel LbYuguai;

	public Camera m_camera;
	public UITexture m_characterTextrue;

	/// <summary>
	/// Current mount preview, rebuilt by every ShowPanel call.
	/// </summary>
	private KKEntityAppearence m_mountAvatar = null;
	/// <summary>
	/// Unlock condition of the last shown mount; its m_itemId is both the forging target and the
	/// item whose ownership selects ride or combine.
	/// </summary>
	private KKMountConditionInfo unlockInfo;
	/// <summary>
	/// Player avatar seated on the preview mount; reused across ShowPanel calls and only created
	/// when null.
	/// </summary>
	private KKEntityAppearence m_mountPlayer = null;

	/// <summary>
	/// Mounted pet id as this panel tracks it: read from KKPlayer in Start and replaced by each
	/// successful mount response.
	/// </summary>
	private int m_curMountId;

	/// <summary>
	/// These hooks stay registered until OnDestroy; m_curMountId is read before Init because Init
	/// uses it to move the current mount to the front.
	/// </summary>
	void Start()
    {
        UIEventListener.Get(m_avatarCollider).onDrag = AvatarOnDrag;

		UIEventListener.Get(CombineBtn).onClick = CombineBtnClick;
		UIEventListener.Get(RideBtn).onClick = RideBtnClick;
		UIEventListener.Get(CancelRideBtn).onClick = CancelRideBtnClick;
		Messenger.AddListener<MountItem>(KKMacro.CST_MOUNT_ITEM, ShowPanel);

		m_curMountId = KKPlayer.sharedInstance().GetMountPetId ();
		Init ();
	}

	/// <summary>
	/// The network listener is paired with OnDisable, so responses are handled only while the panel
	/// is active; on re-enable the idle clip restarts and the rider is rebuilt through
	/// CreateMountPlayer.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);

		if (m_mountAvatar != null) {
			KKGameEntityUtils.PlayAnimation(m_mountAvatar.PlayerAnimation,"mounts_idle",0,true);

			if (m_mountPlayer != null) {
				CreateMountPlayer ();
			}
		}
	}
	void OnDisable()
	{
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<MountItem>(KKMacro.CST_MOUNT_ITEM, ShowPanel);
	}

	/// <summary>
	/// Asks the server to forge the shown mount's unlock item; the result arrives in NetworkProc.
	/// </summary>
	void CombineBtnClick (GameObject go)
	{
		StartForgingCS req = new StartForgingCS ();
		req.itemId = unlockInfo.m_itemId;
		HttpMgr.HttpCmdRequest<StartForgingCS> (ProtocolId.E_FORGING_EQUIPMENT_1141, req, true);
	}

	void RideBtnClick (GameObject go)
	{
		MountCS req = new MountCS ();
		req.mountId = MountItem.m_curMountItem.KKMountInfo.m_mountId;
		HttpMgr.HttpCmdRequest<MountCS> (ProtocolId.E_MOUNT_1440, req, true);
	}

	void CancelRideBtnClick(GameObject go)
	{
		MountCS req = new MountCS ();
		// A mount id of 0 requests a dismount; NetworkProc treats a returned id of 0 the same way.
		req.mountId = 0;
		HttpMgr.HttpCmdRequest<MountCS> (ProtocolId.E_MOUNT_1440, req, true);
	}
	public void Init()
	{
		// Clearing first keeps repeated Init calls from stacking duplicate entries.
		KKGameUtils.DelAllChild (MountGrid.gameObject);

		List<KKMountInfo> petList =  KKPersonalityDataMgr.SharedInstance().Data.m_MountList;
		List<MountItem> ItemList = new List<MountItem> ();
		List<MountItem> GrayItem = new List<MountItem> ();
		for (int i=0;i<petList.Count;i++)
		{
			GameObject go = NGUITools.AddChild(MountGrid.gameObject, MountItemModel);
			go.SetActive(true);
			MountItem _mType = go.GetComponent<MountItem>();
			_mType.Init(petList[i], i);
			ItemList.Add (_mType);
			// GrayItem collects entries whose isGray is false; these lead the final order.
			if (!_mType.isGray)
				GrayItem.Add (_mType);
		}
		// The entry for the mounted pet moves to index 0 of that group; if it is gray or absent,
		// the group keeps its built order.
		MountItem followItem = GrayItem.Find(p => p.KKMountInfo.m_petId == m_curMountId);
		if(GrayItem.Count>0 && followItem != null)
			GrayItem.Remove(followItem);
		if(followItem != null)
			GrayItem.Insert(0,followItem);

		// What remains in ItemList are the gray entries, which Paixu orders by owned debris before
		// the other group is put back in front.
		foreach (MountItem item in GrayItem) {
			ItemList.Remove(item);
		}
		ItemList = Paixu (ItemList);
		ItemList.InsertRange(0,GrayItem);

		for (int i = 0; i < ItemList.Count; ++i)
		{

			// Objects are renamed from their final position: i=3 gives j=0 and "3", i=12 gives
			// j=10 and 10*9+2="92", i=25 gives j=100 and "905".
			int j = i >= 10 ? (int)Mathf.Pow(10,i/10) : 0;
			int num = j*9 + i % 10;
			ItemList[i].gameObject.name = num+"";
		}

		MountGrid.repositionNow = true;
		MountGrid.GetComponent<UIScrollView>().ResetPosition();
		// Clicks the first entry after a 0.1 s timer; with an empty list nothing is selected.
		if(ItemList.Count>0)
			KKTimerMgr.StartTimer(KKTimerID.E_UNKOWN_1, 0.1f,()=>
			          { ItemList[0].CurItemClick(null); });
	}

	/// <summary>
	/// Selection sort by CurHaveDebris, highest first, returning a new list and emptying mlist as
	/// it goes; only a strictly larger count replaces max, so debris 2,5,5,1 yields the first 5,
	/// the second 5, then 2, then 1.
	/// </summary>
	public List<MountItem> Paixu(List<MountItem> mlist)
	{
		if (mlist.Count <= 0)
			return mlist;
		List<MountItem> sList = new List<MountItem> ();
		MountItem max;
		do {
			max = mlist[0];
			for(int i=1;i<mlist.Count;i++)
			{
				if(max.CurHaveDebris<mlist[i].CurHaveDebris)
					max = mlist[i];
			}
			sList.Add (max);
			mlist.Remove(max);
		} while(mlist.Count>0);

		return sList;
	}

	/// <summary>
	/// Same descending order as Paixu: more debris sorts first, equal counts compare as 0.
	/// </summary>
	int CompareTo(MountItem left, MountItem right)
	{
		if (left.CurHaveDebris == right.CurHaveDebris)
			return 0;
		else if (left.CurHaveDebris > right.CurHaveDebris)
			return -1;
		else
			return 1;
	}

	/// <summary>
	/// Reset hides every sub-panel and destroys the old preview before one branch below re-enables
	/// its panel; the stat labels are written before the unlockInfo check, so a mount without an
	/// unlock condition shows stats with an empty preview.
	/// </summary>
	private void ShowPanel(MountItem mMountItem)
	{
		if (mMountItem == null)
			return;
		Reset ();

		unlockInfo = mMountItem.UnlockInfo;

		LbSpeed.text = mMountItem.KKMountInfo.m_moveArgs * 100 + "%";
		// A meet factor of exactly 1 shows the localized normal text; other values show as a
		// percent, so 0.5 shows "50%".
		LbYuguai.text = mMountItem.KKMountInfo.m_meetArgs == 1 ? Localization.Get ("FUN_STATE_NORMAL") : mMountItem.KKMountInfo.m_meetArgs * 100 + "%";

		if (unlockInfo == null)
			return;
		ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo( unlockInfo.m_itemId );
		// Owning the unlock item opens the ride panel, with Cancel instead of Ride when this is
		// the player's mount; otherwise the combine panel lists material progress, and each branch
		// shifts the preview and drag collider to fit.
		if(item != null)
		{
			RidePanel.SetActive(true);
			if(KKPlayer.sharedInstance().GetMountPetId() == mMountItem.KKMountInfo.m_petId)
				CancelRideBtn.SetActive(true);
			else
				RideBtn.SetActive(true);

			SetRideTips(mMountItem.KKMountInfo);

			AvataRoot.transform.localPosition = new Vector3(-83f, -110f, -170f);
            m_avatarCollider.transform.localPosition = new Vector3(-145f, -77f, 0f);
		}
		else
		{
			CombinePanel.SetActive(true);

			CombineBtn.SetActive(true);
			InitChipItems(mMountItem.KKMountInfo,unlockInfo);

			AvataRoot.transform.localPosition = new Vector3(-83f, -60f, -170f);
            m_avatarCollider.transform.localPosition = new Vector3(-145f, 12f, 0f);
		}

		m_mountAvatar = KKAvatarMgr.SharedInstance().CreateMountRidingAvatar(mMountItem.KKMountInfo.m_petId, AvataRoot);
		m_mountAvatar.transform.parent = AvataRoot;
		m_mountAvatar.transform.localScale = new Vector3 (70,70,70);
		m_mountAvatar.transform.localPosition = Vector3.zero;

		// Owner and attach point are set again on each call because a new mount avatar was just
		// created.
		if(m_mountPlayer == null)
		{
			m_mountPlayer = KKEntityAppearence.CreateAppearence(KKPlayer.sharedInstance().m_avatarName, 0, true);
		}
		m_mountPlayer.AppearenceOwner = AvataRoot;
		m_mountAvatar.AddChildAtPoint(m_mountPlayer.transform, Vector3.zero,Vector3.one,KKGameUtils.MountRatation,KKGameUtils.MountPoint);

		// This one unlock item selects a separate riding clip; every other mount uses
		// "mounts_idle".
		if (unlockInfo.m_itemId == 101000011) {
			KKGameEntityUtils.PlayAnimation (m_mountPlayer.PlayerAnimation, "snorlax_mounts_idle", 0, true);
		} else {
			KKGameEntityUtils.PlayAnimation (m_mountPlayer.PlayerAnimation, "mounts_idle", 0, true);
		}

		// The container is instantiated on every call; Reset's DestroyChildren on AvataRoot
		// removes it next time.
		GameObject container = GameObject.Instantiate (Resources.Load ("Characters/CharacterContainer")) as GameObject;
		container.transform.parent = AvataRoot.transform;
		container.transform.localPosition = Vector3.zero;
		container.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Replaces the rider with a fresh avatar and repeats ShowPanel's attach and clip choice;
	/// m_mountAvatar, m_mountPlayer and unlockInfo must already be set by ShowPanel.
	/// </summary>
	private void CreateMountPlayer()
	{
		UnityEngine.Object.DestroyImmediate (m_mountPlayer.gameObject);
		m_mountPlayer = KKEntityAppearence.CreateAppearence(KKPlayer.sharedInstance().m_avatarName, 0, true);
		m_mountPlayer.AppearenceOwner = AvataRoot;
		m_mountAvatar.AddChildAtPoint(m_mountPlayer.transform, Vector3.zero,Vector3.one,KKGameUtils.MountRatation,KKGameUtils.MountPoint);
        if (unlockInfo.m_itemId == 101000011)
        {
            KKGameEntityUtils.PlayAnimation(m_mountPlayer.PlayerAnimation, "snorlax_mounts_idle", 0, true);
        }
        else
        {
            KKGameEntityUtils.PlayAnimation(m_mountPlayer.PlayerAnimation, "mounts_idle", 0, true);
        }
	}

	private void Reset()
	{
		CombinePanel.SetActive(false);
		RidePanel.SetActive(false);
		CombineBtn.SetActive(false);
		RideBtn.SetActive(false);
		CancelRideBtn.SetActive(false);
		Tips.SetActive (false);

		NGUITools.DestroyChildren(AvataRoot);
	}

	/// <summary>
	/// Shows the need-pet tip only when no card exists for the mount's pet; otherwise the tip stays
	/// hidden from Reset.
	/// </summary>
	private void SetRideTips(KKMountInfo showInfo)
	{
			Card card = KKCharacterDataMgr.SharedInstance().GetPbCardByPetId(showInfo.m_petId);
			if(card == null)
			{
				Tips.SetActive(true);
				LbTips.text = Localization.Get("FUN_NEED_PET") + ":" + showInfo.m_mountName;
			}
	}
		
    /// <summary>
    /// Spins the preview about its vertical axis: a 10-pixel drag to the right lowers the yaw by 10
    /// degrees.
    /// </summary>
    private void AvatarOnDrag(GameObject go, Vector2 delta)
    {
        m_mountAvatar.transform.localEulerAngles = new Vector3(
            m_mountAvatar.transform.localEulerAngles.x,
            m_mountAvatar.transform.localEulerAngles.y - delta.x,
            m_mountAvatar.transform.localEulerAngles.z);

    }

	/// <summary>
	/// Each slot shows owned against required and is grayed when the item is missing or short, e.g.
	/// 3 owned of 5 needed; without a recipe it returns and the slots keep their earlier contents.
	/// </summary>
	private void InitChipItems(KKMountInfo showInfo, KKMountConditionInfo unlockInfo)
	{
		KKLocalEquipmentForging TempInfo = KKItemDataMgr.SharedInstance().GetEquipmentForgingInfo(unlockInfo.m_itemId);
		if (TempInfo == null)
			return;

		for (int i=0;i<TempInfo.m_matItemList.Count;i++)
		{
			ItemMsg item = KKItemDataMgr.SharedInstance().GetPbItemInfo( TempInfo.m_matItemList[i].m_id );
			if(item == null)
			{
				ChipItems[i].Init(TempInfo.m_matItemList[i].m_id);
				ChipItems[i].SetNumOfCur(0,TempInfo.m_matItemList[i].m_amount);
				ChipItems[i].Item.GrayIcon(true);
				ChipItems[i].Item.bg.SetGray();
			}
			else
			{
				ChipItems[i].Init(TempInfo.m_matItemList[i].m_id);
				ChipItems[i].SetNumOfCur(item.itemCount,TempInfo.m_matItemList[i].m_amount);
				if(item.itemCount < TempInfo.m_matItemList[i].m_amount)
				{
					ChipItems[i].Item.GrayIcon(true);
					ChipItems[i].Item.bg.SetGray();
				}
				else
				{
					ChipItems[i].Item.GrayIcon(false);
					ChipItems[i].Item.bg.ResetOriginAtlas();
				}
			}
		}
	}

	void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
	{
		// An x by y render texture with a 32-bit depth buffer becomes the camera's target and the
		// texture's image; ResetAspect clears any manual aspect override.
		RenderTexture rt = new RenderTexture (x, y, 32);
		ShowCamera.targetTexture = rt;
		tex.mainTexture = rt;
		
		ShowCamera.ResetAspect ();
	}

	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
	{
		// Both cases pop the server's error text on a nonzero code and, on success, refresh
		// through SuccessCompound after 0.02 s.
		switch (msgCntx.msgType) 
		{
			case ProtocolId.E_FORGING_EQUIPMENT_1141:
			if(msgCntx.code != 0)
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg.msg);
			}
			else
			{
				StartForgingSC rsp = new StartForgingSC();
				KKProtocol.PBDeserialize<StartForgingSC>(rsp,msgCntx.cmd);
				Invoke("SuccessCompound",0.02f);
			}
			break;
		case ProtocolId.E_MOUNT_1440:
			if(msgCntx.code != 0)
			{
				ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(errorMsg.msg);
			}
			else
			{
				MountSC rsp = new MountSC();
				KKProtocol.PBDeserialize<MountSC>(rsp,msgCntx.cmd);
				int id = rsp.mountingPetId;
				if (id > 0) {
					List<KKMountInfo> _mountList = KKPersonalityDataMgr.SharedInstance().Data.m_MountList;
					KKMountInfo info = _mountList.Find (p => p.m_petId == id);
					if (info != null) {
						KKPopupWindow.ShowPopupWindow (Localization.Get ("FUNCOLLECT_MOUNT_RIDETIP") + info.m_mountName + Localization.Get ("PM"));
					}
				} else {
					List<KKMountInfo> _mountList = KKPersonalityDataMgr.SharedInstance ().Data.m_MountList;
					// The dismount tip looks up the mount by m_curMountId, which must still hold
					// the old id here; it is overwritten just below.
					KKMountInfo info = _mountList.Find (p => p.m_petId == m_curMountId);
					if (info != null) {
						KKPopupWindow.ShowPopupWindow (Localization.Get ("FUNCOLLECT_MOUNT_CANCELTIP") + info.m_mountName + Localization.Get ("FUNCOLLECT_MOUNT_STATE"));
					}
				}
				m_curMountId = id;
				Invoke("SuccessCompound",0.02f);
			}
			break;
		}
	}

	/// <summary>
	/// Re-shows the current selection so buttons and material counts match the new state, then
	/// calls ItemActive on it.
	/// </summary>
	private void SuccessCompound()
	{
		ShowPanel(MountItem.m_curMountItem);
		MountItem.m_curMountItem.ItemActive ();
	}
}
