/// <summary>
/// Shows a character's fury as a slider above it in battle. Create loads the prefab, attaches it to
/// a parent and binds the owner. While enabled, the bar listens for fury updates; for its own
/// living owner it restarts a coroutine that eases the slider toward the fury percent and shows the
/// full marker at exactly 1.
/// </summary>
public class KKBattleEntitySpBar : UnityEngine.MonoBehaviour {

    public UISlider m_slider;
    public UnityEngine.GameObject m_spFullGo;

    public KKCharacterEntity m_owner;


    public KKBattleEntitySpBar() {
    }

    private void Start() {
        m_slider.value = 0f;
    }

    private void OnEnable() {
        Messenger.AddListener<long>(KKMacro.CST_UPDATE_FURY, new Callback<long>(UpdateFuryBar));
    }

    private void OnDisable() {
        Messenger.RemoveListener<long>(KKMacro.CST_UPDATE_FURY, new Callback<long>(UpdateFuryBar));
    }

    private void UpdateFuryBar(long id) {
        if (id == m_owner.GetId() && !m_owner.IsDead()) {
            // Stopping by name first keeps one easing running; the new run continues from the
            // current slider value.
            base.StopCoroutine("RunFuryBarSlider");
            base.StartCoroutine("RunFuryBarSlider");
        }
    }

    private System.Collections.IEnumerator RunFuryBarSlider() {
        if (m_owner.GetFuryPercent() > 0f) {
            do {
                // Each frame closes a deltaTime×20 share of the gap: at 50 fps, 0 toward 1 gives
                // 0.4, then 0.64; Approximately snaps to the exact target so the loop ends.
                m_slider.value = UnityEngine.Mathf.Lerp(m_slider.value, m_owner.GetFuryPercent(), UnityEngine.Time.deltaTime * 20f);
                if (UnityEngine.Mathf.Approximately(m_slider.value, m_owner.GetFuryPercent())) m_slider.value = m_owner.GetFuryPercent();
                yield return null;
            } while (m_slider.value != m_owner.GetFuryPercent());
        } else {
            m_slider.value = 0f;
        }
        if (m_slider.value == 1f) {
            m_spFullGo.SetActive(true);
        } else {
            m_spFullGo.SetActive(false);
        }
    }

    public static UnityEngine.GameObject Create(KKCharacterEntity entity, UnityEngine.Transform parent) {
        UnityEngine.GameObject res = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Battle/SpBar")) as UnityEngine.GameObject;
        res.transform.parent = parent;
        res.transform.localScale = new UnityEngine.Vector3(0.01f, 0.01f, 0.01f);
        // Sits 0.3 above the entity's height in the parent's local space.
        res.transform.localPosition = new UnityEngine.Vector3(0f, entity.m_height + 0.3f, 0f);
        KKBattleEntitySpBar spbar = res.GetComponent<KKBattleEntitySpBar>();
        spbar.m_owner = entity;
        return res;
    }
}
