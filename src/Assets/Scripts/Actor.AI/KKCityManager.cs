/*
 * Drives the main city scene's startup and tutorial flow. Start makes the UI windows visible,
 * shows a lock screen for 0.5 s, preloads three window prefabs, schedules
 * Resources.UnloadUnusedAssets every 60 seconds and creates the background download manager.
 * OnEnable subscribes to the two tutorial-finished messages and schedules CheckTutorial for 0.1 s
 * later. OnDisable removes the same two handlers, so the add and remove calls must stay paired.
 * CheckTutorial keeps polling every 0.1 s while a function-open, task or recharge panel is showing
 * and guides remain, then runs the strong and weak city tutorials.
 */
using UnityEngine;
using protocol;

/// <summary>
/// 主城统一管理器
/// </summary>
public class KKCityManager : MonoBehaviour
{
    #region 生命周期
    void Start()
    {
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_VISABLE, true);
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_HIDE_TOP_WINDOW, false);
        KKLockScreenWindow.Create(0.5f);
        KKAppManager.m_staIsFirstBattle = false;
        PreloadUiReses();

        // The method is invoked by its string name, so renaming ReleaseUnUsedAssets without
        // updating this string breaks the call without a compile error; the first call comes after
        // 60 s.
        InvokeRepeating("ReleaseUnUsedAssets", 60, 60);

        KKBgDownloadMgr.Create();
    }

    private void SetGuid()
    {
        KKTutorialMgr.StartGuide(
            KKTutorialDataMgr.SharedInstance().GetInfo(800100021));    
    }

    private void ReleaseUnUsedAssets()
    {
        Resources.UnloadUnusedAssets();
    }

    void OnEnable()
    {
        Messenger.AddListener<LocalDataProto.KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, FinishedTutorialMsgProc);
        Messenger.AddListener(KKMacro.CST_FINISHED_WEAK_TUTORIAL, FinishedWeakTutorialProc);

        Invoke("CheckTutorial", 0.1f);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<LocalDataProto.KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, FinishedTutorialMsgProc);
        Messenger.RemoveListener(KKMacro.CST_FINISHED_WEAK_TUTORIAL, FinishedWeakTutorialProc);
    }
    
    void OnDestroy()
    {
        PmMapDataMgr.UnloadBundles();
    }
    #endregion

    #region MsgProc
    private void PreloadUiReses()
    {
        Resources.Load("UIWindows/CharacterWindow");

        Resources.Load("Windows/KKShop");
        Resources.Load("Windows/KKMailbox");
    }
    
    /// <summary>
    /// Overload with no parameters, used by callers without tutorial info; it passes null, so the
    /// id check below is skipped.
    /// </summary>
    private void FinishedTutorialMsgProc()
    {
        FinishedTutorialMsgProc(null);
    }
    
    private void FinishedTutorialMsgProc(LocalDataProto.KKTutorialInfo info)
    {
        if(KKTutorialDataMgr.IsFinalForceGuide(info))
        {
            KKNoticesWindow.Create();
        }

        // The next guide is checked only when no UI window is open, or when the data manager
        // allows the next guide after this one.
        if(KKUIWindowMgr.SharedInstance().IsEmpty() ||
           KKTutorialDataMgr.SharedInstance().CheckIfCanDoNextGuideWhenFinished(info))
        {
            CheckTutorial();
        }

        // Finishing tutorial 800100003 reports guide id 800100004 to the server, not the id that
        // just finished.
        if (info != null && info.m_id == 800100003)
        {
            GuideCompleteCS cs = new GuideCompleteCS();
            cs.guideId = 800100004;

            HttpMgr.HttpCmdWaitingRequest(KKNetworkProtocol.ProtocolId.E_COMLETED_GUIDE_6604, cs);
        }
    }

    private void FinishedWeakTutorialProc()
    {
        if (KKUIWindowMgr.SharedInstance().IsEmpty())
        {
            CheckCityWeakTutorial();
        }
    }

    #endregion
    
    #region Temp static Api
    
    private void CheckTutorial()
    {
        // Cancels any pending scheduled call first, so a direct call from the finished handler
        // does not also run the one queued by OnEnable.
        CancelInvoke("CheckTutorial");
        // While one of these panels is up, the check is retried every 0.1 s until the panel goes
        // away or all guides are finished.
        if(KKFunctionOpen.IsFunctionOpenActive() || TorvoNia.Singleton<KKTaskController>.GetInstance().IsActiveTaskPanel()
            || KKActiveRechargeData.GetInstance().IsShowActivePanel())
        {
            if (!KKTutorialDataMgr.SharedInstance().IsAllGuideFinished())
            {
                Invoke("CheckTutorial", 0.1f);
            }

            return;
        }
        CheckCityTutorial();
        CheckCityWeakTutorial();
    }

    private void CheckCityTutorial()
    {
        KKTutorialMgr.CheckAndDoCityTutorial();
    }
    
    private void CheckCityWeakTutorial()
    {
        KKWeakTutorialMgr.CheckAndDoCityTutorial();
    }
    #endregion
}
