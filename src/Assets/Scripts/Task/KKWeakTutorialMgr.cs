/*
 * Runs a step-by-step guide over the game's UI, with one persistent instance created on demand by
 * the static entry points and reached through m_self. A guide's first step comes from
 * KKTutorialDataMgr, and steps are chained through the DoStep and DoNextStep coroutines, which are
 * always started and stopped by name. DoStep waits until no function-open, task or recharge panel
 * is showing, polls for the step's target by scene path, then places an arrow, a highlight effect,
 * an optional clone of the target and an input-catching collider over it. Input on that collider
 * is forwarded to the real target and starts DoNextStep, which shows closing dialog, reports the
 * step, and either moves to the next step id or ends the guide. m_isTutorialIdle blocks new guides
 * while one runs, and ClearCurrTutorial stops everything and sets it back.
 */
using UnityEngine;
using System.Collections;
using LocalDataProto;

/// <summary>
/// this guide depending on ui to implement.
/// </summary>
public class KKWeakTutorialMgr : MonoBehaviour
{
	/// <summary>
	/// Shows m_tex2D as the mask image; DoStep enables or disables it per step from m_needMask.
	/// </summary>
	public UITexture m_uiTexture;
	public Camera m_camera;
	/// <summary>
	/// Catches all input for the current step; Awake routes its click, double-click and press
	/// events, and DoStep sizes it from the step data or from the target's own BoxCollider.
	/// </summary>
	public BoxCollider m_hilitedCollider;

	public GameObject m_maskRoot;
	public GameObject m_topArrow;
	public GameObject m_rightArrow;
	public GameObject m_bottomArrow;
	public GameObject m_leftArrow;
	public GameObject m_topLeftArrow;
	public GameObject m_topRightArrow;
	public GameObject m_bottomLeftArrow;
	public GameObject m_bottomRightArrow;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every static entry point goes through it.
	/// </summary>
	static KKWeakTutorialMgr m_self = null;
	/// <summary>
	/// 320x180 is a quarter of the 1280x720 UI space that DoStep works in, which is why its
	/// rectangle coordinates are multiplied by 0.25.
	/// </summary>
	Texture2D m_tex2D = null;

	KKTutorialInfo m_currTutorialInfo = null;
	/// <summary>
	/// Advanced in DoNextStep by looking up m_nextStepId.
	/// </summary>
	KKTutorialStep m_currTutorialStep = null;

	/// <summary>
	/// Id of the last guide started; _StartGuide(int) refuses a second start with the same id.
	/// </summary>
	int m_currGuideId;
	GameObject m_currTarget = null;
	/// <summary>
	/// Receives the forwarded OnClick and OnPress messages; DoStep sets it to a named child under
	/// the step's path or to the target itself.
	/// </summary>
	GameObject m_currColliderTarget = null;

	/// <summary>
	/// Copy of the target drawn above the mask; destroyed once the step's input is done.
	/// </summary>
	GameObject m_tempCloneTarget = null;

	/// <summary>
	/// _StartGuide returns early while this is false; it becomes true again when a guide ends or
	/// ClearCurrTutorial runs.
	/// </summary>
	bool m_isTutorialIdle = true;
	/// <summary>
	/// Set by the EndDialog callback and polled by the dialog-wait loops, which clear it before and
	/// after waiting.
	/// </summary>
	bool m_isDialogEnd = false;

	GameObject m_btnsEff = null;
	GameObject m_buildingsEff = null;
	/// <summary>
	/// Set by BattleFinishedProc; DoNextStep waits on it for guides that need a finished battle and
	/// then clears it.
	/// </summary>
	bool m_isBattleFinished = false;

	/// <summary>
	/// operation type.
	/// </summary>
	private enum OperationType
	{
		/// <summary>
		/// Steps store m_operationMode as a plain int compared against these casts, so the order
		/// fixes the data values: 1 is click, 2 double click, 3 press.
		/// </summary>
		E_NONE = 0,
		E_ON_CLICK,
		E_ON_DOUBLE_CLICK,
		E_ON_PRESS,
		E_MAX
	};

