/*
 * Reads reward-increase rules from an XML data file into a single shared instance, then finds a
 * gold bonus percent by grouping a map-win count, capping a win streak and matching both against
 * the rules. Lookups return 0 until a load has filled the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKPlunderGoldRewardData
{
    private static KKPlunderGoldRewardData m_self;

    public List<KKRewardIncreaseRule> m_rewardIncreaseRuleList = new List<KKRewardIncreaseRule>();

    public static KKPlunderGoldRewardData GetInstance()
    {
        if (null == m_self)
        {
            m_self = new KKPlunderGoldRewardData();
        }

        return m_self;
    }

	public void PrepUpdateLoadData()
	{
		m_rewardIncreaseRuleList.Clear();
		LoadPlunderGoldRewardData();
	}	

    public void LoadPlunderGoldRewardData()
    {
        // Clearing here makes each load replace the list rather than append to it.
        m_rewardIncreaseRuleList.Clear();

		string dataStr = KKFileUtils.ReadXmlFile("/Xml/RC2/rewardIncreaseRule.rc2");
		TBXML tbXml = new TBXML (dataStr);
		TBXML.TBXMLElement rootXMLElement=tbXml.GetRootXMLElement();       
		TBXML.TBXMLElement ruleXMLElement=tbXml.childElement("rewardIncreaseRule", rootXMLElement);	

		// Each sibling after the first rewardIncreaseRule element is read as a rule, whatever its
		// tag; a missing child tag leaves that field at its default.
		while (null != ruleXMLElement) {
			KKRewardIncreaseRule para = new KKRewardIncreaseRule();
			
			TBXML.TBXMLElement element;
			element = tbXml.childElement("occupyMapMinCount", ruleXMLElement);
			if(null != element) {
				para.m_occupyMapMinCount = KKUtils.ParseInt(tbXml.textForElement(element));
			}
			element = tbXml.childElement("winStreakCount", ruleXMLElement);
			if(null != element) {
				para.m_winStreakCount = KKUtils.ParseInt(tbXml.textForElement(element));
			}
			element = tbXml.childElement("goldIncreasePercent", ruleXMLElement);
			if(null != element) {
				para.m_goldIncreasePercent = KKUtils.ParseFloat(tbXml.textForElement(element));
			}
			element = tbXml.childElement("mineIncreasePercent", ruleXMLElement);
			if(null != element) {
				para.m_mineIncreasePercent = KKUtils.ParseFloat(tbXml.textForElement(element));
			}
			
			m_rewardIncreaseRuleList.Add (para);

			TBXML.TBXMLElement nextRuleXMLElement=ruleXMLElement.nextSibling;
			ruleXMLElement=nextRuleXMLElement;
		}
    }

    public float GetGoldIncreasePercent(int mapWin, int winStrak)
    {
        // Rounds down to the group's start, e.g. 27 becomes 20 and 45 becomes 40; values below 1
        // stay as they are, so 0 only matches a rule whose occupyMapMinCount is 0.
        if (1 <= mapWin && mapWin < 10)
        {
            mapWin = 1;
        }
        else if (10 <= mapWin && mapWin < 20)
        {
            mapWin = 10;
        }
        else if (20 <= mapWin && mapWin < 30)
        {
            mapWin = 20;
        }
        else if (30 <= mapWin && mapWin < 40)
        {
            mapWin = 30;
        }
        else if (mapWin >= 40)
        {
            mapWin = 40;
        }

        // For example, a streak of 14 is looked up as 10; there is no lower limit.
        if (winStrak > 10)
        {
            winStrak = 10;
        }

        // The first matching rule in file order wins; with no match the result is 0.
        for (int i = 0; i < m_rewardIncreaseRuleList.Count; i++)
        {
            if (mapWin == m_rewardIncreaseRuleList[i].m_occupyMapMinCount && winStrak == m_rewardIncreaseRuleList[i].m_winStreakCount)
            {
                return m_rewardIncreaseRuleList[i].m_goldIncreasePercent;
            }
        }

        return 0;
    }
}
