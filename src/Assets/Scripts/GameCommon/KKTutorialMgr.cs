/*
 * Runs a step-by-step tutorial overlay over the game UI. One persistent instance, created on
 * demand from a Resources prefab, takes a tutorial info and fetches its first step from
 * KKTutorialDataMgr. DoStep waits for blocking panels to close, finds the step's target by path,
 * clones it above the mask, and places an arrow and a click collider over it. A click, or a press
 * release, on that collider forwards the input to the real target and starts DoNextStep, which
 * plays the closing dialog, records progress on the server and then either chains to the next step
 * or finishes the guide. The static m_isTutorialIdle flag gates new guides, and both coroutines
 * are started and stopped by name.
 */
using System.Collections;
using System.Collections.Generic;
using TorvoNia;
using UnityEngine;
using LocalDataProto;
using System;

public class KKTutorialMgr : MonoBehaviour {

    #region Test Case
    /// <summary>
    /// Places all eight arrows around a 100x100 box centred at screen point (240,240). Screen
    /// coordinates are scaled to a 1280-wide reference, then quartered to texture pixels. On a
    /// 1280-wide screen pixelScale is 1, so the rect is x = 60 - 12.5 = 47.5, y = 60 + 12.5 = 72.5,
    /// size 25x25.
    /// </summary>
    private void TestCase_ShowAllArrow() {
        ResetTexture();

        Vector3 center = new Vector3(240, 240, 0);

        int width = 100;
        int height = 100;

        float pixelScale = 1280 / (float)Screen.width;
        SetPixelByRect(new Rect((center.x * 0.25f * pixelScale - width * 0.5f * 0.25f), (center.y * 0.25f * pixelScale + height * 0.5f * 0.25f), width * 0.25f, height * 0.25f), new Color(0, 0, 0, 0));

        ActiveArrow(1, "right", center, width, height);
        ActiveArrow(2, "top right", center, width, height);
        ActiveArrow(3, "top", center, width, height);
        ActiveArrow(4, "top left", center, width, height);
        ActiveArrow(5, "left", center, width, height);
        ActiveArrow(6, "bottom left", center, width, height);
        ActiveArrow(7, "bottom", center, width, height);
        ActiveArrow(8, "bottom right", center, width, height);
    }
    #endregion

    /// <summary>
    /// Compared against a step's m_operationMode; E_ON_CLICK and E_ON_PRESS are the modes whose
    /// handlers advance the tutorial.
    /// </summary>
    private enum OperationType {
        E_NONE = 0,
        E_ON_CLICK,
        E_ON_DOUBLE_CLICK,
        E_ON_PRESS,

        E_MAX,
    }

    /// <summary>
    /// Shared by every instance. It is false while a guide runs and is set back to true when a
    /// guide finishes or the manager is destroyed. _StartGuide returns without doing anything while
    /// it is false.
    /// </summary>
    public static bool m_isTutorialIdle = true;

    public UITexture m_uiTexture;

    public BoxCollider m_hilitedCollider;

    public GameObject ExitTutorial;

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
    /// Instance used by the static entry points. Awake and StartGuide set it, and OnDestroy clears
    /// it, so the next StartGuide builds a fresh prefab.
    /// </summary>
    private static KKTutorialMgr m_self = null;

    /// <summary>
    /// A 320x180 texture, a quarter of the 1280x720 reference used for all position maths below.
    /// </summary>
    private Texture2D m_tex2D = null;

    private KKTutorialInfo m_currTutorialInfo = null;
    /// <summary>
    /// Holds the info chosen by CheckAndDoCityTutorial or left for ComfirmStopAllTutorial until
    /// StartGuide consumes it; it is nulled right after.
    /// </summary>
    private static KKTutorialInfo m_forFirstTutorialInfo = null;

    /// <summary>
    /// The step that was current before the last advance. DelayTime reads it, and it is reset to
    /// null when a guide ends.
    /// </summary>
    private KKTutorialStep m_preKKTutorialStep = null;
    private KKTutorialStep m_currTutorialStep = null;

    /// <summary>
    /// Id of the most recently started guide, -1 before any. _StartGuide(int) refuses to start a
    /// guide with this same id.
    /// </summary>
    private int m_currGuideId = -1;

    private GameObject m_currTarget = null;
    /// <summary>
    /// The object that receives the forwarded OnClick/OnPress. This is either the child named by
    /// the step's m_colliderName or the target itself.
    /// </summary>
    private GameObject m_currColliderTarget = null;

