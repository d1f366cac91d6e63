/*
 * Drives another player's character from server data. Init applies the name, model and follow pet,
 * then either fishing or the mount. UpdatePosition sets a target that OnUpdate walks toward, or
 * jumps straight to when it is more than ten units away. Movement and the OnRide hook choose
 * animations through the same method, so a mount change mid-walk still plays the right clip. The
 * interaction buttons send requests using the stored player id, and hiding or destroying acts on
 * the parent object when there is one.
 */
using UnityEngine;
using protocol;

// 场景里的其他玩家：按服务器同步的位置移动，靠近时弹出交互（查看、切磋、加好友）
public class KKOtherControllerEntity : KKControllerBase
{
    /// <summary>
    /// Example: a target 12 units away is reached instantly; one 9 units away is walked to.
    /// </summary>
    private const float CST_TELEPORT_DISTANCE = 10f;       //距离过远直接瞬移

    protected PlayerSceneInfo m_PlayerInfo;
    private Vector3 m_targetPos;
    private float m_targetDir;
    private bool m_isMoving;

    public bool IsStatue { get; set; }

    public PlayerSceneInfo playerInfo
    {
        get { return m_PlayerInfo; }
    }

    // 收到玩家详细信息后刷新名字、外观、跟随精灵与坐骑
    public void Init(PlayerSceneInfo info)
    {
        // Stored first, because the interaction buttons and DestroyOtherPlayer read its id.
        m_PlayerInfo = info;
        ShowName(info.name, KKSceneDataMgr.TargetType.OtherPlayer, info.id);
        ChangeAvatar(info.modelName);
        CreateFollowPet(info.followingPetId);
        // In a fishing area the mount id is ignored, since fishing dismounts the character.
        if (KKSceneMgr.Instance != null && KKSceneMgr.Instance.AreaInfo != null && KKSceneMgr.Instance.AreaInfo.m_areaType == KKSceneDataMgr.SceneType_Fishing)
        {
            EnterFishingArea();
        }
        else
        {
            ChangeRide(info.mountingPetId);
        }
    }

    public void UpdatePosition(PlayerPosInfo info)
    {
        m_targetPos = new Vector3(info.x, info.y, info.z);
        m_targetDir = info.dir;
        // A jump sets position and facing and does not touch m_isMoving, so a walk already in
        // progress continues toward the new target.
        if (Vector3.Distance(transform.position, m_targetPos) > CST_TELEPORT_DISTANCE)
        {
            transform.position = m_targetPos;
            transform.eulerAngles = new Vector3(0f, m_targetDir, 0f);
            return;
        }
        // A new target during a walk only redirects it; the move animation starts once per walk.
        if (!m_isMoving)
        {
            m_isMoving = true;
            PlayMoveAnimation(true);
        }
    }

    protected override void OnUpdate()
    {
        if (!m_isMoving)
        {
            return;
        }
        // Within 0.05 units counts as arrival; until then the character faces its direction of
        // travel.
        if (Vector3.Distance(transform.position, m_targetPos) > 0.05f)
        {
            transform.LookAt(new Vector3(m_targetPos.x, transform.position.y, m_targetPos.z));
            transform.position = Vector3.MoveTowards(transform.position, m_targetPos, KKSceneDataMgr.playerMoveSpeed * Time.deltaTime);
            return;
        }
        // The server's facing is applied only on arrival, followed by the switch to idle.
        transform.eulerAngles = new Vector3(0f, m_targetDir, 0f);
        m_isMoving = false;
        PlayMoveAnimation(false);
    }

    /// <summary>
    /// Called by the base class after any change of model, mount or fishing, and reapplies the
    /// current move state.
    /// </summary>
    protected override void OnRide()
    {
        PlayMoveAnimation(m_isMoving);
    }

    private void PlayMoveAnimation(bool isMove)
    {
        // When riding, the mount plays mounts_move or mounts_idle, and the rider plays the same
        // clip, with a snorlax_ prefix for sit type 1.
        if (isRide)
        {
            string state = isMove ? "move" : "idle";
            KKGameEntityUtils.PlayAnimation(RideAnimation, "mounts_" + state, 0.3f, true);
            KKGameEntityUtils.PlayAnimation(PlayerAnimation, (m_sitType == 0 ? "mounts_" : "snorlax_mounts_") + state, 0.3f, true);
        }
        else
        {
            KKGameEntityUtils.PlayAnimation(PlayerAnimation, isMove ? "run" : "idle", 0.3f, true);
        }
    }

    public virtual void OpenInteractionUI()
    {
        // No buttons appear until both the interaction controller and the player info exist.
        if (KKInteractionController.Instance == null || m_PlayerInfo == null)
        {
            return;
        }
        KKInteractionController.Instance.ShowInteractionBtn(showNamePoint,
            KKInteractionBase.InteractionType.CheckPlayerInfo, CheckPlayerInfo,
            KKInteractionBase.InteractionType.AddFriend, AddFriend,
            KKInteractionBase.InteractionType.InteractionVs, InviteFight);
    }

    private void CheckPlayerInfo()
    {
        KKInteractionDataMgr.SendSeeTargetInfoMessage(m_PlayerInfo.id);
    }

    private void AddFriend()
    {
        ApplyFriendCS cs = new ApplyFriendCS();
        cs.friendId = m_PlayerInfo.id;
        HttpMgr.HttpCmdRequest<ApplyFriendCS>(KKNetworkProtocol.ProtocolId.E_APPLY_FRIENDS_MSG_5203, cs);
    }

    private void InviteFight()
    {
        KKInteractionDataMgr.SendFriendFightMessage(m_PlayerInfo.id);
    }

    public void HideOtherPlayer()
    {
        SetVisible(false);
    }

    public void ShowOtherPlayer()
    {
        SetVisible(true);
    }

    // 玩家离开场景：清掉小地图标记、头顶名字和整个角色
    public void DestroyOtherPlayer()
    {
        if (KKMiniMapMgr.Instance != null)
        {
            KKMiniMapMgr.Instance.ClearMapItem(transform);
        }
        if (KKShowPlayerInfo.Instance != null && m_PlayerInfo != null)
        {
            KKShowPlayerInfo.Instance.ClearShowName(m_PlayerInfo.id);
        }
        // Destroys the parent when there is one, so sibling objects such as the Pet node found by
        // the base class go too.
        Destroy(transform.parent != null ? transform.parent.gameObject : gameObject);
    }

    private void SetVisible(bool isVisible)
    {
        // Uses the same root as DestroyOtherPlayer, so the sibling follow pet hides and shows
        // along with the player.
        GameObject root = transform.parent != null ? transform.parent.gameObject : gameObject;
        root.SetActive(isVisible);
        if (KKMiniMapMgr.Instance != null)
        {
            KKMiniMapMgr.Instance.EnableOrDisableItem(transform, isVisible);
        }
    }
}
