/*
 * Shows a level label, an HP bar, a fury bar and attack-type icons above one battle character.
 * Create loads the prefab under the given parent and calls Show, which binds the owner and resets
 * both fills. While enabled, the component listens to global Messenger events and ignores any
 * whose id is not the owner's. HP and fury events restart a named coroutine that moves the fill
 * toward the owner's current percent. Attack-flag events add icons under a grid, and the hide
 * event destroys them all.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class KKBattleEntityHpSpBar : MonoBehaviour
{
	public UISprite m_hpBarSprite;
	public UISprite m_spBarSprite;
	public UILabel m_lvLabel;
    [HideInInspector]
    public KKCharacterEntity m_owner;
    public Transform m_atkFlagRootTrans;
    public GameObject m_lowHpBarEff;
    public GameObject m_fullSpBarEff;
    /// <summary>
    /// Taken from m_atkFlagRootTrans in Start, so ShowAtkFlag depends on Start having run.
    /// </summary>
    UIGrid m_grid;
    /// <summary>
    /// Icons added since the last HideAtkFlag; the count sets the next icon's x offset.
    /// </summary>
    List<GameObject> m_flagGoList = new List<GameObject>();

    //=============================================================

    void Start()
    {
        m_grid = m_atkFlagRootTrans.GetComponent<UIGrid>();

        // The full-fury effect is parented to the SP sprite and starts hidden; RunFuryBarSlider
        // switches it on only when the fill reaches 1.
        m_fullSpBarEff = Instantiate(Resources.Load("SpriteAnimations/SpFullAnim")) as GameObject;
        m_fullSpBarEff.transform.parent = m_spBarSprite.transform;
        m_fullSpBarEff.transform.localPosition = Vector3.zero;
        m_fullSpBarEff.transform.localScale = Vector3.one;
        m_fullSpBarEff.SetActive(false);
        UISpriteAnimation anim = m_fullSpBarEff.GetComponent<UISpriteAnimation>();
        anim.framesPerSecond = 15;
    }

    //=============================================================

    static public GameObject Create(KKCharacterEntity entity, Transform parent)
    {
        GameObject goRoot = Instantiate(Resources.Load("Battle/HpSpBar")) as GameObject;
        goRoot.transform.parent = parent;
        goRoot.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        // Places the bar 0.3 units above the entity's m_height, measured in the parent's space.
        goRoot.transform.localPosition = new Vector3(0, entity.m_height + 0.3f, 0);

        KKBattleEntityHpSpBar bar = goRoot.GetComponent<KKBattleEntityHpSpBar>();
        // Show runs right after Instantiate, so m_owner is set before any listener can compare
        // ids.
        bar.Show(entity);

        return goRoot;
    }

    //=============================================================

    void OnEnable()
    {
        // Subscriptions follow the enabled state; OnDisable removes exactly these four so a
        // disabled bar gets no events.
        Messenger.AddListener<long>(KKMacro.CST_UPDATE_FURY, UpdateFuryBar);
        Messenger.AddListener<long>(KKMacro.CST_UPDATE_HP, UpdateHpBar);
        Messenger.AddListener<long, int, bool>(KKMacro.CST_BATTLE_SHOW_ATK_FLAG, ShowAtkFlag);
        Messenger.AddListener(KKMacro.CST_BATTLE_HIDE_ATK_FLAG, HideAtkFlag);
    }

    //=============================================================

    void OnDisable()
    {
        Messenger.RemoveListener<long>(KKMacro.CST_UPDATE_FURY, UpdateFuryBar);
        Messenger.RemoveListener<long>(KKMacro.CST_UPDATE_HP, UpdateHpBar);

        Messenger.RemoveListener<long, int, bool>(KKMacro.CST_BATTLE_SHOW_ATK_FLAG, ShowAtkFlag);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_HIDE_ATK_FLAG, HideAtkFlag);
    }

    //=============================================================

    public void Show(KKCharacterEntity entity)
    {
        m_owner = entity;
        m_lvLabel.text = entity.GetLv().ToString();

        // Starts full HP and empty fury, whatever the entity's actual values.
        m_hpBarSprite.fillAmount = 1;
        m_spBarSprite.fillAmount = 0;
    }

    //=============================================================

    void ShowAtkFlag(long id, int type, bool isRand)
    {
        if (id != m_owner.GetId()) return;

        string path = string.Empty;

        // Type 0 picks a normal skill icon, 1 a normal attack icon, and any other value a super
        // skill icon; isRand picks the Rand variant.
        if (type == 0)
        {
            if (isRand)
                path = "Battle/NormalSkillRandFlag";
            else
                path = "Battle/NormalSkillFlag";
        }
        else if (type == 1)
        {
            if (isRand)
                path = "Battle/NormalAttackRandFlag";
            else
                path = "Battle/NormalAttackFlag";
        }
        else
        {
            if (isRand)
                path = "Battle/SuperSkillRandFlag";
            else
                path = "Battle/SuperSkillFlag";
        }

        GameObject go = Instantiate(Resources.Load(path)) as GameObject;
        go.transform.parent = m_atkFlagRootTrans;
        // Each new icon is offset 32 more than the previous one, so the third icon starts at x 64.
        go.transform.localPosition = new Vector3(m_flagGoList.Count * 32, 0, 0);
        go.transform.localScale = Vector3.one;
        m_flagGoList.Add(go);

        // Asks the UIGrid to lay out the children again.
        m_grid.repositionNow = true;
    }

    //=============================================================

    void HideAtkFlag()
    {
        KKUtils.DestroyGoList(m_flagGoList);
        // Clearing after destroying resets the count, so the next icon starts at x 0 again.
        m_flagGoList.Clear();
    }

    //=============================================================

    void UpdateFuryBar(long id)
    {
        if (id != m_owner.GetId() || m_owner.IsDead()) return;
        // Stopping by name before starting keeps only one slider running, so rapid updates restart
        // from the current fill.
        StopCoroutine("RunFuryBarSlider");
        StartCoroutine("RunFuryBarSlider");
    }

    //=============================================================

    IEnumerator RunFuryBarSlider()
    {
        if (m_owner.GetFuryPercent() > 0)
        {
            do
            {
                // With a frame time of 0.02 s, t is 0.4, so each frame closes 40% of the remaining
                // gap.
                m_spBarSprite.fillAmount = Mathf.Lerp(m_spBarSprite.fillAmount, m_owner.GetFuryPercent(), Time.deltaTime * 20);
                yield return null;
            }
            while (!Mathf.Approximately(m_spBarSprite.fillAmount, m_owner.GetFuryPercent()));
            // Snaps to the exact value because Approximately ends the loop slightly short of the
            // target.
            m_spBarSprite.fillAmount = m_owner.GetFuryPercent();

            if (m_spBarSprite.fillAmount >= 1)
            {
                m_fullSpBarEff.SetActive(true);
            }
            else
            {
                m_fullSpBarEff.SetActive(false);
            }
        }
        else
        {
            m_spBarSprite.fillAmount = 0;
            m_fullSpBarEff.SetActive(false);
        }
    }

    //=============================================================

    void UpdateHpBar(long id)
    {
        if (id != m_owner.GetId() || m_owner.IsDead()) return;
        StopCoroutine("RunHpBarSlider");
        StartCoroutine("RunHpBarSlider");

    }

    //=============================================================

    IEnumerator RunHpBarSlider()
    {
        if (m_owner.GetHpLeftPercent() > 0)
        {
            do
            {
                // The fill only grows here. A rise animates at 10 per second, and a drop snaps at
                // once: from 0.5 to a target of 0.4, one step gives 0.5 + 0.2 = 0.7, which is
                // above 0.4, so the fill is clamped to 0.4.
                m_hpBarSprite.fillAmount += Time.deltaTime * 10;
                if (m_hpBarSprite.fillAmount > m_owner.GetHpLeftPercent())
                {
                    m_hpBarSprite.fillAmount = m_owner.GetHpLeftPercent();
                    break;
                }
                yield return null;
            }
            while (m_hpBarSprite.fillAmount != m_owner.GetHpLeftPercent());

            // Below 30% remaining, the bar switches to the red sprite.
            if (m_hpBarSprite.fillAmount < 0.3f)
                m_hpBarSprite.spriteName = "hp_bar_red";
            else
                m_hpBarSprite.spriteName = "hp_bar_green";

        }
        else
        {
            // At zero HP, the fill is emptied with no animation and the sprite is left unchanged.
            m_hpBarSprite.fillAmount = 0;
        }
    }
}
