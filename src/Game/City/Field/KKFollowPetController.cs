/*
 * Keeps a pet model a fixed distance behind its owner. Init sets the owner, CreatePet replaces the
 * model and snaps it into place, and Update moves it toward that spot at the player move speed,
 * switching between run and idle only when the state changes. SwitchToShowState pins it at a local
 * offset, and while that state is set both following and ResetPosition are skipped.
 */
using UnityEngine;

// 场景里跟随主人的精灵：跟在主人身后走；雕像展示时固定在展示位置
public class KKFollowPetController : MonoBehaviour
{
    private const float CST_FOLLOW_DISTANCE = 1.5f;     //跟随距离

    private Transform m_owner;
    private GameObject m_model;
    private Animation m_animation;
    private bool m_isShowState;
    private bool m_isRunning;

    public void Init(Transform owner)
    {
        m_owner = owner;
    }

    // 创建跟随精灵的模型，petId 无效时隐藏
    public void CreatePet(int petId)
    {
        // The old model is destroyed first, so at most one model exists under the pet.
        if (m_model != null)
        {
            Destroy(m_model);
            m_model = null;
            m_animation = null;
        }
        if (petId == (int)PetID.E_INVALID)
        {
            // Hides the whole pet object; a later valid id reactivates it.
            gameObject.SetActive(false);
            return;
        }
        m_model = KKAvatarMgr.SharedInstance().CreateAvatarWithEffects(petId);
        if (m_model == null)
        {
            // If creation fails, the object keeps its previous active state with no model, and
            // Update skips it.
            return;
        }
        m_model.transform.parent = transform;
        m_model.transform.localPosition = Vector3.zero;
        m_model.transform.localEulerAngles = Vector3.zero;
        m_model.transform.localScale = Vector3.one;
        // Sets the layer on the model's root only; its child objects keep their own layers.
        m_model.layer = gameObject.layer;
        m_animation = m_model.GetComponent<Animation>();
        gameObject.SetActive(true);
        ResetPosition();
    }

    // 回到主人身后
    public void ResetPosition()
    {
        if (m_owner == null || m_isShowState)
        {
            return;
        }
        // The spot behind the owner: an owner at (0,0,0) facing +z puts the pet at (0,0,-1.5).
        transform.position = m_owner.position - m_owner.forward * CST_FOLLOW_DISTANCE;
        transform.rotation = m_owner.rotation;
        // Cleared so that the next movement in Update starts the run animation again.
        m_isRunning = false;
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.3f, true);
    }

    // 展示状态：停在相对父节点的偏移处，不再跟随
    public void SwitchToShowState(Vector3 offset)
    {
        m_isShowState = true;
        transform.localPosition = offset;
        KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0f, true);
    }

    void Update()
    {
        if (m_isShowState || m_owner == null || m_model == null)
        {
            return;
        }
        Vector3 target = m_owner.position - m_owner.forward * CST_FOLLOW_DISTANCE;
        // Within 0.1 units of the spot counts as arrived.
        if (Vector3.Distance(transform.position, target) > 0.1f)
        {
            // The target keeps the pet's own height, so the pet turns only around the vertical
            // axis.
            transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
            transform.position = Vector3.MoveTowards(transform.position, target, KKSceneDataMgr.m_PlayerMoveSpeed * Time.deltaTime);
            // Animations are started only on a state change, not restarted every frame.
            if (!m_isRunning)
            {
                m_isRunning = true;
                KKGameEntityUtils.PlayAnimation(m_animation, "run", 0.3f, true);
            }
        }
        else if (m_isRunning)
        {
            m_isRunning = false;
            KKGameEntityUtils.PlayAnimation(m_animation, "idle", 0.3f, true);
        }
    }
}
