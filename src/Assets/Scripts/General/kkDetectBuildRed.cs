/*
 * Tracks when the arena building's red point should show in the city, based on arena info replies
 * (protocol 1601). If the challenge cooldown is over and challenges remain, the red point shows at
 * once. If challenges remain but the cooldown is still running, Update counts the remaining time
 * down and shows the point when it reaches zero. In every other case, the point is cleared.
 */
using UnityEngine;
using LocalDataProto;
using KKNetworkProtocol;
using protocol;

public class kkDetectBuildRed : MonoBehaviour
{
 private bool m_ArenaRedShow;
 /// <summary>
 /// Seconds left before the red point appears. Update counts it down only while m_ArenaRedShow is
 /// true.
 /// </summary>
 private float m_ArenaRedTime;
 private float m_elapsedTime = 0;
	// Use this for initialization
	void Start ()
	{
        Messenger.AddListener<KKNetworkProtocol.KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnDetectBuildRed);
        m_ArenaRedShow = false;
        m_ArenaRedTime = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (m_ArenaRedShow)
	    {
            // Example: a reply with remainingChallengeTime 30 shows the red point about 30 seconds
            // later.
            m_ArenaRedTime = m_ArenaRedTime - Time.deltaTime;
            if (m_ArenaRedTime <= 0)
            {
                m_ArenaRedShow = false;
                SetArenaRed();
            }
	    }
	}

    void SetArenaRed()
    {
        // When the city UI is missing, only the m_ArenaRed flag is set on the UI system. The point
        // itself is not placed here.
        if (GameObject.Find("CityUIRoot"))
        {
            KKSetRedPoint.GetInstance().SetCityRedPoint(RenPointStyle.E_REDPOINT_ARENACITY, GameObject.Find("CityUIRoot/ChildRoot/CityMapPanel/BuidingPanel/Scroll View(Layer1)/Root/BuildingSet/ArenaItem/BuildLogo/Background").transform, new Vector3(0, -72, 0));
            KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_ARENA, 1);
        }
        else
        {
            KKSingleton<KKUISystem>.Instance.m_ArenaRed = true;
        }
    }   

    void OnDetectBuildRed(KKNetworkProtocol.KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_ARENAS_MSG_1601:
                // A non-zero code shows the server error message and leaves all red-point state
                // unchanged.
                if (msgCntx.code != 0)
                {
                    ErrSC errorMsg = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errorMsg.msg);
                    return;
                }

                ArenaInfoSC arenaInfo = new ArenaInfoSC();
                KKProtocol.PBDeserialize<ArenaInfoSC>(arenaInfo, msgCntx.cmd);
                // remainingChallengeTime is the cooldown and remainingChallengeTimes is the count
                // of challenges left. Zero cooldown decides right away whether to show the point
                // or clear it.
                if (arenaInfo.remainingChallengeTime == 0)
                {
                    if (arenaInfo.remainingChallengeTimes > 0)
                    {
                        SetArenaRed();
                        m_ArenaRedShow = false;
                    }
                    else
                    {
                        m_ArenaRedShow = false;
                        KKSingleton<KKUISystem>.Instance.m_ArenaRed = false;
                        KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ARENACITY);
                        KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_ARENA, 0);
                    }
                }
                else
                {
                    if (arenaInfo.remainingChallengeTimes > 0)
                    {
                        // Clearing below hides the point while the countdown runs. Update shows it
                        // again when the time runs out.
                        m_ArenaRedTime = arenaInfo.remainingChallengeTime;
                        m_ArenaRedShow = true;
                    }
                    else
                    {
                        m_ArenaRedShow = false;
                    }
                    KKSingleton<KKUISystem>.Instance.m_ArenaRed = false;
                    KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_ARENACITY);
                    KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_ARENA, 0);
                }
                
                break;

            default:
                break;
        }
    }
}
