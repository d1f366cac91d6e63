/*
 * Base for scene characters. Awake makes sure a NavMeshAgent, a CharacterController and a name
 * anchor exist, wires up a sibling Pet follow controller, and then calls the OnAwake hook; Update
 * forwards to OnUpdate. The character model (m_app) and the mount model (m_rideApp) are swapped by
 * CreateAvatar, Ride and UnRide. These reparent the character either onto the mount or directly
 * under this transform, and on success each calls OnRide so subclasses can restart animations.
 */
using UnityEngine;

// 场景角色控制器基类：外观、坐骑、钓鱼竿、头顶名字、跟随精灵与寻路组件
public class KKControllerBase : MyStateMachine.BaseGameEntity
{
    /// <summary>
    /// Compared with the mount condition's item id in IsSnorlaxMount to choose sit type 1.
    /// </summary>
    private const int CST_SNORLAX_MOUNT_ITEM = 101000011;      //卡比兽坐骑（坐姿不同）
    /// <summary>
    /// Added to the caller's distance in GetBackDirPoint; a distance of 0.5 gives a point 2 units
    /// away.
    /// </summary>
    private const float CST_BACK_DISTANCE = 1.5f;               //回退点的基础距离

    protected NavMeshAgent m_PlayerAgent;
    protected CharacterController m_PlayerController;
    protected KKFollowPetController m_PetController;
    protected KKEntityAppearence m_app;                 //角色外观
    protected KKEntityAppearence m_rideApp;             //坐骑外观
    protected Animation m_PlayerAnimation;
    protected Transform m_showNamePoint;
    protected Vector3 m_MovePos;
    protected float m_StopDistance = 0.05f;
    protected float mDistance;
    /// <summary>
    /// Set only by Ride and not reset by UnRide; subclasses read it only while riding.
    /// </summary>
    protected int m_sitType;                            //骑乘坐姿 0普通 1卡比兽
    protected GameObject m_FishingGo;

    private KKShowNameController m_nameController;
    /// <summary>
    /// Last requested model name, which ChangeAvatar compares against to skip reloading the same
    /// model.
    /// </summary>
    private string m_avatarName = string.Empty;
    private bool m_isRide;

    public bool isRide
    {
        get { return m_isRide; }
    }

    public Animation PlayerAnimation
    {
        get { return m_PlayerAnimation; }
    }

    public Animation RideAnimation
    {
        // Null when not riding, because UnRide clears m_rideApp.
        get { return m_rideApp != null ? m_rideApp.PlayerAnimation : null; }
    }

    public Transform showNamePoint
    {
        get { return m_showNamePoint; }
    }

    public KKFollowPetController petController
    {
        get { return m_PetController; }
    }

    public KKFollowPlayer FollowPlayer
    {
        get
        {
            // Searched by path on every read rather than cached; null if the camera object or its
            // component is absent.
            GameObject camera = GameObject.Find("Camera/FollowCamera");
            return camera != null ? camera.GetComponent<KKFollowPlayer>() : null;
        }
    }

    private void Awake()
    {
        m_PlayerAgent = GetComponent<NavMeshAgent>();
        if (m_PlayerAgent == null)
        {
            m_PlayerAgent = gameObject.AddComponent<NavMeshAgent>();
        }
        m_PlayerController = GetComponent<CharacterController>();
        if (m_PlayerController == null)
        {
            m_PlayerController = gameObject.AddComponent<CharacterController>();
        }
        // Anchor for the name label; if the prefab has none, one is created 2 units above the
        // root.
        m_showNamePoint = transform.Find("ShowPoint");
        if (m_showNamePoint == null)
        {
            m_showNamePoint = new GameObject("ShowPoint").transform;
            m_showNamePoint.parent = transform;
            m_showNamePoint.localPosition = new Vector3(0f, 2f, 0f);
        }
        // The follow pet must be a sibling named Pet under the same parent. Without one,
        // m_PetController stays null and the follow-pet calls do nothing.
        Transform pet = transform.parent != null ? transform.parent.Find("Pet") : null;
        if (pet != null)
        {
            m_PetController = pet.GetComponent<KKFollowPetController>();
            if (m_PetController == null)
            {
                m_PetController = pet.gameObject.AddComponent<KKFollowPetController>();
            }
            m_PetController.Init(transform);
        }
        // The subclass hook runs last, so overrides can rely on every component set above.
        OnAwake();
    }

