/*
 * Routes each battle mode's server result to its result sub-panel. Plunder and plunder fight-back
 * both go to the same plunder panel. A champion battle reuses the PvE panel with a locally built
 * result.
 */
using UnityEngine;
using protocol;

public class KKBattleResultPanel : MonoBehaviour 
{
    public KKBattleResultPvePanel m_pvePanel;
    public KKBattleResultArenaPanel m_arenaPanel;
    public KKBattleResultPlunderPanel m_plunderPanel;
    public KKBattleResultRealPvpPanel m_realPvpPanel;
	
	
	void Start () 
    {
	}

    /// <summary>
    /// 战斗结果类型
    /// </summary>
    public void ShowPveResultPanel(PassLevelSC result, bool isWin)
    {
        m_pvePanel.ShowResult(result, isWin);
    }

    public void ShowArenaResultPanel(EndChallengeSC result, bool isWin)
    {
        m_arenaPanel.ShowResult(result, isWin);
    }

    public void ShowPlunderResultPanel(EndPlunderSC result, bool isWin)
    {
        m_plunderPanel.ShowResult(result, isWin);
    }

    public void ShowPlunderFightBackResultPanel(EndFightBackSC result, bool isWin)
    {
        m_plunderPanel.ShowResult(result, isWin);
    }


    public void ShowRealPvpResultPanel(PVPBattleResult result, bool isWin)
    {
        m_realPvpPanel.ShowResult(result, isWin);
    }

    //显示三星
    public void ShowChampionResultPanel(GetChampionInfoSC result, bool isWin)
    {
        // Only score is set, to 3; every other field keeps its default value.
        PassLevelSC passLevelSC = new PassLevelSC();
        passLevelSC.score = 3;

        m_pvePanel.ShowResult(passLevelSC, isWin);
    }

}
