/*
 * Fills a rules panel from the level table kept by KKRealPvpDataMgr: each of eight rows shows one
 * entry's name and m_minScore, and a separate label shows localized rule text. Start wires the
 * close button, which only hides the panel's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

public class KKRealPveRulePanel : MonoBehaviour {
    public UILabel m_levelLabel1;
    public UILabel m_levelLabel2;
    public UILabel m_levelLabel3;
    public UILabel m_levelLabel4;
    public UILabel m_levelLabel5;
    public UILabel m_levelLabel6;
    public UILabel m_levelLabel7;
    public UILabel m_levelLabel8;

    public UILabel m_NumlLabel1;
    public UILabel m_NumlLabel2;
    public UILabel m_NumlLabel3;
    public UILabel m_NumlLabel4;
    public UILabel m_NumlLabel5;
    public UILabel m_NumlLabel6;
    public UILabel m_NumlLabel7;
    public UILabel m_NumlLabel8;

    public GameObject m_closeBtn;
    public UILabel m_ruleLabel;
    void Start() {
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
    }

    /// <summary>
    /// Reads entries by index 0 to 7, so the level list must already be loaded and hold at least
    /// eight entries. Label N shows entry N-1 in list order, not by m_lv.
    /// </summary>
    public void Show()
    { 
        List<KKLocalRealPvpDataInfo> infoList = KKRealPvpDataMgr.SharedInstance().GetLocalPvpInfoList();
        m_levelLabel1.text = infoList[0].m_name;
        m_levelLabel2.text = infoList[1].m_name;
        m_levelLabel3.text = infoList[2].m_name;
        m_levelLabel4.text = infoList[3].m_name;
        m_levelLabel5.text = infoList[4].m_name;
        m_levelLabel6.text = infoList[5].m_name;
        m_levelLabel7.text = infoList[6].m_name;
        m_levelLabel8.text = infoList[7].m_name;

        m_NumlLabel1.text = infoList[0].m_minScore.ToString();
        m_NumlLabel2.text = infoList[1].m_minScore.ToString();
        m_NumlLabel3.text = infoList[2].m_minScore.ToString();
        m_NumlLabel4.text = infoList[3].m_minScore.ToString();
        m_NumlLabel5.text = infoList[4].m_minScore.ToString();
        m_NumlLabel6.text = infoList[5].m_minScore.ToString();
        m_NumlLabel7.text = infoList[6].m_minScore.ToString();
        m_NumlLabel8.text = infoList[7].m_minScore.ToString();

        // The rule text is looked up from the localization key PVP_RULE again on every Show call.
        m_ruleLabel.text = Localization.Get("PVP_RULE");
    }

    void CloseListen(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
