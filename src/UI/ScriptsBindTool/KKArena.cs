/*
 * Gathers references to the arena screen's widgets once, in the constructor. It takes the UI root
 * from the KKUISystem singleton, finds its KKArena child, and resolves each widget below that by
 * slash-separated hierarchy path. Each array slot is tied to one path string, so moving or
 * renaming a node in the scene means editing the matching path here. If a node is missing, Find
 * returns null and the next member access throws.
 */
using UnityEngine;

public class KKArena
{
	/// <summary>
	/// This is the same GameObject as m_ArenaObj[0], because both are looked up from the
	/// CloseButton path.
	/// </summary>
	public GameObject m_CloseButton;

	/// <summary>
	/// The size of 25 matches the constructor, which fills every slot from 0 through 24.
	/// </summary>
	public GameObject[] m_ArenaObj = new GameObject[25];

	public Transform[] m_ArenaTrans = new Transform[3];

	/// <summary>
	/// The constructor fills every slot here except 2, 9 and 15, which stay null. A slot also stays
	/// null if its node exists but has no UILabel, because GetComponent returns null rather than
	/// throwing.
	/// </summary>
	public UILabel[] m_ArenaLabel = new UILabel[20];

	public UISprite[] m_ArenaSprite = new UISprite[2];

	/// <summary>
	/// This returns the class name, KKArena, which equals the child name the constructor looks up.
	/// Renaming the class changes this value but not that literal path.
	/// </summary>
	public static string UIName
	{
		get
		{
			return typeof(KKArena).Name;
		}
	}

	public KKArena()
	{
		Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
		// Every later lookup is relative to this KKArena node rather than to the UI root.
		Transform tran = parentTran.Find("KKArena").transform;
		m_CloseButton = tran.Find("CloseButton").gameObject;
		m_ArenaObj[0] = tran.Find("CloseButton").gameObject;
		m_ArenaObj[1] = tran.Find("ActivityList/UpdateRole").gameObject;
		m_ArenaObj[2] = tran.Find("ActivityShow/Records/RankTime/GetAwards").gameObject;
		m_ArenaObj[3] = tran.Find("ActivityShow/Records/RankTime/GetRuleBtn").gameObject;
		m_ArenaObj[4] = tran.Find("ActivityShow/Records/RankTime/Charts").gameObject;
		m_ArenaObj[5] = tran.Find("ActivityShow/Records/RankTime/PvpRecord").gameObject;
		m_ArenaObj[6] = tran.Find("ActivityShow/Records/RankTime/Shop").gameObject;
		m_ArenaObj[7] = tran.Find("KKArenaGoGame").gameObject;
		m_ArenaObj[8] = tran.Find("KKArenaGoGame/Bg2").gameObject;
		m_ArenaObj[9] = tran.Find("KKArenaGoGame/Bg2/CloseButton").gameObject;
		m_ArenaObj[10] = tran.Find("KKArenaGoGame/Bg2/Challenge").gameObject;
		m_ArenaObj[11] = tran.Find("ActivityShow/Records/RankTime/PvpTeam").gameObject;
		m_ArenaObj[12] = tran.Find("KKArenaGoGame1").gameObject;
		m_ArenaObj[13] = tran.Find("KKArenaGoGame1/Bg2").gameObject;
		m_ArenaObj[14] = tran.Find("KKArenaGoGame1/Bg2/CloseButton").gameObject;
		m_ArenaObj[15] = tran.Find("KKArenaGoGame/Bg2/Tip").gameObject;
		m_ArenaObj[16] = tran.Find("ActivityList/OverTimeBtn").gameObject;
		m_ArenaObj[17] = tran.Find("KKArenaGoGame1/Bg2/Tip").gameObject;
		// Slots 18 through 23 hold the GetBtn of PetIcon positions Pos1 to Pos6 in order, so
		// position n is slot 17 + n. For example, Pos4 is slot 21.
		m_ArenaObj[18] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos1/GetBtn").gameObject;
		m_ArenaObj[19] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos2/GetBtn").gameObject;
		m_ArenaObj[20] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos3/GetBtn").gameObject;
		m_ArenaObj[21] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos4/GetBtn").gameObject;
		m_ArenaObj[22] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos5/GetBtn").gameObject;
		m_ArenaObj[23] = tran.Find("KKArenaGoGame/Bg2/PetIcon/Pos6/GetBtn").gameObject;
		m_ArenaObj[24] = tran.Find("RuleBtn").gameObject;
		m_ArenaTrans[1] = tran.Find("KKArenaGoGame/Bg2/PetIcon").transform;
		m_ArenaTrans[2] = tran.Find("KKArenaGoGame1/Bg2/PetIcon").transform;
		m_ArenaLabel[1] = tran.Find("ActivityShow/ChallengeTime").GetComponent<UILabel>();
		m_ArenaLabel[3] = tran.Find("ActivityShow/Records/Rank/NowRank").GetComponent<UILabel>();
		m_ArenaLabel[4] = tran.Find("ActivityShow/Records/Rank/NowRank/Num").GetComponent<UILabel>();
		m_ArenaLabel[5] = tran.Find("ActivityShow/Records/Rank/MyWinning").GetComponent<UILabel>();
		m_ArenaLabel[6] = tran.Find("ActivityShow/Records/Rank/MyWinning/Num").GetComponent<UILabel>();
		m_ArenaLabel[7] = tran.Find("ActivityShow/Records/RankTime/GetAwards/Name").GetComponent<UILabel>();
		m_ArenaLabel[8] = tran.Find("ActivityShow/Records/RankTime/PvpRecord/Name").GetComponent<UILabel>();
		m_ArenaLabel[10] = tran.Find("ActivityShow/Records/Dan/Num").GetComponent<UILabel>();
		m_ArenaLabel[11] = tran.Find("ActivityShow/Records/RankTime/Name").GetComponent<UILabel>();
		m_ArenaLabel[12] = tran.Find("ActivityShow/Records/RankTime/GetRuleBtn/Name").GetComponent<UILabel>();
		m_ArenaLabel[13] = tran.Find("ActivityShow/Records/RankTime/Shop/Name").GetComponent<UILabel>();
		m_ArenaLabel[14] = tran.Find("ActivityShow/Records/RankTime/Charts/Name").GetComponent<UILabel>();
		m_ArenaLabel[16] = tran.Find("ActivityList/Time").GetComponent<UILabel>();
		m_ArenaLabel[0] = tran.Find("ActivityList/Time/Label").GetComponent<UILabel>();
		m_ArenaLabel[17] = tran.Find("ActivityShow/ChallengeTime/ChallengeTime").GetComponent<UILabel>();
		m_ArenaLabel[18] = tran.Find("ActivityShow/Records/RankTime/Name/Label").GetComponent<UILabel>();
		m_ArenaLabel[19] = tran.Find("ActivityList/Time/Label01").GetComponent<UILabel>();
		m_ArenaTrans[0] = tran.Find("ActivityList/RolePos").transform;
		m_ArenaSprite[0] = tran.Find("ActivityShow/Records/Dan/Icon").GetComponent<UISprite>();
		m_ArenaSprite[1] = tran.Find("ActivityShow/Records/Dan/Name").GetComponent<UISprite>();
	}
}
