/*
 * Drives a two-character cutscene: it clones two character prefabs under two anchor objects, plays
 * looping clips on the clones' Animation components, and switches nine numbered groups of effect
 * instances per character on and off. Awake creates the clones. Start then reads their Animation
 * components, copies the effect prefab arrays from a CGEffController on the same GameObject,
 * instantiates each effect, parents it to the clone or to a named node inside it, and hides it.
 * After Start, callers switch characters (1 or 2) and effect groups (1 to 9) by number and can
 * raise the end-of-cutscene callback. The clone references, the effect instance arrays and the
 * flattened child list are shared state, filled in this start-up order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start uses tempCharacter_2 and the Animation references without null checks, so both character
/// prefabs and both anchors must be assigned before the scene starts. A CGEffController must sit on
/// the same GameObject.
/// </summary>
public class CGAnimationController : MonoBehaviour
{
    /// <summary>
    /// Local wrap-mode codes for SetAnimationState, which maps them onto Unity's WrapMode; any
    /// other code leaves the component's wrap mode unchanged.
    /// </summary>
    private const int WRAPMODE_LOOP = 1;
    private const int WRAPMODE_ONCE = 2;

    /// <summary>
    /// Anchors the character clones are parented under. InitCharacter copies each anchor's world
    /// position and rotation onto its clone.
    /// </summary>
    public GameObject animationTarget_1;
    public GameObject animationTarget_2;
    /// <summary>
    /// Signature of the callback fired by CGEndProc: no arguments, no return value.
    /// </summary>
    public delegate void DlgCGEndCallBack();

    /// <summary>
    /// Objects that get cloned; the clones, not these, are animated and receive the effects.
    /// </summary>
    public GameObject character_1;
    public GameObject character_2;
    /// <summary>
    /// Copies of tempCharacter_1/2 taken in InitAllAnimation. SetCharacterActive and
    /// DisableCharacter act on these, so they are null until Start has run.
    /// </summary>
    private GameObject tempC_1;
    private GameObject tempC_2;
    /// <summary>
    /// Clones made in Awake or by InitAllHeroes; effects are bound under these and their Animation
    /// components play the clips.
    /// </summary>
    private GameObject tempCharacter_1;
    private GameObject tempCharacter_2;
    /// <summary>
    /// Animation components on the clone roots, stored by InitAllAnimation and used by the two
    /// Set...CharacterAnimation methods.
    /// </summary>
    private Animation character_1_Animation;
    private Animation character_2_Animation;

    /// <summary>
    /// Effect prefab arrays for the first character, one per group number 1 to 9, copied by
    /// reference from CGEffController in InitCharacterEff.
    /// </summary>
    private GameObject[] firstC_Eff_Objects_1;
    private GameObject[] firstC_Eff_Objects_2;
    private GameObject[] firstC_Eff_Objects_3;
    private GameObject[] firstC_Eff_Objects_4;
    private GameObject[] firstC_Eff_Objects_5;
    private GameObject[] firstC_Eff_Objects_6;
    private GameObject[] firstC_Eff_Objects_7;
    private GameObject[] firstC_Eff_Objects_8;
    private GameObject[] firstC_Eff_Objects_9;

    /// <summary>
    /// Effect prefab arrays for the second character, groups 1 to 9, copied the same way.
    /// </summary>
    private GameObject[] secoundC_Eff_Objects_1;
    private GameObject[] secoundC_Eff_Objects_2;
    private GameObject[] secoundC_Eff_Objects_3;
    private GameObject[] secoundC_Eff_Objects_4;
    private GameObject[] secoundC_Eff_Objects_5;
    private GameObject[] secoundC_Eff_Objects_6;
    private GameObject[] secoundC_Eff_Objects_7;
    private GameObject[] secoundC_Eff_Objects_8;
    private GameObject[] secoundC_Eff_Objects_9;

    /// <summary>
    /// Live effect instances for the first character: group n lives in fc_tempEff_n, and index i
    /// matches prefab index i. They start as empty arrays, so a group with no prefabs stays empty
    /// and the show and hide loops do nothing for it.
    /// </summary>
    private GameObject[] fc_tempEff_1 = new GameObject[0];
    private GameObject[] fc_tempEff_2 = new GameObject[0];
    private GameObject[] fc_tempEff_3 = new GameObject[0];
    private GameObject[] fc_tempEff_4 = new GameObject[0];
    private GameObject[] fc_tempEff_5 = new GameObject[0];
    private GameObject[] fc_tempEff_6 = new GameObject[0];
    private GameObject[] fc_tempEff_7 = new GameObject[0];
    private GameObject[] fc_tempEff_8 = new GameObject[0];
    private GameObject[] fc_tempEff_9 = new GameObject[0];

    /// <summary>
    /// Live effect instances for the second character, laid out the same way as the fc_tempEff
    /// arrays.
    /// </summary>
    private GameObject[] sc_tempEff_1 = new GameObject[0];
    private GameObject[] sc_tempEff_2 = new GameObject[0];
    private GameObject[] sc_tempEff_3 = new GameObject[0];
    private GameObject[] sc_tempEff_4 = new GameObject[0];
    private GameObject[] sc_tempEff_5 = new GameObject[0];
    private GameObject[] sc_tempEff_6 = new GameObject[0];
    private GameObject[] sc_tempEff_7 = new GameObject[0];
    private GameObject[] sc_tempEff_8 = new GameObject[0];
    private GameObject[] sc_tempEff_9 = new GameObject[0];

    /// <summary>
    /// Attach node names for the first character: entry i names a descendant of the clone for
    /// effect i of group n, and an empty string attaches it to the clone root. BindAllEffToTarget
    /// indexes this array with the same i as the prefab array, so each name array must be at least
    /// as long as its prefab array.
    /// </summary>
    public string[] firstCEff_nodeName_1;
    public string[] firstCEff_nodeName_2;
    public string[] firstCEff_nodeName_3;
    public string[] firstCEff_nodeName_4;
    public string[] firstCEff_nodeName_5;
    public string[] firstCEff_nodeName_6;
    public string[] firstCEff_nodeName_7;
    public string[] firstCEff_nodeName_8;
    public string[] firstCEff_nodeName_9;

    /// <summary>
    /// Attach node names for the second character, with the same rules as the first character's
    /// arrays.
    /// </summary>
    public string[] secoundCEff_nodeName_1;
    public string[] secoundCEff_nodeName_2;
    public string[] secoundCEff_nodeName_3;
    public string[] secoundCEff_nodeName_4;
    public string[] secoundCEff_nodeName_5;
    public string[] secoundCEff_nodeName_6;
    public string[] secoundCEff_nodeName_7;
    public string[] secoundCEff_nodeName_8;
    public string[] secoundCEff_nodeName_9;

    /// <summary>
    /// Found with GetComponent in InitCharacterEff; only its prefab arrays are read.
    /// </summary>
    private CGEffController CGEController;

    /// <summary>
    /// Flattened transforms, filled by FindAllChild and searched by FindChildObj. Nothing clears
    /// it, so each BindEffToTarget call appends the whole character hierarchy again, and once the
    /// second character's effects are bound it holds both characters' nodes.
    /// </summary>
    private List<Transform> childList = new List<Transform>();
    /// <summary>
    /// Optional listener called by CGEndProc; while it is null, CGEndProc does nothing.
    /// </summary>
    public DlgCGEndCallBack m_cgEndCallBack;
    public GameObject m_firstCamera;

    /// <summary>
    /// Cloning happens here, before any Start runs, so the clones exist when Start reads their
    /// Animation components and binds effects to them.
    /// </summary>
    private void Awake()
    {
        InitAllCharacter(this, "noVisible");
    }

    // Use this for initialization
    private void Start()
    {
        // Order matters: the animation lookup and the effect binding need the clones from Awake,
        // the binding needs the arrays set up by InitCharacterEff, and the idle clips need the
        // Animation references from InitAllAnimation.
        InitAllAnimation(this, "noVisible");
        InitCharacterEff(this, "noVisible");
        BindAllEffToTarget(this, "noVisible");
        // Both characters start on the looping "idle" clip, which must exist on each clone's
        // Animation component.
        SetFirstCharacterAnimation("idle");
        SetSecoundCharacterAnimation("idle");
        // The second character is hidden only after its effects are bound. BindEffToTarget finds
        // the clone with GameObject.Find, which skips inactive objects, so hiding it earlier would
        // leave that lookup with nothing to return.
        tempCharacter_2.SetActive(false);
    }

    /// <summary>
    /// Stores the two prefabs and clones each under its anchor with local position, rotation and
    /// scale reset, so the clone sits exactly on the anchor. Unlike InitCharacter it adds no _1/_2
    /// suffix to the clone names. Start reads tempCharacter_1/2 only once, so clones made here
    /// drive the animations and effects only if this runs before Start. Clones already made in
    /// Awake are left in place.
    /// </summary>
    public void InitAllHeroes(GameObject character1, GameObject character2)
    {
        this.character_1 = character1;
        this.character_2 = character2;

        tempCharacter_1 = GameObject.Instantiate(character1);
        tempCharacter_1.transform.parent = animationTarget_1.transform;
        tempCharacter_1.transform.localPosition = Vector3.zero;
        tempCharacter_1.transform.localEulerAngles = Vector3.zero;
        tempCharacter_1.transform.localScale = Vector3.one;

        tempCharacter_2 = GameObject.Instantiate(character2);
        tempCharacter_2.transform.parent = animationTarget_2.transform;
        tempCharacter_2.transform.localPosition = Vector3.zero;
        tempCharacter_2.transform.localEulerAngles = Vector3.zero;
        tempCharacter_2.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Raises the end callback when one is registered and returns silently otherwise.
    /// </summary>
    public void CGEndProc()
    {
        if (m_cgEndCallBack != null)
            m_cgEndCallBack();
    }

    /// <summary>
    /// Plays the named clip on the first clone as a loop; needs character_1_Animation, which
    /// InitAllAnimation sets in Start.
    /// </summary>
    public void SetFirstCharacterAnimation(string animationName)
    {
        SetAnimationState(character_1_Animation, animationName, WRAPMODE_LOOP);
    }

    /// <summary>
    /// Plays the named clip on the second clone as a loop; needs character_2_Animation from Start.
    /// </summary>
    public void SetSecoundCharacterAnimation(string animationName)
    {
        SetAnimationState(character_2_Animation, animationName, WRAPMODE_LOOP);
    }

    /// <summary>
    /// Stops every clip on the component, then cross-fades to the named clip, then applies the
    /// wrap-mode code. Because of the stop, the fade-in starts with no other clip playing.
    /// MovieClipName must be a clip on this component.
    /// </summary>
    private void SetAnimationState(Animation anim, string MovieClipName, int wMode)
    {
        anim.Stop();
        anim.CrossFade(MovieClipName);
        // Codes other than WRAPMODE_ONCE and WRAPMODE_LOOP match no case and keep the current wrap
        // mode.
        switch (wMode)
        {
            case WRAPMODE_ONCE:
                anim.wrapMode = WrapMode.Once;
                break;
            case WRAPMODE_LOOP:
                anim.wrapMode = WrapMode.Loop;
                break;
        }
    }

    /// <summary>
    /// The clone fields are passed as the first argument, but InitCharacter replaces that argument
    /// with a new clone, so the results reach tempCharacter_1/2 only through its Id branch.
    /// </summary>
    private void InitAllCharacter(CGAnimationController cgac, string tag)
    {
        InitCharacter(tempCharacter_1, character_1, animationTarget_1, 1);
        InitCharacter(tempCharacter_2, character_2, animationTarget_2, 2);
    }

    /// <summary>
    /// Copies the clone references into tempC_1/2 and fetches the Animation component on each
    /// clone's root object. The null checks test the anchors, not the clones.
    /// </summary>
    private void InitAllAnimation(CGAnimationController cgac, string tag)
    {
        tempC_1 = this.tempCharacter_1;
        tempC_2 = this.tempCharacter_2;

        if (animationTarget_1 != null)
        {
            character_1_Animation = tempC_1.transform.gameObject.GetComponent<Animation>();
            // AlwaysAnimate keeps the clips running while the clone's renderers are not visible.
            character_1_Animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }
        if (animationTarget_2 != null)
        {
            character_2_Animation = tempC_2.transform.gameObject.GetComponent<Animation>();
            character_2_Animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }
    }

    /// <summary>
    /// Clones cp under anchor t, copies the anchor's world position and rotation, sets local scale
    /// to 1 and appends "_" plus Id to the name. For example, a prefab named Hero cloned with Id 1
    /// becomes "Hero(Clone)_1". The distinct suffixes matter because BindEffToTarget finds each
    /// clone by name, and two clones of the same prefab would otherwise share one name. If cp or t
    /// is null, nothing is created and the field keeps its value.
    /// </summary>
    private void InitCharacter(GameObject c, GameObject cp, GameObject t, int Id)
    {
        if (cp != null && t != null)
        {
            // Assigning the new clone to c changes only the local parameter, which is why the Id
            // branch below stores it in a field.
            c = GameObject.Instantiate(cp);
            c.transform.parent = t.transform;
            c.transform.position = t.transform.position;
            c.transform.rotation = t.transform.rotation;
            c.transform.localScale = Vector3.one;
            c.name = c.name + "_" + Id;
            // Id 1 writes tempCharacter_1; any other Id writes tempCharacter_2.
            if (Id == 1)
                tempCharacter_1 = c;
            else
                tempCharacter_2 = c;
        }
    }

    /// <summary>
    /// Copies the 18 prefab array references from CGEffController and sizes each instance array to
    /// match its prefab array. Length is read on every array, so none of them may be null.
    /// </summary>
    private void InitCharacterEff(CGAnimationController cgac, string tag)
    {
        CGEController = GetComponent<CGEffController>();
        firstC_Eff_Objects_1 = CGEController.firstCharacterEffObejcts_1;
        firstC_Eff_Objects_2 = CGEController.firstCharacterEffObejcts_2;
        firstC_Eff_Objects_3 = CGEController.firstCharacterEffObejcts_3;
        firstC_Eff_Objects_4 = CGEController.firstCharacterEffObejcts_4;
        firstC_Eff_Objects_5 = CGEController.firstCharacterEffObejcts_5;
        firstC_Eff_Objects_6 = CGEController.firstCharacterEffObejcts_6;
        firstC_Eff_Objects_7 = CGEController.firstCharacterEffObejcts_7;
        firstC_Eff_Objects_8 = CGEController.firstCharacterEffObejcts_8;
        firstC_Eff_Objects_9 = CGEController.firstCharacterEffObejcts_9;

        secoundC_Eff_Objects_1 = CGEController.secoundCharacterEffObjects_1;
        secoundC_Eff_Objects_2 = CGEController.secoundCharacterEffObjects_2;
        secoundC_Eff_Objects_3 = CGEController.secoundCharacterEffObjects_3;
        secoundC_Eff_Objects_4 = CGEController.secoundCharacterEffObjects_4;
        secoundC_Eff_Objects_5 = CGEController.secoundCharacterEffObjects_5;
        secoundC_Eff_Objects_6 = CGEController.secoundCharacterEffObjects_6;
        secoundC_Eff_Objects_7 = CGEController.secoundCharacterEffObjects_7;
        secoundC_Eff_Objects_8 = CGEController.secoundCharacterEffObjects_8;
        secoundC_Eff_Objects_9 = CGEController.secoundCharacterEffObjects_9;

        int fc1_length = firstC_Eff_Objects_1.Length;
        int fc2_length = firstC_Eff_Objects_2.Length;
        int fc3_length = firstC_Eff_Objects_3.Length;
        int fc4_length = firstC_Eff_Objects_4.Length;
        int fc5_length = firstC_Eff_Objects_5.Length;
        int fc6_length = firstC_Eff_Objects_6.Length;
        int fc7_length = firstC_Eff_Objects_7.Length;
        int fc8_length = firstC_Eff_Objects_8.Length;
        int fc9_length = firstC_Eff_Objects_9.Length;

        int sc1_length = secoundC_Eff_Objects_1.Length;
        int sc2_length = secoundC_Eff_Objects_2.Length;
        int sc3_length = secoundC_Eff_Objects_3.Length;
        int sc4_length = secoundC_Eff_Objects_4.Length;
        int sc5_length = secoundC_Eff_Objects_5.Length;
        int sc6_length = secoundC_Eff_Objects_6.Length;
        int sc7_length = secoundC_Eff_Objects_7.Length;
        int sc8_length = secoundC_Eff_Objects_8.Length;
        int sc9_length = secoundC_Eff_Objects_9.Length;

        // Allocation only: the slots stay null until BindAllEffToTarget fills them, and a group
        // with zero prefabs keeps its initial empty array.
        if (fc1_length != 0)
        {
            fc_tempEff_1 = new GameObject[fc1_length];
        }
        if (fc2_length != 0)
        {
            fc_tempEff_2 = new GameObject[fc2_length];
        }
        if (fc3_length != 0)
        {
            fc_tempEff_3 = new GameObject[fc3_length];
        }
        if (fc4_length != 0)
        {
            fc_tempEff_4 = new GameObject[fc4_length];
        }
        if (fc5_length != 0)
        {
            fc_tempEff_5 = new GameObject[fc5_length];
        }
        if (fc6_length != 0)
        {
            fc_tempEff_6 = new GameObject[fc6_length];
        }
        if (fc7_length != 0)
        {
            fc_tempEff_7 = new GameObject[fc7_length];
        }
        if (fc8_length != 0)
        {
            fc_tempEff_8 = new GameObject[fc8_length];
        }
        if (fc9_length != 0)
        {
            fc_tempEff_9 = new GameObject[fc9_length];
        }

        if (sc1_length != 0)
        {
            sc_tempEff_1 = new GameObject[sc1_length];
        }
        if (sc2_length != 0)
        {
            sc_tempEff_2 = new GameObject[sc2_length];
        }
        if (sc3_length != 0)
        {
            sc_tempEff_3 = new GameObject[sc3_length];
        }
        if (sc4_length != 0)
        {
            sc_tempEff_4 = new GameObject[sc4_length];
        }
        if (sc5_length != 0)
        {
            sc_tempEff_5 = new GameObject[sc5_length];
        }
        if (sc6_length != 0)
        {
            sc_tempEff_6 = new GameObject[sc6_length];
        }
        if (sc7_length != 0)
        {
            sc_tempEff_7 = new GameObject[sc7_length];
        }
        if (sc8_length != 0)
        {
            sc_tempEff_8 = new GameObject[sc8_length];
        }
        if (sc9_length != 0)
        {
            sc_tempEff_9 = new GameObject[sc9_length];
        }
    }

    /// <summary>
    /// For every group of both characters, instantiates each prefab and names the copy by
    /// character, group and index, so index 0 of the first character's group 3 becomes
    /// "firstCharacterEff_3_0". It then attaches the copy to the named node or the clone root and
    /// deactivates it. This needs InitCharacterEff to have sized the instance arrays first, because
    /// the loops bound by prefab length write into them.
    /// </summary>
    private void BindAllEffToTarget(CGAnimationController cgac, string tag)
    {
        // All nine first-character groups bind to this clone.
        GameObject tempc1 = tempCharacter_1;
        for (int i = 0; i < firstC_Eff_Objects_1.Length; i++)
        {
            fc_tempEff_1[i] = GameObject.Instantiate(firstC_Eff_Objects_1[i]);
            fc_tempEff_1[i].name = "firstCharacterEff_1_" + i;
            // An empty name selects the two-argument overload, which parents to the clone root. A
            // null entry ends at the root too, because BindEffToTarget treats a null childNode the
            // same way.
            if (firstCEff_nodeName_1[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_1[i], firstCEff_nodeName_1[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_1[i]);
            }
            // Hidden right after parenting so the effect waits for ActiveFirstCharacterEff.
            fc_tempEff_1[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_2.Length; i++)
        {
            fc_tempEff_2[i] = GameObject.Instantiate(firstC_Eff_Objects_2[i]);
            fc_tempEff_2[i].name = "firstCharacterEff_2_" + i;
            if (firstCEff_nodeName_2[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_2[i], firstCEff_nodeName_2[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_2[i]);
            }
            fc_tempEff_2[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_3.Length; i++)
        {
            fc_tempEff_3[i] = GameObject.Instantiate(firstC_Eff_Objects_3[i]);
            fc_tempEff_3[i].name = "firstCharacterEff_3_" + i;
            if (firstCEff_nodeName_3[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_3[i], firstCEff_nodeName_3[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_3[i]);
            }
            fc_tempEff_3[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_4.Length; i++)
        {
            fc_tempEff_4[i] = GameObject.Instantiate(firstC_Eff_Objects_4[i]);
            fc_tempEff_4[i].name = "firstCharacterEff_4_" + i;
            if (firstCEff_nodeName_4[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_4[i], firstCEff_nodeName_4[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_4[i]);
            }
            fc_tempEff_4[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_5.Length; i++)
        {
            fc_tempEff_5[i] = GameObject.Instantiate(firstC_Eff_Objects_5[i]);
            fc_tempEff_5[i].name = "firstCharacterEff_5_" + i;
            if (firstCEff_nodeName_5[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_5[i], firstCEff_nodeName_5[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_5[i]);
            }
            fc_tempEff_5[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_6.Length; i++)
        {
            fc_tempEff_6[i] = GameObject.Instantiate(firstC_Eff_Objects_6[i]);
            fc_tempEff_6[i].name = "firstCharacterEff_6_" + i;
            if (firstCEff_nodeName_6[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_6[i], firstCEff_nodeName_6[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_6[i]);
            }
            fc_tempEff_6[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_7.Length; i++)
        {
            fc_tempEff_7[i] = GameObject.Instantiate(firstC_Eff_Objects_7[i]);
            fc_tempEff_7[i].name = "firstCharacterEff_7_" + i;
            if (firstCEff_nodeName_7[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_7[i], firstCEff_nodeName_7[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_7[i]);
            }
            fc_tempEff_7[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_8.Length; i++)
        {
            fc_tempEff_8[i] = GameObject.Instantiate(firstC_Eff_Objects_8[i]);
            fc_tempEff_8[i].name = "firstCharacterEff_8_" + i;
            if (firstCEff_nodeName_8[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_8[i], firstCEff_nodeName_8[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_8[i]);
            }
            fc_tempEff_8[i].SetActive(false);
        }
        for (int i = 0; i < firstC_Eff_Objects_9.Length; i++)
        {
            fc_tempEff_9[i] = GameObject.Instantiate(firstC_Eff_Objects_9[i]);
            fc_tempEff_9[i].name = "firstCharacterEff_9_" + i;
            if (firstCEff_nodeName_9[i] != string.Empty)
            {
                BindEffToTarget(tempc1, fc_tempEff_9[i], firstCEff_nodeName_9[i]);
            }
            else
            {
                BindEffToTarget(tempc1, fc_tempEff_9[i]);
            }
            fc_tempEff_9[i].SetActive(false);
        }

        // The same procedure for the second character. It runs while that clone is still active,
        // which GameObject.Find inside BindEffToTarget requires.
        GameObject tempc2 = tempCharacter_2;
        for (int i = 0; i < secoundC_Eff_Objects_1.Length; i++)
        {
            sc_tempEff_1[i] = GameObject.Instantiate(secoundC_Eff_Objects_1[i]);
            sc_tempEff_1[i].name = "secoundCharacterEff_1_" + i;
            if (secoundCEff_nodeName_1[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_1[i], secoundCEff_nodeName_1[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_1[i]);
            }
            sc_tempEff_1[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_2.Length; i++)
        {
            sc_tempEff_2[i] = GameObject.Instantiate(secoundC_Eff_Objects_2[i]);
            sc_tempEff_2[i].name = "secoundCharacterEff_2_" + i;
            if (secoundCEff_nodeName_2[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_2[i], secoundCEff_nodeName_2[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_2[i]);
            }
            sc_tempEff_2[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_3.Length; i++)
        {
            sc_tempEff_3[i] = GameObject.Instantiate(secoundC_Eff_Objects_3[i]);
            sc_tempEff_3[i].name = "secoundCharacterEff_3_" + i;
            if (secoundCEff_nodeName_3[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_3[i], secoundCEff_nodeName_3[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_3[i]);
            }
            sc_tempEff_3[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_4.Length; i++)
        {
            sc_tempEff_4[i] = GameObject.Instantiate(secoundC_Eff_Objects_4[i]);
            sc_tempEff_4[i].name = "secoundCharacterEff_4_" + i;
            if (secoundCEff_nodeName_4[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_4[i], secoundCEff_nodeName_4[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_4[i]);
            }
            sc_tempEff_4[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_5.Length; i++)
        {
            sc_tempEff_5[i] = GameObject.Instantiate(secoundC_Eff_Objects_5[i]);
            sc_tempEff_5[i].name = "secoundCharacterEff_5_" + i;
            if (secoundCEff_nodeName_5[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_5[i], secoundCEff_nodeName_5[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_5[i]);
            }
            sc_tempEff_5[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_6.Length; i++)
        {
            sc_tempEff_6[i] = GameObject.Instantiate(secoundC_Eff_Objects_6[i]);
            sc_tempEff_6[i].name = "secoundCharacterEff_6_" + i;
            if (secoundCEff_nodeName_6[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_6[i], secoundCEff_nodeName_6[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_6[i]);
            }
            sc_tempEff_6[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_7.Length; i++)
        {
            sc_tempEff_7[i] = GameObject.Instantiate(secoundC_Eff_Objects_7[i]);
            sc_tempEff_7[i].name = "secoundCharacterEff_7_" + i;
            if (secoundCEff_nodeName_7[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_7[i], secoundCEff_nodeName_7[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_7[i]);
            }
            sc_tempEff_7[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_8.Length; i++)
        {
            sc_tempEff_8[i] = GameObject.Instantiate(secoundC_Eff_Objects_8[i]);
            sc_tempEff_8[i].name = "secoundCharacterEff_8_" + i;
            if (secoundCEff_nodeName_8[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_8[i], secoundCEff_nodeName_8[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_8[i]);
            }
            sc_tempEff_8[i].SetActive(false);
        }
        for (int i = 0; i < secoundC_Eff_Objects_9.Length; i++)
        {
            sc_tempEff_9[i] = GameObject.Instantiate(secoundC_Eff_Objects_9[i]);
            sc_tempEff_9[i].name = "secoundCharacterEff_9_" + i;
            if (secoundCEff_nodeName_9[i] != string.Empty)
            {
                BindEffToTarget(tempc2, sc_tempEff_9[i], secoundCEff_nodeName_9[i]);
            }
            else
            {
                BindEffToTarget(tempc2, sc_tempEff_9[i]);
            }
            sc_tempEff_9[i].SetActive(false);
        }
    }

    /// <summary>
    /// Finds the character in the scene by name, appends its whole hierarchy to childList, then
    /// parents the effect. With a node name, the effect takes the node's world rotation and
    /// position, so its local offset and rotation become zero. Without one, it takes only the
    /// clone's position and keeps the rotation it was instantiated with.
    /// </summary>
    private void BindEffToTarget(GameObject target, GameObject eff, string childNode = null)
    {
        // GameObject.Find matches by name and returns only active objects, so the target must be
        // active and its name unique in the scene.
        GameObject findTarget = GameObject.Find(target.name);
        FindAllChild(findTarget.transform);

        if (childNode != null)
        {
            // FindChildObj returns the last match in childList. This target's nodes were just
            // appended at the end, so a node name present in both characters resolves to this
            // target's copy.
            GameObject findChildObj = FindChildObj(childNode);
            eff.transform.parent = findChildObj.transform;
            eff.transform.rotation = findChildObj.transform.rotation;
            eff.transform.position = findChildObj.transform.position;
        }
        else
        {
            eff.transform.parent = target.transform;
            eff.transform.position = target.transform.position;
        }
    }

    /// <summary>
    /// Shows every instance in group id of the first character. Ids outside 1 to 9 match no case
    /// and do nothing, and groups without prefabs are empty arrays, so the call has no effect on
    /// them. Instances stay where BindAllEffToTarget parented them, so they follow their character
    /// node.
    /// </summary>
    public void ActiveFirstCharacterEff(int id)
    {
        switch (id)
        {
            case 1:
                if (fc_tempEff_1.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_1.Length; i++)
                    {
                        fc_tempEff_1[i].SetActive(true);
                    }
                }
                break;
            case 2:
                if (fc_tempEff_2.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_2.Length; i++)
                    {
                        fc_tempEff_2[i].SetActive(true);
                    }
                }
                break;
            case 3:
                if (fc_tempEff_3.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_3.Length; i++)
                    {
                        fc_tempEff_3[i].SetActive(true);
                    }
                }
                break;
            case 4:
                if (fc_tempEff_4.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_4.Length; i++)
                    {
                        fc_tempEff_4[i].SetActive(true);
                    }
                }
                break;
            case 5:
                if (fc_tempEff_5.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_5.Length; i++)
                    {
                        fc_tempEff_5[i].SetActive(true);
                    }
                }
                break;
            case 6:
                if (fc_tempEff_6.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_6.Length; i++)
                    {
                        fc_tempEff_6[i].SetActive(true);
                    }
                }
                break;
            case 7:
                if (fc_tempEff_7.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_7.Length; i++)
                    {
                        fc_tempEff_7[i].SetActive(true);
                    }
                }
                break;
            case 8:
                if (fc_tempEff_8.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_8.Length; i++)
                    {
                        fc_tempEff_8[i].SetActive(true);
                    }
                }
                break;
            case 9:
                if (fc_tempEff_9.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_9.Length; i++)
                    {
                        fc_tempEff_9[i].SetActive(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Same as ActiveFirstCharacterEff for the second character. While that character is still
    /// hidden from Start, its effects stay invisible until SetCharacterActive(2), because they all
    /// sit under its clone.
    /// </summary>
    public void ActiveSecoundCharacterEff(int id)
    {
        switch (id)
        {
            case 1:
                if (sc_tempEff_1.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_1.Length; i++)
                    {
                        sc_tempEff_1[i].SetActive(true);
                    }
                }
                break;
            case 2:
                if (sc_tempEff_2.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_2.Length; i++)
                    {
                        sc_tempEff_2[i].SetActive(true);
                    }
                }
                break;
            case 3:
                if (sc_tempEff_3.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_3.Length; i++)
                    {
                        sc_tempEff_3[i].SetActive(true);
                    }
                }
                break;
            case 4:
                if (sc_tempEff_4.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_4.Length; i++)
                    {
                        sc_tempEff_4[i].SetActive(true);
                    }
                }
                break;
            case 5:
                if (sc_tempEff_5.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_5.Length; i++)
                    {
                        sc_tempEff_5[i].SetActive(true);
                    }
                }
                break;
            case 6:
                if (sc_tempEff_6.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_6.Length; i++)
                    {
                        sc_tempEff_6[i].SetActive(true);
                    }
                }
                break;
            case 7:
                if (sc_tempEff_7.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_7.Length; i++)
                    {
                        sc_tempEff_7[i].SetActive(true);
                    }
                }
                break;
            case 8:
                if (sc_tempEff_8.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_8.Length; i++)
                    {
                        sc_tempEff_8[i].SetActive(true);
                    }
                }
                break;
            case 9:
                if (sc_tempEff_9.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_9.Length; i++)
                    {
                        sc_tempEff_9[i].SetActive(true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides every instance of group id for the first character; ids outside 1 to 9 do nothing, and
    /// hiding an already hidden group changes nothing.
    /// </summary>
    public void DisableFirstCharacterEff(int id)
    {
        switch (id)
        {
            case 1:
                if (fc_tempEff_1.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_1.Length; i++)
                    {
                        fc_tempEff_1[i].SetActive(false);
                    }
                }
                break;
            case 2:
                if (fc_tempEff_2.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_2.Length; i++)
                    {
                        fc_tempEff_2[i].SetActive(false);
                    }
                }
                break;
            case 3:
                if (fc_tempEff_3.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_3.Length; i++)
                    {
                        fc_tempEff_3[i].SetActive(false);
                    }
                }
                break;
            case 4:
                if (fc_tempEff_4.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_4.Length; i++)
                    {
                        fc_tempEff_4[i].SetActive(false);
                    }
                }
                break;
            case 5:
                if (fc_tempEff_5.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_5.Length; i++)
                    {
                        fc_tempEff_5[i].SetActive(false);
                    }
                }
                break;
            case 6:
                if (fc_tempEff_6.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_6.Length; i++)
                    {
                        fc_tempEff_6[i].SetActive(false);
                    }
                }
                break;
            case 7:
                if (fc_tempEff_7.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_7.Length; i++)
                    {
                        fc_tempEff_7[i].SetActive(false);
                    }
                }
                break;
            case 8:
                if (fc_tempEff_8.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_8.Length; i++)
                    {
                        fc_tempEff_8[i].SetActive(false);
                    }
                }
                break;
            case 9:
                if (fc_tempEff_9.Length != 0)
                {
                    for (int i = 0; i < fc_tempEff_9.Length; i++)
                    {
                        fc_tempEff_9[i].SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hides every instance of group id for the second character, with the same id range and
    /// empty-group behaviour as the first character's version.
    /// </summary>
    public void DisableSecoundCharacterEff(int id)
    {
        switch (id)
        {
            case 1:
                if (sc_tempEff_1.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_1.Length; i++)
                    {
                        sc_tempEff_1[i].SetActive(false);
                    }
                }
                break;
            case 2:
                if (sc_tempEff_2.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_2.Length; i++)
                    {
                        sc_tempEff_2[i].SetActive(false);
                    }
                }
                break;
            case 3:
                if (sc_tempEff_3.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_3.Length; i++)
                    {
                        sc_tempEff_3[i].SetActive(false);
                    }
                }
                break;
            case 4:
                if (sc_tempEff_4.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_4.Length; i++)
                    {
                        sc_tempEff_4[i].SetActive(false);
                    }
                }
                break;
            case 5:
                if (sc_tempEff_5.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_5.Length; i++)
                    {
                        sc_tempEff_5[i].SetActive(false);
                    }
                }
                break;
            case 6:
                if (sc_tempEff_6.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_6.Length; i++)
                    {
                        sc_tempEff_6[i].SetActive(false);
                    }
                }
                break;
            case 7:
                if (sc_tempEff_7.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_7.Length; i++)
                    {
                        sc_tempEff_7[i].SetActive(false);
                    }
                }
                break;
            case 8:
                if (sc_tempEff_8.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_8.Length; i++)
                    {
                        sc_tempEff_8[i].SetActive(false);
                    }
                }
                break;
            case 9:
                if (sc_tempEff_9.Length != 0)
                {
                    for (int i = 0; i < sc_tempEff_9.Length; i++)
                    {
                        sc_tempEff_9[i].SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Shows character 1 or 2 through the references stored in InitAllAnimation; other ids are
    /// ignored. The children keep their own active flags, so effects hidden earlier stay hidden.
    /// </summary>
    public void SetCharacterActive(int id)
    {
        switch (id)
        {
            case 1:
                tempC_1.SetActive(true);
                break;
            case 2:
                tempC_2.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides character 1 or 2. Every effect parented under that clone goes out of view with it, but
    /// the effects' own active flags are left unchanged.
    /// </summary>
    public void DisableCharacter(int id)
    {
        switch (id)
        {
            case 1:
                tempC_1.SetActive(false);
                break;
            case 2:
                tempC_2.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Stops the Animation component on this controller's own GameObject, not the characters'
    /// components, so that component must exist.
    /// </summary>
    public void StopThisAnimator()
    {
        transform.GetComponent<Animation>().Stop();
    }

    /// <summary>
    /// Linear scan of childList that compares exact names. The scan continues after a match, so the
    /// last matching entry wins; with no match or an empty list the result is null.
    /// </summary>
    private GameObject FindChildObj(string objName)
    {
        GameObject gameObj = null;
        if (childList.Count > 0)
        {
            for (int i = 0; i < childList.Count; i++)
            {
                if (childList[i].gameObject.name == objName)
                {
                    gameObj = childList[i].gameObject;
                }
            }
        }

        return gameObj;
    }

    /// <summary>
    /// Depth-first walk that adds children before their parent: for root R with child A, which has
    /// child B, the order added is B, A, R. Entries are appended without clearing the list or
    /// checking for duplicates.
    /// </summary>
    private void FindAllChild(Transform rootTransform)
    {
        if (rootTransform.childCount > 0)
        {
            for (int i = 0; i < rootTransform.childCount; i++)
            {
                FindAllChild(rootTransform.GetChild(i));
            }
        }
        childList.Add(rootTransform);
    }
}
