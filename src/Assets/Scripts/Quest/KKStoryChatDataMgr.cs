/*
 * Lazily created singleton holding story-chat records loaded once from a protobuf file. Dialogs
 * are chains in which each record names the next chat id. The private GetContent overloads follow
 * that chain recursively, collecting either the text lines or the whole records. The public
 * lookups call them and hand back the filled list.
 */
using System.Collections.Generic;
using LocalDataProto;

public class KKStoryChatDataMgr {
    static KKStoryChatDataMgr m_self;

    private List<KKLocalStoryChatInfo> m_StoryChatInfoList = new List<KKLocalStoryChatInfo>();

    private KKStoryChatDataMgr() {
        LoadLocalQuestData();
    }

    public static KKStoryChatDataMgr SharedInstance() {
        if (m_self == null) {
            m_self = new KKStoryChatDataMgr();
        }

        return m_self;
    }

    public void LoadLocalQuestData() {
        KKFileUtils.ReadPbFile<List<KKLocalStoryChatInfo>>("/Xml/RC2/storyChat.pb", m_StoryChatInfoList);
    }

    /// <summary>
    /// The List&lt;string&gt; argument selects the overload that collects text only.
    /// </summary>
    public List<string> GetDialogContent(int storyChatId) {
        List<string> dialogList = new List<string>();

        GetContent(dialogList, storyChatId);

        return dialogList;
    }

	public List<KKLocalStoryChatInfo> GetContentList(int chatId){
		List<KKLocalStoryChatInfo> chatInfoList = new List<KKLocalStoryChatInfo>();
		GetContent (chatInfoList, chatId);
		return chatInfoList;
	}


	/// <summary>
	/// Has no break, so duplicate ids return the last match's text. An unknown id returns an empty
	/// string.
	/// </summary>
	public string GetContent(int chatId){
		string content = string.Empty;
		for(int i = 0; i < m_StoryChatInfoList.Count; i++){
			if(m_StoryChatInfoList[i].m_StoryChatId == chatId){
				content = m_StoryChatInfoList[i].m_ChatContent;
			}
		}

		return content;
	}

    /// <summary>
    /// Breaks after the first match. Recursion stops at a next id of 0 or one equal to the current
    /// id. A chain 10 to 11 to 0 yields the records for 10 and 11 in that order.
    /// </summary>
    private void GetContent(List<KKLocalStoryChatInfo> chatList, int chatId) {
        for (int i = 0; i < m_StoryChatInfoList.Count; i++) {
            if (m_StoryChatInfoList[i].m_StoryChatId == chatId) {
                chatList.Add(m_StoryChatInfoList[i]);
                if (m_StoryChatInfoList[i].m_NextStoryChatId != 0 && m_StoryChatInfoList[i].m_NextStoryChatId != m_StoryChatInfoList[i].m_StoryChatId) {
                    GetContent(chatList, m_StoryChatInfoList[i].m_NextStoryChatId);
                }
                break;
            }
        }
    }

    private void GetContent(List<string> dialogList, int chatId) {
        for (int i = 0; i < m_StoryChatInfoList.Count; i++) {
            if (m_StoryChatInfoList[i].m_StoryChatId == chatId) {
                dialogList.Add(m_StoryChatInfoList[i].m_ChatContent);
                if (m_StoryChatInfoList[i].m_NextStoryChatId != 0 && m_StoryChatInfoList[i].m_NextStoryChatId != m_StoryChatInfoList[i].m_StoryChatId) {
                    GetContent(dialogList, m_StoryChatInfoList[i].m_NextStoryChatId);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first matching record's type, or 0 when the id is absent.
    /// </summary>
    public int GetStroyChatType(int chatId) {
        for (int i = 0; i < m_StoryChatInfoList.Count; i++) {
            if (m_StoryChatInfoList[i].m_StoryChatId == chatId) {
                return m_StoryChatInfoList[i].m_StoryChatType;
            }
        }
        
        return 0;
    }
}
