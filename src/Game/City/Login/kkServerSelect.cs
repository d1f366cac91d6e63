/*
 * Server-selection panel. InitDateHttp expects m_KKServerData and m_KKServerSelectData to be
 * filled already; it builds one tab per section and shows section m_MaxServer. Clicking a tab
 * rebuilds the server grid with only the servers of that section. Clicking a server copies its
 * name and URL into the login state and hides the panel. m_itemDict links each spawned button to
 * its ServerItem between ShowSection and OnClickServer.
 */
using System.Collections.Generic;
using UnityEngine;
using protocol;

// 选服面板：按分区列出服务器，选中后作为登录的游戏服
public class kkServerSelect : MonoBehaviour
{
    // 与 ServerItem.state 的取值一致（2 为维护中）
    public enum ServerState
    {
        E_NORMAL = 1,
        E_MAINTAINING = 2,
        E_BUSY = 3,
        E_HOT = 4,
    }

    /// <summary>
    /// Holds the servers of every section; ShowSection filters them by section on each call.
    /// </summary>
    public List<ServerItem> m_KKServerSelectData = new List<ServerItem>();
    public List<ServerSection> m_KKServerData = new List<ServerSection>();
    /// <summary>
    /// Section shown when the panel opens; a value that matches no server leaves the grid empty.
    /// </summary>
    public int m_MaxServer;
    /// <summary>
    /// Written to the LastServer label each time the panel opens, and rewritten after each pick.
    /// </summary>
    public string m_DengRuServer = string.Empty;

    private GameObject m_panel;
    private UIGrid m_sectionGrid;
    private UIGrid m_serverGrid;
    /// <summary>
    /// Cleared on each rebuild, so only buttons in the current grid resolve to a server.
    /// </summary>
    private Dictionary<GameObject, ServerItem> m_itemDict = new Dictionary<GameObject, ServerItem>();

    // 打开选服面板，默认显示最新的分区
    public void InitDateHttp()
    {
        m_panel = transform.Find("ServerSelect").gameObject;
        m_sectionGrid = transform.Find("ServerSelect/SectionGrid").GetComponent<UIGrid>();
        m_serverGrid = transform.Find("ServerSelect/ServerGrid").GetComponent<UIGrid>();
        UIEventListener.Get(transform.Find("ServerSelect/CloseBtn").gameObject).onClick = OnClickClose;
        transform.Find("ServerSelect/LastServer").GetComponent<UILabel>().text = m_DengRuServer;
        m_panel.SetActive(true);

        NGUITools.DestroyChildren(m_sectionGrid.transform);
        GameObject sectionPrefab = Resources.Load("Prefabs/Login/ServerSectionItem") as GameObject;
        for (int i = 0; i < m_KKServerData.Count; i++)
        {
            GameObject item = NGUITools.AddChild(m_sectionGrid.gameObject, sectionPrefab);
            // The tab's name carries its section number, which OnClickSection reads back.
            item.name = m_KKServerData[i].section.ToString();
            item.transform.Find("Label").GetComponent<UILabel>().text = m_KKServerData[i].name;
            UIEventListener.Get(item).onClick = OnClickSection;
        }
        m_sectionGrid.Reposition();
        ShowSection(m_MaxServer);
    }

    private void ShowSection(int section)
    {
        m_itemDict.Clear();
        NGUITools.DestroyChildren(m_serverGrid.transform);
        GameObject serverPrefab = Resources.Load("Prefabs/Login/ServerItem") as GameObject;
        for (int i = 0; i < m_KKServerSelectData.Count; i++)
        {
            ServerItem info = m_KKServerSelectData[i];
            if (info.section != section)
            {
                continue;
            }
            GameObject item = NGUITools.AddChild(m_serverGrid.gameObject, serverPrefab);
            item.name = info.srvId.ToString();
            item.transform.Find("Label").GetComponent<UILabel>().text = info.srvName;
            item.transform.Find("Recommend").gameObject.SetActive(info.recommend);
            UIEventListener.Get(item).onClick = OnClickServer;
            m_itemDict[item] = info;
        }
        m_serverGrid.Reposition();
    }

    private void OnClickSection(GameObject go)
    {
        // ParseInt returns 0 for a non-numeric name, which shows section 0.
        ShowSection(KKUtils.ParseInt(go.name));
    }

    private void OnClickServer(GameObject go)
    {
        ServerItem info;
        // A click on an object that is not in the current grid is ignored.
        if (!m_itemDict.TryGetValue(go, out info))
        {
            return;
        }
        KKLoginWindow.SetServerName(transform.Find("Anchor-Bottom/ServerListBtn/Label").GetComponent<UILabel>(), info);
        KKLoginWindow.serverName = info.srvName;
        // Later HTTP requests go to the chosen server's URL.
        HttpMgr.m_staCmdUrl = info.srvUrl;
        //维护状态由游戏服登录的回包提示
        KKSingleton<KKUISystem>.Instance.m_bIsPreserve = false;
        // For example, section 3 and name S give title10 + " 3" + title8 + "S".
        m_DengRuServer = Localization.Get("SERVERSCLECT_TITLE_10") + " " + info.section + Localization.Get("SERVERSCLECT_TITLE_8") + info.srvName;
        m_panel.SetActive(false);
    }

    private void OnClickClose(GameObject go)
    {
        m_panel.SetActive(false);
    }
}
