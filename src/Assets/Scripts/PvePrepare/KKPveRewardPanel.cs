/*
 * Chapter star-reward panel. Show records the area and its star total, then builds one
 * KKPveRewardItem row per reward entry from a template. The rows read m_chapterStarNum and
 * m_areaInfo back from this panel, so both are set before any row is created. Closing reactivates
 * the chapter panel, calls SetPassToChapter on it and hides this panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKPveRewardPanel : MonoBehaviour {
    public GameObject m_closeBtn;
    public UILabel m_starNumLabel;

    public GameObject m_rewardItem;
    public UIGrid m_rewardItemNode;

    public KKPveChapterPanel m_chapterPanel;

    public int m_chapterStarNum;

    List<GameObject> m_rewardItemList = new List<GameObject>();

    public LocalDataProto.KKLocalPMAreaInfo m_areaInfo;

    void Start() {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
    }

    public void Show(LocalDataProto.KKLocalPMAreaInfo areaInfo) {
        m_areaInfo = areaInfo;
        m_chapterStarNum = KKInstanceDataMgr.SharedInstance().GetChapterStarNum(areaInfo.m_id);
        m_starNumLabel.text = m_chapterStarNum.ToString();

        LocalDataProto.KKLocalPMAreaRewardInfo areaRewardInfo = KKSceneDataMgr.SharedInstance().GetAreaRewardInfo(areaInfo.m_AreaRewardId);
        ClearRewardItemList();
        // The received check gets the zero-based index, while the row gets i + 1, so the first
        // entry is queried as 0 and shown as step 1.
        for (int i = 0; i < areaRewardInfo.m_resetItemList.Count; i++) {
            GameObject itemGo = Instantiate(m_rewardItem) as GameObject;
            itemGo.transform.parent = m_rewardItemNode.transform;
            itemGo.transform.localPosition = Vector3.zero;
            itemGo.transform.localScale = Vector3.one;
            // The template may be inactive and clones copy its active state, so each row is
            // activated.
            itemGo.SetActive(true);
            m_rewardItemList.Add(itemGo);
            KKPveRewardItem rewardItem = itemGo.GetComponent<KKPveRewardItem>();
            bool receiveed = KKInstanceDataMgr.SharedInstance().IsRewardReceiveed(areaInfo.m_id, i);
            rewardItem.Create(areaRewardInfo.m_resetItemList[i], receiveed, i+1);

        }

        m_rewardItemNode.repositionNow = true;
    }

    void ClearRewardItemList() {
        for (int i = 0; i < m_rewardItemList.Count; i++) {
            DestroyImmediate(m_rewardItemList[i]);
        }
        m_rewardItemList.Clear();
    }

    void CloseListen(GameObject go) {
        m_chapterPanel.gameObject.SetActive(true);
        m_chapterPanel.SetPassToChapter();
        this.gameObject.SetActive(false);
    }
}
