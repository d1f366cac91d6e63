/*
 * Gathers references to the arena chart screen's widgets once, in the constructor. It finds the
 * KKArenaChart node under the KKUISystem singleton's UI root and resolves each widget by hierarchy
 * path relative to that node. The three positions, Pos1 to Pos3, repeat the same set of child
 * nodes, which are spread over the arrays by fixed index patterns. Code that reads a position must
 * use that same index arithmetic. A missing node makes Find return null so the next access throws,
 * while a node without the requested component just leaves a null slot.
 */
using UnityEngine;

public class KKArenaChart
{
	public GameObject[] m_ArenaObj = new GameObject[25];

	/// <summary>
	/// Only slots 4, 5 and 13 through 27 are filled by the constructor; all other slots stay null.
	/// </summary>
	public UILabel[] m_ArenaLabel = new UILabel[28];

	/// <summary>
	/// Despite its name, this array holds a UISprite: the FriendIcon sprite.
	/// </summary>
	public UISprite[] m_ArenaLabel_1 = new UISprite[1];

	public UILabel[] m_ArenaLabel_2 = new UILabel[3];

	public UITexture[] m_Texture = new UITexture[2];

	public Transform[] m_Tran = new Transform[7];

	public Camera[] m_Camera = new Camera[1];

	public static string UIName
	{
		get
		{
			return typeof(KKArenaChart).Name;
		}
	}