    /// <summary>
    /// Copy of the target shown above the dark mask. It is destroyed when the step is completed by
    /// click or press release.
    /// </summary>
    private GameObject m_tempCloneTarget = null;

    /// <summary>
    /// Set by the EndDialog callback from KKStoryWindow. The dialog waits in DoStep and DoNextStep
    /// poll it each frame and reset it after use.
    /// </summary>
    private bool m_isDialogEnd = false;
    private GameObject m_btnsEff;
    private GameObject m_buildingsEff;

    /// <summary>
    /// Set by the battle-finished message. DoNextStep waits on it, then clears it, for guides whose
    /// completion needs a finished battle.
    /// </summary>
    private bool m_isBattleFinished = false;

    /// <summary>
    /// Creates the mask texture, routes the overlay collider's click, double-click and press events
    /// to the handlers below, and creates the tip effect hidden under the mask root. It keeps the
    /// object alive across scene loads, registers the singleton and subscribes to the
    /// battle-finished message; OnDestroy removes that subscription.
    /// </summary>
    private void Awake() {
        m_tex2D = new Texture2D(320, 180, TextureFormat.ARGB32, false);
        m_uiTexture.mainTexture = m_tex2D;

        UIEventListener.Get(m_hilitedCollider.gameObject).onClick = OnClickEvent;
        UIEventListener.Get(m_hilitedCollider.gameObject).onDoubleClick = OnDoubleClickEvent;
        UIEventListener.Get(m_hilitedCollider.gameObject).onPress = OnPressEvent;

        UIEventListener.Get(ExitTutorial).onClick = ExitTutrialBtnClick;

        m_btnsEff = KKEffectProperty.CreateUiEffect(m_maskRoot.transform, "Effects/UI/PM_Eff_UI_GuideUI_Tips_01");
        m_btnsEff.SetActive(false);

        DontDestroyOnLoad(gameObject);

        m_self = this;
        Messenger.AddListener(KKMacro.CST_BATTLE_FINISHED_IS_RECORD, BattleFinishedProc);
    }

    private void Start() {
        // Clears the listener's onClickPlaySound handler on the overlay collider.
        UIEventListener.Get(m_hilitedCollider.gameObject).onClickPlaySound = null;
    }

    /// <summary>
    /// Resets the static state so a later StartGuide instantiates a new manager and is not blocked
    /// by the idle flag.
    /// </summary>
    private void OnDestroy() {
        m_self = null;
        m_isTutorialIdle = true;
        Messenger.RemoveListener(KKMacro.CST_BATTLE_FINISHED_IS_RECORD, BattleFinishedProc);
    }

    private void BattleFinishedProc() {
        m_isBattleFinished = true;
    }

    /// <summary>
    /// Exit button handler: reports guide id -1 as complete, then destroys the manager; OnDestroy
    /// then restores the idle flag.
    /// </summary>
    private void ExitTutrialBtnClick(GameObject go){
        CancelStopAllTutorial();
        if (m_self != null)
        {
            Destroy(m_self.gameObject);
        }
    }


    private void UnactiveEffs() {
        m_btnsEff.SetActive(false);
    }


    #region on click event
    /// <summary>
    /// Ignored unless the current step is in click mode. The click is forwarded to the real target
    /// 0.01 s later through DelayTime, or broadcast when there is no target. StartCoroutine runs
    /// DoNextStep synchronously up to its first yield. So when the step has no end subtitle,
    /// m_currTutorialStep may already hold the next step by the time the lines after it, and
    /// DelayTime, run.
    /// </summary>
    private void OnClickEvent(GameObject go) {
        if (m_currTutorialStep.m_operationMode == (int)OperationType.E_ON_CLICK) {
            if (m_currColliderTarget != null) {
                Invoke("DelayTime", 0.01f);
            } else {
                Messenger.Broadcast(KKMacro.CST_CURR_STEP_ON_CLICK);
            }

            KKUtils.DestroyGo(m_tempCloneTarget);
            UnactiveEffs();
            StartCoroutine("DoNextStep");

            protocol.GuideStepLogCS finishedStep = new protocol.GuideStepLogCS();
            finishedStep.actionId = m_currTutorialStep.m_id;
            HttpMgr.HttpCmdWaitingRequest<protocol.GuideStepLogCS>(KKNetworkProtocol.ProtocolId.E_RECORD_GUIDE_STEP_6606, finishedStep);
        }
    }

