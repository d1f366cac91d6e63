using UnityEngine;
using System.Collections;
using protocol;

public class KKFriendFightItem : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel vipLvLabel;
    public UILabel fightingNum;
    public UILabel desLabel;
    public UISprite headSprite;

    public GameObject btnGroupGo;
    public GameObject acceptBtn;
    public GameObject refuseBtn;
    public GameObject interactionVsBtn;
    
    private FriendFightMsg m_FriendFightInfo;
    private int m_Timer;
    private bool m_IsCreate;

    public FriendFightMsg friendFightInfo
    {
        get { return m_FriendFightInfo; }
    }

    private void Awake()
    {
        UIEventListener.Get(acceptBtn).onClick = OnClickAccept;
        UIEventListener.Get(refuseBtn).onClick = OnClickRefuse;
        UIEventListener.Get(interactionVsBtn).onClick = OnClickInteractionVs;
    }

    private void OnDisable()
    {
        m_FriendFightInfo = null;
        m_IsCreate = false;
    }

    /// <summary>
    /// 创建好友对战或更新信息
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="instacne"></param>
    public static KKFriendFightItem Create( GameObject parent ,FriendFightMsg instacne )
    {
        GameObject itemPrefab = NGUITools.AddChild(parent, Resources.Load("CityPrefab/FriendFight/FriendFightItem") as GameObject);
        if (itemPrefab == null)
        {
            return null;
        }
       
        KKFriendFightItem item = itemPrefab.GetComponent<KKFriendFightItem>();
        item.ShowOrUpdate(instacne);

        return item;
    }

    /// <summary>
    /// 显示或更新信息
    /// </summary>
    /// <param name="instacne"></param>
    public void ShowOrUpdate(FriendFightMsg instacne)
    {
        if (m_FriendFightInfo != null)
        {
            if (instacne.status != m_FriendFightInfo.status)
            {
                m_FriendFightInfo = instacne;

                InitPlayerInfo();

                SetState(m_FriendFightInfo.status);
            }
            else
            {
                m_FriendFightInfo = instacne;
            }
        }
        else
        {
            m_FriendFightInfo = instacne;

            InitPlayerInfo();

            SetState(m_FriendFightInfo.status);
        }
    }

    private void InitPlayerInfo()
    {
        nameLabel.text = m_FriendFightInfo.name;
        levelLabel.text = string.Format("Lv.{0}", m_FriendFightInfo.level);
        vipLvLabel.text = m_FriendFightInfo.vipLevel.ToString();
        fightingNum.text = m_FriendFightInfo.fightingCapacity.ToString();
        headSprite.spriteName = m_FriendFightInfo.iconUrl;
    }

    private void SetState( int state )
    {
        for (int i = 0; i < btnGroupGo.transform.childCount; i++)
        {
            btnGroupGo.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (state >= 6)
        {
            state = 6;
        }

        string child = "State_" + state;
        GameObject stateGo = btnGroupGo.transform.Find(child).gameObject;
        if (stateGo == null)
        {
            return;
        }

        stateGo.gameObject.SetActive(true);
        switch (state)
        {
            case 0: // 等待对方回应
                if (!m_IsCreate)
                {
                    m_IsCreate = true;
                    m_Timer = (int)m_FriendFightInfo.lastTime;
                    StartCoroutine("Countdown");
                }
                break;
            case 1: // 拒绝
            case 4: // 取消
            case 6: // 进入战斗
            case 7: // 终止对战
                StopCoroutine("Countdown");
                desLabel.text = string.Empty;
                break;
            case 5:
                break;
            default:
                break;
        }
    }

    IEnumerator Countdown()
    {
        string tempText = Localization.Get("INVITE_COUNTDOWN");
        while (m_Timer > -1)
        {
            desLabel.text = string.Format(tempText, m_Timer);
            m_Timer--;

            yield return new WaitForSeconds(1.0f);
        }

        OverTime();
    }

    private void OverTime()
    {
        StopCoroutine("Countdown");

        desLabel.text = Localization.Get("INVITE_HAS_TIMED_OUT");
    }

    private void HandleMessage(KKInteractionDataMgr.ReplyType replyType)
    {
        int targetId = m_FriendFightInfo.attackeId == KKPlayer.sharedInstance().GetId() ? m_FriendFightInfo.defendId : m_FriendFightInfo.attackeId;
        KKInteractionDataMgr.SendFriendFightReplyMessage(m_FriendFightInfo.indexId, targetId, replyType);
    }

    /// <summary>
    /// 接受好友对战
    /// </summary>
    /// <param name="go"></param>
    private void OnClickAccept(GameObject go)
    {
        HandleMessage(KKInteractionDataMgr.ReplyType.Accept);
    }

    /// <summary>
    /// 拒绝 或 取消
    /// </summary>
    /// <param name="go"></param>
    private void OnClickRefuse(GameObject go)
    {
        HandleMessage(KKInteractionDataMgr.ReplyType.Refuse);
    }

    /// <summary>
    /// 打开互动交友面板
    /// </summary>
    /// <param name="go"></param>
    private void OnClickInteractionVs(GameObject go)
    {
        int targetId = m_FriendFightInfo.defendId == KKPlayer.sharedInstance().GetId() ? m_FriendFightInfo.attackeId : m_FriendFightInfo.defendId;

        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINODW_ID_FRIEND_FIGHT);

        KKInteractionDataMgr.SendFriendFightMessage(targetId);
    }
}