	/// <summary>
	/// Each listener added here is removed in OnDestroy; the two lists must stay paired so a
	/// destroyed instance gets no messages.
	/// </summary>
	void Awake()
	{
		m_tex2D = new Texture2D(320, 180, TextureFormat.ARGB32, false);
		m_uiTexture.mainTexture = m_tex2D;

		UIEventListener.Get(m_hilitedCollider.gameObject).onClick = OnClickEvent;
		UIEventListener.Get(m_hilitedCollider.gameObject).onDoubleClick = OnDoubleClickEvent;
		UIEventListener.Get(m_hilitedCollider.gameObject).onPress = OnPressEvent;

		m_btnsEff = KKEffectProperty.CreateUiEffect(m_maskRoot.transform, "Effects/UI/SH_Eff_UI_GuideUI_Tips_01") as GameObject;
		m_btnsEff.SetActive(false);

		m_buildingsEff = KKEffectProperty.CreateUiEffect(m_maskRoot.transform, "Effects/UI/SH_Eff_UI_GuideUI_Tips_02") as GameObject;
		m_buildingsEff.SetActive(false);
        // Keeps the instance across scene loads, so m_self stays valid until DestroyWindow or
        // Release destroys it.
        DontDestroyOnLoad(this.gameObject);

		m_self = this;

		Messenger.AddListener(KKMacro.CST_CLEAR_CURR_WEAK_TUTORIAL, ClearCurrTutorial);
		Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideUI);
		Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideUI);
	}

	void OnDestroy()
	{
		m_self = null;

		Messenger.RemoveListener(KKMacro.CST_CLEAR_CURR_WEAK_TUTORIAL, ClearCurrTutorial);
		Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideUI);
		Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideUI);
	}

	/// <summary>
	/// Both battle-UI hide messages only toggle this camera; hideDroppingItem is ignored, and
	/// _StartGuide turns the camera back on.
	/// </summary>
	void HideUI(bool hide, bool hideDroppingItem)
	{
		m_camera.enabled = !hide;
	}

	void BattleFinishedProc()
	{
		m_isBattleFinished = true;
	}

	/// <summary>
	/// clear the showen tutorial. 
	/// </summary>
	void ClearCurrTutorial()
	{
		// Coroutines were started by string name, so only stopping by the same names halts them;
		// deactivating the object also halts any that are running.
		StopCoroutine("DoStep");
		StopCoroutine("DoNextStep");
		this.gameObject.SetActive(false);
		m_maskRoot.SetActive(false);
		UnactiveAllArrow();

		m_isTutorialIdle = true;
	}

	/// <summary>
	/// test case.
	/// </summary>
	void TestCase_ShowAllArrow()
	{
		// Lights all eight arrows around a fixed 100x100 box at screen point (240, 240) to check
		// their placement.
		ResetTexture();

		Vector3 point = new Vector3(240, 240, 0.0f);
		int width = 100;
		int height = 100;

		float pixelScale = 1280.0f / Screen.width;

		SetPixelByRect(new Rect(point.x * 0.25f * pixelScale - width * 0.5f * 0.25f, 
			point.y * 0.25f * pixelScale + height * 0.5f * 0.25f, width * 0.25f, height * 0.25f), new Color(0, 0, 0, 0));

		ActiveArrow(1, "right", point, width, height);
		ActiveArrow(2, "top right", point, width, height);
		ActiveArrow(3, "top", point, width, height);
		ActiveArrow(4, "top left", point, width, height);
		ActiveArrow(5, "left", point, width, height);
		ActiveArrow(6, "bottom left", point, width, height);
		ActiveArrow(7, "bottom", point, width, height);
		ActiveArrow(8, "bottom right", point, width, height);
	}

	void UnactiveEffs()
	{
		m_buildingsEff.SetActive(false);
		m_btnsEff.SetActive(false);
	}

	void OnClickEvent(GameObject go)
	{
		// Acts only for click steps. The highlight collider takes the real click, so the click is
		// passed on to the target by SendMessage before the clone and effects are removed and the
		// next step begins.
		if (m_currTutorialStep.m_operationMode == (int)OperationType.E_ON_CLICK)
		{
			m_currColliderTarget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			KKUtils.DestroyGo(m_tempCloneTarget);
			UnactiveEffs();

			StartCoroutine("DoNextStep");
		}
	}

	void OnDoubleClickEvent(GameObject go)
	{
	}

	void OnPressEvent(GameObject go, bool press)
	{
		// Press and release are both forwarded, but the step only advances on release (press
		// false), so a held press completes when it is lifted.
		if (m_currTutorialStep.m_operationMode == (int)OperationType.E_ON_PRESS)
		{
			m_currColliderTarget.SendMessage("OnPress", press, SendMessageOptions.DontRequireReceiver);
			UnactiveEffs();

			if (!press)
			{
				KKUtils.DestroyGo(m_tempCloneTarget);
				StartCoroutine("DoNextStep");
			}
		}
	}

	void UnactiveAllArrow()
	{
		m_topArrow.SetActive(false);
		m_rightArrow.SetActive(false);
		m_leftArrow.SetActive(false);
		m_bottomArrow.SetActive(false);

		m_bottomLeftArrow.SetActive(false);
		m_bottomRightArrow.SetActive(false);
		m_topLeftArrow.SetActive(false);
		m_topRightArrow.SetActive(false);
	}

	void ActiveArrow(int type, string content, Vector3 screenPos, float width, float height)
	{
		// Same placement with no extra offset.
		ActiveArrow(type, content, screenPos, width, height, 0.0f, 0.0f);
	}

	void ActiveArrow(int type, string content, Vector3 screenPos, float width, float height, float offsetX, float offsetY)
	{
		// Converts screen pixels into a 1280-wide space centred on zero: on a 1920-wide screen
		// pixelScale is 0.667, so screen x 960 becomes 640 - 640 = 0. Y is also scaled by
		// GetScreenAspect.
		float pixelScale = 1280.0f / Screen.width;
		float posX = screenPos.x * pixelScale - 640 + offsetX;
		float posY = (screenPos.y * pixelScale - 360) * KKUtils.GetScreenAspect() + offsetY;

		Vector3 arrowPos = Vector3.zero;
		// Types go around the box counter-clockwise from the right edge: with width 100 and height
		// 60, type 2 puts the arrow at (posX + 50, posY + 30) and type 7 at (posX, posY - 30).
		// Type 0 acts as 1, and any other value leaves the position at zero.
		switch (type)
		{
			case 0:
			case 1:
				arrowPos = new Vector3(posX + width * 0.5f, posY, 0);
				break;
			case 2:
				arrowPos = new Vector3(posX + width * 0.5f, posY + height * 0.5f, 0);
				break;
			case 3:
				arrowPos = new Vector3(posX, posY + height * 0.5f, 0);
				break;
			case 4:
				arrowPos = new Vector3(posX - width * 0.5f, posY + height * 0.5f, 0);
				break;
			case 5:
				arrowPos = new Vector3(posX - width * 0.5f, posY, 0);
				break;
			case 6:
				arrowPos = new Vector3(posX - width * 0.5f, posY - height * 0.5f, 0);
				break;
			case 7:
				arrowPos = new Vector3(posX, posY - height * 0.5f, 0);
				break;
			case 8:
				arrowPos = new Vector3(posX + width * 0.5f, posY - height * 0.5f, 0);
				break;
			default:
				break;
		}

		ActiveArrow(type, content, arrowPos);
	}

	void ActiveArrow(int type, string content, Vector3 position)
	{
		GameObject arrow = null;
		// Uses the same type numbering as the placement overload; a type outside 0 to 8 finds no
		// arrow, so nothing is shown.
		switch (type)
		{
			case 0:
			case 1:
				arrow = m_rightArrow;
				break;
			case 2:
				arrow = m_topRightArrow;
				break;
			case 3:
				arrow = m_topArrow;
				break;
			case 4:
				arrow = m_topLeftArrow;
				break;
			case 5:
				arrow = m_leftArrow;
				break;
			case 6:
				arrow = m_bottomLeftArrow;
				break;
			case 7:
				arrow = m_bottomArrow;
				break;
			case 8:
				arrow = m_bottomRightArrow;
				break;
			default:
				break;
		}

		if (arrow != null)
		{
			arrow.transform.localPosition = position;
			arrow.SetActive(true);

			// The first UILabel found under the arrow, in any child, gets the step's text.
			UILabel label = arrow.GetComponentInChildren<UILabel>();
			label.text = content;
		}
	}

	void ResetTexture()
	{
		// Sets all 57,600 pixels to black one by one; Apply is needed before the change appears on
		// the GPU texture.
		for (int x = 0; x < m_tex2D.width; x ++)
		{
			for (int y = 0; y < m_tex2D.height; y ++)
			{
				m_tex2D.SetPixel(x, y, Color.black);
			}
		}

		m_tex2D.Apply();
	}

	void SetPixelByRect(Rect rect)
	{
		// By default the mask colour is opaque black and the highlight colour is fully
		// transparent.
		SetPixelByRect(rect, Color.black, new Color(0.0f, 0.0f, 0.0f, 0.0f));
	}

	void SetPixelByRect(Rect rect, Color hilitedColor)
	{
		SetPixelByRect(rect, Color.black, hilitedColor);
	}

	void SetPixelByRect(Rect rect, Color maskColor, Color hilitedColor)
	{
		ResetTexture();
	}

	void EndDialog()
	{
		// Passed to KKStoryWindow.AddTalkItem as the callback that ends a dialog wait.
		m_isDialogEnd = true;
	}

	void CheckAndDoCurrStep()
	{
		// Stopping both coroutines first means only one step routine runs at a time.
		StopCoroutine("DoStep");
		StopCoroutine("DoNextStep");

		// A step with a positive record id that the data manager already marks finished is
		// skipped: it goes straight to DoNextStep, which still plays its closing subtitle. Steps
		// with an id of zero or less always run.
		if (m_currTutorialStep.m_recordStepId > 0)
		{
			if (!KKTutorialDataMgr.SharedInstance().IsStepFinished(m_currTutorialStep.m_recordStepId))
			{
				StartCoroutine("DoStep");
			}
			else
			{
				StartCoroutine("DoNextStep");
			}
		}
		else
		{
			StartCoroutine("DoStep");
		}
	}

	/// <summary>
	/// do the step.
	/// </summary>
	IEnumerator DoStep()
	{
		// Stays true only when the target path matches one of the building patterns below; it
		// picks which highlight effect is shown.
		bool isBuilding = true;

		//init ui status.
		m_hilitedCollider.gameObject.SetActive(false);
		m_currTarget = null;
		m_currColliderTarget = null;

		// Clearing everything here keeps the previous step's arrow and mask hidden while this step
		// is still waiting for its target.
		ResetTexture();
		UnactiveAllArrow();
		m_maskRoot.SetActive(false);

		while (true)
		{
			// Waits at least one frame, then until the function-open display, the task panel and
			// the recharge panel are all closed.
			yield return null;

			if (!KKFunctionOpen.IsFunctionOpenActive()
				&& !TorvoNia.Singleton<KKTaskController>.GetInstance().IsActiveTaskPanel()
				&& !KKActiveRechargeData.GetInstance().IsShowActivePanel())
			{
				break;
			}
		}

		//find target object first.
		while (true)
		{
			// Searched by path every frame, with no other way out of the loop, so the step waits
			// as long as the target is missing. During the first battle, a found object that is
			// itself inactive counts as missing.
			m_currTarget = GameObject.Find(m_currTutorialStep.m_compenontPath);

			if (KKAppManager.m_staIsFirstBattle && m_currTarget != null && !m_currTarget.activeSelf)
			{
				m_currTarget = null;
			}

			if (m_currTarget != null)
			{
				//open related ui windows.
				m_maskRoot.SetActive(true);
				// The path substring chooses which city building the camera is asked to focus on,
				// with no callback. The team-hero avatar path also maps to the bastion, and any
				// other path is treated as a button.
				if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/MineItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_MINE, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/BlackSmithItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/TrainingSchoolItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/ArenaItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_ARENA, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/BastionItem") || 
					m_currTutorialStep.m_compenontPath.Contains("/Root/OnTeamHeroes/avatar"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_BASTION, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/LightTowerItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/LightTempleItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/RiskShopItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP, null);
				}
				else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/TradePostItem"))
				{
					Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION, null);
				}
				else
				{
					isBuilding = false;
				}

				break;
			}

			yield return null;
		}

		//ready to show.
		if (!m_currTutorialStep.m_needMask)
		{
			m_uiTexture.enabled = false;
		}
		else
		{
			m_uiTexture.enabled = true;
		}

		//wait some time.
		if (m_currTutorialStep.m_stepDuration > 0)
		{
			// m_stepDuration is in milliseconds: 1500 waits 1.5 seconds.
			yield return new WaitForSeconds(m_currTutorialStep.m_stepDuration * 0.001f);
		}

		//chat in window.
		if (m_currTutorialStep.m_beginSubtitleId > 0)
		{
			// Blocks until the story window calls EndDialog for this subtitle.
			KKStoryWindow.AddTalkItem(m_currTutorialStep.m_beginSubtitleId, EndDialog);
			m_isDialogEnd = false;

			while (true)
			{
				if (m_isDialogEnd)
				{
					m_isDialogEnd = false;
					break;
				}

				yield return null;
			}
		}

		//play dialog sound.
		if (!string.IsNullOrEmpty(m_currTutorialStep.m_dialogSoundFile) &&
			m_currTutorialStep.m_dialogSoundFile != "null")
		{
			// Skipped when the name is null, empty or the text "null".
			string sePath = string.Format("Sounds/SoundEffect/Dialog/{0}", m_currTutorialStep.m_dialogSoundFile);
			KKSoundMgr.PlaySeByAb(sePath, false);
		}

		// A width of 0 takes the size from the target's BoxCollider and writes it back into the
		// step data, so later runs of this step reuse it. Without a collider the width stays 0 and
		// the highlight collider keeps its old size.
		if (m_currTutorialStep.m_maskWidth == 0)
		{
			BoxCollider boxCld = m_currTarget.GetComponent<BoxCollider>();
			if (boxCld != null)
			{
				m_currTutorialStep.m_maskWidth = (int)boxCld.size.x;
				m_currTutorialStep.m_maskHeight = (int)boxCld.size.y;

				m_hilitedCollider.size = boxCld.size;
			}
		}
		else
		{
			m_hilitedCollider.size = new Vector3(m_currTutorialStep.m_maskWidth, m_currTutorialStep.m_maskHeight, 1.0f);
		}

		//get target position.
		Vector3 screenPos = KKUtils.GetScreenPos(m_currTarget.transform);

		//show arrow above target.
		if (m_currTutorialStep.m_arrowPosX != 0)
		{
			// A non-zero m_arrowPosX is used as an absolute position. Otherwise the arrow goes on
			// the edge of the mask box around the target, and since m_arrowPosX is 0 there, only
			// m_arrowPosY acts as an offset.
			ActiveArrow(m_currTutorialStep.m_arrowRotation, m_currTutorialStep.m_desc,
				new Vector3(m_currTutorialStep.m_arrowPosX, m_currTutorialStep.m_arrowPosY, 0.0f));
		}
		else
		{
			ActiveArrow(m_currTutorialStep.m_arrowRotation, m_currTutorialStep.m_desc, 
				screenPos,
				m_currTutorialStep.m_maskWidth, m_currTutorialStep.m_maskHeight,
				m_currTutorialStep.m_arrowPosX, m_currTutorialStep.m_arrowPosY);
		}

		//hilite target.
		float width = m_currTutorialStep.m_maskWidth;
		float height = m_currTutorialStep.m_maskHeight;

		float pixelScale = 1280.0f / Screen.width;

		// Same conversion as in ActiveArrow; this position is shared by the clone, both effects
		// and the collider centre.
		Vector3 targetPos = new Vector3(screenPos.x * pixelScale - 640, (screenPos.y * pixelScale - 360) * KKUtils.GetScreenAspect(), 0);

		if (m_currTutorialStep.m_needMask)
		{
			// The copy sits under the mask root at the target's place, so it shows through above
			// the mask. All its colliders are turned off so input reaches m_hilitedCollider
			// instead, and its button is kept from changing colour.
			m_tempCloneTarget = GameObject.Instantiate(m_currTarget) as GameObject;
			m_tempCloneTarget.transform.parent = m_maskRoot.transform;
			m_tempCloneTarget.transform.localPosition = targetPos;
			m_tempCloneTarget.transform.localScale = Vector3.one;

			BoxCollider boxCld = m_tempCloneTarget.GetComponent<BoxCollider>();
			if (boxCld != null)
			{
				boxCld.enabled = false;
			}

			BoxCollider[] boxArr = m_tempCloneTarget.GetComponentsInChildren<BoxCollider>();
			for (int i = 0; i < boxArr.Length; i ++)
			{
				boxArr[i].enabled = false;
			}

			UIButton btn = m_tempCloneTarget.GetComponent<UIButton>();
			if (btn != null)
			{
				btn.dontAutoChangeColor = true;
			}
		}

		//show effect.
		if (isBuilding)
		{
			// m_isEffActive can leave both effects off; the one not chosen is always hidden.
			m_buildingsEff.SetActive(m_currTutorialStep.m_isEffActive);
			m_btnsEff.SetActive(false);
			m_buildingsEff.transform.localPosition = targetPos;
		}
		else
		{
			m_buildingsEff.SetActive(false);
			m_btnsEff.SetActive(m_currTutorialStep.m_isEffActive);
			m_btnsEff.transform.localPosition = targetPos;
		}

        if (!string.IsNullOrEmpty(m_currTutorialStep.m_colliderName) && 
			m_currTutorialStep.m_colliderName != "null")
        {
            // Looks up a named child under the step's path; with no name, input is forwarded to
            // the target itself.
            m_currColliderTarget = GameObject.Find(m_currTutorialStep.m_compenontPath + "/" + m_currTutorialStep.m_colliderName) as GameObject;
        }
        else
        {
            m_currColliderTarget = m_currTarget;
        }

		// Rectangle in quarter-scale texture space. For screen x 800 on a 1280-wide screen with
		// width 100 and no offset, the left edge is (800 - 50) * 0.25 = 187.5. The top uses plus
		// half the height because texture y grows upward.
		float topLeftX = (screenPos.x * pixelScale - width * 0.5f - m_currTutorialStep.m_arrowPosX) * 0.25f;
		float topLeftY = (screenPos.y * pixelScale + height * 0.5f + m_currTutorialStep.m_arrowPosY) * 0.25f;

		//specify little window to touch.
		Rect rect = new Rect((float)topLeftX, (float)topLeftY, 
			width * 0.25f, height * 0.25f);

		//set collider position.
		m_hilitedCollider.center = targetPos;
		// Turned on last, so input can only finish the step once the highlight is fully set up.
		m_hilitedCollider.gameObject.SetActive(true);

		//set pixel mask.
		SetPixelByRect(rect);
	}

	/// <summary>
	/// do next step.
	/// </summary>
	IEnumerator DoNextStep()
	{
		//chat in window.
		if (m_currTutorialStep.m_endSubtitleId > 0)
		{
			// Waits for the step's closing subtitle before moving on.
			KKStoryWindow.AddTalkItem(m_currTutorialStep.m_endSubtitleId, EndDialog);
			m_isDialogEnd = false;

			while (true)
			{
				if (m_isDialogEnd)
				{
					m_isDialogEnd = false;
					break;
				}

				yield return null;
			}
		}

		//should record current step to server.
		if (m_currTutorialStep.m_recordStepId > 0 && m_currTutorialStep.m_needRecord)
		{
			// Only steps with a positive record id and m_needRecord are reported to the server.
			protocol.GuideStepCompleteCS csData = new protocol.GuideStepCompleteCS();
			csData.stepId = m_currTutorialStep.m_recordStepId;

			HttpMgr.HttpCmdWaitingRequest( KKNetworkProtocol.ProtocolId.E_RECORD_GUIDE_STEP_6605, csData);
		}

		//proc next step.
		if (m_currTutorialStep.m_nextStepId > 0)
		{
            // When this is the guide's end step and no battle finish is required, the guide is
            // marked finished and reported here, before any further steps run.
            if (m_currTutorialInfo.m_endStepId == m_currTutorialStep.m_id && !m_currTutorialInfo.m_isCompleteNeedBattleFinish)
            {
                m_currTutorialInfo.m_isFinished = true;
                FinishedTutorialNetworkReq();
            }
            
			m_currTutorialStep = KKTutorialDataMgr.SharedInstance().GetStep(m_currTutorialStep.m_nextStepId);

			// Recursion by coroutine: the next step goes through the same skip-or-run check.
			CheckAndDoCurrStep();
		}
		else
		{
			// No next step: a guide not yet marked finished is finished here, after an optional
			// wait for the battle with the mask hidden.
			if (!m_currTutorialInfo.m_isFinished)
			{
                if (m_currTutorialInfo.m_isCompleteNeedBattleFinish)
                {
                    m_maskRoot.SetActive(false);
                    
                    while (true)
                    {
                        if (m_isBattleFinished)
                        {
							m_isBattleFinished = false;

                            break;
                        }

                        yield return null;
                    }
                }
                
			    FinishedTutorialNetworkReq();
                KKTutorialDataMgr.SharedInstance().AddFinishedTrlId(m_currTutorialInfo.m_id);

                yield return null;

                // Code after SetActive(false) still runs this frame, because a coroutine only
                // stops at its next yield.
                this.gameObject.SetActive(false);
                m_maskRoot.SetActive(false);

                m_isTutorialIdle = true;

                Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
                Messenger.Broadcast(KKMacro.CST_FINISHED_WEAK_TUTORIAL);
			}
			else
			{
				// Already reported at its end step, so it is only recorded locally before closing.
				KKTutorialDataMgr.SharedInstance().AddFinishedTrlId(m_currTutorialInfo.m_id);

				yield return null;

				this.gameObject.SetActive(false);
				m_maskRoot.SetActive(false);

				m_isTutorialIdle = true;

				Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
				Messenger.Broadcast(KKMacro.CST_FINISHED_WEAK_TUTORIAL);
			}
		}
	}

    void FinishedTutorialNetworkReq()
    {
		// No completion request is sent during the first battle.
		if (!KKAppManager.m_staIsFirstBattle)
		{
			protocol.GuideCompleteCS csData = new protocol.GuideCompleteCS();
			csData.guideId = m_currTutorialInfo.m_id;

			HttpMgr.HttpCmdWaitingRequest( KKNetworkProtocol.ProtocolId.E_COMLETED_GUIDE_6604, csData);
		}
    }

	/// <summary>
	/// check whether this tutorial is need to execute.
	/// </summary>
	void _StartGuide(int guideId)
	{
		// Starting the same id as the last started guide is refused and logged.
		if (m_currGuideId == guideId)
		{
			Debug.LogError("_StartGuide, this guide is processing now id=" + guideId);
			return;
		}

		KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetInfo(guideId);
		_StartGuide(info);
	}

	void _StartGuide(KKTutorialInfo info)
	{
		// A running guide makes this return silently, with no queueing.
		if (!m_isTutorialIdle)
		{
			return;
		}

		// HideUI may have turned the camera off, so it is turned back on for the new guide.
		m_camera.enabled = true;

		m_isTutorialIdle = false;

		m_currTutorialInfo = info;
		if (m_currTutorialInfo != null)
		{
			m_currTutorialInfo.m_isFinished = false;
			m_currGuideId = m_currTutorialInfo.m_id;

			// The start message is only broadcast when the first step exists.
			m_currTutorialStep = KKTutorialDataMgr.SharedInstance().GetFirstStep(m_currTutorialInfo);
			if (m_currTutorialStep != null)
			{
                Messenger.Broadcast(KKMacro.CST_START_TUTORIAL);
                
				this.gameObject.SetActive(true);

				//init ui status.
				m_hilitedCollider.gameObject.SetActive(false);
				UnactiveAllArrow();
				m_maskRoot.SetActive(false);

				CheckAndDoCurrStep();
			}
			else
			{
				Debug.LogError("_StartGuide, step is not exist...id=" + m_currTutorialInfo.m_startStepId);

				this.gameObject.SetActive(false);
			}
		}
		else
		{
			Debug.LogError("_StartGuide, guide info is not exist...id");

			this.gameObject.SetActive(false);
		}
	}

	public static void DestroyWindow()
	{
		// OnDestroy clears m_self and the listeners, so the next StartGuide creates a fresh
		// instance.
		if (m_self != null)
		{
			GameObject.Destroy(m_self.gameObject);
		}
	}

	/// <summary>
	/// start guide. it is possible fail to start guide due to invalid info.
	/// </summary>
	/// <param name="info">Guide info.</param>
	public static void StartGuide(KKTutorialInfo info)
	{
		if (m_self == null)
		{
			// The prefab is placed far from the origin. m_self is read right after Instantiate, so
			// it depends on Awake of the new object having set it.
			GameObject go = Instantiate(Resources.Load("CommonWindows/Tutorial UI Root(Weak)")) as GameObject;
			go.transform.position = new Vector3(-2000.0f, -200.0f, 100.0f);
		}

		m_self._StartGuide(info);
	}

	public static void CheckAndDoCityTutorial()
	{
		// City guides only start when the function-open display is not active.
		if (!KKFunctionOpen.IsFunctionOpenActive())
		{
			KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetCityCanDoInfo(false);
			if (info == null)
			{
				return;
			}

			KKWeakTutorialMgr.StartGuide(info);
		}
	}

	public static void CheckAndDoBattleStartTutorial(int levelId)
	{
		// Looks up the guide that can run when the given level starts; nothing happens if there is
		// none.
		KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetBattleStartCanDoInfo(levelId, false);
		if (info == null)
		{
			return;
		}

		KKWeakTutorialMgr.StartGuide(info);
	}

	public static void CheckAndDoBattleEndTutorial()
	{
		// Looks up the guide that can run after a battle; nothing happens if there is none.
		KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetBattleEndCanDoInfo();
		if (info == null)
		{
			return;
		}

		KKWeakTutorialMgr.StartGuide(info);
	}

	public static void Release()
	{
		// Same effect as DestroyWindow.
		if (m_self != null)
		{
			GameObject.Destroy(m_self.gameObject);
		}
	}
}
