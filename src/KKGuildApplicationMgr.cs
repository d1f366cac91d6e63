/*
 * Drives the guild join-application window. The constructor registers the manager in the UI system
 * under the view's name. Init builds the view, wires its buttons, seeds the join-level bounds and
 * fills the applicant list. Each applicant row stores the player id in hidden data1 labels, which
 * the row buttons read back to send an accept or reject request; the all-buttons send the same
 * request with target id 0. The left and right buttons move a local join level between a minimum
 * and 80, and CloseUI sends that level only if it changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKGuildApplicationMgr : KKBaseUIMgr
{
    private KKGuildApplication m_KKGuildApplication;

    /// <summary>
    /// Local copy of the join level being edited; it is sent to the server only from CloseUI.
    /// </summary>
    private int m_ApplyLv = 0;
    private int m_MaxApplyLv = 0;
    private int m_MinApplyLv = 0;

    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon3 = new Dictionary<int, GameObject>();

    public KKGuildApplicationMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKGuildApplication.UIName, this);
    }

    public override void Init()
    {
        m_KKGuildApplication = new KKGuildApplication();
        // Both calls read the view created on the line above and data already held by KKUIDataMgr.
        SetUIData();
        SetWebUIData();
    }

    void SetUIData()
    {
        UIEventListener.Get(m_KKGuildApplication.m_CloseButton).onClick = OnClickCloseButton;

        UIEventListener.Get(m_KKGuildApplication.m_Obj[0]).onClick = OnClickAllYesButton;
        UIEventListener.Get(m_KKGuildApplication.m_Obj[1]).onClick = OnClickAllNoButton;
        UIEventListener.Get(m_KKGuildApplication.m_Obj[2]).onClick = OnClickCloseButton;

        UIEventListener.Get(m_KKGuildApplication.m_Obj[4]).onClick = OnClickLeftButton;
        UIEventListener.Get(m_KKGuildApplication.m_Obj[5]).onClick = OnClickRightButton;
        
        m_KKGuildApplication.m_Label[0].text = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.applyLimit.ToString();
        m_ApplyLv = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.applyLimit;
        m_MaxApplyLv = 80;
        // The lower bound comes from an activity's open level; the upper bound of 80 is fixed.
        m_MinApplyLv = KKSingleton<KKUIDataMgr>.Instance.GetActivityOpenLvs(800300014);
    }

    /// <summary>
    /// Can be called again to rebuild the list; earlier entries are destroyed and their
    /// dictionaries cleared first, so rows don't pile up.
    /// </summary>
    public void SetWebUIData()
    {
        foreach (int key in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[key] != null)
            {
                GameObject.Destroy(m_DicObjIcon1[key]);
            }
        }
        m_DicObjIcon1.Clear();

        foreach (int key in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[key] != null)
            {
                GameObject.Destroy(m_DicObjIcon2[key]);
            }
        }
        m_DicObjIcon2.Clear();

        // The empty-list tip is hidden up front and shown again at the end only if no row was
        // added.
        m_KKGuildApplication.m_Obj[3].SetActive(false);

        Vector3 scroll_center = new Vector3(-184, -58, 0);
        Vector4 scroll_vec = new Vector4(16, -15, 732, 480);
        Vector3 grid_center = new Vector3(0, 160, 0);
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, m_KKGuildApplication.m_Tran[0], scroll_center, scroll_vec, grid_center, 1, 105, 105 , m_DicObjIcon1);
        GameObject guildUIIcon = Resources.Load("Windows/KKGuildIcon2") as GameObject;
        // Expects AddScrollView to have put the scroll view into m_DicObjIcon1 at key 0; otherwise
        // the indexer throws KeyNotFoundException.
        GameObject obj = m_DicObjIcon1[0].transform.Find("Grid").gameObject;

        // Counts built rows. It is raised before the cap check, so the 100th row is still built
        // before the loop stops; for example, 150 applicants show rows 1 to 100.
        int num = 0;
        for(int i = 0;i < KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items.Count;i++)
        {       
            num++;
            GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon, obj.transform);
            go.name = (i+1).ToString();

            // A dan of 0 falls back to a fixed default sprite; otherwise the dan value itself is
            // the sprite name.
            if(KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].dan == 0)
            {
                go.transform.Find("Icon").GetComponent<UISprite>().spriteName = "400100002";
            }
            else
            {
                go.transform.Find("Icon").GetComponent<UISprite>().spriteName = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].dan.ToString();
            }
            go.transform.Find("Name").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].playerName.ToString();
            go.transform.Find("Lv").GetComponent<UILabel>().text = "Lv."+KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].level.ToString();
            go.transform.Find("Flighting").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].fightingCapacity.ToString();

            // The id is written three times because each button handler looks for data1 under the
            // button it receives, not under the row.
            go.transform.Find("data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].playerId.ToString();
            go.transform.Find("NoBtn/data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].playerId.ToString();
            go.transform.Find("YesBtn/data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_ApplyForAllianceListSC.items[i].playerId.ToString();

            UIEventListener.Get(go.transform.Find("YesBtn").gameObject).onClick = OnClickYesButton;
            UIEventListener.Get(go.transform.Find("NoBtn").gameObject).onClick = OnClickNoButton;

            if(num >= 100)
            {
                break;
            }
        }

        if(num == 0)
        {
            m_KKGuildApplication.m_Obj[3].SetActive(true);
        }
    }

    void OnClickYesButton(GameObject obj)
    {
        // obj is the row's YesBtn, so this reads YesBtn/data1; int.Parse throws FormatException if
        // the label text is not a number.
        int id = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        // Target id 0 is what the accept-all button sends, so a row whose id parses as 0 sends
        // nothing.
        if(id != 0)
        {
            protocol.ApplyForAllianceRetCS guildInfo = new protocol.ApplyForAllianceRetCS();
            guildInfo.targetId = id;
            guildInfo.accept = true;
            HttpMgr.HttpCmdRequest<protocol.ApplyForAllianceRetCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9006,guildInfo,true);
        }
    }

    void OnClickNoButton(GameObject obj)
    {
        int id = int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
        if(id != 0)
        { 
            protocol.ApplyForAllianceRetCS guildInfo = new protocol.ApplyForAllianceRetCS();
            guildInfo.targetId = id;
            guildInfo.accept = false;
            HttpMgr.HttpCmdRequest<protocol.ApplyForAllianceRetCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9006,guildInfo,true);
        }
    }

    void OnClickAllYesButton(GameObject obj)
    {
        protocol.ApplyForAllianceRetCS guildInfo = new protocol.ApplyForAllianceRetCS();
        // Sends the single-row request type with target id 0 instead of a player id.
        guildInfo.targetId = 0;
        guildInfo.accept = true;
        HttpMgr.HttpCmdRequest<protocol.ApplyForAllianceRetCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9006,guildInfo,true);
    }

    void OnClickAllNoButton(GameObject obj)
    {
        protocol.ApplyForAllianceRetCS guildInfo = new protocol.ApplyForAllianceRetCS();
        guildInfo.targetId = 0;
        guildInfo.accept = false;
        HttpMgr.HttpCmdRequest<protocol.ApplyForAllianceRetCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9006,guildInfo,true);
    }

    void OnClickLeftButton(GameObject obj)
    {
        // Steps down by one until the minimum; for example, 30 with minimum 20 becomes 29. At the
        // minimum it only shows a popup formatted with that minimum. Only the label changes here;
        // nothing is sent.
        if(m_ApplyLv > m_MinApplyLv)
        {
            m_ApplyLv --;
            m_KKGuildApplication.m_Label[0].text = m_ApplyLv.ToString();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_288"), m_MinApplyLv));
        }
    }

    void OnClickRightButton(GameObject obj)
    {
        // Mirrors the left button: 79 becomes 80, and at 80 the popup shows the maximum instead.
        if(m_ApplyLv < m_MaxApplyLv)
        {
            m_ApplyLv ++;
            m_KKGuildApplication.m_Label[0].text = m_ApplyLv.ToString();
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(string.Format(Localization.Get("ACTIVITY_TITLE_289"), m_MaxApplyLv));
        }
    }

    void OnClickCloseButton(GameObject obj)
    {
        CloseUI();
    }

    public void CloseUI()
    {
        // The window is removed before the check. The join level is sent only when it differs from
        // applyLimit in the cached alliance info, so closing without changes sends no request.
        KKSingleton<KKUISystem>.Instance.DelUI("KKGuildApplication");
        if(m_ApplyLv != KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.applyLimit)
        {
            protocol.SetAllianceJoinLimitCS setCS = new protocol.SetAllianceJoinLimitCS();
            setCS.joinLevel = m_ApplyLv;
            HttpMgr.HttpCmdRequest<protocol.SetAllianceJoinLimitCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9011,setCS,true);
        }
    }

    public override void Close()
    {
    }
}