	public KKArenaChart()
	{
		Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
		Transform tran = parentTran.Find("KKArenaChart").transform;
		m_ArenaObj[0] = tran.Find("CloseButton").gameObject;
		m_ArenaObj[1] = tran.Find("Frame/List/ArenaButton").gameObject;
		m_ArenaObj[2] = tran.Find("Frame/List/PreWarButton").gameObject;
		m_ArenaObj[3] = tran.Find("Frame/List/FightingButton").gameObject;
		m_ArenaObj[4] = tran.Find("KKArenaFriends").gameObject;
		m_ArenaObj[5] = tran.Find("KKArenaFriends/Bg1").gameObject;
		m_ArenaObj[6] = tran.Find("KKArenaFriends/Bg2/Btn/PrivateChatBtn").gameObject;
		m_ArenaObj[7] = tran.Find("KKArenaFriends/Bg2/Btn/DuelBtn").gameObject;
		m_ArenaObj[8] = tran.Find("KKArenaFriends/Bg2/Btn/PrivateChatBtn/Id").gameObject;
		m_ArenaObj[9] = tran.Find("KKArenaFriends/Bg2/Btn/PrivateChatBtn/Name").gameObject;
		m_ArenaObj[10] = tran.Find("KKArenaFriends/Bg2").gameObject;
		m_ArenaObj[11] = tran.Find("KKArenaFriends/Bg2/Btn/FriendBtn").gameObject;
		m_ArenaObj[12] = tran.Find("Frame/List/GetCardsButton").gameObject;
		m_ArenaObj[13] = tran.Find("Frame/List/LvButton").gameObject;
		m_ArenaObj[14] = tran.Find("Frame/List/ShopingButton").gameObject;
		m_ArenaObj[15] = tran.Find("Texture").gameObject;
		m_ArenaObj[16] = tran.Find("MoreBtn").gameObject;
		// Slots 17, 18 and 19 hold the GetZanBtn of Pos1, Pos2 and Pos3. Slots 22 to 24 below hold
		// their LookData nodes in the same order.
		m_ArenaObj[17] = tran.Find("Texture/Pos/Pos1/Pos/GetZanBtn").gameObject;
		m_ArenaObj[18] = tran.Find("Texture/Pos/Pos2/Pos/GetZanBtn").gameObject;
		m_ArenaObj[19] = tran.Find("Texture/Pos/Pos3/Pos/GetZanBtn").gameObject;
		// The same node is also stored as its Camera component in m_Camera[0], so both fields
		// refer to one object.
		m_ArenaObj[20] = tran.Find("Texture/Pos/Camera").gameObject;
		m_ArenaObj[21] = tran.Find("Frame/List/RealPvpButton").gameObject;
		m_ArenaObj[22] = tran.Find("Texture/Pos/Pos1/Pos/LookData").gameObject;
		m_ArenaObj[23] = tran.Find("Texture/Pos/Pos2/Pos/LookData").gameObject;
		m_ArenaObj[24] = tran.Find("Texture/Pos/Pos3/Pos/LookData").gameObject;
		m_Tran[0] = tran.Find("Texture/Own").transform;
		// Actor and pet anchors alternate. Position k uses slot 2k-1 for its actor and slot 2k for
		// its pet, so Pos2 gives slots 3 and 4. Slot 0 holds the Own node.
		m_Tran[1] = tran.Find("Texture/Pos/ActorPos1").transform;
		m_Tran[2] = tran.Find("Texture/Pos/PetPos1").transform;
		m_Tran[3] = tran.Find("Texture/Pos/ActorPos2").transform;
		m_Tran[4] = tran.Find("Texture/Pos/PetPos2").transform;
		m_Tran[5] = tran.Find("Texture/Pos/ActorPos3").transform;
		m_Tran[6] = tran.Find("Texture/Pos/PetPos3").transform;
		m_ArenaLabel[4] = tran.Find("KKArenaFriends/Bg2/FriendName/Label").GetComponent<UILabel>();
		m_ArenaLabel[5] = tran.Find("KKArenaFriends/Bg2/FriendLel/Label").GetComponent<UILabel>();
		m_ArenaLabel_1[0] = tran.Find("KKArenaFriends/Bg2/FriendIcon").GetComponent<UISprite>();
		m_ArenaLabel_2[0] = tran.Find("KKArenaFriends/Bg2/FriendName/Label1").GetComponent<UILabel>();
		m_ArenaLabel_2[1] = tran.Find("KKArenaFriends/Bg2/FriendLel/Label2").GetComponent<UILabel>();
		m_ArenaLabel_2[2] = tran.Find("Title/Tip").GetComponent<UILabel>();
		// The Num, Lv and Name labels of position k start at slot 13 + 3(k-1), so Pos2 fills 16,
		// 17 and 18. The NumName and Num1 labels further down start at 22 + 2(k-1), so Pos3 fills
		// 26 and 27.
		m_ArenaLabel[13] = tran.Find("Texture/Pos/Pos1/Pos/Num").GetComponent<UILabel>();
		m_ArenaLabel[14] = tran.Find("Texture/Pos/Pos1/Pos/Lv").GetComponent<UILabel>();
		m_ArenaLabel[15] = tran.Find("Texture/Pos/Pos1/Pos/Name").GetComponent<UILabel>();
		m_ArenaLabel[16] = tran.Find("Texture/Pos/Pos2/Pos/Num").GetComponent<UILabel>();
		m_ArenaLabel[17] = tran.Find("Texture/Pos/Pos2/Pos/Lv").GetComponent<UILabel>();
		m_ArenaLabel[18] = tran.Find("Texture/Pos/Pos2/Pos/Name").GetComponent<UILabel>();
		m_ArenaLabel[19] = tran.Find("Texture/Pos/Pos3/Pos/Num").GetComponent<UILabel>();
		m_ArenaLabel[20] = tran.Find("Texture/Pos/Pos3/Pos/Lv").GetComponent<UILabel>();
		m_ArenaLabel[21] = tran.Find("Texture/Pos/Pos3/Pos/Name").GetComponent<UILabel>();
		m_ArenaLabel[22] = tran.Find("Texture/Pos/Pos1/Pos/NumName").GetComponent<UILabel>();
		m_ArenaLabel[23] = tran.Find("Texture/Pos/Pos1/Pos/Num1").GetComponent<UILabel>();
		m_ArenaLabel[24] = tran.Find("Texture/Pos/Pos2/Pos/NumName").GetComponent<UILabel>();
		m_ArenaLabel[25] = tran.Find("Texture/Pos/Pos2/Pos/Num1").GetComponent<UILabel>();
		m_ArenaLabel[26] = tran.Find("Texture/Pos/Pos3/Pos/NumName").GetComponent<UILabel>();
		m_ArenaLabel[27] = tran.Find("Texture/Pos/Pos3/Pos/Num1").GetComponent<UILabel>();
		// This is the UITexture on the same Texture node that m_ArenaObj[15] holds as a
		// GameObject.
		m_Texture[0] = tran.Find("Texture").GetComponent<UITexture>();
		m_Texture[1] = tran.Find("Texture/Pos/Tex/Texture").GetComponent<UITexture>();
		m_Camera[0] = tran.Find("Texture/Pos/Camera").GetComponent<Camera>();
	}
}
