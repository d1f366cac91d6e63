/*
 * Popup that shows another player's profile and defending cards. Create instantiates the prefab
 * and registers it with KKUIWindowMgr under a fixed window id. If registration is refused, the new
 * copy is destroyed and Show is never called. Show fills the labels and builds one card slot per
 * defending card. Clicking the background closes the window through the manager by the same id.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKShowPlayerInfoWindow : KKUIWindow {

	public UILabel vipLabel;
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UILabel fightingLabel;
	public UILabel sociatyNameLabel;
	public GameObject LoveObj;
	public UILabel LoveNum;
	public UISprite iconSprite;
	public GameObject petIcon;

	public GameObject closeBg;
	
	void Start () {
		UIEventListener.Get(closeBg).onClick = OnClickBgClose;
	}

	void OnClickBgClose(GameObject go)
	{
		KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_SHOW_PLAYER_INFO);
	}

	public void Show (ChallengeTarget playerInfo,bool isStatue) 
	{
		// When isStatue is false, LoveObj is left in whatever state the prefab has.
		if (isStatue)
		{
			LoveObj.SetActive(true);
			LoveNum.text = playerInfo.loveNum.ToString();
		}
		vipLabel.text = playerInfo.vipLevel.ToString();
		levelLabel.text = playerInfo.level.ToString();
		nameLabel.text = playerInfo.name;
		fightingLabel.text = playerInfo.fightingCapacity.ToString();
		sociatyNameLabel.text = string.IsNullOrEmpty(playerInfo.allianceName) ? Localization.Get("NO_SOCIATY") : playerInfo.allianceName;

		iconSprite.spriteName = playerInfo.iconUrl;

		// Card i goes under the child named "Pos" + (i + 1): card 0 under Pos1, card 2 under Pos3.
		// The prefab therefore needs one Pos child for each defending card.
		for (int i = 0; i < playerInfo.defCards.Count; i++)
		{	
			GameObject go = KKUICharacterReviewSlot.CreateByCardInfo(playerInfo.defCards[i], true);
			go.transform.parent = petIcon.transform.Find ("Pos" + (i + 1)).transform;
			go.transform.localPosition = new Vector3 (0, 0, 0);
			go.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
			// Disabling the collider makes the slots display-only, with no clicks.
			go.GetComponent<BoxCollider>().enabled = false;
			go.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
			// Quality level 0 background and frame sprites are replaced with the level 1 versions;
			// other levels are kept.
			if (go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
			{
				go.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
			}
			if (go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
			{
				go.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
			}
		}
	}

	public static void Create(ChallengeTarget playerInfo,bool isStatue = false)
	{
		GameObject playerInfoGo = Instantiate(Resources.Load ("UIWindows/ShowPlayerInfoWindow")) as GameObject;
		if (!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_SHOW_PLAYER_INFO, playerInfoGo)) 
		{
			Destroy(playerInfoGo);
			return;
		}
		playerInfoGo.GetComponent<KKShowPlayerInfoWindow>().Show(playerInfo,isStatue);
	}
}
