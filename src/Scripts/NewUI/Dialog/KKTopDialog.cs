/*
 * Shows a dialog bubble that follows a point in the 3D scene and types out a list of lines one at
 * a time. Once the last line is dismissed, it acts on the current player state: it starts a
 * battle, completes a task, opens a reward, submit or function window, or sends the NPC back. Taps
 * reach it through the DIALOG_TOUCH_SCENE message or through the ContinueDialog coroutine, which
 * polls the mouse. Both paths share dialogList, m_index and m_IsFinishEff, and only FinishEff
 * moves m_index forward. Awake must run before any Show call, because it looks up the child
 * objects and cameras these methods use.
 */
using protocol;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;
using UnityEngine;

public class KKTopDialog: MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one callers reach.
    /// </summary>
    public static KKTopDialog Instance { get; private set; }
    private UIFollowTarget m_followTarget;
    /// <summary>
    /// The Show methods assign the caller's list here by reference, so the caller's later edits to
    /// that list show up in the dialog.
    /// </summary>
    private List<string> dialogList = new List<string>();

    private UILabel m_DialogLabel;
    private TypewriterEffect m_DIalogShowEff;
    private TweenScale m_Tween;

    private Transform m_DialogPanel;
    private int m_index;

    /// <summary>
    /// Exit flag for the ContinueDialog loop. It is cleared when the dialog closes or HideTopDialog
    /// runs.
    /// </summary>
    private bool m_IsContinue = true;
    /// <summary>
    /// True once typing of the current line has ended. A tap while it is false only stops the
    /// typewriter, and a tap while it is true moves on or closes.
    /// </summary>
    private bool m_IsFinishEff;

    /// <summary>
    /// Stored by ShowTopDialogPanel and read at close in the Dialog state to choose between
    /// completing a task, opening the reward panel or resetting the state.
    /// </summary>
    private KKLocalNpc localnpc;
    private bool isAfter;

    void Awake()
    {
        Instance = this;
        m_DialogPanel = transform.Find("TopDialog");
        m_followTarget = m_DialogPanel.GetComponent<UIFollowTarget>();
        // UIFollowTarget needs the UI camera and the world camera to project the target's position
        // onto the UI. Both scene paths must exist when Awake runs.
        m_followTarget.uiCamera = GameObject.Find("CityUIRoot/Camera").GetComponent<Camera>();
        m_followTarget.gameCamera = GameObject.Find("Camera/FollowCamera").GetComponent<Camera>();
        m_DialogLabel = m_DialogPanel.Find("DialogLabel").GetComponent<UILabel>();
        m_DIalogShowEff = m_DialogPanel.Find("DialogLabel").GetComponent<TypewriterEffect>();
        m_Tween = m_DialogPanel.GetComponent<TweenScale>();

        // Paired with the RemoveListener call in OnDestroy, so the messenger does not keep calling
        // a destroyed object.
        Messenger.AddListener(KKMacro.DIALOG_TOUCH_SCENE, OnTouchDialogScene);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.DIALOG_TOUCH_SCENE, OnTouchDialogScene);
    }

    void OnTouchDialogScene()
    {
        // The first tap on a line that is still typing only stops the effect. The text and m_index
        // stay unchanged.
        if (!m_IsFinishEff)
        {
            m_DIalogShowEff.enabled = false;
            m_IsFinishEff = true;
        }
        else if (m_index >= dialogList.Count)
        {
            // The dialog closes here: the panel shrinks back and the counters reset, so the next
            // Show call starts clean.
            m_Tween.PlayReverse();
            m_DIalogShowEff.enabled = false;
            m_index = 0;
            m_IsContinue = false;
            m_IsFinishEff = false;
            // The main task's data is used only when the city task window exists. Otherwise null
            // goes to CheckTaskComponent and to the branches below.
            TaskData data = null;
            if (KKCityTaskWindow.getInstance() != null)
            {
                data = KKCityTaskWindow.getInstance().MainTask.data;
            }

            bool isComplete = KKTaskItem.CheckTaskComponent(data);

            switch (KKSceneDataMgr.playerState)
            {
                case KKSceneDataMgr.PlayerState.EnterBattle:
                    KKSoundMgr.StopBgMusic();
                    // The interacting NPC must be set in EnterBattle. When its m_type is 4, it is
                    // cast to KKPlayerNpc and the champion battle uses the champion loader's card
                    // list and target.
                    KKLocalNpc mKKLocalNpc = KKSceneDataMgr.currentInteraction.LocalNpcData;
                    if (mKKLocalNpc.m_type == 4)
                    {
                        KKPlayerNpc mkknpc = (KKPlayerNpc) KKSceneDataMgr.currentInteraction;
                        KKBattleManager.OnChampionBattle(mkknpc.index, KKChampionLoadMgr.instance.cardList, KKChampionLoadMgr.instance.mChampionTarget);
                    }
                    else
                    {
                        KKBattleManager.OnNpcBattle(mKKLocalNpc);
                    }
                    break;
                case KKSceneDataMgr.PlayerState.Dialog:
                    // This branch is taken only when ShowTopDialogPanel was given an npc. localnpc
                    // takes priority over isAfter.
                    if (localnpc != null)
                    {
                        if (isComplete)
                        {
                            TorvoNia.Singleton<KKTaskController>.GetInstance()
                                .CompleteTask(data, true, null);
                        }
                        else
                        {
                            // The player state returns to normal (or fishing-ready) half a second
                            // later instead of at once.
                            Invoke("DelaySetPlayerState",0.5f);
                        }
                    }
                    else if (isAfter)
                    {
                        TorvoNia.Singleton<KKTaskController>.GetInstance().CreateRewardPanel();
                    }
                    else
                    {
                        Invoke("DelaySetPlayerState", 0.5f);
                        // A particular main-task id also opens the notices window after this
                        // dialog.
                        if (data != null && data.taskId == 200100005)
                        {
                            KKNoticesWindow.Create();
                        }
                    }
                    break;
                case KKSceneDataMgr.PlayerState.SubmitPet:
                    // A task window opens only if the task check passes and task data was found. A
                    // failed check resets the state after a delay.
                    if (isComplete)
                    {
                        if (data != null)
                        {
                            KKTaskSubmitWindow.Create(data.targetId, data.target, data.id);
                        }
                    }
                    else
                    {
                        Invoke("DelaySetPlayerState",0.5f);
                    }
                    break;
                case KKSceneDataMgr.PlayerState.Backing:
                    // The scene music is restarted before the NPC is sent back to its base
                    // position.
                    KKSceneMgr.Instance.PlayCurrentSceneBgmRes(true);
                    KKSceneDataMgr.currentInteraction.BackBasePos();
                    break;
                case KKSceneDataMgr.PlayerState.OpenActive:
                    if (KKSceneDataMgr.currentInteraction != null)
                    {
                        // The state is set to Normal before the function UI opens. The UI style
                        // comes straight from the NPC's m_funcType.
                        KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
                        KKSingleton<KKUIDataMgr>.Instance.OpenUI((OpenUIStyle)KKSceneDataMgr.currentInteraction.LocalNpcData.m_funcType);
                    }
                    break;
                default:
                    break;
            }
            // A pending tutorial step is reported finished once and then its flag is cleared.
            if (KKSceneDataMgr.isAfterDialog)
            {
                Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
                KKSceneDataMgr.isAfterDialog = false;
            }
            // DIALOG_FINISH is broadcast after the state handling has run. ContinueDialog does not
            // send it.
            Messenger.Broadcast(KKMacro.DIALOG_FINISH);
        }
        else
        {
            // The typewriter is cleared before the next line goes into the label, so the line is
            // typed again from the start.
            m_DIalogShowEff.Clear();
            m_DialogLabel.text = dialogList[m_index];
            m_IsFinishEff = false;
            m_DIalogShowEff.enabled = true;
        }
    }

    /// <summary>
    /// Starts an NPC conversation. If the list is empty, it only resets the player state and does
    /// nothing else.
    /// </summary>
    public void ShowTopDialogPanel(List<string> dialogStr, Transform showPoint, KKLocalNpc npc = null, bool _isAfter = false)
    {
        if (dialogStr == null || dialogStr.Count == 0)
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            return;
        }
        Messenger.Broadcast(KKMacro.DIALOG_START);
        KKLockScreenWindow.Hide();
        showPoint.localPosition = new Vector3(0, 3.5f, -0.3f);
        m_followTarget.target = showPoint;
        // Dialog is set only when no special state is pending, so a battle, submit, back or open
        // state survives until the dialog closes.
        if (KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.EnterBattle
            && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.SubmitPet
            && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.Backing
            && KKSceneDataMgr.playerState != KKSceneDataMgr.PlayerState.OpenActive
            )
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Dialog;
        }
        KKPlayerControllerEntity PlayerController = KKSceneDataMgr.SharedInstance().Player;
        KKNpc npc1 = KKSceneDataMgr.currentInteraction;
        PlayerController.StopMove();

        // Without an interacting NPC, the state goes back to Normal and no text is shown, even
        // though DIALOG_START was already broadcast.
        if (npc1 == null)
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
            return;
        }

        // Each side turns toward the other while keeping its own height, so the turn stays in the
        // horizontal plane.
        PlayerController.transform.LookAt(new Vector3(npc1.transform.position.x, PlayerController.transform.position.y, npc1.transform.position.z));
        npc1.transform.LookAt(new Vector3(PlayerController.transform.position.x, npc1.transform.position.y, PlayerController.transform.position.z));
        // NPCs whose m_type is not 4 play their interaction animation and switch back to idle 2.4
        // seconds later.
        if (KKSceneDataMgr.currentInteraction.LocalNpcData.m_type != 4)
        {
            KKGameEntityUtils.PlayAnimation(KKSceneDataMgr.currentInteraction.NpcAnimation, "interaction", 0.3f, false);
            Invoke("StopAnimation", 2.4f);
        }

        m_DIalogShowEff.Clear();
        dialogList = dialogStr;
        m_index = 0;
        m_followTarget.enabled = true;
        m_DialogLabel.text = dialogList[m_index];
        m_Tween.enabled = true;
        m_Tween.PlayForward();
        m_DIalogShowEff.enabled = true;
        m_IsContinue = true;
        localnpc = npc;
        isAfter = _isAfter;
    }

    /// <summary>
    /// Loops the NPC's idle animation and cancels any other pending StopAnimation calls.
    /// </summary>
    void StopAnimation()
    {
        if (KKSceneDataMgr.currentInteraction != null)
        {
            KKGameEntityUtils.PlayAnimation(KKSceneDataMgr.currentInteraction.NpcAnimation, "idle", 0.3f, true);
        }
        CancelInvoke("StopAnimation");
    }

    /// <summary>
    /// A simpler display that shows a lock screen for 30 and places the bubble slightly lower. It
    /// leaves the player state alone and broadcasts nothing. dialogStr must hold at least one line,
    /// because index 0 is read without a check.
    /// </summary>
    public void ShowTopDialog(List<string> dialogStr, Transform showPoint)
    {
        KKLockScreenWindow.Create(30f);
        showPoint.localPosition = new Vector3(0, 3, -0.3f);
        KKSceneDataMgr.SharedInstance().Player.StopMove();
        m_DIalogShowEff.Clear();
        dialogList = dialogStr;
        m_index = 0;
        m_followTarget.target = showPoint;
        m_followTarget.enabled = true;
        m_DialogLabel.text = dialogList[m_index];
        m_Tween.enabled = true;
        m_Tween.PlayForward();
        m_DIalogShowEff.enabled = true;
        m_IsContinue = true;
    }

    /// <summary>
    /// Closes the dialog without running any player-state handling, and stops a ContinueDialog
    /// coroutine that was started by name.
    /// </summary>
    public void HideTopDialog()
    {
        StopCoroutine("ContinueDialog");
        m_Tween.PlayReverse();
        m_DIalogShowEff.enabled = false;
        m_index = 0;
        m_IsContinue = false;
        m_IsFinishEff = false;
    }

    /// <summary>
    /// Waits 1.333 seconds before calling the scene manager's HealingPM.
    /// </summary>
    IEnumerator DelayReceive()
    {
        yield return new WaitForSeconds(1.333f);
        KKSceneMgr.Instance.HealingPM();
    }
    /// <summary>
    /// Advances m_index only on the first call for a line, so repeated calls before the next line
    /// is shown cannot skip lines. The typewriter is turned off every time.
    /// </summary>
    public void FinishEff()
    {
        if (!m_IsFinishEff)
        {
            m_IsFinishEff = true;
            m_index++;
        }
        m_DIalogShowEff.enabled = false;
    }

    /// <summary>
    /// A polling version of OnTouchDialogScene that checks the left mouse button once per frame. It
    /// takes npc and isAfter as arguments instead of reading the fields.
    /// </summary>
    IEnumerator ContinueDialog(KKLocalNpc npc, bool isAfter)
    {
        while (true)
        {
            do
            {
                // Waits one frame at a time until a left-button press, so at most one tap is
                // handled per frame.
                yield return 0;
            } while (!Input.GetMouseButtonDown(0));

            if (!m_IsFinishEff)
            {
                m_DIalogShowEff.enabled = false;
                m_IsFinishEff = true;
            }
            else if (m_index >= dialogList.Count)
            {
                m_Tween.PlayReverse();
                m_DIalogShowEff.enabled = false;
                m_index = 0;
                m_IsContinue = false;
                m_IsFinishEff = false;
                TaskData data = null;
                if (KKCityTaskWindow.getInstance() != null)
                {
                    data = KKCityTaskWindow.getInstance().MainTask.data;
                }
                bool isComplete = KKTaskItem.CheckTaskComponent(data);
                switch (KKSceneDataMgr.playerState)
                {
                    case KKSceneDataMgr.PlayerState.EnterBattle:
                        KKSoundMgr.StopBgMusic();
                        KKLocalNpc mKKLocalNpc = KKSceneDataMgr.currentInteraction.LocalNpcData;
                        // Unlike the message path, this path always starts a plain NPC battle,
                        // whatever the NPC's type.
                        KKBattleManager.OnNpcBattle(mKKLocalNpc);
                        break;
                    case KKSceneDataMgr.PlayerState.Dialog:
                        if (npc != null)
                        {
                            if (isComplete)
                            {
                                TorvoNia.Singleton<KKTaskController>.GetInstance()
                                    .CompleteTask(data, true, null);
                            }
                            else
                            {
                                Invoke("DelaySetPlayerState", 0.5f);
                            }
                        }
                        else if (isAfter)
                        {
                            TorvoNia.Singleton<KKTaskController>.GetInstance().CreateRewardPanel();
                        }
                        else
                        {
                            Invoke("DelaySetPlayerState", 0.5f);
                            // Here the notices window depends on the task model's quest id and
                            // also on the task check passing.
                            KKTaskModel model = KKCityTaskWindow.getInstance().MainTask.model;
                            if (model != null && model.questId == 200100006 && isComplete)
                            {
                                KKNoticesWindow.Create();
                            }
                        }

                        break;
                    case KKSceneDataMgr.PlayerState.SubmitPet:
                        if (isComplete)
                        {
                            if (data != null)
                            {
                                KKTaskSubmitWindow.Create(data.targetId, data.target, data.id);
                            }
                        }
                        else
                        {
                            Invoke("DelaySetPlayerState", 0.5f);
                        }
                        break;
                    case KKSceneDataMgr.PlayerState.Backing:
                        KKSceneMgr.Instance.PlayCurrentSceneBgmRes(true);
                        KKSceneDataMgr.currentInteraction.BackBasePos();
                        break;
                    case KKSceneDataMgr.PlayerState.OpenActive:
                        if (KKSceneDataMgr.currentInteraction != null)
                        {
                            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
                            KKSingleton<KKUIDataMgr>.Instance.OpenUI((OpenUIStyle)KKSceneDataMgr.currentInteraction.LocalNpcData.m_funcType);
                        }
                        break;
                    default:
                        break;
                }
                if (KKSceneDataMgr.isAfterDialog)
                {
                    Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
                    KKSceneDataMgr.isAfterDialog = false;
                }
                // Stopping by name affects only coroutines started by name. The m_IsContinue check
                // below also ends this loop.
                StopCoroutine("ContinueDialog");
            }
            else
            {
                m_DIalogShowEff.Clear();
                m_DialogLabel.text = dialogList[m_index];
                m_IsFinishEff = false;
                m_DIalogShowEff.enabled = true;
            }

            if (!m_IsContinue)
                break;
        }
    }

    /// <summary>
    /// Called through Invoke. Areas whose m_areaType is 6 return the player to FishingReady and all
    /// other areas return to Normal.
    /// </summary>
    private void DelaySetPlayerState()
    {
        if (KKSceneMgr.Instance.AreaInfo.m_areaType == 6)
        {
            int state = (int)KKSceneDataMgr.PlayerState.FishingReady;
            KKSceneDataMgr.playerState = (KKSceneDataMgr.PlayerState)state;
        }
        else
        {
            KKSceneDataMgr.playerState = KKSceneDataMgr.PlayerState.Normal;
        }
    }
}
