/*
 * Shows another player's city and can play a plunder sequence on it. Create stores that player's
 * formation, cards, buildings and info on the KKOtherPlayer singleton, records in a static flag
 * whether to play the sequence, and loads the "OtherCity" scene. When this component starts in
 * that scene, it marks the building type as other-player, places the city map under m_childRoot,
 * and fills the header labels from the stored player info. If the flag is set, camera-focus
 * broadcasts and timed Invoke calls show damage effects on the mine, the training school and then
 * the trade station. Quit restores the player's own building type and loads "City".
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKOtherPlayerCity : MonoBehaviour
{
	public GameObject m_childRoot;
	public GameObject m_quitBtn;
	public UISprite m_portraitIcon;
	public UILabel m_accountLv;
	public UILabel m_vipLv;
	public UILabel m_playerName;
	public UILabel m_playerFightNum;

	/// <summary>
	/// Static, so the value set in Create is still there when Start runs in the scene that Create
	/// loads.
	/// </summary>
	static bool IsplayAnimation = false;

	void Start () 
	{
		// Quit sets this back to E_PLAYER_SELF when the player leaves.
		KKCityBuildingDataMgr.m_staBuildingType = KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER;
		GameObject cityMapPanel = (GameObject)Instantiate(Resources.Load("CityPrefab/CityMapPanel"));
		cityMapPanel.transform.parent = m_childRoot.transform;
		cityMapPanel.transform.localPosition = Vector3.zero;
		cityMapPanel.transform.localScale = Vector3.one;

		UIEventListener.Get(m_quitBtn).onClick = Quit;
		Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, true);

		//other city camera viewport rect changed
		Camera currCamera = transform.root.GetComponentInChildren<Camera>();
		KKAppManager.SetCameraViewportRect(currCamera);
		m_playerFightNum.text = KKOtherPlayer.SharedInstance().GetPlayerInfo().fightingCapacity.ToString();
		m_accountLv.text = KKOtherPlayer.SharedInstance().GetPlayerInfo().lv.ToString();
		m_vipLv.text = KKOtherPlayer.SharedInstance().GetPlayerInfo().vipLv.ToString();
		m_playerName.text = KKOtherPlayer.SharedInstance().GetPlayerInfo().name;
		m_portraitIcon.spriteName = KKOtherPlayer.SharedInstance().GetPlayerInfo().iconUrl;
		// GameObject.Find only returns active objects, so this line needs an active object named
		// "CollectOre" in the scene, or it throws.
		GameObject.Find("CollectOre").SetActive(false);

		if (IsplayAnimation)
		{
			PlunderAnimation();
		}
	}

	/// <summary>
	/// Timeline: the mine is focused first. Its callback locks the screen after 0.1 s, adds the
	/// damage effect and calls MoveTraining after 1.5 s. The training school's callback then locks
	/// after 0.2 s and calls MoveTrade after 1.5 s. The trade station gets only the effect.
	/// </summary>
	void PlunderAnimation()
	{
		Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_MINE, 
		                                                                AddMinePlunderEff);
		
	}

	void AddMinePlunderEff()
	{
		// Each CancelInvoke before an Invoke drops a pending call of the same name, so if the
		// callback fires twice, only one call of each is queued.
		CancelInvoke("DelayLockScreen");
		Invoke("DelayLockScreen", 0.1f);
		// The Vector3 is an offset for the effect, with a fixed value for each building.
		KKDestroyBuilding.GetInstance().CreateBuildingDamageEff(GameObject.Find("BuildingSet/MineItem"), new Vector3(0, 95, 0));
		CancelInvoke("MoveTraining");
		Invoke("MoveTraining", 1.5f);
	}

	void DelayLockScreen()
	{
		KKLockScreenWindow.Create(1.5f);
	}

	void MoveTraining()
	{
		Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL, 
		                                                                AddTrainingPlunderEff);
	}

	void AddTrainingPlunderEff()
	{
		CancelInvoke("DelayLockScreen");
		Invoke("DelayLockScreen", 0.2f);
		KKDestroyBuilding.GetInstance().CreateBuildingDamageEff(GameObject.Find("BuildingSet/TrainingSchoolItem"), new Vector3(-66, 117, 0));
		CancelInvoke("MoveTrade");
		Invoke("MoveTrade", 1.5f);
	}

	void MoveTrade()
	{
		Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION, 
		                                                                 AddTradePlunderEff);
	}

	void AddTradePlunderEff()
	{
		KKDestroyBuilding.GetInstance().CreateBuildingDamageEff(GameObject.Find("BuildingSet/TradePostItem"), new Vector3(-33, 70, 0));
	}

	void Quit(GameObject go)
	{
		KKCityBuildingDataMgr.m_staBuildingType = KKCityBuildingDataMgr.BuildingType.E_PLAYER_SELF;
		AsyncLoadingScene.LoadingScene("City");
	}
	
	void DelayShowOre()
	{
	}


	/// <summary>
	/// Unpacks a MainCitySC message into the five-argument overload.
	/// </summary>
	public static void Create(protocol.MainCitySC info, bool playAnimation)	
	{
		Create(info.buildings, info.PVECards, info.PVEFormation, info.playerInfo, playAnimation);
	}

	public static void Create(List<Building> buildList, List<Card> cardList, Formation formation, PlayerInfo playerInfo)
	{
		KKOtherPlayer.SharedInstance().SetFormation(formation);
		KKOtherPlayer.SharedInstance().SetCardList(cardList);
		KKOtherPlayer.SharedInstance().SetBuildingList(buildList);
		KKOtherPlayer.SharedInstance().SetPlayerInfo(playerInfo);
		// Opening a city without the animation flag clears any earlier request for the plunder
		// sequence.
		IsplayAnimation = false;
		AsyncLoadingScene.LoadingScene("OtherCity");
	}

	public static void Create(List<Building> buildList, List<Card> cardList, Formation formation, PlayerInfo playerInfo, bool playAnimation)
	{
		KKOtherPlayer.SharedInstance().SetFormation(formation);
		KKOtherPlayer.SharedInstance().SetCardList(cardList);
		KKOtherPlayer.SharedInstance().SetBuildingList(buildList);
		KKOtherPlayer.SharedInstance().SetPlayerInfo(playerInfo);
		AsyncLoadingScene.LoadingScene("OtherCity");
		IsplayAnimation = playAnimation;
	}
}
