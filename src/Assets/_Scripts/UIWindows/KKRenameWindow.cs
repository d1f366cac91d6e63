/*
 * Dialog for renaming a card. Create instantiates the prefab and calls Show, which stores the card
 * id, old name, callbacks and parent object, and prefills the input. Confirming with a changed,
 * non-empty name sends a rename request. The reply arrives on the shared network message event,
 * which Start subscribes to and OnDestroy unsubscribes from. A successful reply, like an unchanged
 * name or a cancel, runs the matching callback and destroys both this window and its parent.
 */
using UnityEngine;
using KKNetworkProtocol;
using protocol;

public class KKRenameWindow : MonoBehaviour {

	public GameObject m_confirmBtn;
	public GameObject m_cancelBtn;
	public GameObject m_randBtn;
	public UIInput m_nameInputCS;
	private Callback m_confirmCallback;
	private Callback m_cancelCallback;
	private long m_currCardId;
	private string m_oldName;
	private GameObject m_parentGo;

	private void Start () {
		UIEventListener.Get(m_confirmBtn).onClick = ConfirmBtnEvent;
		UIEventListener.Get(m_cancelBtn).onClick = CancelBtnEvent;
		Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	private void OnDestroy() {
		Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
	}

	/// <summary>
	/// The name is not checked locally here; this method only checks for an empty value and
	/// compares it with the stored name.
	/// </summary>
	private void ConfirmBtnEvent (GameObject go) {
		if (!string.IsNullOrEmpty(m_nameInputCS.value)) {
			if (!m_oldName.Equals(m_nameInputCS.value)) {
				CardChangeNameCS csCardChangeName = new CardChangeNameCS ();
				csCardChangeName.cardId = m_currCardId;
				csCardChangeName.newName = m_nameInputCS.value;
				HttpMgr.HttpCmdWaitingRequest<CardChangeNameCS> (ProtocolId.E_CHARACTER_RENAME_1424, csCardChangeName);
			} else {
				if (m_confirmCallback != null) {
					m_confirmCallback ();
				}
				Destroy (m_parentGo);
				Destroy (gameObject);
			}
		} else {
			KKPopupWindow.ShowPopupWindow (Localization.Get("INPUT_NAME_INVALID"));
		}
	}

	private void CancelBtnEvent(GameObject go) {
		if (m_cancelCallback != null) {
			m_cancelCallback();
		}
		Destroy (m_parentGo);
		Destroy (gameObject);
	}

	public void Show(long cardId, string oldName, Callback confirmCB, Callback cancelCB, GameObject parentGo) {
		m_currCardId = cardId;
		m_oldName = oldName;
		m_confirmCallback = confirmCB;
		m_cancelCallback = cancelCB;
		m_nameInputCS.value = oldName;
		m_parentGo = parentGo;
	}

	/// <summary>
	/// Every network response passes through this handler, so it reacts only to the rename message
	/// id and ignores the others.
	/// </summary>
	private void NetworkProc(KKProtocol.RspMsgCntx msgCntx) {
		switch (msgCntx.msgType) {
		case ProtocolId.E_CHARACTER_RENAME_1424:
			// On a non-zero code the error popup shows and the window stays open, so the user can
			// edit the name and confirm again.
			if (msgCntx.code != 0) {
				ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg (msgCntx.cmd);
				KKPopupWindow.ShowPopupWindow(err.msg);
			}
			else {
				if (m_confirmCallback != null) {
					m_confirmCallback();
				}
				Destroy (m_parentGo);
				Destroy (gameObject);
			}
			break;
		default:
			break;
		}
	}

	public static GameObject Create(long cardId, string oldName, Callback confirmCB, Callback cancelCB, GameObject parentGo) {
		GameObject go = Instantiate(Resources.Load ("CommonWindows/RenameWindowRoot")) as GameObject;
		go.transform.position = new Vector3(800f, -800f, 800f);
		KKRenameWindow win = go.GetComponent<KKRenameWindow>();
		win.Show(cardId, oldName, confirmCB, cancelCB, parentGo);

		return go;
	}
}