    /// <summary>
    /// SendMessage with DontRequireReceiver does nothing if the target has no OnClick method. If
    /// the tutorial has already advanced, the previous step is the one that was clicked, so its
    /// path-finding flag is checked first; otherwise the current step's flag is used. Either way
    /// the lock window is created with 3600 s.
    /// </summary>
    private void DelayTime() {
        m_currColliderTarget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        if (this.m_currTutorialStep != null && this.m_currTutorialStep.m_id == 800200027)
        {
            KKSceneDataMgr.SharedInstance().Player.AbsoluteTriggerPet();
        }
		
		
		if (this.m_preKKTutorialStep != null) {
            if (this.m_preKKTutorialStep != null && m_preKKTutorialStep.m_isPathFinding) {
                KKLockScreenWindow.Create(3600.0f);
            }
        }
        else if (this.m_currTutorialStep != null && m_currTutorialStep.m_isPathFinding) {
            KKLockScreenWindow.Create(3600.0f);
        }
    }

    private void OnDoubleClickEvent(GameObject go) {

    }

    /// <summary>
    /// The press state is forwarded on both press and release, but the step completes only on
    /// release (press == false).
    /// </summary>
    private void OnPressEvent(GameObject go, bool press) {
        if (m_currTutorialStep.m_operationMode == (int)OperationType.E_ON_PRESS) {
            m_currColliderTarget.SendMessage("OnPress", press, SendMessageOptions.DontRequireReceiver);

            if (!press) {
                KKUtils.DestroyGo(m_tempCloneTarget);
                UnactiveEffs();
                
                StartCoroutine("DoNextStep");
            }
        }
    }
    #endregion

    #region arrow attributes
    /// <summary>
    /// Hides all eight arrows; it is called before each step so no arrow from an earlier step stays
    /// visible.
    /// </summary>
    private void UnactiveAllArrow() {
        m_topArrow.SetActive(false);
        m_rightArrow.SetActive(false);
        m_leftArrow.SetActive(false);
        m_bottomArrow.SetActive(false);
        m_bottomLeftArrow.SetActive(false);
        m_bottomRightArrow.SetActive(false);
        m_topLeftArrow.SetActive(false);
        m_topRightArrow.SetActive(false);
    }

    private void ActiveArrow(int type, string content, Vector3 screenPos, float width, float height) {
        ActiveArrow(type, content, screenPos, width, height, 0, 0);
    }

    /// <summary>
    /// Converts a screen position to UI local coordinates centred at the origin of the 1280x720
    /// reference, with y scaled by the screen aspect. It then moves the arrow to the matching edge
    /// or corner of a width x height box. For example, on a 1920-wide screen with sx = 960, x = 960
    /// * 0.6667 - 640 = 0, and type 1 with width 100 gives x = 50. For a type outside 0 to 8,
    /// targetPos stays zero and no arrow is shown.
    /// </summary>
    private void ActiveArrow(int type, string content, Vector3 screenPos, float width, float height, float offsetX, float offsetY) {
        float pixelScale = 1280 / (float)Screen.width;
        float x = (screenPos.x * pixelScale - 640f) + offsetX;
        float y = (screenPos.y * pixelScale - 360f) * KKUtils.GetScreenAspect() + offsetY;
        Vector3 targetPos = Vector3.zero;
        switch (type) {
            case 0:
            case 1:
                targetPos = new Vector3(x + width * 0.5f,
                                        y,
                                        0);
                break;
            case 2:
                targetPos = new Vector3(x + width * 0.5f,
                                        y + height * 0.5f,
                                        0);
                break;
            case 3:
                targetPos = new Vector3(x,
                                        y + height * 0.5f,
                                        0);
                break;
            case 4:
                targetPos = new Vector3(x - width * 0.5f,
                                        y + height * 0.5f,
                                        0);
                break;
            case 5:
                targetPos = new Vector3(x - width * 0.5f,
                                        y,
                                        0);
                break;
            case 6:
                targetPos = new Vector3(x - width * 0.5f,
                                        y - height * 0.5f,
                                        0);
                break;
            case 7:
                targetPos = new Vector3(x,
                                        y - height * 0.5f,
                                        0);
                break;
            case 8:
                targetPos = new Vector3(x + width * 0.5f,
                                        y - height * 0.5f,
                                        0);
                break;
            default:
                break;
        }
		
		
		
		ActiveArrow(type, content, targetPos);
    }