    private void Update()
    {
        OnUpdate();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    // 外观、坐骑或钓鱼竿变化后调用，子类据此刷新动作
    protected virtual void OnRide()
    {
    }

    public KKShowNameController ShowName(string name, KKSceneDataMgr.TargetType type, int id, int titleId = 0)
    {
        // An existing label is only renamed; type, id and title from later calls are ignored.
        if (m_nameController != null)
        {
            m_nameController.ChangeName(name);
            return m_nameController;
        }
        // Returns null when the display manager is absent; a later call creates the label instead.
        if (KKShowPlayerInfo.Instance == null)
        {
            return null;
        }
        m_nameController = KKShowPlayerInfo.Instance.CreateShowNamePanel(m_showNamePoint, name, type, id, true, titleId);
        return m_nameController;
    }

    public void CreateAvatar(string modelName, int isFlash = 0)
    {
        if (string.IsNullOrEmpty(modelName))
        {
            return;
        }
        if (m_app != null)
        {
            m_app.ClearAll();
        }
        // Stored before the load, so after a failed load ChangeAvatar with the same name returns
        // false and does not retry.
        m_avatarName = modelName;
        m_app = KKEntityAppearence.CreateAppearence(modelName, isFlash, true);
        if (m_app == null)
        {
            return;
        }
        m_app.AppearenceOwner = transform;
        m_PlayerAnimation = m_app.PlayerAnimation;
        // While riding, the new model is attached at the existing mount's seat point, so a model
        // change keeps the rider mounted.
        if (m_isRide && m_rideApp != null)
        {
            m_rideApp.AddChildAtPoint(m_app.transform, Vector3.zero, Vector3.one, KKGameUtils.MountRatation, KKGameUtils.MountPoint);
        }
        else
        {
            SetChild(m_app.transform);
        }
        OnRide();
    }

    // 换外观，外观没变时返回 false
    public bool ChangeAvatar(string modelName)
    {
        // For example, ChangeAvatar("a") after CreateAvatar("a") returns false and reloads
        // nothing.
        if (string.IsNullOrEmpty(modelName) || modelName == m_avatarName)
        {
            return false;
        }
        CreateAvatar(modelName);
        return true;
    }

    public void CreateFollowPet(int petId)
    {
        if (m_PetController != null)
        {
            m_PetController.CreatePet(petId);
        }
    }

    public void ChangeFollowPet(int petId)
    {
        CreateFollowPet(petId);
    }

    public void Ride(int petId)
    {
        // There is no mount without a character model, since that model is what gets seated.
        if (petId == (int)PetID.E_INVALID || m_app == null)
        {
            return;
        }
        // Drops any current mount first, so switching mounts does not leave the old model behind.
        UnRide();
        m_rideApp = KKAvatarMgr.SharedInstance().CreateMountRidingAvatar(petId, transform);
        // The mount goes under this root first, and then the character is seated on the mount.
        SetChild(m_rideApp.transform);
        m_rideApp.AddChildAtPoint(m_app.transform, Vector3.zero, Vector3.one, KKGameUtils.MountRatation, KKGameUtils.MountPoint);
        m_sitType = IsSnorlaxMount(petId) ? 1 : 0;
        m_isRide = true;
        OnRide();
    }

    public void UnRide()
    {
        if (!m_isRide)
        {
            return;
        }
        // The flag is cleared before OnRide, so subclasses choose standing animations.
        m_isRide = false;
        if (m_app != null)
        {
            SetChild(m_app.transform);
        }
        if (m_rideApp != null)
        {
            m_rideApp.ClearAll();
            m_rideApp = null;
        }
        OnRide();
    }

    // 服务器通知坐骑变化，0 为下坐骑
    public void ChangeRide(int petId)
    {
        // A pet id of 0 (E_INVALID) means dismount; any other id replaces the mount.
        if (petId == (int)PetID.E_INVALID)
        {
            UnRide();
        }
        else
        {
            Ride(petId);
        }
    }

    // 在钓鱼区时下坐骑并拿起钓鱼竿
    public void EnterFishingArea()
    {
        // Acts only when the current area's type is the fishing type and a character model exists.
        if (KKSceneMgr.Instance == null || KKSceneMgr.Instance.AreaInfo == null
            || KKSceneMgr.Instance.AreaInfo.m_areaType != KKSceneDataMgr.SceneType_Fishing || m_app == null)
        {
            return;
        }
        // Dismounts first, so the rod is added to a character standing under the root.
        UnRide();
        m_app.AddFishModle();
        OnRide();
    }

    public void ExitFishingArea()
    {
        if (m_app != null)
        {
            m_app.RemoveFishModle();
        }
        // OnRide runs even without a model, so subclasses still refresh their animation state.
        OnRide();
    }

    // 朝某个方向离开自身的点
    public Vector3 GetBackDirPoint(EditorNPCDir dir, float distance)
    {
        // NONE and any undefined value leave the offset at zero, so the result is the character's
        // own position.
        Vector3 offset = Vector3.zero;
        switch (dir)
        {
            // UP/DOWN map to world ±z and LEFT/RIGHT to ±x, whatever way the character is facing.
            case EditorNPCDir.UP:
                offset = new Vector3(0f, 0f, 1f);
                break;
            case EditorNPCDir.DOWN:
                offset = new Vector3(0f, 0f, -1f);
                break;
            case EditorNPCDir.LEFT:
                offset = new Vector3(-1f, 0f, 0f);
                break;
            case EditorNPCDir.RIGHT:
                offset = new Vector3(1f, 0f, 0f);
                break;
        }
        // Example: RIGHT with distance 0.5 at position (3,0,4) gives (5,0,4).
        return transform.position + offset * (CST_BACK_DISTANCE + distance);
    }

    private void SetChild(Transform child)
    {
        // Resets the local transform, so the child sits exactly at the parent's origin with no
        // rotation or scale.
        child.parent = transform;
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
        child.localScale = Vector3.one;
    }

    private static bool IsSnorlaxMount(int petId)
    {
        // Two-step lookup: find the mount by pet id, then its unlock condition. The result is true
        // only if that condition's item is the Snorlax mount item.
        LocalDataProto.KKPersonalityInfo data = KKPersonalityDataMgr.SharedInstance().Data;
        LocalDataProto.KKMountInfo mount = data.m_MountList.Find(p => p.m_petId == petId);
        // A pet with no mount entry gets the normal sit type.
        if (mount == null)
        {
            return false;
        }
        LocalDataProto.KKMountConditionInfo cond = data.m_MountConditionList.Find(p => p.m_unlockConditionId == mount.m_mountCondition);
        return cond != null && cond.m_itemId == CST_SNORLAX_MOUNT_ITEM;
    }
}
