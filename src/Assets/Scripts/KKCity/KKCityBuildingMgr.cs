/*
 * Drives the city screen: it places the current team's hero avatars, layers the background for
 * parallax, and slides the building panel to a building on request. Messenger events connect it to
 * other code: a formation update rebuilds the avatars, and a focus request starts the slide.
 * Update sets each background layer's x from the panel's x every frame, so the layers follow both
 * the slide and any drag of the panel. A repeating timer picks avatars at random for a special
 * animation. Each avatar gets one turn before any avatar gets a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KKCityBuildingMgr 
    : MonoBehaviour
{
    public UIPanel m_buildingUiPanel;

    public GameObject m_teamHeroesRoot;

    public GameObject m_bgCollider;

    public List<GameObject> m_buildingList = new List<GameObject>();

    private List<GameObject> m_avatarList = new List<GameObject>();

    private List<AvatarAnimContext> m_avatarAnimationList = new List<AvatarAnimContext>();

    public GameObject m_mineDamagedState;

    public GameObject m_trainingDamagedState;

    public GameObject m_tradeDamagedState;

    public Transform m_layer2Trans;

    public Transform m_layer3Trans;

    public Transform m_layerCloudTrans;

    public Transform m_layerFgTrans;

    private Callback FinishCallBack;

    private AvatarAnimContext m_currPlayingAvatarCtnx;

    private float offsetX;

    /// <summary>
    /// Adding listeners here and removing the same two in OnDisable means a disabled manager never
    /// gets formation or focus events.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateTeamsAvatars);
        Messenger.AddListener<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, FocusBuilding);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(KKMacro.CST_UPDATE_TEAM_FORMATION, UpdateTeamsAvatars);
        Messenger.RemoveListener<KKCityBuildingDataMgr.BuildingId, Callback>(KKMacro.CST_CITY_FOCUS_BUIDING, FocusBuilding);
    }

    /// <summary>
    /// Setup runs in order: first the background click, then the first build of the avatars, then
    /// the damaged overlays. The animation timer starts last, with its first pick at 3 seconds and
    /// one every 5 seconds after that.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(m_bgCollider).onClick = BgOnClick;
        UpdateTeamsAvatars();

        if (KKAppManager.m_buildDamaged) 
        {
            m_mineDamagedState.SetActive(true);
            m_trainingDamagedState.SetActive(true);
            m_tradeDamagedState.SetActive(true);
        }

        InvokeRepeating("PlayAvatarSpeactAnim", 3f, 5f);
    }
	
	/// <summary>
	/// Parallax: each layer moves by a fixed share of the panel's x. At a panel x of 1000, the
	/// foreground sits at 1100, layer 2 at 700, layer 3 at 300 and the clouds at 200. The
	/// foreground moves a little faster than the panel and the far layers move slower.
	/// </summary>
	void Update () 
    {
        m_layerFgTrans.transform.localPosition = new Vector3(m_buildingUiPanel.transform.localPosition.x * 1.1f, 0f, 0f);
        m_layer2Trans.transform.localPosition = new Vector3(m_buildingUiPanel.transform.localPosition.x * 0.7f, 0f, 0f);
        m_layer3Trans.transform.localPosition = new Vector3(m_buildingUiPanel.transform.localPosition.x * 0.3f, 0f, 0f);
        m_layerCloudTrans.transform.localPosition = new Vector3(m_buildingUiPanel.transform.localPosition.x * 0.2f, 0f, 0f);
	}

    /// <summary>
    /// Maps a building to the panel x that brings it on screen, then slides there. Mine and
    /// blacksmith share one target. An id that matches no case leaves offsetX at the previous
    /// target, so the panel goes back to wherever the last focus went.
    /// </summary>
    void FocusBuilding(KKCityBuildingDataMgr.BuildingId buildingId, Callback finishBack)
    {
        switch (buildingId)
        {
            case KKCityBuildingDataMgr.BuildingId.E_MINE:
            case KKCityBuildingDataMgr.BuildingId.E_BLACK_SMITH:
                {
                    offsetX = 1820;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL:
                {
                    offsetX = 1257;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_ARENA:
                {
                    offsetX = 690;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_BASTION:
                {
                    offsetX = 0;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TOWER:
                {
                    offsetX = -416;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_LIGHT_TEMPLE:
                {
                    offsetX = -848;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_ADVENTURE_SHOP:
                {
                    offsetX = -1370;
                    break;
                }
            case KKCityBuildingDataMgr.BuildingId.E_TRADE_STATION:
                {
                    offsetX = -1580;
                    break;
                }
            default:
                {
                    break;
                }
        }

        FinishCallBack = finishBack;

        // The lock window gets the same half second that LerpFocusBuilding takes for its slide.
        KKLockScreenWindow.Create(0.5f);

        float positionX = m_buildingUiPanel.transform.localPosition.x;
        float dist = Mathf.Abs(offsetX - positionX);
        // Any slide still running is stopped before a new one starts, so two coroutines never
        // write the panel at once. If the panel is already within 1 unit of the target, the
        // callback runs at once with no coroutine.
        StopCoroutine("LerpFocusBuilding");
        if (dist > 1f)
        {
            StartCoroutine("LerpFocusBuilding");
        }
        else if (FinishCallBack != null)
        {
            FinishCallBack();
        }
    }

    /// <summary>
    /// Moves the panel toward offsetX at a speed of twice the starting distance, so every slide
    /// lasts about half a second. For example, going from x 0 to 1820 gives a speed of 3640 per
    /// second, or about 61 units per frame at 60 fps. The clip offset moves the other way so the
    /// visible area follows the content.
    /// </summary>
    IEnumerator LerpFocusBuilding()
    {
        float positionX = m_buildingUiPanel.transform.localPosition.x;
        float clipOffsetX = m_buildingUiPanel.clipOffset.x;
        float dist = Mathf.Abs(offsetX - positionX);
        float speed = dist * 2f;
        bool isMoveLeft = true;
        if (offsetX > positionX)
        {
            isMoveLeft = false;
        }
        while (true)
        {
            float moveDist = Time.deltaTime * speed;
            if (isMoveLeft == false)
            {
                positionX += moveDist; 
                clipOffsetX -= moveDist;
                // When a step passes the target, the position is snapped to offsetX and the clip
                // offset to -offsetX. Both are written before the callback runs, so the callback
                // sees the final state.
                if (positionX >= offsetX)
                {
                    positionX = offsetX;
                    clipOffsetX = -offsetX;
                    m_buildingUiPanel.transform.localPosition = new Vector3(positionX, m_buildingUiPanel.transform.localPosition.y, m_buildingUiPanel.transform.localPosition.z);
                    m_buildingUiPanel.clipOffset = new Vector2(clipOffsetX, 0);

                    if (FinishCallBack != null)
                    {
                        StopCoroutine("LerpFocusBuilding");
                        FinishCallBack();
                    }
                    break;
                }
            }
            else
            {
                positionX -= moveDist; 
                clipOffsetX += moveDist;
                if (positionX <= offsetX)
                {
                    positionX = offsetX;
                    clipOffsetX = -offsetX;
                    m_buildingUiPanel.transform.localPosition = new Vector3(positionX, m_buildingUiPanel.transform.localPosition.y, m_buildingUiPanel.transform.localPosition.z);
                    m_buildingUiPanel.clipOffset = new Vector2(clipOffsetX, 0);

                    if (FinishCallBack != null)
                    {
                        StopCoroutine("LerpFocusBuilding");
                        FinishCallBack();
                    }
                    break;
                }
            }
            m_buildingUiPanel.transform.localPosition = new Vector3(positionX, m_buildingUiPanel.transform.localPosition.y, m_buildingUiPanel.transform.localPosition.z);
            m_buildingUiPanel.clipOffset = new Vector2(clipOffsetX, 0);
            // One step per frame; the loop ends only through the snap branches above.
            yield return null;
        }
    }

    // Background OnClick
    void BgOnClick(GameObject go)
    {
        // A click on the background only broadcasts an event; code that listens for that event
        // decides what to show.
        Messenger.Broadcast(KKMacro.CST_CITY_SHOW_DEFAULT_BTN);
    }

    /// <summary>
    /// Destroys the current avatars and builds one container for each hero slot. When
    /// m_staBuildingType is 0 the team is the player's own PVE team. Any other value parses another
    /// player's formation into a fresh TeamInfo and looks its heroes up in that player's card list.
    /// </summary>
    void UpdateTeamsAvatars()
    {
        ClearAllAvatars();

        KKTeamsData.TeamInfo teamInfo = null;
        if (KKCityBuildingDataMgr.m_staBuildingType == 0)
        {
            teamInfo = KKTeamsData.SharedInstance().GetPveTeamInfo();
        }
        else
        {
            teamInfo = new KKTeamsData.TeamInfo(KKTeamsData.TeamType.E_TYPE_PVE);
            KKTeamsData.SharedInstance().ParseFormationInfo(teamInfo, KKOtherPlayer.SharedInstance().GetFormation().info);
        }
        for (int i = 0; i < teamInfo.m_heroList.Count; i++)
        {
            // Loop index i reads entry i + 1 of m_heroList. An id of 0 or below is an empty slot
            // and gets no avatar.
            long heroId = teamInfo.m_heroList[i + 1];
            if (heroId > 0)
            {
                GameObject avatarPrefab = Instantiate(Resources.Load("Characters/UICharacterContainer")) as GameObject;
                avatarPrefab.transform.parent = m_teamHeroesRoot.transform;
                avatarPrefab.transform.localPosition = Vector3.zero;
                avatarPrefab.transform.localScale = Vector3.one;
                // Names are padded to two digits, so slot 3 becomes avatar03.
                avatarPrefab.name = string.Format("avatar{0:D2}", i);
                // Formation: slot 0 stands at the origin in front. Slots 1 and 2 stand 160 to
                // either side, 350 back, at 0.97 scale. Slots 3 and 4 stand 320 to either side,
                // 700 back, at 0.92 scale. Any higher slot keeps the origin and unit scale set
                // above.
                switch (i)
                {
                    case 0:
                        {
                            avatarPrefab.transform.localPosition = Vector3.zero;
                            break;
                        }
                    case 1:
                        {
                            avatarPrefab.transform.localPosition = new Vector3(-160, 10, 350);
                            avatarPrefab.transform.localScale = new Vector3(0.97f, 0.97f, 0.97f);
                            break;
                        }
                    case 2:
                        {
                            avatarPrefab.transform.localPosition = new Vector3(160, 10, 350);
                            avatarPrefab.transform.localScale = new Vector3(0.97f, 0.97f, 0.97f);
                            break;
                        }
                    case 3:
                        {
                            avatarPrefab.transform.localPosition = new Vector3(-320, 20, 700);
                            avatarPrefab.transform.localScale = new Vector3(0.92f, 0.92f, 0.92f);
                            break;
                        }
                    case 4:
                        {
                            avatarPrefab.transform.localPosition = new Vector3(320, 20, 700);
                            avatarPrefab.transform.localScale = new Vector3(0.92f, 0.92f, 0.92f);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                string characterModelName = null;
                KKAvatar newAvatar = avatarPrefab.GetComponent<KKAvatar>();
                // Gives the avatar a drag script linked to the panel's scroll view, so dragging on
                // a hero still scrolls the city.
                newAvatar.SetDragScript(m_buildingUiPanel.transform.GetComponent<UIScrollView>());
                newAvatar.m_characterSlot.m_slotIndex = i;
                if (KKCityBuildingDataMgr.m_staBuildingType == 0)
                {
                    var characterLocalInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(heroId);
                    characterModelName = characterLocalInfo.m_modelName;
                    newAvatar.SetCharacterData(heroId);
                }
                else
                {
                    // The formation stores card ids, and the model comes from the card's cardId.
                    // The search stops at the first match, and with no match characterModelName
                    // stays null.
                    var cardList = KKOtherPlayer.SharedInstance().GetCardList();
                    for (int j = 0; j < cardList.Count; j++)
                    {
                        if (heroId == cardList[j].id)
                        {
                            var characterLocalInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[j].cardId);
                            characterModelName = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[j].cardId).m_modelName;
                            newAvatar.SetCharacterData(characterLocalInfo, cardList[j]);
                            break;
                        }
                    }
                }
                GameObject avatarModel = KKAvatarMgr.SharedInstance().CreateUiAvatar(characterModelName, 0);
                // The container is added to m_avatarList, and an animation entry is created, only
                // when a model came back. The random animation therefore only picks avatars that
                // have a model.
                if (avatarModel != null)
                {
                    avatarModel.transform.parent = avatarPrefab.transform;
                    avatarModel.transform.localPosition = Vector3.zero;
                    avatarModel.transform.localScale = new Vector3(130, 130, 130);
                    m_avatarList.Add(avatarPrefab);

                    AvatarAnimContext avatarAnimCtnx = new AvatarAnimContext();
                    avatarAnimCtnx.m_avatar = avatarModel;
                    avatarAnimCtnx.m_wasPlayed = false;
                    m_avatarAnimationList.Add(avatarAnimCtnx);
                }
			}
        }
    }

    // clear all avatars
    void ClearAllAvatars()
    {
        // The special animation is stopped before its avatar is destroyed, so the coroutine never
        // touches a destroyed object.
        StopCoroutine("DoSpeactAnim");
        for (int i = 0; i < m_avatarList.Count; i++)
        {
            Destroy(m_avatarList[i]);
        }
        m_avatarList.Clear();

        m_avatarAnimationList.Clear();
    }

    /// <summary>
    /// Called by InvokeRepeating. When every entry has played, all flags reset and a new round
    /// begins. Then one entry that has not played yet is picked at random. With three avatars,
    /// calls one to three play each avatar once in random order. The fourth call resets the flags
    /// and may pick any of them.
    /// </summary>
    private void PlayAvatarSpeactAnim()
    {
        List<AvatarAnimContext> waitPlayAvatarCtnx = new List<AvatarAnimContext>();
        bool hasWaitPlayAvatarCtnx = false;
        for (int i = 0; i < m_avatarAnimationList.Count; i++)
        {
            if (!m_avatarAnimationList[i].m_wasPlayed)
            {
                hasWaitPlayAvatarCtnx = true;
                break;
            }
        }
        if (!hasWaitPlayAvatarCtnx)
        {
            for (int i = 0; i < m_avatarAnimationList.Count; i++)
            {
                m_avatarAnimationList[i].m_wasPlayed = false;
            }
        }
        for (int i = 0; i < m_avatarAnimationList.Count; i++)
        {
            if (!m_avatarAnimationList[i].m_wasPlayed)
            {
                waitPlayAvatarCtnx.Add(m_avatarAnimationList[i]);
            }
        }
        // After the reset above, this list can only be empty when there are no avatars at all.
        if (waitPlayAvatarCtnx.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, waitPlayAvatarCtnx.Count);
            m_currPlayingAvatarCtnx = waitPlayAvatarCtnx[idx];

            // Restarting means a new pick cuts off the last avatar's special animation, if it is
            // still running.
            StopCoroutine("DoSpeactAnim");
            StartCoroutine("DoSpeactAnim");
        }
        else
        {
            for (int i = 0; i < m_avatarAnimationList.Count; i++)
            {
                m_avatarAnimationList[i].m_wasPlayed = false;
            }
        }
    }

    /// <summary>
    /// Marks the avatar as played when its animation starts, not when it ends. It then checks
    /// "speact" every frame, and once the clip stops it sets the model back to a looping idle.
    /// </summary>
    private IEnumerator DoSpeactAnim()
    {
        Animation anim = KKUtils.PlayAnimation(m_currPlayingAvatarCtnx.m_avatar, "speact", false);
        m_currPlayingAvatarCtnx.m_wasPlayed = true;
        while (true)
        {
            if (!anim.IsPlaying("speact"))
            {
                break;
            }
            yield return null;
        }
        KKUtils.PlayAnimation(m_currPlayingAvatarCtnx.m_avatar, "idle", true);
    }

    /// <summary>
    /// Per-avatar animation state. m_wasPlayed is true once the avatar has had its turn in the
    /// current round.
    /// </summary>
    private class AvatarAnimContext
    {
        public bool m_wasPlayed;
        public GameObject m_avatar;
    }
}
