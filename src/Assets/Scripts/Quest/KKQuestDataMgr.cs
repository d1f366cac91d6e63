/*
 * Lazily created singleton that reads the quest records from a protobuf file once, in its
 * constructor, and looks them up by quest id.
 */
using System.Collections.Generic;
using LocalDataProto;

public class KKQuestDataMgr {
    static KKQuestDataMgr m_self;

    private List<KKLocalQusetInfo> m_QuestInfoList = new List<KKLocalQusetInfo>();

    private KKQuestDataMgr() {
        LoadLocalQuestData();
    }

    public static KKQuestDataMgr SharedInstance() {
        if (m_self == null) {
            m_self = new KKQuestDataMgr();
        }

        return m_self;
    }

    public void LoadLocalQuestData() {
        KKFileUtils.ReadPbFile<List<KKLocalQusetInfo>>("/Xml/RC2/quest.pb", m_QuestInfoList);
    }

    /// <summary>
    /// Scans the whole list without breaking, so the last matching record wins. With no match it
    /// returns a fresh default record, not null.
    /// </summary>
    public KKLocalQusetInfo GetQuest(int questId) {
        KKLocalQusetInfo quest = new KKLocalQusetInfo();
        for (int i = 0; i < m_QuestInfoList.Count; i++) {
            if (m_QuestInfoList[i].m_QuestId == questId) {
                quest = m_QuestInfoList[i];
            }
        }

        return quest;
    }
	
}
