/*
 * Holds a battle character's stats, skill and effect data, buff lists and scene references, and
 * builds its visual effects and state machine. Awake registers the entity and creates a state
 * machine with a global state. Init reads m_effectInfoList and the skill infos, so those must be
 * filled before it runs; it then instantiates effect objects and preloads bullet and
 * combination-skill assets. Start caches avatar components and shows the HP bar. Incoming bullets
 * go through BeHittedProc, which checks invincibility, effect-only bullets, special skill ids and
 * whether the bullet lands before applying damage, equipment buffs and bullet buffs. While
 * enabled, the entity listens for turn-start and turn-end messages, and at turn end it may heal
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;
using MyStateMachine;
using LocalDataProto;
using protocol;
using static KKItem;

public partial class KKCharacterEntity : BaseGameEntity
{
    public const float CST_FULL_FURY = 300.0f;

    protected KKEntityBattleState m_battleState;
    //CB
    private float m_defaultActiveTimeCD = 0.3f;
    private float m_currActiveTimeCD = 0.3f;
    //BA
    private float m_activeTimeElapse = 0.0f;
    //default speed is 100
    private int m_activeTimeSpeed = 100;
    /// <summary>
    /// Set by CreateBattleAT for action ids 1, 2 and 4 respectively; each of these timers is also
    /// held in m_activeTimeList.
    /// </summary>
    public KKBattleActiveTime m_normalAttackAT = null;
    public KKBattleActiveTime m_normalSkillAT = null;
    public KKBattleActiveTime m_superSkillAttackAT = null;

    /// <summary>
    /// Every timer made by CreateBattleAT, whatever its action id, so timers for ids other than 1,
    /// 2 and 4 exist only here.
    /// </summary>
    private List<KKBattleActiveTime> m_activeTimeList = new List<KKBattleActiveTime>();
    //HP
    private int m_lv;
    private long m_defaultHp;
    private long m_defaultHpLimit;
    private long m_currHp;
    private float m_hpLeftPercent = 1;
    //BIH
    public List<KKCharacterEntity> m_attackerList = new List<KKCharacterEntity>();
    [HideInInspector]
    public float m_beHittedFuryPerTime = 0.2f;
    //CPD
    public int m_defaultPhysicalDamage;
    /// <summary>
    /// Both physical damage fields hold values returned by KKEncrypt.EnDecryptInt, so read them
    /// through the getter rather than directly.
    /// </summary>
    public int m_currPhysicalDamage;
    //CMD
    public int m_defaultMagicalDamage;
    public int m_currMagicalDamage;
    //PPD
    public int m_defaultPhysicalDefend;
    public int m_currPhysicalDefend;
    //PMD
    public int m_defaultMagicalDefend;
    public int m_currMagicalDefend;
    //Speed
    public int m_speed;
    public int m_defaultSpeed;
    //HR
    private int m_hitRate;
    //CC
    private int m_criticalChance;
    //CD
    private int m_criticalDamage;
    //Dodge
    private int m_dodge;
    //WAR
    private int m_weaknessAtkRate;
    //B
    private int m_block;
    //P
    private int m_penetration;
    [HideInInspector]
    public KKBattleDroppingItem.DroppingType m_droppingType = KKBattleDroppingItem.DroppingType.E_GOLD;
    //CFP
    private float m_currFuryPercent = 0.0f;



    protected StateMachine<KKCharacterEntity> m_stateMachine;

    private KKPMElementType m_element1 = KKPMElementType.E_NONE;
    private KKPMElementType m_element2 = KKPMElementType.E_NONE;
    private KKPMElementType m_defaultElement1 = KKPMElementType.E_NONE;
    private KKPMElementType m_defaultElement2 = KKPMElementType.E_NONE;
    protected Direction m_eDirection = Direction.E_RIGHT;

    protected UISlider m_hpBar = null;
    private Transform m_shadow = null;
    //CIN
    [HideInInspector]
    public int m_rewardItemAmount = 0;
    //CDI
    [HideInInspector]
    public ItemMsg m_droppingItemInfo = null;
    //CI
    public Card m_cardInfo = null;
    public Card m_oldCardInfo = null;
    //CLI	
    public LocalDataProto.KKLocalCharacterInfo m_localCharacter = null;
    //CGSI
    public LocalDataProto.KKLocalCombineSkillInfo m_combineGroupSkillInfo = null;
    //CSF
    public int m_combineSkillFetterId = 0;
    public KKCharacterEntity m_fetterEntity = null;
    [HideInInspector]
    public bool m_isCombineSkillReady = false;


    //DNAL    
    public List<KKEffectProperty> m_normalAttackEffectList = new List<KKEffectProperty>();
    public List<KKEffectProperty> m_criticalAttackEffectList = new List<KKEffectProperty>();
    public List<KKEffectProperty> m_normalSkillEffectList = new List<KKEffectProperty>();
    public List<KKEffectProperty> m_superSkillEffectList = new List<KKEffectProperty>();
    public List<KKEffectProperty> m_unitySkillEffectList = new List<KKEffectProperty>();
    public List<KKEffectProperty> m_activeSkillEffectList = new List<KKEffectProperty>();
    //NAI
    public KKSkillInfo m_normalAttackInfo = new KKSkillInfo();
    //CAI
    public KKSkillInfo m_criticalAttackInfo = new KKSkillInfo();
    //NSI
    public KKSkillInfo m_normalSkillInfo = null;
    public KKSkillInfo m_superSkillInfo = null;
    //CGSLis
    public List<KKSkillInfo> m_combinationSkillInfoList = new List<KKSkillInfo>();
    //PGSILi
    public List<KKSkillInfo> m_passiveSkillInfoList = new List<KKSkillInfo>();
    //AGSILi
    public List<KKSkillInfo> m_activeSkillInfoList = new List<KKSkillInfo>(4);
    //DGSILi
    public List<KKSkillInfo> m_defaultSkillInfoList = new List<KKSkillInfo>();

    private List<KKSkillInfo> m_specialSkillInfoList = new List<KKSkillInfo>();
    //BIL
    protected List<KKCharacterBuffer> m_buffList = new List<KKCharacterBuffer>();
    protected List<KKCharacterBuffer> m_passiveBuffList = new List<KKCharacterBuffer>();
    //IL
    public List<LocalDataProto.KKCharacterProfEffectInfo> m_effectInfoList = new List<LocalDataProto.KKCharacterProfEffectInfo>();

    //CB
    private List<KKActionInfo> m_actionInfoList = new List<KKActionInfo>();

    //E
    [HideInInspector]
    public KKCharacterEntity m_enemyTarget = null;
    [HideInInspector]
    public List<KKCharacterEntity> m_targetList;
    //DL
    public List<GameObject> m_defaultEffectList = new List<GameObject>();
    [HideInInspector]
    public float m_width = 1.0f;
    [HideInInspector]
    public float m_height = 2.0f;
    //CAS
    private List<UsedSkill> m_historySkillList = new List<UsedSkill>();
    //CLPBR
    private float m_LastProtectBufferRate = 1;
    //CIL
    private List<Injury> m_injuryList = new List<Injury>();
    //IIS
    private bool m_isInTaunt = false;
    //IIC
    private bool m_isInChaos = false;
    //IIIL
    private bool m_isInvinsible = false;
    //SIOO:Super skill is orderded to release
    [HideInInspector]
    public bool m_isSuperSkillInOrder = false;

    [HideInInspector]
    public Animation m_animation = null;
    /// <summary>
    /// Filled by InitCom, either on first use or again when reload is requested.
    /// </summary>
    private SkinnedMeshRenderer[] m_SMRendererArr = null;
    public GameObject m_avatar = null;
    public GameObject m_RealAvatar = null;
    public GameObject m_SubstituteAvatar = null;
    public GameObject m_TransformAvater = null;
    private Transform m_boot = null;
    private Transform m_effectRoot = null;
    private Transform m_buffEffectRoot = null;

    [HideInInspector]
    public Vector3 m_prepareCombatPos = Vector3.zero;
    [HideInInspector]
    public int m_standPos = 0;

    protected KKCharacterEntity m_combinationSkillPartner = null;


    [HideInInspector]
    public string m_beHittedSoundEff = "";
    [HideInInspector]
    public string m_deadSoundEff = "";
    public string m_iconName;
    //GCN
    [HideInInspector]
    public string m_characterName = "";
    //CDS
    public int m_damageStatistics = 0;

    private GameObject m_commonBuffEff = null;
    private GameObject m_commonDebuffEff = null;

    protected KKSkillInfo m_currUseSkillInfo = null;
    protected KKSkillInfo m_currSkillClone = null;

    //IIO
    private bool m_isInOrder = false;
    private GameObject m_appearEff = null;

    public int m_normalSkillPreTurnCD = 0;
    private int m_normalSkillTurnCD = 0;
    private int m_normalSkillLastAtkTurn = 0;

    public bool m_isFirstAppear = false;
    public bool m_isLastAttacker = false;
    public KKBattlePlayerEntity m_playerEntity = null;
    private bool m_isSkipThisTurn = false;

    #region OMG
    private CatchPetSC m_catchPmInfo = null;
    private KKItem.PokeBallId m_currCatchBallId = KKItem.PokeBallId.NONE;
    private int m_currAutoUseSkillIndex;
    private AbsorbsDamageCntx m_absorbsDamageCntx;
    protected CampType m_eCamp;
    protected ClassType m_eClass;
    protected HeroCombatType m_eCombatType;
    public string m_mastersName;
    public KKBattleActionType m_battleActionType = KKBattleActionType.E_NORMAL_ATTACK;
    public KKCharacterEntity m_changePmTargetEntity = null; //Automatic just use it for single battle
    private bool m_isPursuited = false;
    #endregion

    #region Change Level Value
    /// <summary>
    /// The stage values for attack, defense, special attack, special defense and speed are clamped
    /// to -6..6 in their setters, while accuracy, evasion and vital are stored unclamped.
    /// </summary>
    private int m_accuracyLevelValue = 0;     //CLV
    private int m_evasionLevelValue = 0;      //DLV
    private int m_attackLevelValue = 0;       //ALV
    private int m_defenseLevelValue = 0;      //DLV
    private int m_speAttackLevelValue = 0;    //SAVL
    private int m_speDefenseLevelValue = 0;   //SDLV
    private int m_vitalLevelValue = 0;        //VLV
    private int m_speedLevelValue = 0;        //SLV

    public int AccuracyLevelValue
    {
        get { return m_accuracyLevelValue; }
        set { m_accuracyLevelValue = value; }
    }
    public int EvasionLevelValue
    {
        get { return m_evasionLevelValue; }
        set { m_evasionLevelValue = value; }
    }
    public int AttackLevel
    {
        get { return m_attackLevelValue; }
        set
        {
            // Assigned first and clamped on the next line, so the field is back in range before
            // the setter returns; e.g. setting 9 leaves 6 and setting -8 leaves -6.
            m_attackLevelValue = value;
            m_attackLevelValue = Mathf.Clamp(m_attackLevelValue, -6, 6);
        }
    }
    public int DefenseLevel
    {
        get { return m_defenseLevelValue; }
        set
        {
            m_defenseLevelValue = value;
            m_defenseLevelValue = Mathf.Clamp(m_defenseLevelValue, -6, 6);
        }
    }
    public int SpecAttackLevel
    {
        get { return m_speAttackLevelValue; }
        set
        {
            m_speAttackLevelValue = value;
            m_speAttackLevelValue = Mathf.Clamp(m_speAttackLevelValue, -6, 6);
        }
    }
    public int SpecDefenseLevel
    {
        get { return m_speDefenseLevelValue; }
        set
        {
            m_speDefenseLevelValue = value;
            m_speDefenseLevelValue = Mathf.Clamp(m_speDefenseLevelValue, -6, 6);
        }
    }
    public int VitalLevel
    {
        get { return m_vitalLevelValue; }
        set { m_vitalLevelValue = value; }
    }
    public int SpeedLevel
    {
        get { return m_speedLevelValue; }
        set
        {
            m_speedLevelValue = value;
            m_speedLevelValue = Mathf.Clamp(m_speedLevelValue, -6, 6);
        }
    }
    /// <summary>
    /// Guid of the last bullet that reached the landing check in BeHittedProc; together with
    /// m_behitMiss it lets a later bullet of skill 400100177 with the same guid be dropped after a
    /// miss.
    /// </summary>
    protected long m_behitBulletGuid = 0;
    //Guid
    protected long m_bulletGuid = 0;

    /// <summary>
    /// True after a bullet misses at the landing check, and false after a landed hit or a
    /// characteristic proc.
    /// </summary>
    protected bool m_behitMiss = false;
    #endregion

    /// <summary>
    /// Returns the list itself, so callers that add or remove entries change this entity's buffs.
    /// </summary>
    public List<KKCharacterBuffer> BufferList { get { return m_buffList; } }

    private int m_substituteHp = 0;
    public int SubstituteHp { get { return m_substituteHp; } set { m_substituteHp = value; } }

    private LocalDataProto.KKLocalItemInfo m_autoUseBerries = null;
    public bool BerriesHaveUsed = false;
    private int m_cureType;

    public bool Chaos
    {
        get { return m_isInChaos; }
        set { m_isInChaos = value; }
    }
    public List<UsedSkill> UsedSkillList { get { return m_historySkillList; } }
    public List<Injury> InjuryList { get { return m_injuryList; } }
    /// <summary>
    /// Both properties read m_localCharacter, so it must be set before either is used.
    /// </summary>
    public float Weight { get { return m_localCharacter.m_weight; } }
    public string ModleName { get { return m_localCharacter.m_modelName; } }

    private LocalDataProto.KKLocalItemInfo m_equipmentItemInfo = null;

    private GameObject m_stunEffect = null;
    private KKMoveTowards.Finished m_onMoveFinished;
    private bool m_isCatchedProcFinished;
    protected enum State : uint
    {
        E_Attacking = 1000
    }

    public MyStateMachine.StateMachine<KKCharacterEntity> GetStateMachine()
    {
        return m_stateMachine;
    }
    public virtual void Init()
    {
        // The roots are looked up before InitEffectList, because it parents effects with an empty
        // bone name under m_effectRoot.
        Transform effectRoot = transform.Find("EffectsRoot");
        m_effectRoot = effectRoot;
        m_buffEffectRoot = transform.Find("BuffEffectsRoot");

        InitEffectList();

        //Preload sfx
        PreloadSkillBulletPrefabs(m_normalAttackInfo);
        // PreloadSkillBulletPrefabs does nothing for a null info, so the normal and super skill
        // infos may still be unset here.
        PreloadSkillBulletPrefabs(m_criticalAttackInfo);
        PreloadSkillBulletPrefabs(m_normalSkillInfo);
        PreloadSkillBulletPrefabs(m_superSkillInfo);

        if (m_combinationSkillInfoList.Count > 0)
        {
            for (int i = 0; i < m_combinationSkillInfoList.Count; ++i)
            {
                if (!string.IsNullOrEmpty(m_combinationSkillInfoList[i].m_prefabName))
                {
                    // The loaded object is discarded; only the load from the CGPrefab resource
                    // folder is wanted. Entries with an empty prefab name are skipped.
                    Resources.Load(string.Format("CGPrefab/{0}", m_combinationSkillInfoList[i].m_prefabName));
                }
            }
        }
    }


    private void InitEffectList()
    {
        // Builds one effect object per entry, or two when it needs flipping, and adds them to the
        // list for the entry's skill type.
        for (int index = 0; index < m_effectInfoList.Count; ++index)
        {
            List<KKEffectProperty> effectList = null;

            KKSkillInfo.SkillType type = (KKSkillInfo.SkillType)m_effectInfoList[index].m_skillType;
            switch (type)
            {
                case KKSkillInfo.SkillType.ACTIVE_SKILL:
                    effectList = m_activeSkillEffectList;
                    break;
                default:
                    // Only ACTIVE_SKILL entries are accepted. The first entry of any other type
                    // logs an error and returns from the whole method, so later entries are not
                    // built.
                    Debug.LogError("_____--------________------__Wrong effect type....");
                    return;
            }
            GameObject go = GameObject.Instantiate(Resources.Load(m_effectInfoList[index].m_path)) as GameObject;
            //NP
            if (false == m_effectInfoList[index].m_noParent)
            {
                // Parenting: noParent entries stay where Instantiate put them. An empty bone name
                // goes under m_effectRoot, "Root" goes under this transform, and any other name
                // goes under that child bone.
                if (string.IsNullOrEmpty(m_effectInfoList[index].m_boneName))
                {
                    go.transform.parent = m_effectRoot;
                }
                else
                {
                    if (m_effectInfoList[index].m_boneName.Equals("Root"))
                    {
                        go.transform.parent = transform;
                    }
                    else
                    {
                        go.transform.parent = KKUtils.TransformGetChild(transform, m_effectInfoList[index].m_boneName);
                    }
                }
            }

            //P
            if (!string.IsNullOrEmpty(m_effectInfoList[index].m_position))
            {
                Vector3 localPos = KKUtils.ParseVector3(m_effectInfoList[index].m_position);

                // A non-zero model-specific bullet offset replaces the parsed position; a zero
                // offset keeps it.
                Vector3 bulletOffset = KKBulletManager.GetBulletOffset(m_localCharacter.m_modelName, m_effectInfoList[index].m_positionList);
                if (bulletOffset != Vector3.zero)
                {
                    localPos = bulletOffset;
                }
                // Non-player camps mirror x, so (0.5, 1, 0) becomes (-0.5, 1, 0);
                // MoveToBattleStage faces them E_LEFT. Position is set after parenting, so it is
                // relative to the new parent.
                if (m_eCamp == CampType.E_PLAYER || null == effectList)
                {
                    go.transform.localPosition = localPos;
                }
                else
                {
                    go.transform.localPosition = new Vector3(-localPos.x, localPos.y, localPos.z);
                }
            }
            else
            {
                go.transform.localPosition = Vector3.zero;
            }

            {
                // Both world and local rotation are reset; the local reset, done last, decides the
                // final rotation.
                if (!m_effectInfoList[index].m_useDefaultRotate)
                {
                    go.transform.eulerAngles = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                }
            }
            //Default scale is 1.0f
            go.transform.localScale = Vector3.one;
            // Effects kept in a skill list start inactive.
            if (null != effectList)
            {
                go.SetActive(false);
            }
            else
            {
                go.SetActive(true);
            }

            KKEffectProperty sp = new KKEffectProperty();
            sp.m_isPreActions = m_effectInfoList[index].m_isPreEffect;
            KKEffectProperty ep = null;
            sp.m_instance = go;
            sp.m_effectName = m_effectInfoList[index].m_path;

            // The copy is cloned from the already configured object and shares its parent, then
            // gets the same position and rotation steps. The original is tagged E_LEFT and the
            // copy E_RIGHT.
            if (m_effectInfoList[index].m_needFlip) //Flip default is from left to right
            {
                sp.m_direction = KKEffectProperty.DirectionType.E_LEFT;
                GameObject goLeft = GameObject.Instantiate<GameObject>(go);
                goLeft.transform.parent = go.transform.parent;

                //P
                if (!string.IsNullOrEmpty(m_effectInfoList[index].m_position))
                {
                    Vector3 localPos = KKUtils.ParseVector3(m_effectInfoList[index].m_position);

                    Vector3 bulletOffset = KKBulletManager.GetBulletOffset(m_localCharacter.m_modelName,
                                                                m_effectInfoList[index].m_positionList);
                    if (bulletOffset != Vector3.zero)
                    {
                        localPos = bulletOffset;
                    }

                    if (m_eCamp == CampType.E_PLAYER)
                    {
                        goLeft.transform.localPosition = localPos;
                    }
                    else
                    {
                        goLeft.transform.localPosition = new Vector3(-localPos.x, localPos.y, localPos.z);
                    }
                }
                else
                {
                    goLeft.transform.localPosition = Vector3.zero;
                }

                {
                    if (!m_effectInfoList[index].m_useDefaultRotate)
                    {
                        goLeft.transform.eulerAngles = Vector3.zero;
                        goLeft.transform.localRotation = Quaternion.identity;
                    }
                }

                //FIP
                if (m_effectInfoList[index].m_flipType == (int)KKSkillInfo.BoxTrailFlipType.FLIP_ALL)
                {
                    KKGameEntityUtils.Flip(goLeft.transform);
                }
                else
                {
                    KKGameEntityUtils.FlipWeaponTrail(goLeft.transform);
                }

                ep = new KKEffectProperty();
                ep.m_instance = goLeft;
                ep.m_direction = KKEffectProperty.DirectionType.E_RIGHT;
                ep.m_effectName = m_effectInfoList[index].m_path;
                ep.m_isPreActions = m_effectInfoList[index].m_isPreEffect;
            }

            // Both halves of a flipped pair get the same m_belongSkillId, so a search by skill id
            // finds both.
            if (null != effectList)
            {
                sp.m_belongSkillId = m_effectInfoList[index].m_belongSkillId;
                effectList.Add(sp);
                if (null != ep)
                {
                    ep.m_belongSkillId = m_effectInfoList[index].m_belongSkillId;
                    effectList.Add(ep);
                }
            }

        }
    }
    private void CreateDefaultEffects(string modelName)
    {
        // Each row is read as [model name, bone name, resource path]. Every row whose first column
        // equals modelName gets an instance under that bone of m_avatar, reset to local origin,
        // and is kept in m_defaultEffectList.
        List<string[]> temp = KKAvatarMgr.SharedInstance().GetAvaterEffectList();
        for (int i = 0; i < temp.Count; ++i)
        {
            if (modelName.Equals(temp[i][0]))
            {
                GameObject go = GameObject.Instantiate(Resources.Load(temp[i][2])) as GameObject;
                go.transform.parent = KKUtils.TransformGetChild(m_avatar.transform, temp[i][1]);
                go.transform.localPosition = Vector2.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
                m_defaultEffectList.Add(go);
            }
        }
    }
    private void PreloadSkillBulletPrefabs(KKSkillInfo skillInfo)
    {
        // Loads each bullet's hit effect and prefab and discards the results; empty paths are
        // skipped.
        if (null != skillInfo)
        {
            for (int i = 0; i < skillInfo.m_bulletList.Count; ++i)
            {
                if (!string.IsNullOrEmpty(skillInfo.m_bulletList[i].m_hitEffPath))
                {
                    // Preload the effect.
                    Resources.Load(skillInfo.m_bulletList[i].m_hitEffPath);
                }

                if (!string.IsNullOrEmpty(skillInfo.m_bulletList[i].m_prefabPath))
                {
                    Resources.Load(skillInfo.m_bulletList[i].m_prefabPath);
                }
            }
        }
    }
    private void Awake()
    {
        // Runs before Start, so the id, entity registration and state machine already exist when
        // Start or MoveToBattleStage use them.
        SetId();
        MyStateMachine.EntityManager.Instance().RegisterEntity(this);
        m_stateMachine = new MyStateMachine.StateMachine<KKCharacterEntity>(this);
        m_stateMachine.SetGlobalState(new KKCharacterEntity_GlobalState());
        SetActiveTimeSpeed(1.0f);
    }

    /**
    * @brief : init avater component.
    */
    private void InitCom(bool reload = false)
    {
        // Each reference is looked up only while its cache is null, so calls without reload keep
        // references found earlier.
        if (null == m_animation)
        {
            m_animation = m_avatar.GetComponent<Animation>();
        }
        if (null == m_SMRendererArr)
        {
            m_SMRendererArr = m_avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
        }
        if (null == m_boot)
        {
            // The boot bone is tried as "Boot" first, then "boot".
            m_boot = KKUtils.GetTransform(m_avatar.transform, "Boot");
            if (null == m_boot)
            {
                m_boot = KKUtils.GetTransform(m_avatar.transform, "boot");
            }
        }
        // With reload, the animation, boot and renderers are looked up again even when already
        // cached.
        if (reload)
        {
            m_animation = m_avatar.GetComponent<Animation>();
            m_boot = KKUtils.GetTransform(m_avatar.transform, "Boot");
            if (null == m_boot)
            {
                m_boot = KKUtils.GetTransform(m_avatar.transform, "boot");
            }
            // An inactive boot is switched on just for the renderer query, since
            // GetComponentsInChildren without includeInactive skips inactive children. It is then
            // switched off again, so its visible state is unchanged.
            if (null != m_boot && !m_boot.gameObject.activeSelf)
            {
                m_boot.gameObject.SetActive(true);

                m_SMRendererArr = m_avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
                //We need to set boot inactive when play all 
                m_boot.gameObject.SetActive(false);
            }
            else
            {
                m_SMRendererArr = m_avatar.GetComponentsInChildren<SkinnedMeshRenderer>();
            }
        }

        if (null == m_shadow)
        {
            // The shadow is searched on this object, not on the avatar.
            m_shadow = this.transform.FindChild("CharacterShadow");
        }
    }
    void Start()
    {
        // InitCom reads components of m_avatar, so the avatar must be assigned before Start runs.
        InitCom(false);
        ShowHpBar();

        ResetEmoji();
    }

    void OnDestroy()
    {
        EntityManager.Instance().RemoveEntity(this);
        // Only active-skill effect instances are destroyed here. Those built with noParent are not
        // children of this object, so they would not be removed with it.
        for (int i = 0; i < m_activeSkillEffectList.Count; ++i)
        {
            GameObject.Destroy(m_activeSkillEffectList[i].m_instance);
        }
    }
    private List<LocalDataProto.KKCharacterEmojiInfo> m_emojiList = null;

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled entity receives no turn messages
        // and holds no stale listeners.
        Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_START,TurnStart);
        Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_TURN_START, TurnStart);
        Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEnd);
    }
    private void TurnStart(int turnCount)
    {
    }
    private void TurnEnd(int turnCount)
    {
        // Only living characters with this equipment heal. E.g. a default HP of 400 gives
        // (int)(400 * 0.0625) = 25, which is shown in the dialog and then added.
        if (GetEquipmentType() == EquipmentType.E_EAT_LEFT_OVERS && !IsDead())
        {
            int leftsAddHp = (int)(GetDefaultHp() * 0.0625f);
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_10031"),
                m_characterName, leftsAddHp));
            AddCurrHp(leftsAddHp);
        }
    }
    public void CreateBattleAT(float preActiveTime, float activeTime, KKBattleActiveTime.AttackType type, int actionId)
    {
        // A second timer with an id already used replaces the shortcut field, but both stay in
        // m_activeTimeList.
        KKBattleActiveTime tempAT = new KKBattleActiveTime();
        tempAT.SetDefaultActiveTime(activeTime);
        tempAT.m_preActiveTime = preActiveTime;
        tempAT.SetAttackType(type);
        tempAT.m_owner = this;
        tempAT.m_actionId = actionId;
        m_activeTimeList.Add(tempAT);

        if (actionId == 1)
        {
            m_normalAttackAT = tempAT;
        }
        else if (actionId == 2)
        {
            m_normalSkillAT = tempAT;
        }
        else if (actionId == 4)
        {
            m_superSkillAttackAT = tempAT;
        }
    }

    private void MoveToBattleStage()
    {
        // Starts the character 3 units behind its combat spot, to the left for the player camp and
        // to the right for others. The walk to m_prepareCombatPos is handed to
        // KKCharacterEntity_MoveAheadState.
        if (m_eCamp == CampType.E_PLAYER)
        {
            transform.localPosition = m_prepareCombatPos - new Vector3(3.0f, 0, 0);
            //Set direction
            m_eDirection = Direction.E_RIGHT;
        }
        else
        {
            transform.localPosition = m_prepareCombatPos + new Vector3(3.0f, 0, 0);
            m_eDirection = Direction.E_LEFT;
        }
        m_stateMachine.SetCurrState(new KKCharacterEntity_MoveAheadState(m_prepareCombatPos));
    }

    void OnTriggerEnter(Collider other)
    {
    }
    public void BeHittedProc(KKBullet bullet)
    {
        // Bullets aimed at another entity are ignored; only bullets whose target entity is this
        // one are handled.
        if (null != bullet && this == bullet.GetInfo().m_targetEntity)
        {
            if (IsInvinsible())
            {
                return;
            }
            float factor = 0;
            bool bImmunity = false;
            bool canAddBuff = true;
            KKSkillInfo skill = null;
            // The element factor is computed up front and used later by BeHitElementType, with the
            // Foresight buff passed in as a flag.
            factor = KKPMElementCntx.GetElementFactor((KKPMElementType)bullet.GetInfo().m_elementType,
                            GetElement1(),GetElement2(),
                            IsExistBuffer(KKCharacterBuffer.BuffType.Foresight));

            // Effect-only bullets play the hit effect and delayed sound, and skip all damage and
            // buff logic.
            if (bullet.GetInfo().m_isEffectOnly)
            {
                HandleBeHitEffect(bullet);
                if (null != bullet.GetInfo().m_hitSoundInfo)
                {
                    StartCoroutine(DelayToPlaySound(bullet.GetInfo().m_hitSoundInfo));
                }
                return;
            }

            // When a characteristic proc handles the bullet, the hit ends here and the miss flag
            // is cleared.
            if (DoBeHitCharacteristicProc(bullet))
            {
                m_behitMiss = false;
                return;
            }

            skill = bullet.GetInfo().m_bulletSkillInfo;
            //BM
            if (skill.m_id == 400100177)
            {
                // A bullet of skill 400100177 carrying the same guid as a bullet that just missed
                // is dropped as well.
                if (bullet.GetInfo().m_guid == m_behitBulletGuid
                    && m_behitMiss)
                {
                    return;
                }
            }
            //DT
            else if (skill.m_id == 400100182
                && bullet.GetInfo().m_owner.GetElement1() != KKPMElementType.E_GHOST
                && bullet.GetInfo().m_owner.GetElement2() != KKPMElementType.E_GHOST)
            {
                return;
            }

            // A true result means the bullet lands; despite its name, bImmunity holds that landing
            // result.
            bImmunity = GetBulletCanHitMe(bullet.GetInfo());
            //Guid
            m_behitBulletGuid = bullet.GetInfo().m_guid;
            if (bImmunity)
            {
                m_behitMiss = false;
                HandleBeHitEffect(bullet);
                //IHB
                RemoveBuffer(KKCharacterBuffer.BuffType.MindReader);
                if (null != bullet.GetInfo().m_hitSoundInfo)
                {
                    StartCoroutine(DelayToPlaySound(bullet.GetInfo().m_hitSoundInfo));
                }

                // BeHitElementType can end the hit after the effect and sound have played, but
                // before damage is taken.
                if (BeHitElementType(factor, bullet, skill))
                {
                    return;
                }
                float damage = BeHitted(bullet.GetInfo().m_skillId, bullet);


                // The attacker's equipment buff fires only for positive damage and release type
                // TYPE_2. Then the item's hit rate decides, and the duration is drawn between
                // m_time and m_maxTime.
                if ((0 < damage && null != bullet.GetInfo().m_owner))
                {
                    LocalDataProto.KKLocalBuffInfo buffInfo = bullet.GetInfo().m_owner.GetEquipmentBuffInfo();
                    LocalDataProto.KKLocalItemInfo itemInfo = bullet.GetInfo().m_owner.GetEquipmetnItemInfo();
                    if (null != buffInfo)
                    {
                        if (buffInfo.m_buffEffectType == (int)KKCharacter.BuffRelesaeType.TYPE_2)
                        {
                            bool happen = KKGameUtils.ProbabilityHappend(itemInfo.m_equipEffectInfo.m_buffHitRate);
                            if (happen)
                            {
                                AddBufferDynamic(buffInfo.m_buffType, KKGameUtils.RandomRange(buffInfo.m_time, buffInfo.m_maxTime),
                                    bullet.GetInfo().m_owner, 1f, 0);
                            }
                        }
                    }
                }

                // May set canAddBuff to false through the ref parameter, which blocks the bullet
                // buffs below.
                BeHitBySpeSkill(skill, ref canAddBuff);

                bullet.BulletDamgeResult(damage);
                bullet.BulletDoThorns(damage);
                // Bullet buffs apply only if this entity survives the damage. A substitute blocks
                // them and shows a tip instead.
                if (GetCurrHp() > 0)
                {
                    if (bullet.GetInfo().m_buffInfoList.Count > 0)
                    {
                        if (IsHaveSubstitute())
                        {
                            KKGameUtils.ShowBattleTips(string.Format(Localization.Get("BATTLE_DLG_045"), m_characterName));
                        }
                        else
                        {
                            if (canAddBuff)
                            {
                                BeHitAddBuffer(bullet);
                            }
                        }
                    }
                }

                if (bullet.GetInfo().m_isShake)
                {
                    Messenger.Broadcast<float,float,string>(KKMacro.CST_BATTLE_SHAKE_SCREEN_BY_TIME, bullet.GetInfo().m_shakeTime, bullet.GetInfo().m_shakeDelay, bullet.GetInfo().m_shakePos);
                }
            }
            else
            {
                // On a miss, thorns get 0 damage, the skill's continuous chain is told it failed,
                // a dialog line is shown, and the owner's latest used skill is marked failed.
                bullet.BulletDoThorns(0);
                skill.HandleContinusSkillFaild();
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_017"));
                m_behitMiss = true;
                if (bullet.GetInfo().m_owner.UsedSkillList.Count > 0)
                {
                    bullet.GetInfo().m_owner.UsedSkillList[bullet.GetInfo().m_owner.UsedSkillList.Count - 1].IsFaild = true;
                }
            }
        }
    }

	public void SetDefaultPhysicalDamage(int damage)
	{
        // Default and current are set from the same value, so setting a default also discards any
        // change to the current value.
        m_defaultPhysicalDamage = m_currPhysicalDamage = KKEncrypt.EnDecryptInt(damage);
	}
	public int GetDefaultPhysicalDamage()
	{
        // The stored value is passed through KKEncrypt.EnDecryptInt again before it is returned,
        // matching the setters.
        return KKEncrypt.EnDecryptInt(m_defaultPhysicalDamage);
	}
    public void SetCurrPhysicalDamage(int damage)
    {
        m_currPhysicalDamage = KKEncrypt.EnDecryptInt(damage);
    }
    //G
    private float GetPhysicalDamageBonus(List<KKCharacterBuffer> buffList)
    {
        // Adds increase buffs and subtracts reduce buffs; e.g. +20 and -5 give 15. Other buff
        // types are ignored, and an empty list gives 0.
        float bonus = 0;

        for (int index = 0; index < buffList.Count; ++index)
        {
            switch ((KKCharacterBuffer.BuffType)buffList[index].GetInfo().m_buffType)
            {
                case KKCharacterBuffer.BuffType.E_INCREASE_PHYSICAL_ATTACK:
                    bonus += buffList[index].GetInfo().m_buffValue;
                    break;
                case KKCharacterBuffer.BuffType.E_REDUCE_PHYSICAL_ATTACK:
                    bonus -= buffList[index].GetInfo().m_buffValue;
                    break;
                default:
                    break;
            }
        }

        //Return the final damage
        return bonus;

    }
}