    /// <summary>
    /// Maps the type to an arrow going counter-clockwise from right (1) in 45-degree steps to
    /// bottom-right (8); 0 is treated as 1. The arrow gets the local position and its child UILabel
    /// shows the text, so every arrow prefab needs a UILabel child.
    /// </summary>
    private void ActiveArrow(int type, string content, Vector3 position) {
        GameObject obj = null;
        switch (type) {
            case 0:
            case 1:
                obj = m_rightArrow;
                break;
            case 2:
                obj = m_topRightArrow;
                break;
            case 3:
                obj = m_topArrow;
                break;
            case 4:
                obj = m_topLeftArrow;
                break;
            case 5:
                obj = m_leftArrow;
                break;
            case 6:
                obj = m_bottomLeftArrow;
                break;
            case 7:
                obj = m_bottomArrow;
                break;
            case 8:
                obj = m_bottomRightArrow;
                break;
            default:
                break;
        }

        if (obj != null) {
            obj.transform.localPosition = position;
			obj.SetActive(true);
			
            UILabel label = obj.GetComponentInChildren<UILabel>();
            label.text = content;
        }
    }
    #endregion

    /// <summary>
    /// Sets every pixel to opaque black one at a time (57,600 SetPixel calls), then uploads the
    /// result to the GPU with Apply.
    /// </summary>
    private void ResetTexture() {
        for (int i = 0; i < m_tex2D.width; ++i) {
            for (int j = 0; j < m_tex2D.height; ++j) {
                m_tex2D.SetPixel(i, j, Color.black);
            }
        }
        m_tex2D.Apply();
    }

    private void SetPixelByRect(Rect rect) {
        SetPixelByRect(rect, Color.black, new Color(0, 0, 0, 0));
    }

    private void SetPixelByRect(Rect rect, Color hilitedColor) {
        SetPixelByRect(rect, Color.black, hilitedColor);
    }

    /// <summary>
    /// Delegates to ResetTexture.
    /// </summary>
    private void SetPixelByRect(Rect rect, Color maskColor, Color hilitedColor) {
        ResetTexture();
    }

    #region DoStep Function
    /// <summary>
    /// Callback passed to KKStoryWindow.AddTalkItem; it releases the dialog wait loops.
    /// </summary>
    private void EndDialog() {
        m_isDialogEnd = true;
    }

    /// <summary>
    /// Both coroutines are stopped by name first, so only one step routine runs at a time. A step
    /// with a positive m_recordStepId that the data manager already marks finished is skipped
    /// straight to DoNextStep, which keeps chaining. Steps with m_recordStepId &lt;= 0 are always
    /// shown.
    /// </summary>
    private void CheckAndDoCurrStep() {
        StopCoroutine("DoStep");
        StopCoroutine("DoNextStep");
        if (m_currTutorialStep.m_recordStepId > 0) {
            if (!KKTutorialDataMgr.SharedInstance().IsStepFinished(m_currTutorialStep.m_recordStepId)) {
                StartCoroutine("DoStep");
            } else {
                StartCoroutine("DoNextStep");
            }
        } else {
            StartCoroutine("DoStep");
        }
    }

