/*
 * Builds the guild icon picker when the component awakes. It reads the alliance's current icon and
 * icon count, fills a scroll grid with one entry per icon, and wires a confirm button. Clicking an
 * entry records its number as the selection. Confirming sends an icon-change request only when the
 * selection differs from the starting icon, then asks the guild manager to close the window either
 * way. The grid is built once, in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
public class KKGuildHeadPortraitRun : MonoBehaviour
{
    /// <summary>
    /// Icons are numbered 1 to m_MaxIcon, and each number is also its sprite name.
    /// </summary>
    private int m_StartIcon = 0;
    private int m_MaxIcon = 0;
    private int m_SelectNum = 0;

    private Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    private Dictionary<string, GongHuiLog> m_DicObjIcon3 = new Dictionary<string, GongHuiLog>();
    
    void Awake()
    {
        m_StartIcon = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconId;
        m_MaxIcon = KKSingleton<KKUIDataMgr>.Instance.m_AllianceInfoSC.iconNum;
        m_SelectNum = m_StartIcon;
        SetInitUI();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void SetInitUI()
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

        Vector3 scroll_center = new Vector3(0, -15, 0);
        Vector4 scroll_vec = new Vector4(0, -15, 500, 220);
        Vector3 grid_center = new Vector3(0, 30, 0);
        KKSingleton<KKUISystem>.Instance.AddScrollView(1, transform.Find("Body/NoGuild").transform, scroll_center, scroll_vec, grid_center, 4, 115, 115, m_DicObjIcon1);
        GameObject guildUIIcon = Resources.Load("Windows/KKGuildIcon3") as GameObject;
        // Sets the scroll panel's NGUI depth to 151, which orders its drawing against other
        // panels.
        m_DicObjIcon1[0].GetComponent<UIPanel>().depth = 151;
        GameObject obj = m_DicObjIcon1[0].transform.Find("Grid").gameObject;
        // The current icon is added first so it heads the grid; for example, icon 3 of 5 gives the
        // order 3, 1, 2, 4, 5. If iconId is outside 1 to iconNum, this loop adds nothing and the
        // second loop adds every icon.
        for (int i = 1; i < m_MaxIcon + 1;i++ )
        {
            if(i == m_StartIcon)
            {
                GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon, obj.transform);
                go.name = i.ToString();
                go.transform.Find("Icon").GetComponent<UISprite>().spriteName = i.ToString();
                go.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                // The icon number is kept in a hidden label so the click handler can read it back.
                go.transform.Find("data1").GetComponent<UILabel>().text = i.ToString();
                UIEventListener.Get(go).onClick = OnClickIconButton;
                break;
            }
        }

        for (int i = 1; i < m_MaxIcon + 1; i++)
        {
            if (i != m_StartIcon)
            {
                GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(guildUIIcon, obj.transform);
                go.name = i.ToString();
                go.transform.Find("Icon").GetComponent<UISprite>().spriteName = i.ToString();
                go.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
                go.transform.Find("data1").GetComponent<UILabel>().text = i.ToString();
                UIEventListener.Get(go).onClick = OnClickIconButton;
            }
        }


        UIEventListener.Get(((GameObject)transform.Find("Body/NoGuild/Button/YesBtn").gameObject)).onClick = OnClickYesButton;
    }

    void OnClickYesButton(GameObject obj)
    {
        // No request is sent when the choice is still the starting icon, which m_SelectNum equals
        // until an entry is clicked.
        if(m_SelectNum != m_StartIcon)
        {
            protocol.ChangeAllianceIconCS iconCS = new protocol.ChangeAllianceIconCS();
            iconCS.iconIndex = m_SelectNum;
            HttpMgr.HttpCmdRequest<protocol.ChangeAllianceIconCS>(KKNetworkProtocol.ProtocolId.E_RECHARGE_GUILD_MSG_9009,iconCS,true);
        }
        KKSingleton<KKUISystem>.Instance.m_KKGuildMgr.CloseGuildTransferUI();
    }

    void OnClickIconButton(GameObject obj)
    {
       // int.Parse throws FormatException if the label does not hold a number.
       m_SelectNum =  int.Parse(obj.transform.Find("data1").GetComponent<UILabel>().text);
    }
}
