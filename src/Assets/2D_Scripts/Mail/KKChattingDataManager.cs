/*
 * Keeps the last 30 chat messages for each of three channels (world, private, guild) in one lazily
 * created shared instance. Server batches and single pushed messages are appended at the end, and
 * the oldest entries are dropped from the front. The getters hand out the live lists, so callers
 * see later updates without asking again.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKChattingDataMgr
{

    public enum ChattingType
    {
        E_WORLD,
        E_PRIVATE,
        E_GUILD,
    }

    /// <summary>
    /// Cap per channel; both update paths trim each list back to this size after appending.
    /// </summary>
    public const int CST_MAX_CHATTING_COUNT = 30;

    static KKChattingDataMgr m_self;
    //聊天数据列表
    private List<protocol.ChatMsg> m_worldChattingList = new List<protocol.ChatMsg>();
    private List<protocol.ChatMsg> m_privateChattingList = new List<protocol.ChatMsg>();
    private List<protocol.ChatMsg> m_guildChattingList = new List<protocol.ChatMsg>();
    /// <summary>
    /// Public display flag; nothing in this class reads it.
    /// </summary>
    public bool IsShowChatState = true;

    /// <summary>
    /// 获取聊天数据管理单例
    /// </summary>
    /// <returns></returns>
    public static KKChattingDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKChattingDataMgr();
        }

        return m_self;
    }

    /// <summary>
    /// Only clears the shared reference, so the next SharedInstance call builds a new manager with
    /// three empty lists.
    /// </summary>
    public void Release()
    {
        m_self = null;
    }

    /// <summary>
    /// Appends each non-empty batch and then removes the overflow from the front, keeping the
    /// newest messages. Example: 25 stored plus 10 incoming gives 35, so RemoveRange(0, 5) leaves
    /// the latest 30.
    /// </summary>
    public void UpdateChattingMsgList(protocol.GetChatSC instance)
    {
        //更新世界聊天数据
        if (instance.worldChatList.Count > 0)
        {
            m_worldChattingList.AddRange(instance.worldChatList);
            if (m_worldChattingList.Count > CST_MAX_CHATTING_COUNT)
            {
                m_worldChattingList.RemoveRange(0, ((m_worldChattingList.Count) - (CST_MAX_CHATTING_COUNT)));
            }
        }

        //更新私聊数据
        if (instance.playerChatList.Count > 0)
        {
            m_privateChattingList.AddRange(instance.playerChatList);
            if (m_privateChattingList.Count > CST_MAX_CHATTING_COUNT)
            {
                m_privateChattingList.RemoveRange(0, ((m_privateChattingList.Count) - (CST_MAX_CHATTING_COUNT)));
            }
        }

        //更新公会聊天数据
        if (instance.guidChatList.Count > 0)
        {
            m_guildChattingList.AddRange(instance.guidChatList);
            if (m_guildChattingList.Count > CST_MAX_CHATTING_COUNT)
            {
                m_guildChattingList.RemoveRange(0, ((m_guildChattingList.Count) - (CST_MAX_CHATTING_COUNT)));
            }
        }
    }

    /// <summary>
    /// Starts from the guild list, so any type the switch does not match lands in the guild
    /// channel.
    /// </summary>
    public void UpdateChattingMsgList(protocol.ChatMsg chattingMsg, ChattingType type)
    {

        List<protocol.ChatMsg> tmpList = m_guildChattingList;
        switch (type)
        {
            case ChattingType.E_GUILD:
                tmpList = m_guildChattingList;
                break;
            case ChattingType.E_PRIVATE:
                tmpList = m_privateChattingList;
                break;
            case ChattingType.E_WORLD:
                tmpList = m_worldChattingList;
                break;
            default:
                break;
        }
        tmpList.Add(chattingMsg);
        // One append can overshoot the cap by at most one while the list holds 30 or fewer, so
        // removing a single oldest entry restores the limit.
        if (tmpList.Count > CST_MAX_CHATTING_COUNT)
        {
            tmpList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns the stored list itself rather than a copy; changes by the caller alter the manager's
    /// data.
    /// </summary>
    public List<protocol.ChatMsg> GetWorldChattingList()
    {
        return m_worldChattingList;
    }

    public List<protocol.ChatMsg> GetPrivateChattingList()
    {
        return m_privateChattingList;
    }

    public List<protocol.ChatMsg> GetGuildChattingList()
    {
        return m_guildChattingList;
    }
}