    /// <summary>
    /// Hides the overlay, waits for a clear screen and for the target, then plays the opening
    /// dialog and sound. It sizes the overlay collider, places the arrow, clone, effect and
    /// collider over the target, and finally enables the collider so the player can finish the
    /// step.
    /// </summary>
    private IEnumerator DoStep() {
        bool isBuilding = true;

        m_hilitedCollider.gameObject.SetActive(false);
        m_currTarget = null;
        ResetTexture();
        UnactiveAllArrow();
        m_maskRoot.SetActive(false);

        while (true) {
            yield return null;
            // Checked once per frame after a yield: the function-open display, task panel and
            // recharge panel must all be hidden, and the bottom-right battle bar must be showing.
            if (!KKFunctionOpen.IsFunctionOpenActive() &&
                !TorvoNia.Singleton<KKTaskController>.GetInstance().IsActiveTaskPanel() &&
                !KKActiveRechargeData.GetInstance().IsShowActivePanel() &&
                KKBattleBottomRightBarPanel.m_staIsShown == true) {
                break;
            }
        }

        m_currColliderTarget = null;
        // Polls each frame until the step's path resolves to an object that is active in the
        // hierarchy; if it never appears, the coroutine keeps waiting.
        while (true) {
            m_currTarget = GameObject.Find(m_currTutorialStep.m_compenontPath);

            if (m_currTarget != null && !m_currTarget.activeInHierarchy) {
                m_currTarget = null;
            }

            if (m_currTarget != null) {
                m_maskRoot.SetActive(true);
                // For a known city-building path, a focus request for that building is broadcast.
                // Any other path clears isBuilding, which later decides whether the tip effect is
                // shown.
                if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/MineItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_MINE, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/BlackSmithItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/TrainingSchoolItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/ArenaItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_ARENA, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/BastionItem") || m_currTutorialStep.m_compenontPath.Contains("/Root/OnTeamHeroes/avatar")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_BASTION, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/LightTowerItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/LightTempleItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/RiskShopItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP, null);
                }
                else if (m_currTutorialStep.m_compenontPath.Contains("BuildingSet/TradePostItem")) {
                    Messenger.Broadcast<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION, null);
                }
                else {
                    isBuilding = false;
                }
                break;
            }
            yield return null;
        }

        // The dark mask texture is drawn only for steps that ask for a mask.
        if (!m_currTutorialStep.m_needMask) {
            m_uiTexture.enabled = false;
        } else {
            m_uiTexture.enabled = true;
        }
        // m_stepDuration is in milliseconds: 1500 waits 1.5 s.
        if (m_currTutorialStep.m_stepDuration > 0) {
            yield return new WaitForSeconds(m_currTutorialStep.m_stepDuration * 0.001f);
        }

        // active dialog
        if (m_currTutorialStep.m_beginSubtitleId > 0) {
            KKStoryWindow.AddTalkItem(m_currTutorialStep.m_beginSubtitleId, EndDialog);
            m_isDialogEnd = false;
            while (true) {
                if (m_isDialogEnd) {
                    m_isDialogEnd = false;
                    break;
                }
                yield return null;
            }
        }

        // The literal text "null" in the sound field is treated the same as an empty value.
        if (!string.IsNullOrEmpty(m_currTutorialStep.m_dialogSoundFile) && m_currTutorialStep.m_dialogSoundFile != "null") {
            KKSoundMgr.StopUiSoundEffect();
            string sePath = string.Format("Sounds/SoundEffect/Dialog/{0}", m_currTutorialStep.m_dialogSoundFile);
            KKSoundMgr.PlaySeByAb(sePath, false);
        }

        // A mask width of 0 means the size is taken from the target's BoxCollider, and it is
        // written back into the step, so the step keeps it afterwards. If the target has no
        // BoxCollider, the width stays 0 and the overlay collider keeps its previous size.
        if (m_currTutorialStep.m_maskWidth == 0) {
            BoxCollider boxCld = m_currTarget.GetComponent<BoxCollider>();
            if (boxCld != null) {
                m_currTutorialStep.m_maskWidth = (int)boxCld.size.x;
                m_currTutorialStep.m_maskHeight = (int)boxCld.size.y;
                m_hilitedCollider.size = boxCld.size;
            }
        } else {
            m_hilitedCollider.size = new Vector3(m_currTutorialStep.m_maskWidth, m_currTutorialStep.m_maskHeight, 1);
        }

        Vector3 screenPos = KKUtils.GetScreenPos(m_currTarget.transform);
        // A non-zero m_arrowPosX is taken as an absolute local position for the arrow; otherwise
        // the arrow is placed against the target's box with m_arrowPosY as the vertical offset.
        if (m_currTutorialStep.m_arrowPosX != 0) {
            ActiveArrow(m_currTutorialStep.m_arrowRotation, m_currTutorialStep.m_desc, new Vector3(m_currTutorialStep.m_arrowPosX, m_currTutorialStep.m_arrowPosY, 0));
        } else {
            ActiveArrow(m_currTutorialStep.m_arrowRotation, m_currTutorialStep.m_desc, screenPos, m_currTutorialStep.m_maskWidth, m_currTutorialStep.m_maskHeight, m_currTutorialStep.m_arrowPosX, m_currTutorialStep.m_arrowPosY);
        }
        float width = m_currTutorialStep.m_maskWidth;
        float height = m_currTutorialStep.m_maskHeight;
        float pixelScale = 1280 / (float)Screen.width;
        Vector3 targetPos;

        // Non-zero collider offsets give an absolute local position for the clone, the effect and
        // the overlay collider centre. Otherwise the position comes from the target's screen
        // position, using the same conversion as ActiveArrow, and isTrigger is cleared only in
        // that branch.
        if (m_currTutorialStep.m_offsetCollideX != 0 || m_currTutorialStep.m_offsetCollideY != 0) {
            targetPos = new Vector3(m_currTutorialStep.m_offsetCollideX, m_currTutorialStep.m_offsetCollideY, 0);
        } else {
            m_hilitedCollider.isTrigger = false;
            targetPos = new Vector3(screenPos.x * pixelScale - 640f, (screenPos.y * pixelScale - 360f) * KKUtils.GetScreenAspect(), 0);
        }

        // Every BoxCollider on the clone and its children is disabled so input reaches the overlay
        // collider rather than the copy. dontAutoChangeColor keeps the clone's button tint from
        // changing.
        if (m_currTutorialStep.m_needMask) {
            m_tempCloneTarget = Instantiate(m_currTarget);
            m_tempCloneTarget.transform.parent = m_maskRoot.transform;
            m_tempCloneTarget.transform.localPosition = targetPos;
            m_tempCloneTarget.transform.localScale = Vector3.one;

            BoxCollider boxCld = m_tempCloneTarget.GetComponent<BoxCollider>();
            if (boxCld != null) {
                boxCld.enabled = false;
            }

            BoxCollider[] boxArr = m_tempCloneTarget.GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i != boxArr.Length; ++i) {
                boxArr[i].enabled = false;
            }

            UIButton btn = m_tempCloneTarget.GetComponent<UIButton>();
            if (btn != null) {
                btn.dontAutoChangeColor = true;
            }
        }

        // The tip effect is moved and shown, if the step enables it, only for targets that are not
        // city buildings.
        if (isBuilding) {
        }
        else {
            m_btnsEff.SetActive(m_currTutorialStep.m_isEffActive);
            m_btnsEff.transform.localPosition = targetPos;
        }
		
        // m_colliderName is looked up as a child path under m_compenontPath.
        if (!string.IsNullOrEmpty(m_currTutorialStep.m_colliderName) && m_currTutorialStep.m_colliderName != "null") {
            m_currColliderTarget = GameObject.Find(string.Format("{0}/{1}", m_currTutorialStep.m_compenontPath, m_currTutorialStep.m_colliderName));
        } else {
            m_currColliderTarget = m_currTarget;
        }

        // The rect is in texture pixels, a quarter of reference pixels, shifted by the step's
        // arrow offsets.
        float topLeftX = (screenPos.x * pixelScale - width * 0.5f - m_currTutorialStep.m_arrowPosX) * 0.25f;
        float topLeftY = (screenPos.y * pixelScale + height * 0.5f + m_currTutorialStep.m_arrowPosY) * 0.25f;
        Rect rect = new Rect(topLeftX, topLeftY, width * 0.25f, height * 0.25f);

        m_hilitedCollider.center = targetPos;
		
        // The overlay collider is enabled only after its size and centre are set, so no click can
        // arrive before the step is ready.
        m_hilitedCollider.gameObject.SetActive(true);
        SetPixelByRect(rect);
    }

    /// <summary>
    /// Shows the closing subtitle, if any, and reports the step. It then moves to the next step, or
    /// waits for a battle when the guide needs one, reports the guide, and hides the manager.
    /// </summary>
    private IEnumerator DoNextStep() {
        //show over sub dialog
        if (m_currTutorialStep.m_endSubtitleId > 0) {
            UnactiveAllArrow();
            m_maskRoot.SetActive(false);
            // Waits for the function-open display to close before queuing the closing subtitle,
            // then blocks until EndDialog.
            while (true) {
                yield return null;
                if (!KKFunctionOpen.IsFunctionOpenActive()) {
                    break;
                }
            }
            KKStoryWindow.AddTalkItem(m_currTutorialStep.m_endSubtitleId, EndDialog);
            m_isDialogEnd = false;
            while (true) {
                if (m_isDialogEnd) {
                    m_isDialogEnd = false;
                    break;
                }
                yield return null;
            }
            
        }

        // Reported only when the step carries a record id and asks to be recorded, which matches
        // the skip check in CheckAndDoCurrStep.
        if (m_currTutorialStep.m_recordStepId > 0 && m_currTutorialStep.m_needRecord) {
            protocol.GuideStepCompleteCS finishedStep = new protocol.GuideStepCompleteCS();
            finishedStep.stepId = m_currTutorialStep.m_recordStepId;
            HttpMgr.HttpCmdWaitingRequest<protocol.GuideStepCompleteCS>(KKNetworkProtocol.ProtocolId.E_RECORD_GUIDE_STEP_6605, finishedStep);
        }
        if (m_currTutorialStep.m_nextStepId > 0) {
            // When the guide's end step is reached but further steps remain, the guide is marked
            // finished and reported here, and the chain continues. When the chain later ends, the
            // m_isFinished branch below skips a second report.
            if (m_currTutorialInfo.m_endStepId == m_currTutorialStep.m_id && !m_currTutorialInfo.m_isCompleteNeedBattleFinish) {
                m_currTutorialInfo.m_isFinished = true;
                FinishedTutorialNetworkReq();
            }

            m_preKKTutorialStep = m_currTutorialStep;
            m_currTutorialStep = KKTutorialDataMgr.SharedInstance().GetStep(m_currTutorialStep.m_nextStepId);

            CheckAndDoCurrStep();
        } else {
            if (!m_currTutorialInfo.m_isFinished) {
                if (m_currTutorialInfo.m_isCompleteNeedBattleFinish) {
                    m_maskRoot.SetActive(false);
                    // Waits each frame for the battle-finished message, then clears the flag so it
                    // is not reused by the next wait.
                    while (true) {
                        if (m_isBattleFinished) {
                            m_isBattleFinished = false;
                            break;
                        }
                        yield return null;
                    }
                }

                m_preKKTutorialStep = null;
                FinishedTutorialNetworkReq();
                
                KKTutorialDataMgr.SharedInstance().AddFinishedTrlId(m_currTutorialInfo.m_id);
                yield return null;

                // Deactivating the GameObject also stops any coroutine running on it, which ends
                // this one after the broadcasts below.
                gameObject.SetActive(false);
                m_maskRoot.SetActive(false);
                m_isTutorialIdle = true;

                Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
                Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, m_currTutorialInfo);
            } else {
                KKTutorialDataMgr.SharedInstance().AddFinishedTrlId(m_currTutorialInfo.m_id);
                m_preKKTutorialStep = null;
                yield return null;

                gameObject.SetActive(false);
                m_maskRoot.SetActive(false);
                m_isTutorialIdle = true;

                Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
                Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, m_currTutorialInfo);
            }
        }
    }

    /// <summary>
    /// No completion request is sent while KKAppManager.m_staIsFirstBattle is true.
    /// </summary>
    private void FinishedTutorialNetworkReq() {
        if (!KKAppManager.m_staIsFirstBattle) {
            protocol.GuideCompleteCS finishedInfo = new protocol.GuideCompleteCS();
            finishedInfo.guideId = m_currTutorialInfo.m_id;
            HttpMgr.HttpCmdWaitingRequest<protocol.GuideCompleteCS>(KKNetworkProtocol.ProtocolId.E_COMLETED_GUIDE_6604, finishedInfo);
        }
    }
    #endregion

    /// <summary>
    /// Rejects the id of the guide already recorded in m_currGuideId and logs an error; otherwise
    /// it looks up the info and starts it.
    /// </summary>
    private void _StartGuide(int guideId) {
        if (m_currGuideId == guideId) {
            Debug.LogError("_StartGuide, this guide is processing now id=" + guideId);
            return;
        }
        KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetInfo(guideId);
        _StartGuide(info);
    }

    /// <summary>
    /// The idle flag is taken before the info is checked. When a first step exists, the start is
    /// broadcast, the overlay is hidden and the first step runs; otherwise an error is logged and
    /// the object is deactivated.
    /// </summary>
    private void _StartGuide(KKTutorialInfo info) {
        if (!m_isTutorialIdle) {
            return;
        }
        m_isTutorialIdle = false;

        m_currTutorialInfo = info;
        if (m_currTutorialInfo != null) {
            m_currTutorialInfo.m_isFinished = false;

            m_currGuideId = m_currTutorialInfo.m_id;
            m_currTutorialStep = KKTutorialDataMgr.SharedInstance().GetFirstStep(m_currTutorialInfo);
            if (m_currTutorialStep != null) {
                Messenger.Broadcast(KKMacro.CST_START_TUTORIAL);
                gameObject.SetActive(true);
                m_hilitedCollider.gameObject.SetActive(false);
                UnactiveAllArrow();
                m_maskRoot.SetActive(false);

                CheckAndDoCurrStep();

            } else {
                Debug.LogError("_StartGuide, step is not exist...id=" + m_currTutorialInfo.m_startStepId);
                gameObject.SetActive(false);
            }
        } else {
            Debug.LogError("_StartGuide, guide info is not exist...id");
            gameObject.SetActive(false);
        }
    }

    #region static function
    /// <summary>
    /// Destroys the manager; OnDestroy clears m_self and the idle flag.
    /// </summary>
    public static void DestroyWindow() {
        if (m_self != null) {
            Destroy(m_self.gameObject);
        }
    }

    /// <summary>
    /// If no instance exists, one is created from the prefab, moved away from the origin, and its
    /// component is stored before the guide is started.
    /// </summary>
    public static void StartGuide(KKTutorialInfo info) {
        if (m_self == null) {
            GameObject obj = Instantiate(Resources.Load("CommonWindows/Tutorial UI Root")) as GameObject;
            obj.transform.position = new Vector3(-100, -100, 100);

            m_self = obj.GetComponent<KKTutorialMgr>();
        }
        m_self._StartGuide(info);
    }

    /// <summary>
    /// Starts the pending first-tutorial info, then clears it.
    /// </summary>
    private static void ComfirmStopAllTutorial() {
        StartGuide(KKTutorialMgr.m_forFirstTutorialInfo);
        KKTutorialMgr.m_forFirstTutorialInfo = null;
    }

    /// <summary>
    /// Sends a guide-complete request with id -1.
    /// </summary>
    private static void CancelStopAllTutorial() {
        protocol.GuideCompleteCS finishedInfo = new protocol.GuideCompleteCS();
        finishedInfo.guideId = -1;
        HttpMgr.HttpCmdWaitingRequest<protocol.GuideCompleteCS>(KKNetworkProtocol.ProtocolId.E_COMLETED_GUIDE_6604, finishedInfo);
    }

    /// <summary>
    /// Does nothing when tutorials are skipped or the function-open display is active. Otherwise it
    /// picks a runnable city guide, closes any expanded fold menus on the city and field panels,
    /// hides the city fold button, then starts the guide.
    /// </summary>
    public static void CheckAndDoCityTutorial()
    {
        if (KKTutorialDataMgr.SharedInstance().IsSkipTutorial)
        {
            return;
        }
        if (!KKFunctionOpen.IsFunctionOpenActive()) {
            KKTutorialMgr.m_forFirstTutorialInfo = KKTutorialDataMgr.SharedInstance().GetCityCanDoInfo(true);
            if (KKTutorialMgr.m_forFirstTutorialInfo == null) {
                return;
            }
            if (KKCityMainUICtrl.GetInstance() != null && KKCityMainUICtrl.GetInstance().FoldBtnIsOn) {
                KKCityMainUICtrl.GetInstance().FoldBtnOnClick(null);
            }

            if (KKFieldStatePanel.GetInstance() != null && KKFieldStatePanel.GetInstance().FoldBtnIsOn)
            {
                KKFieldStatePanel.GetInstance().FoldBtnOnClick(null);
            }
            if (KKCityMainUICtrl.GetInstance() != null) {
                KKCityMainUICtrl.GetInstance().HideFoldBtn();
            }
            StartGuide(m_forFirstTutorialInfo);
            KKTutorialMgr.m_forFirstTutorialInfo = null;
        }
    }

    /// <summary>
    /// Starts the battle-start guide for the level, if the data manager returns one and tutorials
    /// are not skipped.
    /// </summary>
    public static void CheckAndDoBattleStartTutorial(int levelId) {
        if (KKTutorialDataMgr.SharedInstance().IsSkipTutorial)
        {
            return;
        }
        KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetBattleStartCanDoInfo(levelId, true);
        if (info == null) {
            return;
        }

        StartGuide(info);
    }

    /// <summary>
    /// Starts the battle-end guide, if the data manager returns one and tutorials are not skipped.
    /// </summary>
    public static void CheckAndDoBattleEndTutorial() {
        if (KKTutorialDataMgr.SharedInstance().IsSkipTutorial)
        {
            return;
        }
        KKTutorialInfo info = KKTutorialDataMgr.SharedInstance().GetBattleEndCanDoInfo();
        if (info == null) {
            return;
        }

        StartGuide(info);
    }

    /// <summary>
    /// Destroys the manager, the same way DestroyWindow does.
    /// </summary>
    public static void Release() {
        if (m_self != null) {
            Destroy(m_self.gameObject);
        }
    }
    #endregion
}
