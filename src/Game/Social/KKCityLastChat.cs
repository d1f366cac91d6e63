/*
 * Keeps one live instance in m_self, set in Awake and cleared in OnDestroy, and fills its Label
 * with the newest world chat lines. Create either refreshes that instance or spawns the prefab
 * under the city main UI. While the instance is alive, every successful chat-message response
 * refreshes it again.
 */
using System.Collections.Generic;
using UnityEngine;
using KKNetworkProtocol;
using protocol;

// 主城左下角的最新世界聊天，点击打开聊天面板
public class KKCityLastChat : MonoBehaviour
{
    private const int CST_SHOW_COUNT = 2;       //显示的条数

    private static KKCityLastChat m_self;

    public static KKCityLastChat GetInstance()
    {
        return m_self;
    }

    // 没有时创建，已有时刷新内容
    public static void Create()
    {
        if (m_self != null)
        {
            m_self.Refresh();
            return;
        }
        // m_self is not set here; the Awake of the component sets it.
        GameObject go = Object.Instantiate(Resources.Load("Windows/CityLastChat")) as GameObject;
        if (KKCityMainUICtrl.GetInstance() != null)
        {
            go.transform.parent = KKCityMainUICtrl.GetInstance().transform;
            go.transform.localScale = Vector3.one;
        }
        if (go.GetComponent<KKCityLastChat>() == null)
        {
            go.AddComponent<KKCityLastChat>();
        }
    }

    void Awake()
    {
        m_self = this;
        UIEventListener.Get(transform.Find("Bg").gameObject).onClick = OnClickChat;
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Refresh();
    }

    void OnDestroy()
    {
        // Unregisters, so Messenger holds no handler for a destroyed object; clearing m_self lets
        // Create build a new one.
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        m_self = null;
    }

    private void Refresh()
    {
        List<ChatMsg> chatList = KKChattingDataMgr.SharedInstance().GetWorldChattingList();
        string content = string.Empty;
        // Covers only the last two entries: with five messages, i runs from 3 to 4; with one, it
        // runs from 0 to 0.
        for (int i = Mathf.Max(0, chatList.Count - CST_SHOW_COUNT); i < chatList.Count; i++)
        {
            string name = chatList[i].playerInfo != null ? chatList[i].playerInfo.name : string.Empty;
            // Wraps the name in NGUI [ffff00]...[-] color tags; a missing playerInfo gives an
            // empty name.
            content += string.Format("[ffff00]{0}[-]: {1}\n", name, chatList[i].chatStr);
        }
        transform.Find("Label").GetComponent<UILabel>().text = content.TrimEnd('\n');
        // Alpha 0 hides the text while the object stays alive and keeps refreshing.
        GetComponent<UIPanel>().alpha = KKChattingDataMgr.SharedInstance().IsShowChatState ? 1f : 0f;
    }

    private void OnClickChat(GameObject go)
    {
        if (KKChatPanel.GetInstance() == null)
        {
            KKChatPanel.Create();
        }
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Only a successful E_GET_CHATTING_MSG_5001 response, with code 0, triggers a redraw.
        if (msgCntx.msgType == ProtocolId.E_GET_CHATTING_MSG_5001 && msgCntx.code == 0)
        {
            Refresh();
        }
    }
}
