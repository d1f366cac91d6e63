/*
 * Shows one of a chapter's star-reward chests and handles claiming it. Show works out the chest's
 * state from the server chapter list and the star counts, then sets the star label and the glow
 * effect. A click either asks for the reward contents to be shown or shows a popup. ReceiveReward
 * sends the claim request and saves the chapter id and step in static fields. Every enabled chest
 * hears each network message, so NetworkProc only acts on the chest whose chapter and index match
 * those saved values.
 */
using UnityEngine;
using LocalDataProto;

public class KKChapterChestItem : MonoBehaviour
{
    public enum State
    {
        E_UNCATCH,  // 未获得
        E_RECEIVABLE,  // 可领取
        E_RECEIVED, // 已领取
        E_MAX,
    }

    [HideInInspector]
    public int m_index = 1;

    public UILabel m_starLabel;

    public GameObject m_itemCollider;  // mouse event trigger
    public UISprite m_chestSprite; // 3 states: uncatch, receivable, received

    [HideInInspector]
    public State m_state;

    private KKLocalChapterInfo m_chapterInfo;
    private int m_currRewardStars;
    private int m_needStars;
    /// <summary>
    /// These are static so the response handler can find which chest sent the request. Each new
    /// request overwrites them, so only the latest claim is matched.
    /// </summary>
    private static int m_staCurrReceiveRewardId = 0;
    private static int m_staCurrReceiveRewardIndex;

    public KKLocalChapterRewardInfo.Reward m_rewardInfo;

    private GameObject m_effGo;
    private protocol.Chapter m_currChapter;

    void Start()
    {
        // A click only leads to a display request or a popup. The claim itself goes through the
        // public ReceiveReward, which the reward panel calls.
        UIEventListener.Get(m_itemCollider).onClick = ReceiveReward;
    }

    void OnEnable()
    {
        // The chest is subscribed only while active, so hidden chests ignore responses. This must
        // stay paired with the removal in OnDisable.
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// 玩家领取章节宝箱奖励
    /// </summary>
    public void ReceiveReward()
    {
        protocol.ReceiveChapterRewardCS cs = new protocol.ReceiveChapterRewardCS();
        cs.chapterId = m_chapterInfo.m_id;
        // The step is the chest's index, which Show compares against 1 to 3. Show must have run
        // first, or m_chapterInfo is null.
        cs.step = m_index;

        // save cache
        m_staCurrReceiveRewardId = cs.chapterId;
        m_staCurrReceiveRewardIndex = cs.step;

        HttpMgr.HttpCmdWaitingRequest<protocol.ReceiveChapterRewardCS>(KKNetworkProtocol.ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211, cs);
    }

    void ReceiveReward(GameObject go)
    {
        switch (m_state)
        {
            case State.E_UNCATCH:
                Messenger.Broadcast<KKChapterChestItem, bool>(KKMacro.CST_SHOW_CHAPTER_CHEST_REWARDS, this, false);
                // show all the rewards、stars required
                break;
            case State.E_RECEIVABLE:
                // show reward content : ( items besides, show stars earnings and current stars )
                Messenger.Broadcast<KKChapterChestItem, bool>(KKMacro.CST_SHOW_CHAPTER_CHEST_REWARDS, this, true);
                break;
            case State.E_RECEIVED:
                KKPopupWindow.ShowPopupWindow(Localization.Get("HAD_RECEIVED"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示章节宝箱
    /// </summary>
    public void Show(KKLocalChapterInfo chapterInfo, int currRewardStars,
        KKLocalChapterRewardInfo.Reward reward, protocol.GetChaptersSC chapterServerData, int index)
    {
        m_chapterInfo = chapterInfo;
        m_rewardInfo = reward;
        // The sprite name comes from the index, so index 2 gives "chest_2".
        m_chestSprite.spriteName = string.Format("chest_{0}", index);

        // If no server chapter has this id, m_currChapter keeps its earlier value and this loop
        // does not mark the chest received.
        for (int i = 0; i < chapterServerData.chapters.Count; i++)
        {
            if (chapterInfo.m_id == chapterServerData.chapters[i].id)
            {
                m_currChapter = chapterServerData.chapters[i]; // for saviing status.
                switch (index)
                {
                    case 1:
                        if (chapterServerData.chapters[i].receivedReward1)
                        {
                            m_state = State.E_RECEIVED;
                        }
                        break;
                    case 2:
                        if (chapterServerData.chapters[i].receivedReward2)
                        {
                            m_state = State.E_RECEIVED;
                        }
                        break;
                    case 3:
                        if (chapterServerData.chapters[i].receivedReward3)
                        {
                            m_state = State.E_RECEIVED;
                        }
                        break;
                    default:
                        break;
                }
                break;
            }
        }

        m_currRewardStars = currRewardStars;
        m_needStars = reward.m_needStars;
        m_index = index;

        // Received takes priority over the star count. For example, with 9 stars and m_needStars 9
        // the chest becomes receivable. The null check means repeated Show calls create the glow
        // effect only once.
        if (m_state == State.E_RECEIVED)
        {
            m_chestSprite.SetGray();
            KKUtils.DestroyGo(m_effGo);
        }
        else if (m_currRewardStars >= m_needStars)
        {
            m_state = State.E_RECEIVABLE;
            if (m_effGo == null)
            {
                m_effGo = KKEffectProperty.CreateUiEffect(m_chestSprite.transform, "Effects/UI/SH_Eff_UI_Map_StarChest_01");
            }
        }
        else
        {
            m_state = State.E_UNCATCH;
        }

        // Once the target is reached, the label shows need over need, so 12 of 9 reads "9/9".
        // Below the target, the current count is red, so 5 of 9 reads "5/9". The bracket codes are
        // NGUI colour tags.
        if (m_currRewardStars >= m_needStars)
        {
            m_starLabel.text = string.Format("[fffed0]{0}/{1}[-]", m_needStars, m_needStars);
        }
        else
        {
            m_starLabel.text = string.Format("[ff0000]{0}[-]/[fffed0]{1}[-]", m_currRewardStars, m_needStars);
        }
    }

    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_RECEIVE_CHAPTER_REWARD_1211:
                // A code of 0 means success. Any other code shows the server's error message.
                if (msgCntx.code == 0)
                {
                    // Only the chest whose chapter and index match the saved request reacts to the
                    // response.
                    if (m_chapterInfo.m_id == m_staCurrReceiveRewardId && m_index == m_staCurrReceiveRewardIndex)
                    {
                        protocol.ReceiveChapterRewardSC sc = new protocol.ReceiveChapterRewardSC();
                        KKNetworkProtocol.KKProtocol.PBDeserialize<protocol.ReceiveChapterRewardSC>(sc, msgCntx.cmd);

                        m_state = State.E_RECEIVED;
                        m_chestSprite.SetGray();
                        KKUtils.DestroyGo(m_effGo);

                        // Each rewarded item adds one tip line with its localized name and count.
                        for (int i = 0; i < sc.reward.Count; i++)
                        {
                            KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(sc.reward[i].itemId);
                            KKComeUpTipsWindow.AddTipContent(string.Format(Localization.Get("RECEVIE_ITEM_TEXT"), itemInfo.m_name, sc.reward[i].itemCount));
                        }

                        // The claim is recorded in the shared instance data, using the chapter id
                        // from the server data that Show saved.
                        KKInstanceDataMgr.SharedInstance().SetChapterChestRewardStateRecved(m_currChapter.id, m_index);

                    }
                }
                else
                {
                    protocol.ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                break;
            default:
                break;
        }
    }
}
