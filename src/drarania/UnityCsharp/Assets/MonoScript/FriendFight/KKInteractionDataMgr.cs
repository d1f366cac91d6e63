using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKInteractionDataMgr : MonoBehaviour {

    #region 属性

    public bool shieldInvite = true;
    private Dictionary<int, FriendFightMsg> m_FriendFightDict = new Dictionary<int, FriendFightMsg>();
    private static KKInteractionDataMgr m_self = null;

    public Dictionary<int, FriendFightMsg> friendFightDict
    {
        get { return m_FriendFightDict; }
    }

    public static KKInteractionDataMgr SharedInstance()
    {
        return m_self ?? (m_self = new KKInteractionDataMgr());
    }

    public static bool isRequest = false;

    #endregion
    #region 属性

    public enum ReplyType : uint
    {
        WaittingReply = 0,
        Refuse = 1,
        Accept = 2,
        Cancel = 4,
        Busy = 5,
        EnterBattle = 6
    }

    #endregion
    #region 初始化和释放方法

    /// <summary>
    /// 初始化互动面板数据
    /// </summary>
    public void InitData( bool _shieldInvite )
    {
        shieldInvite = _shieldInvite;

        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// 清理互动面板数据
    /// </summary>
    public void ClearData()
    {

        foreach (var eachInfo in m_FriendFightDict)
        {
            if (eachInfo.Value.status == 0)
            {
                int targetId = eachInfo.Value.attackeId == KKPlayer.sharedInstance().GetId() ? eachInfo.Value.defendId : eachInfo.Value.attackeId;
                SendFriendFightReplyMessage(eachInfo.Value.indexId, targetId, ReplyType.Refuse);
            }
        }

        m_FriendFightDict.Clear();

        Messenger.RemoveListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    #endregion

    #region 事件处理方法

    private void AddOrReplaceFight( FriendFightMsg fight )
    {

        bool isAttack = IsAttacker(fight.attackeId);

        if (isAttack)
        {
            switch (fight.status)
            {
                case 0:
                    if (KKFriendFightWaittingWindow.m_self == null)
                    {
                        KKFriendFightWaittingWindow._Create(fight);
                    }
                    break;
                case 5: // 对方忙碌
                    KKPopupWindow.ShowPopupWindow(Localization.Get("INVITE_BUSY_TIPS"));
                    if (KKFriendFightWaittingWindow.m_self != null)
                    {
                        KKFriendFightWaittingWindow.m_self.HideWaittingWindow();
                    }
                    isRequest = false;
                    break;
                case 6://进入战斗
                    if (fight.pvpInfo != null)
                    {
                        KKPrivatePvpWindow.Create(fight);
                    }

                    if (KKFriendFightWaittingWindow.m_self != null)
                    {
                        KKFriendFightWaittingWindow.m_self.HideWaittingWindow();
                    }
                    isRequest = false;
                    break;
                case 1:
                    KKPopupWindow.ShowPopupWindow(Localization.Get("INVITE_REFUSE_TIPS"));
                    if (KKFriendFightWaittingWindow.m_self != null)
                    {
                        KKFriendFightWaittingWindow.m_self.HideWaittingWindow();
                    }
                    isRequest = false;
                    break;
                default:
                    break;
            }      
        }
        else
        {
            if (m_FriendFightDict.ContainsKey(fight.indexId))
            {
                m_FriendFightDict[fight.indexId] = fight;

                if (fight.status == 6 && fight.pvpInfo != null)
                {
                    KKPrivatePvpWindow.Create(fight);
                    KKUIWindowMgr.CloseWindow(KKWindowID.E_WINODW_ID_FRIEND_FIGHT);
                }
            }
            else
            {
                m_FriendFightDict.Add(fight.indexId, fight);

                CheckNewInvite();
            }

            Messenger.Broadcast<FriendFightMsg>(KKMacro.CST_FRIEND_FIGHT_UPDATE, fight);
        }
    }

    private void CheckNewInvite()
    {
        int count = HaveNewInvite();

        if (count > 0)
        {
            Messenger.Broadcast<int>(KKMacro.CST_HAVE_NEW_INVITE, count);
        }
    }

    #endregion

    #region 其他方法

    /// <summary>
    /// 是否有新的邀请
    /// </summary>
    /// <returns></returns>
    public int HaveNewInvite()
    {
        int count = 0;
        foreach (var iteraotr in m_FriendFightDict)
        {
            if (iteraotr.Value.status == 0)
            {
                count++;
            }
        }

        return count;
    }

    public static bool IsAttacker(int id)
    {
        return KKPlayer.sharedInstance().GetId() == id;
    }

    #endregion

    #region 发送消息

    public static void SendFriendFightMessage( int targetId )
    {
        FriendFightCS friendFight = new FriendFightCS();
        friendFight.targetId = targetId;

        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_FRIEND_FIGHT_5230, friendFight);
    }

    public static void SendFriendFightReplyMessage(int indexId, int targetId, ReplyType replyType)
    {
        FriendFightReplyCS friendFightReply = new FriendFightReplyCS();
        friendFightReply.targetId = targetId;
        friendFightReply.indexId = indexId;
        friendFightReply.replyType = (int)replyType;

        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_FRIEND_FIGHT_REPLY_5232, friendFightReply);
    }
    
    /// <summary>
    /// 发送查看对方信息消息
    /// </summary>
    /// <param name="targetId"></param>
    public static void SendSeeTargetInfoMessage( int targetId )
    {
        SeeOtherPlayerInfoCS seeOtherPlayerInfo = new SeeOtherPlayerInfoCS();
        seeOtherPlayerInfo.playerId = targetId;

        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_PLAYER_INFO_8100, seeOtherPlayerInfo);
    }

    public static void SendShieldInviteMessage(bool isShield)
    {
        FriendFightShieldCS friendFightShield = new FriendFightShieldCS();
        friendFightShield.shield = isShield;

        SharedInstance().shieldInvite = isShield;

        HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_SHIELD_INVITE_5233, friendFightShield);
    }

    #endregion

    #region 网络处理

    private void NetworkProc(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case KKNetworkProtocol.ProtocolId.E_FRIEND_FIGHT_STATES_5231:
                if (msgCntx.code != 0)
                {
                    ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);

                    KKPopupWindow.ShowPopupWindow(err.msg);            
                }
                else
                {
                    FriendFightStatusSC status = new FriendFightStatusSC();

                    KKNetworkProtocol.KKProtocol.PBDeserialize(status, msgCntx.cmd);

                    for (int i = 0; i < status.askMsg.Count; i++)
                    {
                        AddOrReplaceFight(status.askMsg[i]);
                    }
                }

                break;
            case KKNetworkProtocol.ProtocolId.E_FRIEND_FIGHT_5230:
                if (msgCntx.code != 0)
                {
                    ErrSC err = KKNetworkProtocol.KKProtocol.GetErrorMsg(msgCntx.cmd);

                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    
                }
                break;
            default:
                break;
        }
    }

    #endregion
}
