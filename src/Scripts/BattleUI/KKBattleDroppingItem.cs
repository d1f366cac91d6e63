/*
 * Drives a dropped gold or chest model in battle from spawn to pickup. Create loads the model for
 * the drop type, adds this component and calls Show, which attaches a drop effect and a hidden
 * take effect. A pickup, direct or through the clear broadcast, runs once: gold broadcasts its
 * amount, rises, fades and destroys itself, while items and cards open a pickup window at the
 * model's screen position. Hide broadcasts fade the model, shadow and drop effect in or out.
 */
using System.Collections;
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKBattleDroppingItem : MonoBehaviour
{
    public enum DroppingType
    {
        E_NONE,
        E_GOLD,
        E_ITEM,
        E_CARD,
        E_MAX,
    }

    public Animation m_animation;

    /// <summary>
    /// Default used only until Show sets the real type.
    /// </summary>
    public DroppingType m_droppingType = DroppingType.E_GOLD;

    public int m_amount = 0;

    public ItemMsg m_itemInfo;

    private GameObject m_dropEff;

    private GameObject m_takeEff;

    /// <summary>
    /// Set by the first pickup; later pickup calls, e.g. a clear broadcast after a direct pickup,
    /// return early so the animation and reward broadcast run only once.
    /// </summary>
    private bool isClearing = false;

    /// <summary>
    /// On an active object, AddComponent in Create runs Awake at once, so the Drop animation starts
    /// and listeners exist before Show has set the type or effects.
    /// </summary>
    void Awake()
    {
        Messenger.AddListener<bool>(KKMacro.CST_BATTLE_CLEAR_DROPPING_ITEM, ClearDroppingItem);

        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideItem);
        Messenger.AddListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideItem);

        KKUtils.PlayAnimation(gameObject, "Drop", false);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<bool>(KKMacro.CST_BATTLE_CLEAR_DROPPING_ITEM, ClearDroppingItem);

        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI_AND_MAP, HideItem);
        Messenger.RemoveListener<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, HideItem);
    }

    /// <summary>
    /// showFlyingAnim only matters on the item and card path, where it is passed on to the pickup
    /// window; the gold path does not read it.
    /// </summary>
    public void ClearDroppingItem(bool showFlyingAnim)
    {
        DoPickUp(showFlyingAnim);
    }
    public void DoPickUp()
    {
        DoPickUp(true);
    }

    private void DoPickUp(bool needFlying)
    {
        if (isClearing)
        {
            return;
        }

        isClearing = true;

        StartCoroutine(DoPickUpAnim(needFlying));
    }

    /// <summary>
    /// Acts only when hideDroppingItem is true and needs a SkinnedMeshRenderer and a Shadow child:
    /// hiding sets alpha 0 and turns off shadow and drop effect, showing restores alpha 1 and both.
    /// Reading material gives this renderer its own copy, so other drops keep their colour.
    /// </summary>
    void HideItem(bool hide, bool hideDroppingItem)
    {
        if (hideDroppingItem)
        {
            SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
            Transform shadow = transform.FindChild("Shadow");
            if (hide == false)
            {
                smr.material.color = new Color(1f, 1f, 1f, 1f);

                shadow.gameObject.SetActive(true);
            }
            else
            {
                smr.material.color = new Color(1f, 1f, 1f, 0f);

                shadow.gameObject.SetActive(false);
            }

            KKUtils.ActiveGameObject(m_dropEff, !hide);
        }
    }

    /// <summary>
    /// Destroys this component's own game object, whatever object is passed in.
    /// </summary>
    private void DestroySelf(GameObject go)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Gold plays Get, shows the take effect, broadcasts the amount, hides the shadow, starts a
    /// 3-unit rise that ends in DestroySelf and fades alpha over about a second. Other types play
    /// Get, hand the object to KKGOKillSelf with 1.0 seconds, and after 0.5 seconds open the pickup
    /// window.
    /// </summary>
    private IEnumerator DoPickUpAnim(bool needFlying)
    {
        if (m_droppingType == DroppingType.E_GOLD)
        {
            KKUtils.PlayAnimation(gameObject, "Get", false);
            KKUtils.ActiveGameObject(m_takeEff, true);

            Messenger.Broadcast<DroppingType, int>(KKMacro.CST_BATTLE_REWARD_ITEM, m_droppingType, m_amount);

            Transform shadow = transform.FindChild("Shadow");
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }

            KKMoveTowards.Create(gameObject, 3.0f, 0, transform.position + new Vector3(0, 3.0f, 0), DestroySelf);

            float lerpingTime = 0;
            Color srcColor = Color.white;
            Color destColor = Color.white;
            SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
            srcColor.r = smr.material.color.r;
            srcColor.g = smr.material.color.g;
            srcColor.b = smr.material.color.b;
            srcColor.a = smr.material.color.a;
            destColor.r = smr.material.color.r;
            destColor.g = smr.material.color.g;
            destColor.b = smr.material.color.b;
            destColor.a = 0;

            Color lerpedColor = srcColor;
            while (true)
            {
                // Elapsed seconds serve directly as the lerp weight, which Color.Lerp clamps to
                // 0..1: at 0.5 s alpha is half the source, and the loop ends on the first frame
                // past 1 s.
                lerpingTime += Time.deltaTime;

                lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);

                smr.material.color = lerpedColor;

                if (lerpingTime > 1.0f)
                {
                    break;
                }

                yield return null;
            }
        }
        else
        {
            KKUtils.PlayAnimation(gameObject, "Get", false);
            KKUtils.ActiveGameObject(m_takeEff, true);

            KKGOKillSelf.Create(gameObject, 1.0f);
            yield return new WaitForSeconds(0.5f);

            // The window is placed at this model's screen position, found through the camera on
            // the object named MainCamera.
            KKDroppingItemPickUpWindow.Create(m_itemInfo,
                         KKUtils.GetScreenPos(GameObject.Find("MainCamera").GetComponent<Camera>(), transform.position),
                         needFlying);
        }
    }

    /// <summary>
    /// Same visuals as the gold pickup, but with no reward broadcast and no pickup window; other
    /// types are only handed to KKGOKillSelf.
    /// </summary>
    private IEnumerator DoDisappearAnim()
    {
        KKUtils.PlayAnimation(gameObject, "Get", false);
        KKUtils.ActiveGameObject(m_takeEff, true);

        if (m_droppingType == DroppingType.E_GOLD)
        {
            Transform shadow = transform.FindChild("Shadow");
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }

            KKMoveTowards.Create(gameObject, 3.0f, 0, transform.position + new Vector3(0, 3.0f, 0), DestroySelf);

            float lerpingTime = 0;
            Color srcColor = Color.white;
            Color destColor = Color.white;
            SkinnedMeshRenderer smr = GetComponentInChildren<SkinnedMeshRenderer>();
            srcColor.r = smr.material.color.r;
            srcColor.g = smr.material.color.g;
            srcColor.b = smr.material.color.b;
            srcColor.a = smr.material.color.a;
            destColor.r = smr.material.color.r;
            destColor.g = smr.material.color.g;
            destColor.b = smr.material.color.b;
            destColor.a = 0;

            Color lerpedColor = srcColor;
            while (true)
            {
                lerpingTime += Time.deltaTime;

                lerpedColor = Color.Lerp(srcColor, destColor, lerpingTime);

                smr.material.color = lerpedColor;

                if (lerpingTime > 1.0f)
                {
                    break;
                }

                yield return null;
            }
        }
        else
        {
            KKGOKillSelf.Create(gameObject, 1.0f);
        }
    }

    /// <summary>
    /// Item and card share the chest effects; any other type leaves both paths empty, so no effect
    /// is created and both effect fields stay null.
    /// </summary>
    public void Show(DroppingType type, ItemMsg info, int amount)
    {
        m_droppingType = type;
        m_amount = amount;
        m_itemInfo = info;

        string dropEffect = string.Empty;
        string takeEffect = string.Empty;

        switch (type)
        {
            case DroppingType.E_GOLD:
                {
                    dropEffect = "Effects/UI/SH_Eff_SceneModel_Gold_01";
                    takeEffect = "Effects/UI/SH_Eff_SceneModel_Gold_02";
                }
                break;

            case DroppingType.E_ITEM:
                {
                    dropEffect = "Effects/UI/SH_Eff_SceneModel_Chest_01";
                    takeEffect = "Effects/UI/SH_Eff_SceneModel_Chest_02";
                }
                break;

            case DroppingType.E_CARD:
                {
                    dropEffect = "Effects/UI/SH_Eff_SceneModel_Chest_01";
                    takeEffect = "Effects/UI/SH_Eff_SceneModel_Chest_02";
                }
                break;

            default:
                break;
        }

        if (!string.IsNullOrEmpty(dropEffect))
        {
            m_dropEff = Instantiate((Resources.Load(dropEffect))) as GameObject;
            m_dropEff.transform.parent = transform;
            m_dropEff.transform.localPosition = Vector3.zero;
            m_dropEff.transform.localScale = Vector3.one;
        }
        if (!string.IsNullOrEmpty(takeEffect))
        {
            m_takeEff = Instantiate((Resources.Load(takeEffect))) as GameObject;
            m_takeEff.transform.parent = transform;
            m_takeEff.transform.localPosition = Vector3.zero;
            m_takeEff.transform.localScale = Vector3.one;
            // Kept inactive until a pickup turns it on.
            m_takeEff.SetActive(false);
        }
    }

    /// <summary>
    /// Gold uses the gold model, and item or card the chest model; the component is added at
    /// runtime rather than taken from the prefab.
    /// </summary>
    public static GameObject Create(DroppingType type, ItemMsg info, int amount)
    {
        GameObject go = null;

        switch (type)
        {
            case DroppingType.E_GOLD:
                {
                    go = Instantiate((Resources.Load("Prefabs/Item/Models/Gold"))) as GameObject;
                }
                break;

            case DroppingType.E_CARD:
                {
                    go = Instantiate((Resources.Load("Prefabs/Item/Models/Chest"))) as GameObject;
                }
                break;

            case DroppingType.E_ITEM:
                {
                    go = Instantiate((Resources.Load("Prefabs/Item/Models/Chest"))) as GameObject;
                }
                break;

            default:
                break;
        }

        KKBattleDroppingItem item = go.AddComponent<KKBattleDroppingItem>();

        item.Show(type, info, amount);

        return go;
    }
}
