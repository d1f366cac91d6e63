/*
 * Builds and refreshes statue figures in one scene from a server statue list, and lets the player
 * like or inspect them. CreateStatue either reinitialises the entities already cached in
 * KKSceneDataMgr's Temps list or, when none exist, instantiates a base, shadow and player model
 * per entry and attaches a KKStatueControllerEntity to each. InitStatueInfo then applies each
 * entry's player data: the name label with a position-based title, the avatar, the follow pet and
 * the mount. Selecting a statue opens interaction buttons. The like action subscribes
 * StatueNetworkProc before sending its request, and that handler unsubscribes once the matching
 * reply arrives.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class KKStatueControllerEntity : KKOtherControllerEntity
{
    /// <summary>
    /// Server data for this statue: its type is sent as the ranking type and its target opens the
    /// info window.
    /// </summary>
    StatueInfo m_data;
    GameObject statueDi;

    /// <summary>
    /// Current like effect on the base; it is destroyed and replaced on each successful like.
    /// </summary>
    GameObject PointEffect;


    GameObject pet;
    /// <summary>
    /// Name label created on the first init; later inits only change its title.
    /// </summary>
    KKShowNameController nameController;

    //供其他Controller监听请求，传递雕像信息
    static public void CreateStatue(GetStatuesSC mGetStatuesSC)
    {
        // Runs only in scene 110000005 and only once the scene manager and its area info exist;
        // otherwise the call does nothing.
        if (KKSceneDataMgr.SharedInstance().currentSceneId != 110000005 || KKSceneMgr.Instance == null || KKSceneMgr.Instance.AreaInfo == null)
        {
            return;
        }

        //如果雕像已经初始化了，则重置数据
        if (KKSceneDataMgr.SharedInstance().Temps.Count > 0 && KKSceneDataMgr.SharedInstance().Temps[0] != null)
        {
            // Entry i of the server list goes to cached entity i, so infos must hold at least
            // Temps.Count entries.
            for (int i = 0; i < KKSceneDataMgr.SharedInstance().Temps.Count; i++)
            {
                KKSceneDataMgr.SharedInstance().Temps[i].InitStatueInfo(mGetStatuesSC.infos[i], i);
            }
        }
        else
        {
            // Clears leftovers so that new entities are appended from index 0 in server order.
            KKSceneDataMgr.SharedInstance().Temps.Clear();
            for (int i = 0; i < mGetStatuesSC.infos.Count; i++)
            {
				// Each statue is grouped under a new StatueObj holding the base (statueDi) with
				// its effect and shadow, plus the instantiated player prefab.
				GameObject statueDi = (GameObject)Instantiate(Resources.Load("Prefabs/StatueDi/jindipan"));
                statueDi.name = "statueDi";
				GameObject statueEff = Resources.Load("Effects/Maps/PM_Eff_CommonEff_Statue") as GameObject;
                NGUITools.AddChild(statueDi.gameObject, statueEff);
                statueEff.transform.localPosition = Vector3.zero;

                //阴影
                GameObject shadow = GameObject.Instantiate(KKSceneDataMgr.SharedInstance().ShadowPrefab) as GameObject;
                shadow.GetComponent<BoxCollider>().enabled = false;
                shadow.transform.parent = statueDi.transform;
                shadow.transform.localPosition = Vector3.zero;
                shadow.transform.localScale = new Vector3(1.83f, 1.83f, 1.83f);

                GameObject player = GameObject.Instantiate(KKSceneDataMgr.SharedInstance().PlayerPrefab) as GameObject;
                if (player == null)
                {
                    // The whole build stops here; statues created in earlier iterations stay in
                    // Temps.
                    return;
                }

                // The entity sits on the child model named Player, not on the prefab root, which
                // is turned to -180 degrees and raised 0.5 above the base.
                GameObject model = player.transform.Find("Player").gameObject;
                model.layer = 12;
                model.transform.localPosition = new Vector3(0, 0.5f, 0);
                model.transform.localEulerAngles = new Vector3(0, -180, 0);
                player.transform.Find("Pet").gameObject.layer = 12;
                KKStatueControllerEntity entity = model.AddComponent<KKStatueControllerEntity>();
                model.GetComponentInChildren<CapsuleCollider>().radius = 1.8f;
                player.name = "StatueEntity";
                player.tag = "OtherPlayer";
                KKSceneDataMgr.SharedInstance().Temps.Add(entity);

                GameObject go = new GameObject("StatueObj");
                player.transform.SetParent(go.transform);
                statueDi.transform.SetParent(go.transform);
                // The group goes under the scene's other-player parent first, so the server x, y
                // and z below are local to that parent.
                go.transform.SetParent(KKSceneMgr.Instance.OtherPlayerParent);

                statueDi.transform.localEulerAngles = new Vector3(0, -180, 0);
                statueDi.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

                go.transform.localPosition = new Vector3(mGetStatuesSC.infos[i].x, mGetStatuesSC.infos[i].y, mGetStatuesSC.infos[i].z);

                // Passing the base here lets the entity later attach the like effect to it;
                // reinitialisation calls omit it and keep the stored one.
                entity.InitStatueInfo(mGetStatuesSC.infos[i],i,statueDi);
            }
        }
    }

    /// <summary>
    /// Null info is ignored. mStatueDi is taken only when no base is stored yet, so later calls
    /// with the default null keep the original base.
    /// </summary>
    public void InitStatueInfo(StatueInfo mStatueInfo,int index, GameObject mStatueDi = null)
    {
        if (mStatueInfo == null)
        {
            return;
        }

        m_data = mStatueInfo;
        this.IsStatue = true;

        if (statueDi == null)
        {
            statueDi = mStatueDi;
        }

        m_PlayerInfo = mStatueInfo.playerSceneInfo;
        int titleID = 0;
        // The title depends only on list position: indexes 0, 1 and 2 get their own title IDs, and
        // every later index shares one.
        if (index == 0)
        {
            titleID = 800100007;
        }
        else if (index == 1)
        {
            titleID = 800100001;
        }
        else if (index == 2)
        {
            titleID = 800100010;
        }
        else
        {
            titleID = 800100004;
        }

		// On reinitialisation the existing label keeps its shown name and only its title changes.
		if (nameController != null)
		{
			nameController.ChangeTitle(titleID);
		}
		else
		{
			nameController = ShowName(mStatueInfo.playerSceneInfo.name, KKSceneDataMgr.TargetType.OtherPlayer, mStatueInfo.playerSceneInfo.id, titleID);
		}

		
        CreateAvatar(mStatueInfo.playerSceneInfo.modelName, 0);

        if (mStatueInfo.playerSceneInfo.followingPetId > 0)
        {
            CreateFollowPet(mStatueInfo.playerSceneInfo.followingPetId);
            // The pet is placed beside the statue at x = +1.66 when dir is 1 and x = -1.66 for any
            // other dir, with z = -2 in both cases.
            if (m_data.dir == 1)
            {
                if (m_PetController != null)
                {
                    m_PetController.SwitchToShowState(new Vector3(1.66f, 0f, -2f));
                }
            }
            else
            {
                if (m_PetController != null)
                {
                    m_PetController.SwitchToShowState(new Vector3(-1.66f, 0f, -2f));
                }
            }
        }

        if (mStatueInfo.playerSceneInfo.mountingPetId != 0)
        {
            // A mounted pet is ridden only when the current area type is not 6.
            if (KKSceneMgr.Instance.AreaInfo.m_areaType != 6)
            {
                Ride(mStatueInfo.playerSceneInfo.mountingPetId);
            }
        }

    }

    public override void OpenInteractionUI()
    {
        // Shows two buttons at the name point, CheckPoint running MakePoint and CheckPlayerInfo
        // running CheckInfo, with the third slot left empty.
        KKInteractionController.Instance.ShowInteractionBtn
            (showNamePoint,
             KKInteractionBase.InteractionType.CheckPoint,
             MakePoint,
             KKInteractionBase.InteractionType.CheckPlayerInfo,
             CheckInfo,
             KKInteractionBase.InteractionType.None,
             null,
             true
            );
    }

    void MakePoint()
    {
        // The listener is added before the request goes out so that the reply reaches
        // StatueNetworkProc.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, StatueNetworkProc);
        FallInLoveWithCS mFallInLoveWithCS = new FallInLoveWithCS();
        mFallInLoveWithCS.playerId = playerInfo.id;
        mFallInLoveWithCS.rankType = m_data.type;

        HttpMgr.HttpCmdRequest<FallInLoveWithCS>(ProtocolId.E_RECHARGE_ARENAS_MSG_1626, mFallInLoveWithCS, true);
    }

    void CheckInfo()
    {
        // Opens the target's info window, then shows the interaction buttons again.
        KKShowPlayerInfoWindow.Create(m_data.target, true);
        OpenInteractionUI();
    }

    void StatueNetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_RECHARGE_ARENAS_MSG_1626:
                // A non-zero code shows the server's error text; zero shows a success popup and
                // replaces any earlier like effect with a fresh one.
                if (msgCntx.code != 0)
                {
                    ErrSC err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(err.msg);
                }
                else
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("ACTIVITY_TITLE_170"));
                    if (PointEffect != null)
                    {
                        Destroy(PointEffect);
                    }
					GameObject likeEff = Resources.Load("Effects/Maps/PM_Eff_CommonEff_StatueLike") as GameObject;
                    // Without a stored base, no new effect is attached.
                    if (statueDi != null)
                    {
                        PointEffect = NGUITools.AddChild(statueDi, likeEff);
                        PointEffect.transform.localPosition = Vector3.zero;
                    }
                }

                // Unsubscribes after any reply of this type, success or error, so later network
                // messages no longer reach this statue.
                Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, StatueNetworkProc);
                break;
        }
    }

}
