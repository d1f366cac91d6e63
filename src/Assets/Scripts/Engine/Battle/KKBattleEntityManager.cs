using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using protocol;
using LocalDataProto;
using KKNetworkProtocol;

/// <summary>
/// One instance is expected per battle scene: Awake stores it in m_self, OnEnable and OnDisable
/// bind and unbind the message handlers, and the constructor only allocates lists, so setup depends
/// on Unity's component lifecycle and on StartBattle being called.
/// </summary>
public class KKBattleEntityManager : MonoBehaviour
{
    /// <summary>
    /// Phase of a character swap, set by ChangeCharacter and read by the wave-end watchers and
    /// TurnManagerUpdate. While it is not E_NONE the watchers do not count an empty field as a
    /// cleared wave, and E_BATTLE_ING also stops TurnManagerUpdate from choosing a current hero.
    /// </summary>
    public enum ChangePmType
    {
        E_NONE = 0,
        E_BATTLE_ING,  //B character battles while A character is entering
        E_WAVE_END,
        E_MAX,
    }

    /// <summary>
    /// Groups a battle index, an entity and the action type chosen for it into one record for
    /// real-time PvP bookkeeping.
    /// </summary>
    private class PvpPlayerCntx
    {
        public int m_battleIndex;
        public KKCharacterEntity m_entity;
        public KKBattleActionType m_actionType; //0 dont know 1 skill, 2 change
    }

    private const int CST_MAX_WAVE = 2;
    /// <summary>
    /// Index of the next enemy pool that ShowNextWaveEnemies shows. BattleStartNow resets it to 0
    /// and only ShowNextWaveEnemies advances it, so the value m_currWaveIndex - 1 sent with the
    /// wave-clear message is the last pool shown that way.
    /// </summary>
    private int m_currWaveIndex;
    /// <summary>
    /// Hero entities currently on the field. ShowWaveHero clears and refills it, RemoveHeroEntity
    /// takes entities out, and an empty list is what the wave-end watchers treat as the hero side
    /// being wiped.
    /// </summary>
    private List<KKCharacterEntity> m_heroEntityList;
    /// <summary>
    /// Enemy entities currently on the field, filled by ShowWaveEnemy and ShowNextWaveEnemies. An
    /// empty list counts as a cleared enemy wave in the wave-end watchers.
    /// </summary>
    private List<KKCharacterEntity> m_enemyEntityList;
    /// <summary>
    /// Active-time entries consulted by the wave-end watchers, which only test the field lists
    /// while this is empty, and by _CurrAttakerIsSuperSkill.
    /// </summary>
    private List<KKBattleActiveTime> m_attackerPriorityQ;
    /// <summary>
    /// Action order for the current round, holding one KKBattlePlayerEntity per side.
    /// SortAttacksQueue rebuilds and orders it, AttackQManagerUpdate runs the front entry, and the
    /// front is removed when its action ends, so an empty queue means the round is over.
    /// </summary>
    private List<KKBattlePlayerEntity> m_characterPriorityQ;
    /// <summary>
    /// One KKBattlePlayerEntity per side, created by CreateHeroWavePool and CreateEnemyPoolList.
    /// Every character entity of that side points to its entry through m_playerEntity, and
    /// ResetAttackQueue copies this list into the round queue.
    /// </summary>
    private List<KKBattlePlayerEntity> m_playerEntityList;
    private KKBattleActiveTime m_currAtbAttacker;
    /// <summary>
    /// Every hero entity that has entered the field, kept after it leaves the field list.
    /// End-of-battle damage totals are summed from it and DestroyAllEntities destroys its game
    /// objects.
    /// </summary>
    private List<KKCharacterEntity> m_heroStatisticsList;
    /// <summary>
    /// Every enemy entity that has entered the field, kept after removal so DestroyAllEntities can
    /// destroy it on restart.
    /// </summary>
    private List<KKCharacterEntity> m_enemyStatisticsList;
    private KKCharacterEntity m_currSuperSkillAttacker;
    /// <summary>
    /// Buff lists shared by each camp, handed out by GetSharedBuffList according to the camp asked
    /// for.
    /// </summary>
    public List<KKLocalBuffInfo> m_heroSharedBuffList;
    public List<KKLocalBuffInfo> m_enemySharedBuffList;
    public GameObject m_characterLayer;
    public KKBattleNpcIllustration m_npcIlluCS;
    /// <summary>
    /// Static so other classes can test it without an instance. It gates TurnManagerUpdate,
    /// AttackQManagerUpdate and both wave-end watchers, and is set true only by
    /// CheckIfCanStartCombat and CombinationCGEnd.
    /// </summary>
    private static bool m_staBattleStarted;
    /// <summary>
    /// Set true once a result is reached (normal end, forced loss or real-PvP end) and reset by
    /// StartBattle. TurnManagerUpdate does not prepare a new round while it is true.
    /// </summary>
    private static bool m_staBattleFinished;
    /// <summary>
    /// The hero currently acting, chosen each round by TurnManagerUpdate and replaced by
    /// ChangeCharacter. It is null between rounds and while a mid-wave swap is in progress.
    /// </summary>
    private static KKCharacterEntity m_staCurrHeroEntity;
    /// <summary>
    /// The enemy currently acting; set together with the hero each round and replaced by
    /// ChangeCharacter on an enemy swap.
    /// </summary>
    private static KKCharacterEntity m_staCurrEnemyEntity;
    /// <summary>
    /// One-shot request: the next round in TurnManagerUpdate waits an extra 1.5 seconds and clears
    /// the flag.
    /// </summary>
    private bool m_delayStartNextRound;
    /// <summary>
    /// When true the hero's skill is chosen automatically, escape is refused, and a fainted hero is
    /// replaced by the next usable pool without opening the change window.
    /// </summary>
    public static bool m_staIsAutoPlay;
    /// <summary>
    /// Set to 1 in StartBattle and returned by GetTurnCount. The counter advanced each round is
    /// KKBattleTurnMgr.m_staTurnCount.
    /// </summary>
    private int m_turnCount;
    /// <summary>
    /// True until the first CheckIfCanStartCombat runs, so that pass can handle the opening wave
    /// separately from later waves.
    /// </summary>
    private bool m_isFirstWave;
    /// <summary>
    /// True only while TurnManagerUpdate waits for a manual skill choice. PreDoEscape refuses an
    /// escape outside this window.
    /// </summary>
    private bool m_isInSelectingSkill;

    //test
    private string[] testHeroes = new string[4]{ "PM_Monster_Bulbasaur", "PM_Monster_Charmander", "PM_Monster_Pichu",  "PM_Monster_Squirtle"};
    private string[] testEnemies = new string[] { "PM_Monster_Charmander", "PM_Monster_Pichu" };

    /// <summary>
    /// Set by DialogFinishedProc; CheckIfCanStartCombat polls it and clears it again after a story
    /// dialog closes.
    /// </summary>
    private bool m_isDialogEnd;
    /// <summary>
    /// Set when the server accepts the ready request sent in Start. In real-time PvP
    /// CheckIfCanStartCombat does not mark the battle started until it is true.
    /// </summary>
    private bool m_isRealPvpReady;
    /// <summary>
    /// True from the moment a real-PvP wave ends until the next wave is set up. TurnManagerUpdate
    /// does not start a round while it is set.
    /// </summary>
    private bool m_isWaitingNextWave;
    /// <summary>
    /// Enemy wave descriptions, one per wave, built before CreateEnemyPoolList turns each into a
    /// pool. Its count is the total wave number shown in the wave counter.
    /// </summary>
    private List<KKBattleWaveInfo> m_waveInfoList;
    /// <summary>
    /// Hero pools in creation order. FindUsableWavePool scans them front to back, so earlier cards
    /// are sent out first.
    /// </summary>
    private List<KKBattleWavesPool> m_waveHeroPoolList;
    /// <summary>
    /// Enemy pools in wave order, one per entry of m_waveInfoList.
    /// </summary>
    private List<KKBattleWavesPool> m_waveEnemyPoolList;
    /// <summary>
    /// Hero pool whose characters are on the field, set by ShowWaveHero. Its state becomes
    /// E_ALL_DEAD when the hero field empties.
    /// </summary>
    private KKBattleWavesPool m_currWaveHeroPool;
    /// <summary>
    /// Enemy pool whose characters are on the field, set by ShowWaveEnemy and ShowNextWaveEnemies.
    /// </summary>
    private KKBattleWavesPool m_currWaveEnemyPool;
    /// <summary>
    /// True from a wave end until TurnManagerUpdate starts the next round. ChangeCharacter reads it
    /// through IsNextWave to treat a swap as a wave-end swap with no pursuit check.
    /// </summary>
    private bool m_isNextWave;
    /// <summary>
    /// Incremented each time the hero field is found empty, and sent as remainCardNum when a PvE
    /// level is won.
    /// </summary>
    private int m_playerEntityDeadCount;
    /// <summary>
    /// Static so entity code can read the swap phase through GetChangePMType without an instance
    /// reference.
    /// </summary>
    private static ChangePmType m_changePMType = ChangePmType.E_NONE;
    /// <summary>
    /// Set by the opening drama's callback; CheckIfCanStartCombat holds the first battle until it
    /// is true.
    /// </summary>
    private bool m_canStartFirstBattleNow;
    /// <summary>
    /// True while a change window or change query is open. The confirm and cancel callbacks clear
    /// it, and the wave-end coroutines wait on it before moving on.
    /// </summary>
    private bool m_changePMQueryFlag;
    private bool m_hasChangePm;
    private List<PvpPlayerCntx> m_pvpCntxList = new List<PvpPlayerCntx>();
    /// <summary>
    /// Starts true so the first real-PvP round is not held back. TurnManagerUpdate sets it false at
    /// each new round, and RealPvpUpdateAttackersAction sets it true when a TURN_END action
    /// arrives.
    /// </summary>
    private bool m_isRealPvpTurnEndMsgBack = true;  //is opponent's msg of turn end back

    /// <summary>
    /// Allocates every list up front so the creation code and the static wrappers can add to and
    /// read them without null checks. m_isFirstWave starts true for the first pass of
    /// CheckIfCanStartCombat.
    /// </summary>
    public KKBattleEntityManager()
    {
        m_heroEntityList = new List<KKCharacterEntity>();
        m_enemyEntityList = new List<KKCharacterEntity>();
        m_attackerPriorityQ = new List<KKBattleActiveTime>();
        m_characterPriorityQ = new List<KKBattlePlayerEntity>();
        m_playerEntityList = new List<KKBattlePlayerEntity>();
        m_heroStatisticsList = new List<KKCharacterEntity>();
        m_enemyStatisticsList = new List<KKCharacterEntity>();
        m_heroSharedBuffList = new List<KKLocalBuffInfo>();
        m_enemySharedBuffList = new List<KKLocalBuffInfo>();
        m_isFirstWave = true;
        m_waveInfoList = new List<KKBattleWaveInfo>();
        m_waveHeroPoolList = new List<KKBattleWavesPool>();
        m_waveEnemyPoolList = new List<KKBattleWavesPool>();
    }
    
	/// <summary>
	/// True only while a wave is actually being fought; it is cleared during wave changes,
	/// combination-skill cutscenes and the battle end.
	/// </summary>
	public static bool IsBattleStarted()
    {
        return m_staBattleStarted;
    }

    public static KKCharacterEntity GetCurrPlayerEntity()
    {
        return m_staCurrHeroEntity;
    }

    public static KKCharacterEntity GetCurrEnemyEntity()
    {
        return m_staCurrEnemyEntity;
    }

    /// <summary>
    /// Any camp other than E_PLAYER is treated as the enemy side, so it gets the current hero as
    /// its opponent.
    /// </summary>
    public static KKCharacterEntity GetCurrOpponentEntity(KKCharacterEntity.CampType selfCamp)
    {
        if (selfCamp == KKCharacterEntity.CampType.E_PLAYER)
        {
            return GetCurrEnemyEntity();
        }
        else
        {
            return GetCurrPlayerEntity();
        }
    }

    public static KKBattleEntityManager.ChangePmType GetChangePMType()
    {
        return m_changePMType;
    }

    public static void SetChangePMType(KKBattleEntityManager.ChangePmType type)
    {
        m_changePMType = type;
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Each static wrapper checks it and returns null, 0,
    /// false or does nothing when no instance is alive.
    /// </summary>
    private static KKBattleEntityManager m_self = null;
    public static KKBattleEntityManager GetInstance()
    {
        return m_self;
    }

    /// <summary>
    /// Requests the 1.5-second pause that TurnManagerUpdate applies once before preparing the next
    /// round.
    /// </summary>
    public void SetDelayStartNextRound()
    {
        m_delayStartNextRound = true;
    }
    
    public static bool BattleIsFinished()
    {
        return m_staBattleFinished;
    }
    
    /// <summary>
    /// True between a wave end and the start of the next round.
    /// </summary>
    public bool IsNextWave()
    {
        return m_isNextWave;
    }

    public void SetIsNextWave(bool yes)
    {
        m_isNextWave = yes;
    }
	
    public KKBattleWavesPool GetCurrWaveHeroPool()
    {
        return m_currWaveHeroPool;
    }

    public KKBattleWavesPool GetCurrWaveEnemyPool()
    {
        return m_currWaveEnemyPool;
    }

    /// <summary>
    /// Any camp other than E_PLAYER maps to the enemy pool.
    /// </summary>
    public KKBattleWavesPool GetCurrWavePoolByCamp(KKCharacterEntity.CampType camp)
    {
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            return GetCurrWaveHeroPool();
        }
        else
        {
            return GetCurrWaveEnemyPool();
        }
    }

    /// <summary>
    /// Builds m_waveInfoList from one of two sources. When the instance carries an explicit enemy
    /// card list, each card becomes its own one-character wave standing at the opponent stand
    /// position; otherwise each configured level wave becomes one wave holding all its enemies at
    /// their configured positions. Property ids start at 10001 and keep counting across waves, e.g.
    /// two waves of 3 and 2 enemies get 10001-10003 and 10004-10005.
    /// </summary>
    private void CreateEnemyWaveInfos()
    {
        int entityIndex = 1;
        if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_enemyList.Count > 0)
        {
            List<Card> enemyList = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_enemyList;
            for (int i = 0; i < enemyList.Count; ++i)
            {
                KKBattleWaveInfo waveInfo = new KKBattleWaveInfo();
                waveInfo.m_id = i;
                waveInfo.m_index = i;
                KKLocalCharacterInfo enemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(enemyList[i].cardId);
                KKBattleWaveInfo.Property enemyProp = KKBattleWaveInfo.Property.CreateFromMem(enemyInfo);
                enemyProp.m_prefabName = enemyInfo.m_modelName;
                enemyProp.SetAbilityInfo(enemyList[i], enemyInfo);
                enemyProp.m_iconName = enemyInfo.m_modelName;
                enemyProp.m_cardInfo = enemyList[i];
                enemyProp.m_standPos = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_opponentStandPos;
                // Post-increment makes the first id 10001 and gives each enemy a distinct id
                // across the whole battle.
                enemyProp.m_id = 10000 + (entityIndex++);
                waveInfo.m_characterList.Add(enemyProp);
                m_waveInfoList.Add(waveInfo);
            }
        }
        else
        {
            List<KKLocalWaveInfo> waveList = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_waveList;
            // waveIndex runs from 1 to the wave count, so wave ids and indexes are 1-based in this
            // branch, while waveList itself is read at waveIndex - 1.
            for (int waveIndex = 1; waveIndex < waveList.Count + 1; ++waveIndex)
            {
                KKBattleWaveInfo waveInfo = new KKBattleWaveInfo();
                waveInfo.m_id = waveIndex;
                waveInfo.m_index = waveIndex;
                for (int enemyIndex = 0; enemyIndex < waveList[waveIndex - 1].m_enemyList.Count; ++enemyIndex)
                {
                    KKLocalEnemyInfo enemyInfo = waveList[waveIndex - 1].m_enemyList[enemyIndex].m_localEnemyInfo;
                    KKLocalCharacterInfo localChar = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(enemyInfo.m_petId);
                    string modelName = localChar.m_modelName;
                    KKBattleWaveInfo.Property enemyProp = KKBattleWaveInfo.Property.CreateFromMem(localChar);
                    enemyProp.m_prefabName = modelName;
                    enemyProp.m_iconName = modelName;
                    // The card for a level enemy is built from its wave entry, and it drives both
                    // the ability values and the card stored on the property.
                    Card cardInfo = KKCharacterDataMgr.CreateCardInfo(waveList[waveIndex - 1].m_enemyList[enemyIndex]);
                    enemyProp.SetAbilityInfo(cardInfo, enemyInfo);
                    enemyProp.m_standPos = waveList[waveIndex - 1].m_enemyList[enemyIndex].m_pos;
                    enemyProp.m_id = 10000 + (entityIndex++);
                    enemyProp.m_cardInfo = cardInfo;
                    waveInfo.m_characterList.Add(enemyProp);
                }
                m_waveInfoList.Add(waveInfo);
            }
        }
    }

    /// <summary>
    /// Builds the five fixed hero cards of the first battle with instance ids 100 to 104, all at
    /// level 50 and strengthen level 0, keyed 0 to 4. CreateHeroes(Dictionary) then puts them
    /// straight onto the field list without any wave pool.
    /// </summary>
    private void CreateHeroesForFirstBattle()
    {
        Dictionary<int, Card> heroDict = new Dictionary<int, Card>();
        for (int i = 0; i < 5; ++i)
        {
            Card card = new Card();
            card.id = i + 100;
            switch (i)
            {
                case 0:
                    card.cardId = 170100007;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    heroDict.Add(i, card);
                    break;
                case 1:
                    card.cardId = 170100303;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    heroDict.Add(i, card);
                    break;
                case 2:
                    card.cardId = 170100183;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    heroDict.Add(i, card);
                    break;
                case 3:
                    card.cardId = 170100436;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    heroDict.Add(i, card);
                    break;
                case 4:
                    card.cardId = 170100205;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    heroDict.Add(i, card);
                    break;
                default:
                    break;
            }
        }

        CreateHeroes(heroDict);
    }

    /// <summary>
    /// Overrides the stats of the fixed first-battle entities. StartFirstBattle calls it only after
    /// both sides are on the field lists, because it indexes those lists directly.
    /// </summary>
    private void DelayToSetFirstBattleData()
    {
        DelayToSetFirstBattleHeroData();
        DelayToSetFirstBattleEnemyData();
    }

    /// <summary>
    /// Applies a fixed stat table per hero by list position. Only positions 0 to 4 are set;
    /// positions 0 and 1 also broadcast a starting combination-skill fury for their entity id, and
    /// position 1 has its normal skill pre-turn cooldown reset to 0.
    /// </summary>
    private void DelayToSetFirstBattleHeroData()
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            switch (i)
            {
                case 0:
                    m_heroEntityList[i].SetDodge(0f);
                    m_heroEntityList[i].SetDefaultPhysicalDamage(12000);
                    m_heroEntityList[i].SetDefaultMagicalDamage(12000);
                    m_heroEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_heroEntityList[i].SetDefaultMagicalDefend(2253);
                    m_heroEntityList[i].SetDefaultHp(20000);
                    m_heroEntityList[i].UpdateFury(1f);
                    m_heroEntityList[i].UpdateNormalAttackAT(200);
                    Messenger.Broadcast<long, float>(KKMacro.CST_SET_CURR_COMBINE_SKILL_FURY, m_heroEntityList[i].GetId(), 20f);
                    break;
                case 1:
                    m_heroEntityList[i].SetDodge(0f);
                    m_heroEntityList[i].SetDefaultPhysicalDamage(185000);
                    m_heroEntityList[i].SetDefaultMagicalDamage(18000);
                    m_heroEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_heroEntityList[i].SetDefaultMagicalDefend(2253);
                    m_heroEntityList[i].SetDefaultHp(20000);
                    m_heroEntityList[i].UpdateFury(0f);
                    m_heroEntityList[i].UpdateNormalAttackAT(350);
                    m_heroEntityList[i].m_normalSkillPreTurnCD = 0;
                    Messenger.Broadcast<long, float>(KKMacro.CST_SET_CURR_COMBINE_SKILL_FURY, m_heroEntityList[i].GetId(), 90f);
                    break;
                case 2:
                    m_heroEntityList[i].SetDodge(0f);
                    m_heroEntityList[i].SetDefaultPhysicalDamage(20000);
                    m_heroEntityList[i].SetDefaultMagicalDamage(20000);
                    m_heroEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_heroEntityList[i].SetDefaultMagicalDefend(2253);
                    m_heroEntityList[i].SetDefaultHp(20000);
                    m_heroEntityList[i].UpdateFury(1f);
                    m_heroEntityList[i].UpdateNormalAttackAT(100);
                    break;
                case 3:
                    m_heroEntityList[i].SetDodge(0f);
                    m_heroEntityList[i].SetDefaultPhysicalDamage(12000);
                    m_heroEntityList[i].SetDefaultMagicalDamage(12000);
                    m_heroEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_heroEntityList[i].SetDefaultMagicalDefend(2253);
                    m_heroEntityList[i].SetDefaultHp(20000);
                    m_heroEntityList[i].UpdateFury(1f);
                    m_heroEntityList[i].UpdateNormalAttackAT(300);
                    break;
                case 4:
                    m_heroEntityList[i].SetDodge(0f);
                    m_heroEntityList[i].SetDefaultPhysicalDamage(17000);
                    m_heroEntityList[i].SetDefaultMagicalDamage(127000);
                    m_heroEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_heroEntityList[i].SetDefaultMagicalDefend(2253);
                    m_heroEntityList[i].SetDefaultHp(20000);
                    m_heroEntityList[i].UpdateFury(1f);
                    m_heroEntityList[i].UpdateNormalAttackAT(50);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Applies a fixed stat table per enemy by list position. For positions 0 to 2 it also clears
    /// the buff list of every bullet of the super skill, so those skills deal their hits without
    /// applying buffs; position 3 keeps its bullets' buffs.
    /// </summary>
    private void DelayToSetFirstBattleEnemyData()
    {
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            switch (i)
            {
                case 0:
                    m_enemyEntityList[i].SetDodge(0f);
                    m_enemyEntityList[i].SetDefaultPhysicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultMagicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultMagicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultHp(15000);
                    m_enemyEntityList[i].UpdateFury(1f);
                    m_enemyEntityList[i].UpdateNormalAttackAT(20);
                    for (int j = 0; j < m_enemyEntityList[i].m_superSkillInfo.m_bulletList.Count; ++j)
                    {
                        m_enemyEntityList[i].m_superSkillInfo.m_bulletList[j].m_buffInfoList.Clear();
                    }
                    break;
                case 1:
                    m_enemyEntityList[i].SetDodge(0f);
                    m_enemyEntityList[i].SetDefaultPhysicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultMagicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultMagicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultHp(15000);
                    m_enemyEntityList[i].UpdateFury(1f);
                    m_enemyEntityList[i].UpdateNormalAttackAT(20);
                    for (int j = 0; j < m_enemyEntityList[i].m_superSkillInfo.m_bulletList.Count; ++j)
                    {
                        m_enemyEntityList[i].m_superSkillInfo.m_bulletList[j].m_buffInfoList.Clear();
                    }
                    break;
                case 2:
                    m_enemyEntityList[i].SetDodge(0f);
                    m_enemyEntityList[i].SetDefaultPhysicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultMagicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultMagicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultHp(15000);
                    m_enemyEntityList[i].UpdateFury(1f);
                    m_enemyEntityList[i].UpdateNormalAttackAT(20);
                    for (int j = 0; j < m_enemyEntityList[i].m_superSkillInfo.m_bulletList.Count; ++j)
                    {
                        m_enemyEntityList[i].m_superSkillInfo.m_bulletList[j].m_buffInfoList.Clear();
                    }
                    break;
                case 3:
                    m_enemyEntityList[i].SetDodge(0f);
                    m_enemyEntityList[i].SetDefaultPhysicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultMagicalDamage(10000);
                    m_enemyEntityList[i].SetDefaultPhysicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultMagicalDefend(2253);
                    m_enemyEntityList[i].SetDefaultHp(30000);
                    m_enemyEntityList[i].UpdateFury(1f);
                    m_enemyEntityList[i].UpdateNormalAttackAT(400);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the four enemy cards of the first battle with instance ids 1 to 4, three sharing one
    /// card id and the last another, all at level 50. They go through CreateWaveInfosForPvp, so
    /// each card is its own one-character wave.
    /// </summary>
    private void CreateWaveInfosForFirstBattle()
    {
        Formation formation = new Formation();
        formation.info = "1,2,3,0,4";
        List<Card> cardList = new List<Card>();
        for (int i = 0; i < 4; ++i)
        {
            Card card = new Card();
            card.id = i + 1;
            switch (i)
            {
                case 0:
                    card.cardId = 170100535;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    break;
                case 1:
                    card.cardId = 170100535;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    break;
                case 2:
                    card.cardId = 170100535;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    break;
                case 3:
                    card.cardId = 170100777;
                    card.level = 50;
                    card.strengthenLevel = 0;
                    break;
                default:
                    break;
            }
            cardList.Add(card);
        }
        CreateWaveInfosForPvp(formation, cardList);
    }

    /// <summary>
    /// Makes one single-character wave per card, in list order, all at the opponent stand position,
    /// with property ids counting up from 10001. The formation argument is passed in by the callers
    /// alongside the cards.
    /// </summary>
    private void CreateWaveInfosForPvp(Formation formation, List<Card> cardList)
    {
        int entityIndex = 1;
        KKTeamsData.TeamInfo teamInfo = new KKTeamsData.TeamInfo(KKTeamsData.TeamType.E_TYPE_PVP);
        for (int i = 0; i < cardList.Count; ++i)
        {
            KKBattleWaveInfo waveInfo = new KKBattleWaveInfo();
            waveInfo.m_id = i;
            waveInfo.m_index = i;
            KKLocalCharacterInfo enemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardList[i].cardId);
            KKBattleWaveInfo.Property enemyProp = KKBattleWaveInfo.Property.CreateFromMem(enemyInfo);
            enemyProp.m_prefabName = enemyInfo.m_modelName;
            enemyProp.SetAbilityInfo(cardList[i], enemyInfo);
            enemyProp.m_iconName = enemyInfo.m_modelName;
            enemyProp.m_cardInfo = cardList[i];
            enemyProp.m_standPos = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_opponentStandPos;
            enemyProp.m_id = 10000 + (entityIndex++);
            waveInfo.m_characterList.Add(enemyProp);
            m_waveInfoList.Add(waveInfo);
        }
    }

    /// <summary>
    /// Builds hero pools from the names in testHeroes, one single-character wave per name at stand
    /// position 1. A card id comes from the local character found by name, or from i + 1 when none
    /// is found, and the card's HP is copied from the computed ability.
    /// </summary>
    private void CreateHeroWaveInfos()
    {
        Dictionary<int, Card> heroDict = new Dictionary<int, Card>();
        List<KKBattleWaveInfo> tmpHeroWaveInfoList = new List<KKBattleWaveInfo>();
        for (int i = 0; i < testHeroes.Length; ++i)
        {
            KKLocalCharacterInfo info = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(testHeroes[i]);
            Card testCard = new Card();
            testCard.star = 1;
            testCard.quality = 1;
            testCard.personalityId = 1;
            testCard.level = 1;
            if(info == null)
            {
                testCard.cardId = i + 1;
            }
            else
            {
                testCard.cardId = info.m_id;
            }
            
            testCard.id = i + 1;
            heroDict.Add(i, testCard);
            KKBattleWaveInfo waveInfo = new KKBattleWaveInfo();
            waveInfo.m_id = i;
            waveInfo.m_index = i;
            KKBattleWaveInfo.Property heroProp = KKBattleWaveInfo.Property.CreateFromMem(info);
            heroProp.SetAbilityInfo(testCard, info);
            testCard.hp = heroProp.m_ability.m_hp;
            heroProp.m_standPos = 1;
            waveInfo.m_characterList.Add(heroProp);
            tmpHeroWaveInfoList.Add(waveInfo);
        }

        CreateHeroWavePool(tmpHeroWaveInfoList);
    }

    /// <summary>
    /// Builds one single-character hero wave per card in the instance's player card list, in list
    /// order, all at the player stand position, and hands them to CreateHeroWavePool. The
    /// dictionary is filled with keys 0 to Count - 1, so heroDict[i] is heroList[i].
    /// </summary>
    private void CreateHeroes()
    {
        Dictionary<int, Card> heroDict = new Dictionary<int, Card>();
        List<Card> heroList = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_playerCardList;
        for (int i = 0; i < heroList.Count; ++i)
        {
            heroDict.Add(i, heroList[i]);
        }
        List<KKBattleWaveInfo> tmpHeroWaveInfoList = new List<KKBattleWaveInfo>();
        for (int i = 0; i < heroDict.Count; ++i)
        {
            KKBattleWaveInfo waveInfo = new KKBattleWaveInfo();
            waveInfo.m_id = i;
            waveInfo.m_index = i;
            KKLocalCharacterInfo heroInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(heroDict[i].cardId);
            KKBattleWaveInfo.Property heroProp = KKBattleWaveInfo.Property.CreateFromMem(heroInfo);
            heroProp.m_cardInfo = heroDict[i];
            heroProp.m_prefabName = heroInfo.m_modelName;
            heroProp.m_standPos = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_playerStandPos;
            heroProp.SetAbilityInfo(heroDict[i], heroInfo);
            waveInfo.m_characterList.Add(heroProp);
            tmpHeroWaveInfoList.Add(waveInfo);
        }

        CreateHeroWavePool(tmpHeroWaveInfoList);
    }

    /// <summary>
    /// Creates one player-camp entity at the given position and model, gives it the property built
    /// from local data, its combination-skill info looked up by card id, and uses the model name as
    /// its icon.
    /// </summary>
    private KKCharacterEntity CreateHero(Card cardInfo, KKLocalCharacterInfo characterInfo, int pos, string modelName)
    {
        KKCharacterEntity newPlayer = null;
        KKBattleWaveInfo.Property heroInfo = KKBattleWaveInfo.Property.CreateFromMem(characterInfo);
        // The ability values from card and local data are applied only when local character data
        // was found; CreateFromMem has already built the base property.
        if(null != characterInfo)
        {
            heroInfo.SetAbilityInfo(cardInfo, characterInfo);
        }
        newPlayer = CreateCharacter(pos, modelName, heroInfo.m_scriptName, KKCharacterEntity.CampType.E_PLAYER, m_characterLayer.transform, characterInfo.m_isFlash);
        newPlayer.SetProperty(heroInfo, KKCharacterEntity.CampType.E_PLAYER);
        newPlayer.m_combineGroupSkillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(cardInfo.cardId);
        newPlayer.m_iconName = modelName;
        return newPlayer;
    }

    /// <summary>
    /// Only keys 0 to 4 are looked up, so other keys are ignored and gaps are skipped. Each found
    /// card becomes a hero at stand position 1, added through the static AddHeroEntity, which needs
    /// Awake to have run; the UI then receives the whole hero list for portraits.
    /// </summary>
    private void CreateHeroes(Dictionary<int, Card> cardList)
    {
        KKCharacterEntity playerEntity = null;

        for(int j=0;j<5;j++)
        {
            if (cardList.ContainsKey(j))
            {
                Card cardInfo = cardList[j];
                KKLocalCharacterInfo characterInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardInfo.cardId);
                playerEntity = CreateHero(cardInfo,characterInfo,1,characterInfo.m_modelName);
                AddHeroEntity(playerEntity);
            }
        }

        Messenger.Broadcast<List<KKCharacterEntity>>(KKMacro.CST_CREATE_HEROES_PORTRAIT, m_heroEntityList);
    }
    
	/// <summary>
	/// Registers the singleton; every static wrapper forwards through this reference.
	/// </summary>
	void Awake()
    {
        m_self = this;
    }

    /// <summary>
    /// Creates the player side's KKBattlePlayerEntity first, so each character can point to it,
    /// then one pool per wave info filled with freshly created, hidden player-camp entities. The
    /// pool list is broadcast so the UI can build its slots.
    /// </summary>
    private void CreateHeroWavePool(List<KKBattleWaveInfo> waveInfoList)
    {
        KKBattlePlayerEntity playerEntity = KKBattlePlayerEntity.Create(KKCharacterEntity.CampType.E_PLAYER, KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_playerStandPos, m_characterLayer);
        m_playerEntityList.Add(playerEntity);
        for (int i = 0; i < waveInfoList.Count; ++i)
        {
            KKBattleWavesPool wavePool = new KKBattleWavesPool();
            List<KKCharacterEntity> characterList = new List<KKCharacterEntity>();
            for (int j = 0; j < waveInfoList[i].m_characterList.Count; ++j)
            {
                // CreateCharacter leaves the container inactive at its prepare position; the
                // entity only appears when its pool is shown.
                KKCharacterEntity characterEntity = CreateCharacter(waveInfoList[i].m_characterList[j].m_standPos, waveInfoList[i].m_characterList[j].m_prefabName, waveInfoList[i].m_characterList[j].m_scriptName, KKCharacterEntity.CampType.E_PLAYER, m_characterLayer.transform, waveInfoList[i].m_characterList[j].m_localCharacter.m_isFlash);
                characterEntity.m_iconName = waveInfoList[i].m_characterList[j].m_iconName;
                if (null != waveInfoList[i].m_characterList[j].m_cardInfo)
                {
                    characterEntity.m_combineGroupSkillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(waveInfoList[i].m_characterList[j].m_cardInfo.cardId);
                }
                characterEntity.m_standPos = waveInfoList[i].m_characterList[j].m_standPos;
                characterEntity.m_deadSoundEff = "Sounds/SoundEffect/base/SH_CAudio_Action_Death";
                characterEntity.m_effectInfoList = waveInfoList[i].m_characterList[j].m_effectInfoList;
                characterEntity.m_droppingType = KKBattleDroppingItem.DroppingType.E_NONE;
                characterEntity.m_playerEntity = playerEntity;
                // Hero entities carry the local player's name as their master name, which swap
                // dialogs print.
                characterEntity.m_mastersName = KKPlayer.sharedInstance().GetName();
                characterEntity.SetProperty(waveInfoList[i].m_characterList[j], KKCharacterEntity.CampType.E_PLAYER);
                // A character that starts with 0 HP marks its whole pool E_ALL_DEAD, so
                // FindUsableWavePool never offers it; with one character per wave this keeps a
                // fainted card from being sent out.
                if (characterEntity.GetCurrHp() == 0)
                {
                    wavePool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                }
                characterList.Add(characterEntity);
            }
            wavePool.m_index = i;
            wavePool.m_characterList = characterList;
            m_waveHeroPoolList.Add(wavePool);
        }
        Messenger.Broadcast<List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, m_waveHeroPoolList, KKCharacterEntity.CampType.E_PLAYER);
    }

    /// <summary>
    /// In real-time PvP the client announces it is ready; the server's answer arrives in
    /// TcpLcNetworkProc, which sets m_isRealPvpReady.
    /// </summary>
    void Start()
    {
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            TcpLcMgr.SendCmdWaitingRequest<int>(KKNetworkProtocol.ProtocolId.E_REAL_PVP_READY_TO_PLAY_10012, 1);
        }
    }

    private void SetIsBattleStarted(bool start)
    {
        m_staBattleStarted = start;
    }

    /// <summary>
    /// Public entry point: resets the per-battle flags and the escape flag before building and
    /// starting the battle.
    /// </summary>
    public void StartBattle()
    {
        m_turnCount = 1;
        SetIsBattleStarted(false);
        m_staBattleFinished = false;
        KKBattleDataMgr.SharedInstance().m_isEscapeBattle = false;
        KKAvatarMgr.SharedInstance().ClearAvatarABList();
        KKWorldMapWindow.m_needToRefresh = true;
        BattleStartNow();
    }

    /// <summary>
    /// Called from OnDestroy. It clears the current hero and enemy statics so static getters return
    /// null once the battle scene is gone.
    /// </summary>
    public void DeInit()
    {
        KKBattleDataMgr.SharedInstance().SetRewardList(null);
        Messenger.Broadcast(KKMacro.CST_CLEAR_AUDIO_AB);
        Messenger.Broadcast(KKMacro.CST_CLEAR_CURR_WEAK_TUTORIAL);
        m_staCurrHeroEntity = null;
        m_staCurrEnemyEntity = null;
    }

    /// <summary>
    /// Parameterless overload used by DoPrepareProc; it shares the logic of the listener overload.
    /// </summary>
    private void CheckBattleStartTutorial()
    {
        CheckBattleStartTutorial(null);
    }

    /// <summary>
    /// Listener for the tutorial-finished message; the tutorial info argument is not read. The
    /// instance id defaults to 0 when no instance is loaded.
    /// </summary>
    private void CheckBattleStartTutorial(KKTutorialInfo info)
    {
        int instanceId = 0;
        if (null != KKBattleDataMgr.SharedInstance().m_currInstanceInfo)
        {
            instanceId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_id;
        }
        KKTutorialMgr.CheckAndDoBattleStartTutorial(instanceId);
    }

    /// <summary>
    /// Runs the weak-tutorial check for the current instance id, or for 0 when no instance is
    /// loaded.
    /// </summary>
    private void CheckBattleStartWeakTutorial()
    {
        int instanceId = 0;
        if (null != KKBattleDataMgr.SharedInstance().m_currInstanceInfo)
        {
            instanceId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_id;
        }
        KKWeakTutorialMgr.CheckAndDoBattleStartTutorial(instanceId);
    }
	
    /// <summary>
    /// Binds all battle message handlers. The two tutorial-finished listeners are skipped in the
    /// first battle, and BattleEndProc removes them again once a result is sent.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener(KKMacro.CST_RESTART_BATTLE, RestartPlay);
        Messenger.AddListener(KKMacro.CST_COMBINATION_SKILL_CG_START, CombinationCGStart);
        Messenger.AddListener(KKMacro.CST_COMBINATION_SKILL_CG_END, CombinationCGEnd);
        Messenger.AddListener(KKMacro.CST_BATTLE_FORCE_FAILED, DoBattleFailed);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_BATTLE_CHANGE_PM, PreChangePM);
        Messenger.AddListener<int>(KKMacro.CST_BATTLE_DO_ESCAPE, PreDoEscape);
        Messenger.AddListener(KKMacro.BATTLE_PLAYER_SKIP_THIS_TURN, PlayerSkipThisTurn);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.BATTLE_USE_ITEM_SUCC, UpdateWavePoolState);
        Messenger.AddListener<List<KKCharacterEntity>, bool>(KKMacro.CST_HIDE_UNSELECTED_ENTITY, HideEntities);
        if (!KKAppManager.m_staIsFirstBattle)
        {
            Messenger.AddListener<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, CheckBattleStartTutorial);
            Messenger.AddListener(KKMacro.CST_FINISHED_WEAK_TUTORIAL, CheckBattleStartWeakTutorial);
        }

        Messenger.AddListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);
        Messenger.AddListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);

        Messenger.AddListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEndProcess);
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_BATTLE_DO_MANUAL_SKILL, DoManualSkill);
    }
    
    /// <summary>
    /// Unbinds every handler bound in OnEnable, including the two tutorial listeners.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener(KKMacro.CST_RESTART_BATTLE, RestartPlay);
        Messenger.RemoveListener(KKMacro.CST_COMBINATION_SKILL_CG_START, CombinationCGStart);
        Messenger.RemoveListener(KKMacro.CST_COMBINATION_SKILL_CG_END, CombinationCGEnd);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_FORCE_FAILED, DoBattleFailed);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_BATTLE_CHANGE_PM, PreChangePM);
        Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_DO_ESCAPE, PreDoEscape);
        Messenger.RemoveListener(KKMacro.BATTLE_PLAYER_SKIP_THIS_TURN, PlayerSkipThisTurn);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.BATTLE_USE_ITEM_SUCC, UpdateWavePoolState);
        Messenger.RemoveListener<List<KKCharacterEntity>, bool>(KKMacro.CST_HIDE_UNSELECTED_ENTITY, HideEntities);
        Messenger.RemoveListener<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, CheckBattleStartTutorial);
        Messenger.RemoveListener(KKMacro.CST_FINISHED_WEAK_TUTORIAL, CheckBattleStartWeakTutorial);

        Messenger.RemoveListener<MsgNode>(KKMacro.TCPLC_NETWORK_CMD, TcpLcNetworkProc);
        Messenger.RemoveListener(KKMacro.RTP_OP_TIME_OUT, RealPvpOpTimeOutProc);

        Messenger.RemoveListener<int>(KKMacro.CST_BATTLE_TURN_END, TurnEndProcess);
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_BATTLE_DO_MANUAL_SKILL, DoManualSkill);
    }

    /// <summary>
    /// Only acts in real-time PvP: reports the turn end to the server and restarts the round loop.
    /// Stopping the coroutine by name first keeps a single copy of TurnManagerUpdate running.
    /// </summary>
    private void TurnEndProcess(int turnCount)
    {
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            RealPvpDoTurnEndReq();
            StopCoroutine("TurnManagerUpdate");
            StartCoroutine("TurnManagerUpdate");
        }
    }

    /// <summary>
    /// Handles the real-PvP operation timer running out. An open change query is treated as a
    /// cancel and its window closed; otherwise the current hero picks a skill automatically against
    /// the current enemy and the choice is sent.
    /// </summary>
    private void RealPvpOpTimeOutProc()
    {
        if (m_changePMQueryFlag)
        {
            ChangePMQueryCancel();
            KKQueryWindow.HideWindowProc();
        }
        else if (null != m_staCurrHeroEntity)
        {
            m_staCurrHeroEntity.SelectSkillByAuto(m_staCurrEnemyEntity);
            RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
            Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
        }
    }

    /// <summary>
    /// Handles the player's escape request. Real-time PvP simply closes the connection, and a
    /// private match also closes the scene; otherwise the request is refused during auto play,
    /// outside skill selection, or while the enemy is being caught, and counts as an immediate loss
    /// in NPC, arena PvP and champion instances. Elsewhere an escape roll is made once per battle,
    /// guarded by m_isEscapeBattle.
    /// </summary>
    private void PreDoEscape(int escapeTime)
    {
        if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_REAL_PVP)
        {
            TcpLcMgr.CloseNetwork();
            if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_isPrivatePvp)
            {
                Messenger.Broadcast(KKMacro.CST_BATTLE_CLOSE_SCENE);
            }
            return;
        }
        if (m_staIsAutoPlay)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_006"));
        } else if (!m_isInSelectingSkill)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_007"));
        }
        else if(m_staCurrEnemyEntity != null && m_staCurrEnemyEntity.GetBattleState() == KKEntityBattleState.E_BE_CATCHING)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("BATTLE_TIP_007"));
        }
        else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC ||
            KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_PVP ||
            KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
        {
            DoBattleFailed();
        } else if (KKBattleDataMgr.SharedInstance().m_isEscapeBattle == false)
        {
            // Leaving the selection state here makes a second escape request during the result
            // delay fall into the refusal branch.
            m_isInSelectingSkill = false;
            // Escape weight = hero speed * 128 / enemy speed + 30 * escapeTime. Example: hero
            // speed 50, enemy speed 100, escapeTime 1 gives 64 + 30 = 94, so the roll succeeds
            // about 94 times in 255; a hero twice as fast as the enemy already reaches 256 and
            // always escapes.
            float weight = m_staCurrHeroEntity.GetSpeed() * 128f / m_staCurrEnemyEntity.GetSpeed() + 30 * escapeTime;
            bool succ = false;
            // Weights of 255 or more skip the roll; below that a random value from 0 to 255 must
            // fall under the weight.
            if (weight >= 255f)
            {
                succ = true;
            }
            else if (UnityEngine.Random.Range(0f, 255f) < weight)
            {
                succ = true;
            }

            // This equipment type makes the escape succeed regardless of the roll.
            if(m_staCurrHeroEntity !=null && m_staCurrHeroEntity.GetEquipmentType() == KKItem.EquipmentType.E_ESCAPE_MUST_SUCC)
            {
                succ = true;
            }

            // Input is locked for 1.5 seconds, matching the delay before the success or failure
            // handler runs; CancelInvoke keeps a second request from queuing a duplicate handler.
            KKLockScreenWindow.Create(1.5f);
            if (succ)
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_027"));
                // On success the battle coroutines stop now and the escape flag is set before the
                // delayed handler runs.
                StopAllBattleCoroutines();
                KKBattleDataMgr.SharedInstance().m_isEscapeBattle = true;
                CancelInvoke("DoEscapeSucc");
                Invoke("DoEscapeSucc", 1.5f);
            }
            else
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_028"));   
                CancelInvoke("DoEscapeFailed");
                Invoke("DoEscapeFailed", 1.5f);
            }
        }
    }

    /// <summary>
    /// Runs 1.5 seconds after a successful escape roll. The coroutines are stopped again so none
    /// restarted during the delay keeps going before the network side is interrupted.
    /// </summary>
    private void DoEscapeSucc()
    {
        StopAllBattleCoroutines();
        KKBattleDataMgr.SharedInstance().m_isEscapeBattle = true;
        KKBattleUICtrl.InterruptNetworkProc();
    }

    /// <summary>
    /// A failed escape costs the hero its turn: its player entity leaves the round queue with a
    /// DO_NOTHING command, the current hero is marked to skip, and the skill panel is hidden. It
    /// assumes at least one hero is on the field.
    /// </summary>
    private void DoEscapeFailed()
    {
        _RemoveAttackerQueueByEntity(m_heroEntityList[0]);
        m_heroEntityList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.DO_NOTHING, 0, null, null);
        m_staCurrHeroEntity.SetSkipThisTurn(true);
        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
    }

    /// <summary>
    /// Pauses the battle gates while a combination-skill cutscene plays.
    /// </summary>
    private void CombinationCGStart()
    {
        SetIsBattleStarted(false);
    }

    /// <summary>
    /// Re-opens the battle gates when the cutscene ends.
    /// </summary>
    private void CombinationCGEnd()
    {
        SetIsBattleStarted(true);
    }

    /// <summary>
    /// First-battle start. Heroes come from hero pool 0 when pools exist, otherwise from the field
    /// list filled by CreateHeroes(Dictionary); the first enemy pool is shown next. The fixed stat
    /// overrides must follow both, because they index the field lists, before the start message
    /// goes to all entities and the wave watcher and combat start begin.
    /// </summary>
    private void StartFirstBattle()
    {
        if (m_waveHeroPoolList.Count > 0)
        {
            ShowWaveHero(0);
        }
        else
        {
            ShowHeroes();
        }
        ShowNextWaveEnemies();
        DelayToSetFirstBattleData();
        _BrocastMsgToAllEntities(0, 90000, null);
        StartCheckWaveEndCoroutine();
        StartCoroutine("CheckIfCanStartCombat");
        KKTutorialMgr.StartGuide(KKTutorialDataMgr.SharedInstance().GetInfo(800100027));
    }

    /// <summary>
    /// Callback of the opening drama: releases the first-battle wait in CheckIfCanStartCombat and
    /// starts the battle music.
    /// </summary>
    private void DramaFinishedCB()
    {
        m_canStartFirstBattleNow = true;
        KKSoundMgr.PlayBgMsc("battle_bg", true);
    }

    private void UnactiveAllEntities()
    {
        for(int i=0; i<m_heroEntityList.Count; ++i)
        {
            m_heroEntityList[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            m_enemyEntityList[i].gameObject.SetActive(false);
        }
    }

    private void ActiveAllEntities()
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            m_heroEntityList[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            m_enemyEntityList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// True for the instance types whose enemies come from a card list and are built by
    /// CreateWaveInfosForPvp.
    /// </summary>
    private bool IsPvpType()
    {
        if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PVP
            ||KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER
            ||KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK
            ||KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_REAL_PVP)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds everything for a fresh battle, in a fixed order: wave infos and heroes first, then
    /// enemy pools from those infos, then the wave counter at 1 of the total. The first battle
    /// starts directly after the drama window opens; other battles go through the DoPrepareProc
    /// coroutine.
    /// </summary>
    private void BattleStartNow()
    {
        m_currWaveIndex = 0;
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            //让真实pvp player2 有固定的随机数种子
            KKGameUtils.CreateGameRandom(1);
        }
        else
        {
            // Seed 1 makes the KKGameUtils random sequence repeat identically in every real-PvP
            // battle; other battles are seeded from the current frame count so each run differs.
            KKGameUtils.CreateGameRandom(Time.frameCount);
        }
        if (KKAppManager.m_staIsFirstBattle)
        {
            CreateHeroesForFirstBattle();
            CreateWaveInfosForFirstBattle();
            KKDramaWindow.CreateDramaWindow(DramaFinishedCB);
        }
        else
        {
            if (IsPvpType())
            {
                // PvP-style instances take their enemies from the instance's enemy card list;
                // other instances read level waves or an explicit enemy list in
                // CreateEnemyWaveInfos.
                CreateWaveInfosForPvp(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_formation, KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_enemyList);
            }
            else
            {
                CreateEnemyWaveInfos();
            }
            CreateHeroes();
        }
        CreateEnemyPoolList();
        Messenger.Broadcast<int, int>(KKMacro.CST_UPDATE_WAVE_COUNT, 1, m_waveInfoList.Count);
        if (KKAppManager.m_staIsFirstBattle)
        {
            StartFirstBattle();
        }
        else
        {
            StartCoroutine("DoPrepareProc");
        }
        // The win flag is cleared when the battle is set up; BattleEndProc writes the real result.
        KKBattleDataMgr.SharedInstance().m_battleIsWin = false;
    }

    /// <summary>
    /// Prepares a non-first battle over several frames. NPC instances show the opponent's
    /// pre-battle dialog and wait for it to close, champion instances enable the UI camera, then
    /// tutorials are checked. The first usable enemy pool and then the first usable hero pool are
    /// shown, each waiting until its side is idle, before the round loop, the wave watcher and the
    /// combat start run.
    /// </summary>
    private IEnumerator DoPrepareProc()
    {
         if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC)
        {
            m_npcIlluCS.gameObject.SetActive(true);
            // Waits one frame after activating the illustration before giving it its dialog.
            yield return null;
            int storyId = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_npcInfo.m_battleChatBefore;
            if (storyId > 0)
            {
                m_npcIlluCS.UpdateDialog(KKStoryChatDataMgr.SharedInstance().GetContentList(storyId));
            }
            else
            {
                // Without a configured pre-battle story, a default line formatted with the NPC's
                // name is shown instead.
                m_npcIlluCS.UpdateDialog(string.Format(Localization.Get("BATTLE_DLG_010"), KKBattleDataMgr.SharedInstance().GetCurrNpcInfo().m_name));
            }
            while (true)
            {
                if (m_npcIlluCS.IsDialogEnd())
                {
                    break;
                }
                yield return null;
            }
        }
         else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
         {
             Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_ACTIVE_UI_CAMERA, true);
         }
        CheckBattleStartTutorial();
        CheckBattleStartWeakTutorial();

        KKBattleWavesPool enemyPool = FindUsableWavePool(KKCharacterEntity.CampType.E_ENEMY);
        ShowWaveEnemy(enemyPool);
        yield return null;
        while (true)
        {
            if (AllEnemyAreIdle())
            {
                break;
            }
            yield return null;
        }

        ShowUsableWaveHero();

        while (true)
        {
            if (AllHeroAreIdle())
            {
                break;
            }
            yield return null;
        }
        StartCoroutine("TurnManagerUpdate");
        StartCheckWaveEndCoroutine();
        StartCoroutine("CheckIfCanStartCombat");
    }

    /// <summary>
    /// Restarts the battle from scratch: destroys entities, stops all battle coroutines, then
    /// rebuilds through BattleStartNow. The finished flag and turn count are not reset here, only
    /// in StartBattle.
    /// </summary>
    private void RestartPlay()
    {
        DestroyAllEntities();
        StopAllBattleCoroutines();
        BattleStartNow();
    }

    /// <summary>
    /// Destroys the game object of every entity that ever entered the field, through the statistics
    /// lists, then empties every list so BattleStartNow can rebuild them.
    /// </summary>
    private void DestroyAllEntities()
    {
        foreach (KKCharacterEntity entity in m_heroStatisticsList)
        {
            Destroy(entity.gameObject);
        }
        foreach (KKCharacterEntity entity in m_enemyStatisticsList)
        {
            Destroy(entity.gameObject);
        }
        m_heroStatisticsList.Clear();
        m_enemyStatisticsList.Clear();
        m_heroEntityList.Clear();
        m_enemyEntityList.Clear();
        m_attackerPriorityQ.Clear();
        m_characterPriorityQ.Clear();
        m_waveInfoList.Clear();
        m_waveHeroPoolList.Clear();
        m_waveEnemyPoolList.Clear();
        m_playerEntityList.Clear();
    }

    /// <summary>
    /// Creates the enemy side's KKBattlePlayerEntity and one pool per wave info, with hidden
    /// enemy-camp entities named after the opponent or NPC, then spreads the battle's rewards over
    /// those entities. Card-type rewards go to random enemies first, other items go to a boss and
    /// then to random enemies, and whatever enemies are left share the reward gold.
    /// </summary>
    private void CreateEnemyPoolList()
    {
        KKBattlePlayerEntity playerEntity = KKBattlePlayerEntity.Create(KKCharacterEntity.CampType.E_ENEMY, KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_opponentStandPos, m_characterLayer);
        m_playerEntityList.Add(playerEntity);
        if (m_waveInfoList.Count > 0)
        {
            List<KKCharacterEntity> tmpEnemyList = new List<KKCharacterEntity>();
            for (int i = 0; i < m_waveInfoList.Count; ++i)
            {
                List<KKCharacterEntity> characters = new List<KKCharacterEntity>();
                KKBattleWavesPool pool = new KKBattleWavesPool();
                for (int j = 0; j < m_waveInfoList[i].m_characterList.Count; ++j)
                {
                    KKCharacterEntity characterEntity = CreateCharacter(m_waveInfoList[i].m_characterList[j].m_standPos, m_waveInfoList[i].m_characterList[j].m_prefabName, m_waveInfoList[i].m_characterList[j].m_scriptName, KKCharacterEntity.CampType.E_ENEMY, m_characterLayer.transform, m_waveInfoList[i].m_characterList[j].m_localCharacter.m_isFlash);
                    characterEntity.m_iconName = m_waveInfoList[i].m_characterList[j].m_iconName;
                    // An explicit target name wins over the NPC name; with neither, the master
                    // name is left as set by the entity.
                    if (!string.IsNullOrEmpty(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_targetName))
                    {
                        characterEntity.m_mastersName = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_targetName;
                    }
                    else if(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_npcInfo != null)
                    {
                        characterEntity.m_mastersName = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_npcInfo.m_name;
                    }
                    characterEntity.m_standPos = m_waveInfoList[i].m_characterList[j].m_standPos;
                    characterEntity.m_deadSoundEff = "Sounds/SoundEffect/base/SH_CAudio_Action_Death";
                    characterEntity.m_effectInfoList = m_waveInfoList[i].m_characterList[j].m_effectInfoList;
                    characterEntity.m_droppingType = KKBattleDroppingItem.DroppingType.E_NONE;
                    characterEntity.m_playerEntity = playerEntity;
                    // Cards without a gender get one from KKGameUtils.RandomRange(1, 2) before the
                    // property is applied, and the value is written back into the card.
                    if (m_waveInfoList[i].m_characterList[j].m_cardInfo.gender == 0) {
                        m_waveInfoList[i].m_characterList[j].m_cardInfo.gender = KKGameUtils.RandomRange (1, 2);
                    }
                    characterEntity.SetProperty(m_waveInfoList[i].m_characterList[j], KKCharacterEntity.CampType.E_ENEMY);
                    // Same rule as for heroes: a character starting at 0 HP marks its pool
                    // E_ALL_DEAD.
                    if (characterEntity.GetCurrHp() == 0)
                    {
                        pool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                    }
                    characters.Add(characterEntity);
                    // tmpEnemyList collects every enemy of every wave as the candidate list for
                    // drops; each entity that gets a drop is removed from it.
                    tmpEnemyList.Add(characterEntity);
                }
                pool.m_index = i;
                pool.m_characterList = characters;
                m_waveEnemyPoolList.Add(pool);
            }
            Messenger.Broadcast<List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, m_waveEnemyPoolList, KKCharacterEntity.CampType.E_ENEMY);

            List<ItemMsg> rewardList = KKBattleDataMgr.SharedInstance().GetRewardList();
            int droppingItemCount = 0;
            List<ItemMsg> droppingItems = new List<ItemMsg>();
            if (null != rewardList)
            {
                for (int i = 0; i < rewardList.Count; ++i)
                {
                    // Gold is skipped here because it is split among the remaining enemies at the
                    // end.
                    if (rewardList[i].itemId != (int)KKItem.ProperyItem.E_GOLD)
                    {
                        KKLocalItemInfo itemInfo = KKItemDataMgr.SharedInstance().GetLocalItemInfo(rewardList[i].itemId);
                        if (null == itemInfo)
                        {
                            // An item with no local info ends the whole method, so no further
                            // drops and no gold are assigned.
                            return;
                        }
                        // Items of local type 10 each go to one random enemy as a card drop, as
                        // long as any enemy is still without a drop.
                        if (itemInfo.m_type == 10)
                        {
                            if(tmpEnemyList.Count>0){
                                int randIndex = UnityEngine.Random.Range(0, tmpEnemyList.Count);
                                tmpEnemyList[randIndex].m_droppingItemInfo = rewardList[i];
                                tmpEnemyList[randIndex].m_droppingType = KKBattleDroppingItem.DroppingType.E_CARD;
                                tmpEnemyList.RemoveAt(randIndex);
                            }
                        }
                        else if (itemInfo.m_type != 1 || KKItem.IsHeroPiece(rewardList[i].itemId))
                        {
                            ++droppingItemCount;
                            droppingItems.Add(rewardList[i]);
                        }
                    }
                }
            }
            // Two phases: phase 0 gives the first item to the first enemy whose name contains
            // "BOSS" (case-sensitive), phase 1 deals the rest to random enemies. Example: 3 items
            // and 5 enemies including one boss leave the boss with item 0, two random enemies with
            // items 1 and 2, and 2 enemies for gold.
            int droppingIndex = 0; //# 0: check boss, 1: check others
            if (droppingItems.Count > 0)
            {
                while (true)
                {
                    switch (droppingIndex)
                    {
                        case 0:
                            // make sure boss has a item
                            for (int i = 0; i < tmpEnemyList.Count; ++i)
                            {
                                if (tmpEnemyList[i].m_characterName.Contains("BOSS"))
                                {
                                    tmpEnemyList[i].m_droppingItemInfo = droppingItems[0];
                                    tmpEnemyList[i].m_droppingType = KKBattleDroppingItem.DroppingType.E_ITEM;
                                    tmpEnemyList.RemoveAt(i);
                                    droppingItems.RemoveAt(0);
                                    break;
                                }
                            }
                            // Phase 1 runs next whether or not a boss was found.
                            droppingIndex = 1; //# boss has done, try normal monster
                            break;
                        case 1:
                            while (true)
                            {
                                if (droppingItems.Count > 0 && tmpEnemyList.Count > 0)
                                {
                                    int randIndex = UnityEngine.Random.Range(0, tmpEnemyList.Count);
                                    tmpEnemyList[randIndex].m_droppingItemInfo = droppingItems[0];
                                    tmpEnemyList[randIndex].m_droppingType = KKBattleDroppingItem.DroppingType.E_ITEM;
                                    tmpEnemyList.RemoveAt(randIndex);
                                    droppingItems.RemoveAt(0);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        default:
                            break;
                    }

                    // Phase 1 only stops when items or candidates run out, so this loop ends after
                    // at most two passes.
                    if (0 == droppingItems.Count || 0 == tmpEnemyList.Count)
                    {
                        break;
                    }
                }
            }

            // Gold is divided with integer division and the last enemy takes the remainder.
            // Example: 100 gold over 3 enemies gives 33, 33 and 34, so the total always matches
            // the reward.
            if (tmpEnemyList.Count > 0)
            {
                int goldsAmount = KKBattleDataMgr.SharedInstance().GetRewardGold();
                if (goldsAmount > 0)
                {
                    int dividedAmount = goldsAmount / tmpEnemyList.Count;
                    int accum = 0;
                    ItemMsg itemInfo = null;
                    for (int i = 0; i < tmpEnemyList.Count - 1; ++i)
                    {
                        tmpEnemyList[i].m_rewardItemAmount = dividedAmount;
                        accum += dividedAmount;
                        itemInfo = new ItemMsg();
                        itemInfo.itemId = (int)KKItem.ProperyItem.E_GOLD;
                        itemInfo.itemCount = dividedAmount;
                        tmpEnemyList[i].m_droppingItemInfo = itemInfo;
                        tmpEnemyList[i].m_droppingType = KKBattleDroppingItem.DroppingType.E_GOLD;
                    }
                    tmpEnemyList[tmpEnemyList.Count - 1].m_rewardItemAmount = goldsAmount - accum;
                    tmpEnemyList[tmpEnemyList.Count - 1].m_droppingType = KKBattleDroppingItem.DroppingType.E_GOLD;
                    itemInfo = new ItemMsg();
                    itemInfo.itemId = (int)KKItem.ProperyItem.E_GOLD;
                    itemInfo.itemCount = tmpEnemyList[tmpEnemyList.Count - 1].m_rewardItemAmount;
                    tmpEnemyList[tmpEnemyList.Count - 1].m_droppingItemInfo = itemInfo;
                }
                else
                {
                    // With no reward gold, enemies left without a drop drop nothing.
                    for (int i = 0; i < tmpEnemyList.Count; ++i)
                    {
                        tmpEnemyList[i].m_droppingType = KKBattleDroppingItem.DroppingType.E_NONE;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the enemy pool at m_currWaveIndex, puts its characters on the field at x = 6 with the
    /// field or normal appear animation, and advances the index. An index past the last pool only
    /// logs an error and shows nothing.
    /// </summary>
    private void ShowNextWaveEnemies()
    {
        if (m_currWaveIndex < m_waveEnemyPoolList.Count)
        {
            m_currWaveEnemyPool = m_waveEnemyPoolList[m_currWaveIndex];
            m_currWaveEnemyPool.m_state = KKBattleWavesPool.State.E_IN_BATTLE;
            for (int i = 0; i < m_waveEnemyPoolList[m_currWaveIndex].m_characterList.Count; ++i)
            {
                KKCharacterEntity characterEntity = m_waveEnemyPoolList[m_currWaveIndex].m_characterList[i];
                if (characterEntity != null)
                {
                    if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_FIELD)
                    {
                        characterEntity.DoFieldAppear();
                    }
                    else
                    {
                        characterEntity.DoAppear();
                    }
                    characterEntity.gameObject.transform.localPosition = new Vector3(6f, 0f, 0f);
                    _AddEnemyEntity(characterEntity);
                }
            }
            m_currWaveIndex++;
        }
        else
        {
            Debug.LogError("ShowNextWaveEnemies,  wave not exist..." +
           "index=" + m_currWaveIndex);
        }
    }

    /// <summary>
    /// Shows the enemy pool at the given list index.
    /// </summary>
    private void ShowWaveEnemy(int waveIndex)
    {
        ShowWaveEnemy(m_waveEnemyPoolList[waveIndex]);
    }

    /// <summary>
    /// Marks the pool as in battle and brings each of its characters onto the field at x = 6, using
    /// the field appear animation in field instances. It does not touch m_currWaveIndex.
    /// </summary>
    private void ShowWaveEnemy(KKBattleWavesPool pool)
    {
        m_currWaveEnemyPool = pool;
        m_currWaveEnemyPool.m_state = KKBattleWavesPool.State.E_IN_BATTLE;
        for (int i = 0; i < pool.m_characterList.Count; ++i)
        {
            KKCharacterEntity characterEntity = pool.m_characterList[i];
            if (characterEntity != null)
            {
                if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_FIELD)
                {
                    characterEntity.DoFieldAppear();
                }
                else
                {
                    characterEntity.DoAppear();
                }
                characterEntity.gameObject.transform.localPosition = new Vector3(6f, 0f, 0f);
                _AddEnemyEntity(characterEntity);
            }
        }
    }

    /// <summary>
    /// Shows the first hero pool still in E_IDLE state.
    /// </summary>
    private void ShowUsableWaveHero()
    {
        KKBattleWavesPool pool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);
        ShowWaveHero(pool);
    }

    /// <summary>
    /// Shows the hero pool at the given list index.
    /// </summary>
    private void ShowWaveHero(int waveIndex)
    {
        ShowWaveHero(m_waveHeroPoolList[waveIndex]);
    }

    /// <summary>
    /// Replaces the heroes on the field with the given pool. The field list is cleared first, so
    /// earlier heroes stay only in the statistics list; each new hero appears, is announced as the
    /// current entity, and its UI slot switches to battle state by card id.
    /// </summary>
    private void ShowWaveHero(KKBattleWavesPool pool)
    {
        m_heroEntityList.Clear();

        m_currWaveHeroPool = pool;
        m_currWaveHeroPool.m_state = KKBattleWavesPool.State.E_IN_BATTLE;
        for (int i = 0; i < pool.m_characterList.Count; ++i)
        {
            KKCharacterEntity characterEntity = pool.m_characterList[i];
            if (characterEntity != null)
            {
                characterEntity.DoAppear();
                _AddHeroEntity(characterEntity);
                Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_BATTLE_UPDATE_CURR_ENTITY, characterEntity);
                Messenger.Broadcast<long, KKUICharacterBattleSlot.State>(KKMacro.CST_BATTLE_UPDATE_PM_SLOT_STATE, characterEntity.m_cardInfo.id, KKUICharacterBattleSlot.State.E_BATTLE);
            }
        }
    }
    

    /// <summary>
    /// Applies the level's default enemy super-skill fury to every enemy on the field. The
    /// configured value is in thousandths: 500 becomes UpdateFury(0.5); 0 or less changes nothing,
    /// and a missing level info skips it all.
    /// </summary>
    private void DelayUpdateEnemyFury()
    {
        if(KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo == null)
        {
            return;
        }
        int defaultFury = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_enemySuperSkillDefaultFury;
        if (defaultFury > 0)
        {
            for (int i = 0; i < m_enemyEntityList.Count; ++i)
            {
                m_enemyEntityList[i].UpdateFury(defaultFury / 1000f);
            }
        }
    }

    /// <summary>
    /// Re-opens the skill panel after a change query is confirmed.
    /// </summary>
    private void ChangePMQueryConfirm()
    {
        Messenger.Broadcast(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL);
    }

    /// <summary>
    /// Cancel callback of the change window and of the real-PvP change query. Clearing the flag
    /// first lets the waiting wave-end coroutine move on. With no hero on the field a replacement
    /// is still required, so the first character of the first usable pool is sent as a CHANGE_PM in
    /// real PvP or shown directly offline; with a hero still up, real PvP sends a CHANGE_PM with no
    /// target to decline the swap.
    /// </summary>
    private void ChangePMQueryCancel()
    {
        m_changePMQueryFlag = false;
        if (m_heroEntityList.Count == 0)
        {
            m_hasChangePm = true;
            KKBattleWavesPool pool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);
            if (KKBattleDataMgr.SharedInstance().IsRealPvp())
            {
                // The pool's first character is both the target and, through m_playerEntity, the
                // owner of the command.
                pool.m_characterList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, null, pool.m_characterList[0]);
                RealPvpDoActionReq(pool.m_characterList[0].m_playerEntity);
                Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
            }
            else
            {
                ShowWaveHero(pool);
            }
        }
        else
        {
            if (KKBattleDataMgr.SharedInstance().IsRealPvp())
            {
                m_heroEntityList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, null, null);
                RealPvpDoActionReq(m_heroEntityList[0].m_playerEntity);
                Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
            }
        }
    }

    /// <summary>
    /// Confirm callback of the change window. With no hero on the field, the pool holding the
    /// chosen entity is sent in (real PvP) or shown (offline); with a hero still up, real PvP sends
    /// a CHANGE_PM naming the current hero and the chosen replacement, and offline nothing is done
    /// here.
    /// </summary>
    private void ChangePMQueryConfirmByEntity(KKCharacterEntity replaceEntity, KKCharacterEntity batonPassEntity = null)
    {
        m_changePMQueryFlag = false;

        if (m_heroEntityList.Count == 0)
        {
            m_hasChangePm = true;
            KKBattleWavesPool pool = FindWavelPoolByEntity(replaceEntity);
            if (KKBattleDataMgr.SharedInstance().IsRealPvp())
            {
                pool.m_characterList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, null, pool.m_characterList[0]);
                RealPvpDoActionReq(pool.m_characterList[0].m_playerEntity);
                Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
            }
            else
            {
                ShowWaveHero(pool);
            }
        }
        else
        {
            if (KKBattleDataMgr.SharedInstance().IsRealPvp())
            {
                m_heroEntityList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, m_heroEntityList[0], replaceEntity);
                RealPvpDoActionReq(m_heroEntityList[0].m_playerEntity);
                Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
            }
        }
    }
    
    /// <summary>
    /// Opens the change window over every hero in every pool, passing the front enemy when there is
    /// one; confirm and cancel route to the two handlers above.
    /// </summary>
    private void OpenCharacterChangeWindow()
    {
        if (m_enemyEntityList.Count > 0)
        {
            KKUICharacterChangeWindow.Create(GetHeroesList(), ChangePMQueryConfirmByEntity, ChangePMQueryCancel, m_enemyEntityList[0]);
        }
        else
        {
            KKUICharacterChangeWindow.Create(GetHeroesList(), ChangePMQueryConfirmByEntity, ChangePMQueryCancel);
        }
    }

    /// <summary>
    /// Window callback for a baton pass: the passing entity is swapped for the chosen one with
    /// status transfer.
    /// </summary>
    private void ChangePMByBatonPass(KKCharacterEntity replaceEntity, KKCharacterEntity batonPassEntity)
    {
        PreChangeCharacter(batonPassEntity, replaceEntity, false, true);
    }

    /// <summary>
    /// Starts a baton-pass swap and returns whether it could begin. Real-time PvP refuses it. The
    /// player side opens the change window unless in auto play, when the first usable pool's first
    /// character is taken; the enemy side always takes its first usable pool. False is returned
    /// when no idle pool is left; opening the window counts as success before the player has
    /// chosen.
    /// </summary>
    public bool OpenCharacterChangeWindowByBatonPass(KKCharacterEntity batonPassEntity)
    {
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("REAL_PVP_CANT_USE_SKILL"));
            return false;
        }
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_003"), batonPassEntity.m_characterName, batonPassEntity.GetCurrUseSkillInfo().m_name));

        if (batonPassEntity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
        {
            KKBattleWavesPool pool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);
            if (null != pool)
            {
                if (!m_staIsAutoPlay)
                {
                    if (m_enemyEntityList.Count > 0)
                    {
                        // The window gets no cancel callback, so a baton-pass swap cannot be
                        // declined.
                        KKUICharacterChangeWindow.Create(GetHeroesList(), ChangePMByBatonPass, null, m_enemyEntityList[0], batonPassEntity);
                    }
                    else
                    {
                        KKUICharacterChangeWindow.Create(GetHeroesList(), ChangePMByBatonPass, null, null, batonPassEntity);
                    }
                }
                else
                {
                    PreChangeCharacter(batonPassEntity, pool.m_characterList[0], false, true);
                }
            }
            else
            {
                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_048"));
                return false;
            }
        }
        else
        {
            KKBattleWavesPool pool = FindUsableWavePool(KKCharacterEntity.CampType.E_ENEMY);
            if (null != pool)
            {
                PreChangeCharacter(batonPassEntity, pool.m_characterList[0], false, true);
                return true;
            }
            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, Localization.Get("BATTLE_DLG_048"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Wave-end watcher for offline battles. It polls every frame until a side's field empties
    /// while the battle is started, no swap is running and the active-time queue is empty, then
    /// stops the round loop, waits for both sides to be idle, and decides between bringing in the
    /// next pools and ending the battle. The dead flags stay set once raised, and the function
    /// either restarts all battle coroutines for the next wave or runs the end sequence.
    /// </summary>
    private IEnumerator CheckIfWaveEnd()
    {
        bool currWaveHeroDead = false;
        bool currWaveEnemyDead = false;
        bool isGameOver = false;
        bool isLost = false;
        while (true)
        {
            if(m_staBattleStarted && GetChangePMType() == ChangePmType.E_NONE)
            {
                if (m_attackerPriorityQ.Count == 0)
                {
                    if (m_enemyEntityList.Count == 0)
                    {
                        currWaveEnemyDead = true;
                        // The cleared pool becomes E_ALL_DEAD so FindUsableWavePool moves on to
                        // the next one.
                        m_currWaveEnemyPool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                    }
                    if (m_heroEntityList.Count == 0)
                    {
                        currWaveHeroDead = true;
                        m_currWaveHeroPool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                        ++m_playerEntityDeadCount;
                    }
                    // The swap phase is checked again before leaving the loop.
                    if((currWaveHeroDead || currWaveEnemyDead) && GetChangePMType() == ChangePmType.E_NONE)
                    {
                        break;
                    }
                }
            }
            yield return 0;
        }
        // From here the battle is paused: rounds stop and heroes get the wave-end message.
        SetIsBattleStarted(false);
        m_isNextWave = true;
        BrocastMsgToHeroes(0, 90002, null);
        StopCoroutine("TurnManagerUpdate");
        while (true)
        {
            if (AllHeroAreIdle() && AllEnemyAreIdle())
            {
                break;
            }
            yield return null;
        }
        Messenger.Broadcast<int>(KKMacro.CST_BATTLE_WAVE_CLEAR, m_currWaveIndex - 1);

        KKBattleWavesPool heroPool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);

        // No idle hero pool means the player has lost. In auto play the next hero pool is shown
        // after 2 seconds; in manual play it is handled further down.
        if (currWaveHeroDead)
        {
            
            if (null == heroPool)
            {
                isGameOver = true;
                isLost = true;
            }
            else if (m_staIsAutoPlay)
            {
                yield return new WaitForSeconds(2f);
                ShowWaveHero(heroPool);
            }

        }
        // When the enemy side is cleared with no idle enemy pool left the player wins. If both
        // sides empty at once with nothing left on either, this assignment runs last, so the
        // battle counts as won.
        if (currWaveEnemyDead)
        {
            KKBattleWavesPool enemyPool = FindUsableWavePool(KKCharacterEntity.CampType.E_ENEMY);
            if (null == enemyPool)
            {
                isGameOver = true;
                isLost = false;
            }
        }
        if (!isGameOver)
        {
            SetIsBattleStarted(false);
            
            while (true)
            {
                if (AllHeroAreIdle())
                {
                    break;
                }
                yield return null;
            }

            // After a cleared enemy wave, PvE battles award experience to the surviving current
            // hero below level 100, unless the enemy was caught. Enemy exp is multiplied by 1.5
            // with the lucky egg, e.g. 200 becomes 300; the dialog and exp bar run only when
            // LevelUp reports a gain, and the coroutine waits for m_isAddingExp to clear before
            // the next enemy pool is shown.
            if (currWaveEnemyDead)
            {
                yield return new WaitForSeconds(2f);
                if (KKBattleDataMgr.SharedInstance().IsPveCurrInstance() && null != m_staCurrEnemyEntity && null != m_staCurrHeroEntity && !m_staCurrEnemyEntity.IsBeCatched() && !m_staCurrHeroEntity.IsDead() && m_staCurrHeroEntity.m_cardInfo.level < 100)
                {
                    KKLocalEnemyInfo enemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo((int)m_staCurrEnemyEntity.m_cardInfo.id);
                    if (null != enemyInfo)
                    {
                        int oldLv = m_staCurrHeroEntity.m_cardInfo.level;
                        float exp = enemyInfo.m_exp;
                        if (m_staCurrHeroEntity.GetEquipmentType() == KKItem.EquipmentType.E_LUCKY_EGG)
                        {
                            exp *= 1.5f;
                        }
                        float addLevelVal = KKCharacterDataMgr.SharedInstance().LevelUp(m_staCurrHeroEntity.m_cardInfo, (int)exp);
                        if (addLevelVal > 0)
                        {
                            Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_029"), m_staCurrHeroEntity.m_characterName, enemyInfo.m_exp));
                            yield return new WaitForSeconds(0.6f);
                            Messenger.Broadcast<KKCharacterEntity, int, float>(KKMacro.CST_BATTLE_UPDATE_PET_EXP, m_staCurrHeroEntity, oldLv, addLevelVal);
                            while (true)
                            {
                                if (!KKBattleDataMgr.SharedInstance().m_isAddingExp)
                                {
                                    break;
                                }
                                yield return null;
                            }
                        }
                    }
                }
                KKBattleWavesPool enemyPool = FindUsableWavePool(KKCharacterEntity.CampType.E_ENEMY);
                ShowWaveEnemy(enemyPool);
            }
            while (true)
            {
                if (AllEnemyAreIdle())
                {
                    break;
                }
                yield return null;
            }
            // Counts heroes with HP above 0 across all pools, including any still on the field.
            int leftHeroAmount = GetLeftEntityAmountByCamp(KKCharacterEntity.CampType.E_PLAYER);
            if (!m_staIsAutoPlay)
            {
                // Manual play after a hero wipe: waits 2 seconds, plus 2 more if the enemy wave
                // also ended. With more than one living hero the change window opens and the
                // coroutine waits for the choice, then 2 more seconds; otherwise the next hero
                // pool is shown directly.
                if (currWaveHeroDead)
                {
                    if (currWaveEnemyDead)
                    {
                        yield return new WaitForSeconds(2f);
                    }
                    yield return new WaitForSeconds(2f);
                    if (leftHeroAmount > 1)
                    {
                        m_changePMQueryFlag = true;
                        OpenCharacterChangeWindow();
                        while (true)
                        {
                            if (!m_changePMQueryFlag)
                            {
                                yield return new WaitForSeconds(2f);
                                break;
                            }
                            yield return null;
                        }
                    }
                    else
                    {
                        ShowWaveHero(heroPool);
                    }
                }
            }
            // These are the coroutine's last steps, so stopping the coroutines by name leaves none
            // of its work undone, and a fresh wave watcher, combat start and round loop begin for
            // the next wave.
            Messenger.Broadcast<int, int>(KKMacro.CST_UPDATE_WAVE_COUNT, m_currWaveIndex, m_waveInfoList.Count);
            ClearAttackerQueue();
            StopAllBattleCoroutines();
            m_staBattleStarted = false;
            StartCheckWaveEndCoroutine();
            StartCoroutine("CheckIfCanStartCombat");
            StartCoroutine("TurnManagerUpdate");
        }
        else
        {
            // End sequence: portraits and queue are cleared, experience is awarded on a PvE win,
            // the finished message is sent, and after the heroes are idle they get the end message
            // with the loss flag.
            SetIsBattleStarted(false);
            Messenger.Broadcast(KKMacro.CST_CLEAR_QUEUE_PORTRAIT);
            ClearAttackerQueue();
            if (isLost)
            {
                yield return new WaitForSeconds(1f);
            }
            else if (KKBattleDataMgr.SharedInstance().IsPveCurrInstance() && null != m_staCurrEnemyEntity && !m_staCurrEnemyEntity.IsBeCatched() && m_staCurrHeroEntity.m_cardInfo.level < 100)
            {
                KKLocalEnemyInfo enemyInfo = KKCharacterDataMgr.SharedInstance().GetLocalEnemyInfo((int)m_staCurrEnemyEntity.m_cardInfo.id);
                if (null != enemyInfo)
                {
                    int oldLv = m_staCurrHeroEntity.m_cardInfo.level;
                    float exp = enemyInfo.m_exp;
                    if (m_staCurrHeroEntity.GetEquipmentType() == KKItem.EquipmentType.E_LUCKY_EGG)
                    {
                        exp *= 1.5f;
                    }
                    float addLevelVal = KKCharacterDataMgr.SharedInstance().LevelUp(m_staCurrHeroEntity.m_cardInfo, (int)exp);
                    if (addLevelVal > 0)
                    {
                        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_029"), m_staCurrHeroEntity.m_characterName, enemyInfo.m_exp));
                        yield return new WaitForSeconds(0.6f);
                        Messenger.Broadcast<KKCharacterEntity, int, float>(KKMacro.CST_BATTLE_UPDATE_PET_EXP, m_staCurrHeroEntity, oldLv, addLevelVal);
                        while (true)
                        {
                            if (!KKBattleDataMgr.SharedInstance().m_isAddingExp)
                            {
                                break;
                            }
                            yield return null;
                        }
                    }
                }
            }
            Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_FINISHED, isLost);
            Messenger.Broadcast(KKMacro.CST_CLEAR_CURR_WEAK_TUTORIAL);
            m_staBattleFinished = true;
            while (true)
            {
                if (AllHeroAreIdle())
                {
                    break;
                }
                yield return null;
            }
            BrocastMsgToHeroes(0, 90004, isLost);
            Messenger.Broadcast<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, true, false);
            if (isLost)
            {
                Messenger.Broadcast(KKMacro.CST_BATTLE_SHOW_LOST_PANEL);
            }
            else
            {
                // Victory music depends on the instance type; other types play none here.
                if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_FIELD)
                {
                    KKSoundMgr.PlayBgMsc("field_victory", false);
                }
                else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC || 
                    KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_PVP ||
                    KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_REAL_PVP ||
                    KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
                {
                    KKSoundMgr.PlayBgMsc("npc_victory", false);
                }
            }
            while (true)
            {
                if (AllHeroAreIdle() && AllEnemyAreIdle())
                {
                    break;
                }
                yield return null;
            }

            // A won NPC battle shows the NPC's after-battle dialog only until that NPC's level is
            // passed, hiding the current hero while it plays.
            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC && !isLost)
            {
                KKLocalNpc npcInfo = KKBattleDataMgr.SharedInstance().GetCurrNpcInfo();
                if (npcInfo.m_battleChatAfter > 0 && !KKInstanceDataMgr.SharedInstance().IsPassLevel(npcInfo.m_id))
                {
                    m_staCurrHeroEntity.Hide(true);
                    m_npcIlluCS.DoBattleEndDialog(KKStoryChatDataMgr.SharedInstance().GetContentList(npcInfo.m_battleChatAfter));
                    while (true)
                    {
                        if (m_npcIlluCS.IsDialogEnd())
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
            BattleEndProc(isLost);
        }
    }

    /// <summary>
    /// Forced loss: stops every battle coroutine, including an active wave watcher, before running
    /// the loss sequence.
    /// </summary>
    private void DoBattleFailed()
    {
        StopAllBattleCoroutines();
        StartCoroutine("BattleForceFailed");
    }

    /// <summary>
    /// Same end sequence as a lost wave, without experience or music, followed by BattleEndProc
    /// with a loss.
    /// </summary>
    private IEnumerator BattleForceFailed()
    {
        SetIsBattleStarted(false);
        Messenger.Broadcast(KKMacro.CST_CLEAR_QUEUE_PORTRAIT);
        ClearAttackerQueue();
        bool lost = true;
        Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_FINISHED, lost);
        Messenger.Broadcast(KKMacro.CST_CLEAR_CURR_WEAK_TUTORIAL);
        m_staBattleFinished = true;
        while (true)
        {
            if (AllHeroAreIdle())
            {
                break;
            }
            yield return null;
        }
        BrocastMsgToHeroes(0, 90004, lost);
        Messenger.Broadcast<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, true, false);
        if (lost)
        {
            Messenger.Broadcast(KKMacro.CST_BATTLE_SHOW_LOST_PANEL);
        }
        BattleEndProc(lost);
    }

    /// <summary>
    /// Records the result and sends it to the server in the form each instance type expects, then
    /// unbinds the tutorial listeners. PvE results report turn count as both time and rounds and
    /// the summed damage of every hero that entered the field; remainCardNum is the hero wipe count
    /// on a win and -1 on a loss. Real PvP reports result 1 for a win and 2 for a loss, and a
    /// first-battle win returns to the login scene instead of sending anything.
    /// </summary>
    private void BattleEndProc(bool lost)
    {
        SetIsBattleStarted(false);
        KKBattleDataMgr.SharedInstance().m_battleIsWin = !lost;
        if (!lost)
        {    
            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
            {
                SendChampionResultMsg(true);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_FIELD
                || KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPE_DRAGON_CORRIDOR
                || KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_STAR_PALACE
                || KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_TYPE_NPC)
            {
                PassLevelCS instance = new PassLevelCS();
                instance.remainCardNum = m_playerEntityDeadCount;
                instance.useTime = KKBattleTurnMgr.m_staTurnCount;
                instance.roundCount = KKBattleTurnMgr.m_staTurnCount;
                for (int i = 0; i < m_heroStatisticsList.Count; ++i)
                {
                    instance.damageCount += m_heroStatisticsList[i].m_damageStatistics;
                }
                SetAllCardInfoForStorage(instance);
                HttpMgr.HttpCmdRequest<PassLevelCS>(ProtocolId.E_BATTLE_RESULT_1203, instance, true);
            } else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PVP)
            {
                EndChallengeCS instance = new EndChallengeCS();
                instance.isWin = true;
                for (int i = 0; i < m_heroStatisticsList.Count; ++i)
                {
                    instance.damageCount += m_heroStatisticsList[i].m_damageStatistics;
                }
                SetAllCardInfoForStorage(instance);
                HttpMgr.HttpCmdWaitingRequest<EndChallengeCS>(ProtocolId.E_RECHARGE_ARENAS_MSG_1604, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER)
            {
                EndPlunderCS instance = new EndPlunderCS();
                instance.isWin = true;
                HttpMgr.HttpCmdWaitingRequest<EndPlunderCS>(ProtocolId.E_END_PLUNDER_1624, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK)
            {
                EndFightBackCS instance = new EndFightBackCS();
                instance.isWin = true;
                HttpMgr.HttpCmdWaitingRequest<EndFightBackCS>(ProtocolId.E_PLUNDER_FIGHT_BACK_END_1633, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_FIRST_BATTLE)
            {
                KKLoginWindow.m_staIsBackFromFirstBattle = true;
                AsyncLoadingScene.LoadingScene("LoginWindow");
            }
            else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_REAL_PVP)
            {
                PVPBattleEndCS instance = new PVPBattleEndCS();
                instance.result = 1;
                TcpLcMgr.SendCmdWaitingRequest<PVPBattleEndCS>(ProtocolId.E_REAL_PVP_BATTLE_END_10021, instance);
            }
            else
            {
                Debug.LogError("Wrong instance type");
            }
        }
        else
        {
            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_CHAMPION)
            {
                SendChampionResultMsg(false);
            }
            else if (KKBattleDataMgr.SharedInstance().IsPveCurrInstance())
            {
                PassLevelCS instance = new PassLevelCS();
                instance.remainCardNum = -1;
                instance.useTime = KKBattleTurnMgr.m_staTurnCount;
                instance.roundCount = KKBattleTurnMgr.m_staTurnCount;
                for (int i = 0; i < m_heroStatisticsList.Count; ++i)
                {
                    instance.damageCount += m_heroStatisticsList[i].m_damageStatistics;
                }
                SetAllCardInfoForStorage(instance);
                HttpMgr.HttpCmdRequest<PassLevelCS>(ProtocolId.E_BATTLE_RESULT_1203, instance, true);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PVP)
            {
                EndChallengeCS instance = new EndChallengeCS();
                instance.isWin = false;
                SetAllCardInfoForStorage(instance);
                HttpMgr.HttpCmdWaitingRequest<EndChallengeCS>(ProtocolId.E_RECHARGE_ARENAS_MSG_1604, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER)
            {
                EndPlunderCS instance = new EndPlunderCS();
                instance.isWin = false;
                HttpMgr.HttpCmdWaitingRequest<EndPlunderCS>(ProtocolId.E_END_PLUNDER_1624, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_type == KKInstanceType.E_PLUNDER_FIGHT_BACK)
            {
                EndFightBackCS instance = new EndFightBackCS();
                instance.isWin = false;
                HttpMgr.HttpCmdWaitingRequest<EndFightBackCS>(ProtocolId.E_PLUNDER_FIGHT_BACK_END_1633, instance);
            }
            else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_REAL_PVP)
            {
                PVPBattleEndCS instance = new PVPBattleEndCS();
                instance.result = 2;
                TcpLcMgr.SendCmdWaitingRequest<PVPBattleEndCS>(ProtocolId.E_REAL_PVP_BATTLE_END_10021, instance);
            }
        }
        Messenger.RemoveListener<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, CheckBattleStartTutorial);
        Messenger.RemoveListener(KKMacro.CST_FINISHED_WEAK_TUTORIAL, CheckBattleStartWeakTutorial);
    }

    /// <summary>
    /// Writes battle state back into the matching cards, matched by card id: current HP, and each
    /// active skill's remaining PP into the card skill with the same skill id. Only the first
    /// matching card per entity and the first matching skill per active skill are updated.
    /// </summary>
    private void SaveCardInfoForChampion(List<Card> cardList, List<KKCharacterEntity> entityList)
    {
        for (int i = 0; i < entityList.Count; ++i)
        {
            for (int j = 0; j < cardList.Count; ++j)
            {
                if (entityList[i].m_cardInfo.id == cardList[j].id)
                {
                    cardList[j].hp = (int)entityList[i].GetCurrHp();
                    for (int k = 0; k < entityList[i].m_activeSkillInfoList.Count; ++k)
                    {
                        for (int l = 0; l < entityList[i].m_cardInfo.skills.Count; ++l)
                        {
                            if (entityList[i].m_cardInfo.skills[l].skillId == entityList[i].m_activeSkillInfoList[k].m_id)
                            {
                                cardList[j].skills[l].pp = entityList[i].m_activeSkillInfoList[k].m_currPPVal;
                                break;
                            }
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Writes both sides' HP and PP back into the instance's player and enemy card lists, which are
    /// modified in place, then sends those lists and the formation with the champion result.
    /// </summary>
    private void SendChampionResultMsg(bool isWin)
    {
        EndChampionBattleCS instance = new EndChampionBattleCS();
        instance.isWin = isWin;
        KKInstanceItem.Info info = KKBattleDataMgr.SharedInstance().m_currInstanceInfo;
        List<KKCharacterEntity> entityList = new List<KKCharacterEntity>();
        for (int i = 0; i < m_waveHeroPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveHeroPoolList[i].m_characterList.Count; ++j)
            {
                entityList.Add(m_waveHeroPoolList[i].m_characterList[j]);
            }
        }
        SaveCardInfoForChampion(info.m_playerCardList, entityList);
        entityList.Clear();
        for (int i = 0; i < m_waveEnemyPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveEnemyPoolList[i].m_characterList.Count; ++j)
            {
                entityList.Add(m_waveEnemyPoolList[i].m_characterList[j]);
            }
        }
        SaveCardInfoForChampion(info.m_enemyList, entityList);
        instance.myPetState.AddRange(info.m_playerCardList);
        instance.enemyPetState.AddRange(info.m_enemyList);
        instance.formation = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_formation;
        HttpMgr.HttpCmdWaitingRequest<EndChampionBattleCS>(KKNetworkProtocol.ProtocolId.E_CHAMPION_BATTLE_END_2503, instance);
    }
    
    /// <summary>
    /// Fills the level result with each hero's remaining state and writes the same values back into
    /// its card; instances flagged as full-HP-and-state skip all of this. Every hero in every pool
    /// is covered, including fainted ones and ones never sent out.
    /// </summary>
    public void SetAllCardInfoForStorage(PassLevelCS instance)
    {
        if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_isFullHpAndState)
        {
            return;
        }
        List<KKCharacterEntity> entityList = new List<KKCharacterEntity>();
        for (int i = 0; i < m_waveHeroPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveHeroPoolList[i].m_characterList.Count; ++j)
            {
                entityList.Add(m_waveHeroPoolList[i].m_characterList[j]);
            }
        }
        for (int i = 0; i < entityList.Count; ++i)
        {
            entityList[i].m_cardInfo.hp = (int)entityList[i].GetCurrHp();
            CurrCard currCard = new CurrCard();
            currCard.cardId = entityList[i].m_cardInfo.id;
            currCard.hp = (int)entityList[i].GetCurrHp();
            currCard.level = entityList[i].m_cardInfo.level;
            currCard.exp = entityList[i].m_cardInfo.exp;
            instance.currCard.Add(currCard);
            // Substitute and transform forms are undone before the skill and buff data are read,
            // so the stored state is the entity's own.
            if (entityList[i].IsHaveSubstitute())
            {
                entityList[i].RecoverSubstituteAvatar();
            }
            if (entityList[i].IsTransformStatus())
            {
                entityList[i].ResetToSelfFromTransform();
            }
            // recover all attributes to default.
            entityList[i].ResetElement();
            for (int j = 0; j < entityList[i].m_activeSkillInfoList.Count; ++j)
            {
                UsedSkill usedSkill = new UsedSkill();
                usedSkill.skillId = entityList[i].m_activeSkillInfoList[j].m_id;
                usedSkill.times = entityList[i].m_activeSkillInfoList[j].m_currPPVal;
                currCard.usedSkill.Add(usedSkill);
                for (int k = 0; k < entityList[i].m_cardInfo.skills.Count; ++k)
                {
                    if (entityList[i].m_cardInfo.skills[k].skillId == entityList[i].m_activeSkillInfoList[j].m_id)
                    {
                        entityList[i].m_cardInfo.skills[k].pp = entityList[i].m_activeSkillInfoList[j].m_currPPVal;
                        break;
                    }
                }
            }
            // A living hero keeps at most one status: the exception debuff found on it, with its
            // remaining turns; fainted heroes keep none.
            if(!entityList[i].IsDead())
            {
                KKCharacterBuffer buffer = entityList[i].FindExpceptionDebuffer();
                entityList[i].m_cardInfo.buff.Clear();
                if (null != buffer)
                {
                    Buff b = new Buff();
                    b.buffId = buffer.GetInfo().m_buffType;
                    b.rounds = buffer.m_durationTurn;
                    currCard.buff.Add(b);
                    entityList[i].m_cardInfo.buff.Add(b);
                }
            }
            else
            {
                entityList[i].m_cardInfo.buff.Clear();
            }
            
            // A used berry is reported per card with num 0.
            if (entityList[i].BerriesHaveUsed)
            {
                UsedItem usedItem = new UsedItem();
                usedItem.itemId = entityList[i].GetBerryItemId();
                usedItem.num = 0;
                usedItem.cardId = entityList[i].m_cardInfo.id;
                instance.usedItem.Add(usedItem);
            }
        }

        // Items used during battle are reported with the count currently held, looked up in the
        // item list, or 0 when not found. The used list is cleared afterwards so a later report
        // does not repeat them.
        List<UsedItem> usedItemList = KKBattleDataMgr.SharedInstance().GetUsedItemList();
        List<ItemMsg> pbItemList = KKItemDataMgr.SharedInstance().GetPbItemList();
        for (int i = 0; i < usedItemList.Count; ++i)
        {
            int itemAmountInStore = 0;
            for (int j = 0; j < pbItemList.Count; ++j)
            {
                if (pbItemList[j].itemId == usedItemList[i].itemId)
                {
                    itemAmountInStore = pbItemList[j].itemCount;
                    break;
                }
            }
            UsedItem usedItem = new UsedItem();
            usedItem.itemId = usedItemList[i].itemId;
            usedItem.num = itemAmountInStore;
            instance.usedItem.Add(usedItem);
        }
        usedItemList.Clear();
    }

    /// <summary>
    /// Arena results only carry the berries used by heroes in the pools.
    /// </summary>
    public void SetAllCardInfoForStorage(EndChallengeCS instance)
    {
        List<KKCharacterEntity> entityList = new List<KKCharacterEntity>();
        for (int i = 0; i < m_waveHeroPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveHeroPoolList[i].m_characterList.Count; ++j)
            {
                entityList.Add(m_waveHeroPoolList[i].m_characterList[j]);
            }
        }
        for (int i = 0; i < entityList.Count; ++i)
        {
            if (entityList[i].BerriesHaveUsed)
            {
                UsedItem usedItem = new UsedItem();
                usedItem.itemId = entityList[i].GetBerryItemId();
                usedItem.num = 0;
                usedItem.cardId = entityList[i].m_cardInfo.id;
                instance.usedItem.Add(usedItem);
            }
        }
    }

    private void DialogFinishedProc()
    {
        m_isDialogEnd = true;
    }

    /// <summary>
    /// Returns 0, so CheckIfCanStartCombat opens no start dialog.
    /// </summary>
    private int GetStartDialog()
    {
        return 0;
    }

    /// <summary>
    /// Returns 0; no end dialog id is configured.
    /// </summary>
    private int GetEndDialog()
    {
        return 0;
    }

    /// <summary>
    /// Runs at the start of each wave and is the only place, apart from the cutscene end handler,
    /// that sets the battle as started. The first battle waits for the drama callback, polling
    /// every 0.3 seconds; then both sides must be idle, all entities get the start message, and
    /// real PvP additionally waits for the server's ready answer.
    /// </summary>
    private IEnumerator CheckIfCanStartCombat()
    {
        if (KKAppManager.m_staIsFirstBattle)
        {
            while (true)
            {
                if (m_canStartFirstBattleNow)
                {
                    break;
                }
                yield return new WaitForSeconds(0.3f);
            }
        }

        // The first-wave and later-wave branches do the same dialog wait; the first one also
        // clears m_isFirstWave.
        if (m_isFirstWave)
        {
            int startDialog = GetStartDialog();
            if (startDialog > 0)
            {
                KKStoryWindow.AddTalkItem(startDialog,DialogFinishedProc);
                m_isDialogEnd = false;
                while (true)
                {
                    if (m_isDialogEnd)
                    {
                        m_isDialogEnd = false;
                        break;
                    }
                    yield return null;
                }
            }
            m_isFirstWave = false;
        }
        else
        {
            int startDialog = GetStartDialog();
            if (startDialog > 0)
            {
                KKStoryWindow.AddTalkItem(startDialog, DialogFinishedProc);
                m_isDialogEnd = false;
                while (true)
                {
                    if (m_isDialogEnd)
                    {
                        m_isDialogEnd = false;
                        break;
                    }
                    yield return null;
                }
            }
        }
        
        while (true)
        {
            if (AllHeroAreIdle() && AllEnemyAreIdle())
            {
                break;
            }
            yield return null;
        }
        _BrocastMsgToAllEntities(0, 90001, null);
        if (!KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            SetIsBattleStarted(true);
        }
        else
        {
            while (true)
            {
                if (m_isRealPvpReady)
                {
                    SetIsBattleStarted(true);
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Exact model names whose avatar is scaled by 1.5 in CreateCharacter; names are compared
    /// case-sensitively.
    /// </summary>
    private static bool IsBossNeedScale(string characterName)
    {
        bool ret = false;
        switch (characterName)
        {
            case "SH_Monster_Chapter1_Cyclops_Boss":
            case "SH_Monster_Chapter3_Anubis_BOSS":
            case "SH_Monster_Chapter2_OrcChief_BOSS":
            case "SH_Monster_Chapter4_Ifrit_BOSS":
            case "SH_Monster_Chapter5_Froslass_BOSS":
            case "SH_Monster_Chapter6_Death_BOSS":
            case "SH_Monster_Chapter7_AbyssKing_BOSS":
            case "SH_Monster_EarthCloister_AncientDragon":
            case "SH_Monster_FireCloister_AncientDragon":
            case "SH_Monster_WaterCloister_AncientDragon":
            case "SH_Monster_WindCloister_AncientDragon":
                 ret = true;
                break;
            default:
                break;
        }
        return ret;
    }

    /// <summary>
    /// Every scaled boss plus one more exact model name counts as a boss.
    /// </summary>
    private static bool IsBoss(string characternName)
    {
        if (IsBossNeedScale(characternName))
        {
            return true;
        }
        if (characternName.Equals("SH_Monster_Chapter0_Pirate_Boss"))
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Default overload with scale 1 and rotation -90.
	/// </summary>
	public static KKCharacterEntity CreateCharacter(int index, string name, string scriptName, KKCharacterEntity.CampType camp, Transform parent,int isFlash)
    {
        return CreateCharacter(index, name, scriptName, camp, 1f, -90f, parent,isFlash);
    }

    /// <summary>
    /// Creates a hidden battle entity: a container prefab loaded from Resources, an entity script
    /// chosen by script name, and an avatar from the avatar manager. Only "SH_Common_Range" is
    /// recognised; any other script name logs an error and returns null.
    /// </summary>
    public static KKCharacterEntity CreateCharacter(int index, string name, string scriptName, KKCharacterEntity.CampType camp, float scaleFactor, float rotateY, Transform parent,int isFlash)
    {
        GameObject containerInstance = GameObject.Instantiate(Resources.Load("Characters/CharacterContainer")) as GameObject;
        containerInstance.transform.parent = parent;
        containerInstance.transform.localPosition = Vector3.zero;
        containerInstance.transform.localScale = Vector3.one * scaleFactor;
        containerInstance.name = name;
        KKCharacterEntity character = null;
        switch (scriptName)
        {
            case "SH_Common_Range":       
            {
                character = containerInstance.AddComponent<KKCommonRangeEntity>();
                break;
            }
            default:
            {
                Debug.LogError("Add entity script failed, not exist, name=" + scriptName);
                return null;
            }
        }
        string fileName = KKFileUtils.GetFilePath(string.Format("/AssetBundles/Characters/{0}.assetbundle", name));
        GameObject avatarInstance = KKAvatarMgr.SharedInstance().CreateAvatar(name,isFlash);
        avatarInstance.name = name;
        avatarInstance.transform.parent = containerInstance.transform;
        avatarInstance.transform.localPosition = Vector3.zero;
        // Listed boss avatars use a fixed 1.5 scale in place of scaleFactor.
        if (IsBossNeedScale(name))
        {
            avatarInstance.transform.localScale = Vector3.one * 1.5f;
        }
        else
        {
            avatarInstance.transform.localScale = Vector3.one * scaleFactor;
        }
        character.m_avatar = avatarInstance;
        character.m_RealAvatar = avatarInstance;
        // Player avatars face -90 degrees on Y and enemy avatars 90, so the two sides face each
        // other.
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            character.m_avatar.transform.eulerAngles = new Vector3(0f, -90f, 0f);
        }
        else
        {
            character.m_avatar.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        }
        character.m_characterName = name;
        character.m_standPos = index;
        // Player containers wait at x = -2.5 and enemies at x = 6; the container stays inactive
        // until the entity is shown.
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            character.m_prepareCombatPos = new Vector3(-2.5f, 0f, 0f);
        }
        else
        {
            character.m_prepareCombatPos = new Vector3(6f, 0f, 0f);
        }
        
        containerInstance.transform.localPosition = character.m_prepareCombatPos;
        containerInstance.SetActive(false);

        return character;
    }

    /// <summary>
    /// Activates every hero already on the field and applies the level's default furies.
    /// Super-skill fury is configured in thousandths (e.g. 300 becomes 0.3), while combination fury
    /// is broadcast as the raw value.
    /// </summary>
    private void ShowHeroes()
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            m_heroEntityList[i].gameObject.SetActive(true);
            if (KKBattleDataMgr.SharedInstance().m_currInstanceInfo != null && null != KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo)
            {
                int fury = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_superSkillDefaultFury;
                if (fury > 0)
                {
                    m_heroEntityList[i].UpdateFury(fury / 1000f);
                }
                int combineFury = KKBattleDataMgr.SharedInstance().m_currInstanceInfo.m_localLevelInfo.m_combineSkillDefaultFury;
                if (combineFury > 0)
                {
                    Messenger.Broadcast<long, float>(KKMacro.CST_SET_CURR_COMBINE_SKILL_FURY, m_heroEntityList[i].GetId(), combineFury);
                }
                
            }
        }
    }

    /// <summary>
    /// Clears the singleton before DeInit so the static wrappers stop forwarding to a destroyed
    /// instance.
    /// </summary>
    void OnDestroy()
    {
        m_self = null;
        DeInit();
    }

    /// <summary>
    /// Runs the round queue one entry at a time. Each frame, when time is not paused, the battle is
    /// started, no dialog is processing and the front entry is not already running, the front entry
    /// is marked as processing and acted and its action starts. The front stays at index 0 while
    /// its action runs and the next one starts only after it is removed, through the static Remove
    /// calls or ChangeCharacter.
    /// </summary>
    private IEnumerator AttackQManagerUpdate()
    {
        while (true)
        {
            if (Time.timeScale != 0 && IsBattleStarted() && !KKBattleDialogPanel.IsProcessing() && m_characterPriorityQ.Count > 0 && !m_characterPriorityQ[0].m_isProcessingAction)
            {
                m_characterPriorityQ[0].m_isProcessingAction = true;
                m_characterPriorityQ[0].m_hadDoThisAction = true;
                if(m_characterPriorityQ[0].m_battleActionType == KKBattleActionType.USE_SKILL)
                {
                    // A missing or skipping entity gives up its slot at once so the queue keeps
                    // moving.
                    if (null != m_characterPriorityQ[0].m_currCharacterEntity && !m_characterPriorityQ[0].m_currCharacterEntity.IsSkipThisTurn())
                    {
                        m_characterPriorityQ[0].m_currCharacterEntity.DoBattleAction();
                    }
                    else
                    {
                        _RemoveAttackerQueueByEntity(m_characterPriorityQ[0]);
                    }
                }else if(m_characterPriorityQ[0].m_battleActionType == KKBattleActionType.CHANGE_PM)
                {
                    // A swap with a target runs ChangeCharacter, which removes the entry when
                    // done; a swap with no target is a declined swap and finishes immediately.
                    if (null != m_characterPriorityQ[0].m_changeCharacterEntity)
                    {
                        PreChangeCharacter(m_characterPriorityQ[0].m_currCharacterEntity, m_characterPriorityQ[0].m_changeCharacterEntity, false);
                    }else
                    {
                        m_characterPriorityQ[0].m_isChangeFinished = true;
                        _RemoveAttackerQueueByEntity(m_characterPriorityQ[0]);
                    }
                }else
                {
                    // Any other action type, such as DO_NOTHING or USE_ITEM, is removed without
                    // acting.
                    _RemoveAttackerQueueByEntity(m_characterPriorityQ[0]);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Rebuilds the queue from the player entities and orders it with pairwise swaps. Swaps go
    /// first, faster first between two swaps; then higher skill priority goes first; on equal
    /// priority the faster entity goes first, and on equal speed the lower stand position. Example:
    /// two skill users with equal priority and speeds 80 and 100 end up with the speed-100 one in
    /// front.
    /// </summary>
    private void SortAttacksQueue()
    {
        ResetAttackQueue();
        for (int i = 0; i < m_characterPriorityQ.Count-1; ++i)
        {
            for(int j = i+1; j < m_characterPriorityQ.Count; ++j)
            {
                bool changeFlag = false;
                if (m_characterPriorityQ[i].m_battleActionType == KKBattleActionType.CHANGE_PM && m_characterPriorityQ[j].m_battleActionType == KKBattleActionType.CHANGE_PM &&
                    m_characterPriorityQ[i].GetSpeed() < m_characterPriorityQ[j].GetSpeed()
                    )
                {
                    changeFlag = true;
                }
                else if (m_characterPriorityQ[i].m_battleActionType != KKBattleActionType.CHANGE_PM && m_characterPriorityQ[j].m_battleActionType == KKBattleActionType.CHANGE_PM)
                {
                    changeFlag = true;
                }
                else if (null != m_characterPriorityQ[i].GetCurrUseSkillInfo() && null != m_characterPriorityQ[j].GetCurrUseSkillInfo() &&
                    m_characterPriorityQ[i].GetCurrUseSkillInfo().m_skillPriority < m_characterPriorityQ[j].GetCurrUseSkillInfo().m_skillPriority)
                {
                    changeFlag = true;
                }
                else if (null != m_characterPriorityQ[i].GetCurrUseSkillInfo() && null != m_characterPriorityQ[j].GetCurrUseSkillInfo() &&
                    m_characterPriorityQ[i].GetCurrUseSkillInfo().m_skillPriority == m_characterPriorityQ[j].GetCurrUseSkillInfo().m_skillPriority)
                {
                    bool judgeSpeed = true; 
                    // The attack-first equipment decides the pair on a 25% roll when only one of
                    // them holds it: the holder moves ahead if it was behind, or keeps its place
                    // if it was ahead; otherwise speed decides.
                    if (null != m_characterPriorityQ[i].m_currCharacterEntity && null != m_characterPriorityQ[j].m_currCharacterEntity)
                    {
                        if(m_characterPriorityQ[i].m_currCharacterEntity.GetEquipmentType() != KKItem.EquipmentType.E_ATTACK_FIRST &&
                            m_characterPriorityQ[j].m_currCharacterEntity.GetEquipmentType() == KKItem.EquipmentType.E_ATTACK_FIRST)
                        {
                            if (KKGameUtils.ProbabilityHappend(0.25f))
                            {
                                changeFlag = true;
                                judgeSpeed = false;
                            }
                        } else if(m_characterPriorityQ[i].m_currCharacterEntity.GetEquipmentType() == KKItem.EquipmentType.E_ATTACK_FIRST && 
                            m_characterPriorityQ[j].m_currCharacterEntity.GetEquipmentType() != KKItem.EquipmentType.E_ATTACK_FIRST)
                        {
                            if (KKGameUtils.ProbabilityHappend(0.25f))
                            {
                                judgeSpeed = false;
                            }
                        }
                    }
                    if (judgeSpeed)
                    {
                        if (m_characterPriorityQ[i].GetSpeed() < m_characterPriorityQ[j].GetSpeed())
                        {
                            changeFlag = true;
                        }
                        else if (m_characterPriorityQ[i].GetSpeed() == m_characterPriorityQ[j].GetSpeed() && 
                            m_characterPriorityQ[i].m_standPos > m_characterPriorityQ[j].m_standPos)
                        {
                            changeFlag = true;
                        }
                    }
                }

                if (changeFlag)
                {
                    KKBattlePlayerEntity tmpEntity = m_characterPriorityQ[i];
                    m_characterPriorityQ[i] = m_characterPriorityQ[j];
                    m_characterPriorityQ[j] = tmpEntity;
                }
            }
        }

        // Every entry starts the round with its swap unfinished, and only the last one is flagged
        // as the round's last attack.
        for (int i = m_characterPriorityQ.Count - 1; i >= 0; --i )
        {
            m_characterPriorityQ[i].m_isChangeFinished = false;
            if (i == m_characterPriorityQ.Count - 1)
            {
                m_characterPriorityQ[i].SetIsLastAttack(true);
            }
            else
            {
                m_characterPriorityQ[i].SetIsLastAttack(false);
            }
        }
    }

    /// <summary>
    /// Round loop, checked every 0.1 seconds. A new round starts only when the queue is empty, the
    /// battle is started and no real-PvP wave change is pending; in real PvP it also waits for the
    /// opponent's turn-end message. It picks the current hero and enemy, prepares their actions
    /// (enemy automatically, hero from buffs, the player or auto play), then either sorts and
    /// starts the queue offline or sends the choice and stops itself in real PvP.
    /// </summary>
    private IEnumerator TurnManagerUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (KKBattleDataMgr.SharedInstance().IsRealPvp() && !m_isRealPvpTurnEndMsgBack)
            {
                //wait for op time to sent msg
            }
            else if (m_characterPriorityQ.Count == 0 && m_staBattleStarted && !m_isWaitingNextWave)
            {
                // Waits 1.5 seconds once when SetDelayStartNextRound was requested.
                if (m_delayStartNextRound)
                {
                    m_delayStartNextRound = false;
                    yield return new WaitForSeconds(1.5f);
                }
                // From this round on, real PvP waits for the next TURN_END action before another
                // round.
                m_isRealPvpTurnEndMsgBack = false;
                if (!m_staBattleFinished)
                {
                    StopCoroutine("AttackQManagerUpdate");
                    m_staCurrHeroEntity = null;
                    m_staCurrEnemyEntity = null;
                    // During an in-battle swap the current hero is left null; the swap coroutine
                    // sets it when the new entity arrives.
                    if (m_changePMType != ChangePmType.E_BATTLE_ING)
                    {
                        // Takes the first hero on the field as the current hero and announces it.
                        for (int i = 0; i < m_heroEntityList.Count; i++)
                        {
                            m_staCurrHeroEntity = m_heroEntityList[i];
                            Messenger.Broadcast<KKCharacterEntity>(KKMacro.CST_BATTLE_UPDATE_CURR_ENTITY, m_staCurrHeroEntity);
                            break;
                        }
                    }
                    // Takes the first enemy on the field. Offline, a broken substitute is removed,
                    // status effects that skip rounds are applied and the enemy picks its skill
                    // against the current hero, or the first hero when none is current; in real
                    // PvP the opponent's action comes from the server.
                    for (int i = 0; i < m_enemyEntityList.Count; i++)
                    {
                        m_staCurrEnemyEntity = m_enemyEntityList[i];
                        if (!KKBattleDataMgr.SharedInstance().IsRealPvp())
                        {
                            //One turn to uninstall
                            if (m_enemyEntityList[i].IsHaveSubstitute() && m_enemyEntityList[i].SubstituteHp <= 0)
                            {
                                m_enemyEntityList[i].RemoveBuffer(KKCharacterBuffer.BuffType.Substitute);
                                m_enemyEntityList[i].RecoverSubstituteAvatar();
                            }
                            m_enemyEntityList[i].SetSkipThisTurn(false);
                            m_enemyEntityList[i].StautsNeedSkipRound();
                            if (null != m_staCurrHeroEntity)
                            {
                                m_enemyEntityList[i].SelectSkillByAuto(m_staCurrHeroEntity);
                            }
                            else if (null != m_heroEntityList && m_heroEntityList.Count > 0)
                            {
                                m_enemyEntityList[i].SelectSkillByAuto(m_heroEntityList[0]);
                            }
                        }
                        break;
                    }

                    if (null != m_staCurrHeroEntity)
                    {
                        // The shared turn counter advances only in rounds where a hero is present.
                        ++KKBattleTurnMgr.m_staTurnCount;
                        m_staCurrHeroEntity.SetSkipThisTurn(false);
                        //One turn to uninstall
                        if (m_staCurrHeroEntity.IsHaveSubstitute() && m_staCurrHeroEntity.SubstituteHp <= 0)
                        {
                            m_staCurrHeroEntity.RemoveBuffer(KKCharacterBuffer.BuffType.Substitute);
                            m_staCurrHeroEntity.RecoverSubstituteAvatar();
                        }

                        m_isInSelectingSkill = false;
                        m_staCurrHeroEntity.StautsNeedSkipRound();
                        // Buffs that force an action select the skill before the player is asked.
                        m_staCurrHeroEntity.SelectSkillByBuff();
                        // Manual play: without a forced skill the panel opens and the loop waits
                        // until a skill is chosen, the turn is skipped or a swap is requested;
                        // switching to auto play during the wait makes the choice automatically.
                        if (!m_staIsAutoPlay)
                        {
                            Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, true);
                            m_staCurrHeroEntity.m_isFirstAppear = false;
                            m_isInSelectingSkill = true;
                            if (null == m_staCurrHeroEntity.GetSelectedSkillInfo())
                            {
                                Messenger.Broadcast(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL);
                                Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, true);
                                Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_002"), m_staCurrHeroEntity.m_characterName));
                                while (true)
                                {
                                    if (null != m_staCurrHeroEntity.GetSelectedSkillInfo() || m_staCurrHeroEntity.IsSkipThisTurn() || m_staCurrHeroEntity.m_battleActionType == KKBattleActionType.CHANGE_PM)
                                    {
                                        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
                                        break;
                                    }
                                    else if (m_staIsAutoPlay)
                                    {
                                        m_staCurrHeroEntity.SelectSkillByAuto(m_staCurrEnemyEntity);
                                        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
                                    }
                                    yield return null;
                                }
                                // A skipped hero in real PvP still gets a USE_SKILL command with
                                // skill id -1.
                                if (m_staCurrHeroEntity.IsSkipThisTurn() && KKBattleDataMgr.SharedInstance().IsRealPvp())
                                {
                                    m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_SKILL, -1, m_staCurrHeroEntity, null);
                                }
                            }
                            else
                            {
                                Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
                                // A skill forced by buffs is sent to the server straight away in
                                // real PvP.
                                if (KKBattleDataMgr.SharedInstance().IsRealPvp())
                                {
                                    m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_SKILL, m_staCurrHeroEntity.GetSelectedSkillInfo().m_id, m_staCurrHeroEntity, null);
                                    RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
                                }
                            }
                        }
                        else
                        {
                            if (null == m_staCurrHeroEntity.GetSelectedSkillInfo())
                            {
                                m_staCurrHeroEntity.SelectSkillByAuto(m_staCurrEnemyEntity);
                            }
                            Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
                        }

                    }
                } 
                // In real PvP a skipping hero reports its turn with skill id -999; offline, the
                // round order is sorted here.
                if (KKBattleDataMgr.SharedInstance().IsRealPvp())
                {
                    if (null != m_staCurrHeroEntity && m_staCurrHeroEntity.IsSkipThisTurn())
                    {
                        m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_SKILL, -999, m_staCurrHeroEntity, null);
                        RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
                    }
                }
                else{
                    SortAttacksQueue();
                }
                m_isInSelectingSkill = false;
                m_changePMType = ChangePmType.E_NONE;
                m_isNextWave = false;
                // Offline the round starts at once; in real PvP the loop stops itself and is
                // restarted by TurnEndProcess after the server's actions have run.
                if (!KKBattleDataMgr.SharedInstance().IsRealPvp())
                {
                    Messenger.Broadcast<int>(KKMacro.CST_BATTLE_TURN_START, KKBattleTurnMgr.m_staTurnCount);
                    StartCoroutine("AttackQManagerUpdate");
                }else
                {
                    StopCoroutine("TurnManagerUpdate");
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Handles a swap picked from the skill panel. In real PvP the swap is sent to the server;
    /// offline it becomes the current hero's action, which AttackQManagerUpdate runs as a
    /// CHANGE_PM.
    /// </summary>
    private void PreChangePM(KKCharacterEntity targetEntity)
    {
        KKBattleDataMgr.SharedInstance().m_isLastTimeUsePokeball = false;
        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, m_staCurrHeroEntity, targetEntity);
            RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
            Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
        }else
        {
            m_staCurrHeroEntity.SetBattleActionInfo(KKBattleActionType.CHANGE_PM, 0, targetEntity);
        }
    }

    /// <summary>
    /// Forces the given camp to swap after a special skill and returns whether the skill took
    /// effect. With no idle pool left, a field-instance enemy ends the battle as a player win;
    /// otherwise false. The two cyclone skill ids remove the camp's current entity from the queue
    /// and bring in the first usable pool's first character; the cancel skill id returns false, and
    /// any other id returns true without a swap.
    /// </summary>
    public bool ForceToChangePM(KKCharacterEntity.CampType camp, int skillId)
    {
        KKBattleWavesPool pool = FindUsableWavePool(camp);
        if(pool == null)
        {
            if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_FIELD)
            {
                if (camp == KKCharacterEntity.CampType.E_ENEMY)
                {
                    StartCoroutine(PreForceBattleEnd(true, string.Format(Localization.Get("BATTLE_DLG_031"), m_staCurrEnemyEntity.m_characterName)));
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }else if (skillId == (int)KKSpecialSkillType.Cyclone5101 || skillId == (int)KKSpecialSkillType.CycloneNunu)
        {
            KKCharacterEntity newEntity = m_staCurrHeroEntity;
            if (camp == KKCharacterEntity.CampType.E_ENEMY)
            {
                newEntity = m_staCurrEnemyEntity;
            }
            _RemoveAttackerQueueByEntity(newEntity);
            PreChangeCharacter(newEntity, pool.m_characterList[0], true);
        } else if(skillId == (int)KKSpecialSkillType.Cannel920001)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Starts the swap coroutine; a null replacement does nothing.
    /// </summary>
    private void PreChangeCharacter(KKCharacterEntity oldEntity, KKCharacterEntity newEntity, bool isForce, bool isBatonPass = false)
    {
        if(newEntity == null)
        {
            return;
        }
        StartCoroutine(ChangeCharacter(oldEntity, newEntity, isForce, isBatonPass));
    }

    /// <summary>
    /// Swaps oldEntity, which may be null for a wave-end send-out, for newEntity over several timed
    /// steps: pursuit check, leave dialog, hide and buff handover, showing the new pool, removal
    /// from the queue and the field lists, then the entry damage of the field effect handled here.
    /// The wave watcher is paused for the whole swap and restarted near the end.
    /// </summary>
    private IEnumerator ChangeCharacter(KKCharacterEntity oldEntity, KKCharacterEntity newEntity, bool isForce, bool isBatonPass)
    {
        //Pokemon trainer switch Pokemon if reserve Pokemon exists.

        bool needRemoveOldEntityBuffs = false;
        // Paused so the briefly empty field during the swap is not taken as a wave end.
        StopCheckIfWaveEnd();
        bool isWaveEnd = IsNextWave();
        KKFieldBuffer spikes = null;
        KKCharacterEntity opponentEntity = GetCurrOpponentEntity(newEntity.GetCampType());
        if (null != oldEntity)
        {
            // Marks the old side's entry as processing so AttackQManagerUpdate does not start it
            // while the swap runs.
            oldEntity.m_playerEntity.m_isProcessingAction = true;
        }
        // When every queue entry has already started (or the queue is empty), the round loop is
        // stopped now and restarted at the end only if the new entity survives, so no new round
        // begins mid-swap.
        bool needRestart = IsAllAttackersEntityActed();
        if (isForce)
        {
            yield return new WaitForSeconds(0.8f);
        }
        if (needRestart)
        {
            StopCoroutine("TurnManagerUpdate");
        }

        // A swap during a wave, as opposed to a wave-end swap, may be punished: when the
        // opponent's selected skill is the pursuit attack and this is not a baton pass, the
        // leaving entity is hit first and the swap waits until the opponent is idle or ready
        // again.
        if (!isWaveEnd && null != oldEntity)
        {
            SetChangePMType(ChangePmType.E_BATTLE_ING);
            if (null != opponentEntity.GetCurrUseSkillInfo() && opponentEntity.GetSelectedSkillInfo().m_id == (int)KKSpecialSkillType.PursuitAttack && !isBatonPass)
            {
                oldEntity.SetIsPursuited(true);
                opponentEntity.DoBattleAction();
                do
                {
                    yield return null;
                } while (opponentEntity.GetBattleState() != KKEntityBattleState.E_IDLE && opponentEntity.GetBattleState() != KKEntityBattleState.E_PREPARE_TO_ATTACK);
            }
        }
        else
        {
            SetChangePMType(ChangePmType.E_WAVE_END);
        }

        if (null != oldEntity)
        {
            // A fainted entity only waits 1.1 seconds. A living one gets the leave dialog, its UI
            // slot returns to normal, and its pool goes back to E_IDLE so it can be sent out
            // again; its limit buffs are removed after the swap.
            if (oldEntity.IsDead())
            {
                yield return new WaitForSeconds(1.1f);
            }
            else
            {
                if (isForce)
                {
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_032"), oldEntity.m_mastersName, oldEntity.m_characterName));
                }
                else
                {
                    Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, string.Format(Localization.Get("BATTLE_DLG_006"), oldEntity.m_characterName));
                }
                Messenger.Broadcast<long, KKUICharacterBattleSlot.State>(KKMacro.CST_BATTLE_UPDATE_PM_SLOT_STATE, oldEntity.m_cardInfo.id, KKUICharacterBattleSlot.State.E_NORMAL);
                KKBattleEntityManager.GetInstance().GetCurrWavePoolByCamp(oldEntity.GetCampType()).m_state = KKBattleWavesPool.State.E_IDLE;
                needRemoveOldEntityBuffs = true;
            }
            oldEntity.Hide(true);
            yield return new WaitForSeconds(1.5f);
            // The current entity is switched before the buff handover so the handover sees the new
            // entity as current.
            if (newEntity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
            {
                m_staCurrHeroEntity = newEntity;
            }
            else
            {
                m_staCurrEnemyEntity = newEntity;
            }
            oldEntity.ChangePokemonHandleBuff(newEntity, GetFightingEnemyList(oldEntity.GetCampType()));
        }

        // Shows the pool containing the new entity, which for heroes clears the field list first.
        ShowWaveByEntity(newEntity);

        yield return new WaitForSeconds(1.5f);

        // Removing the new entity's player entry ends the swap action in the round queue.
        _RemoveAttackerQueueByEntity(newEntity.m_playerEntity);
        if (null != oldEntity)
        {
            oldEntity.gameObject.SetActive(false);
            RemoveEntity(oldEntity);
        }
        SetChangePMType(ChangePmType.E_NONE);
        StartCheckWaveEndCoroutine();
        if (newEntity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
        {
            m_staCurrHeroEntity = newEntity;
            spikes = KKFieldBufferMgr.Instance.GetFieldBufferByType((int)KKSkill.SpecialSkillType.Spikes6013, (int)KKCharacterEntity.CampType.E_PLAYER);
        }
        else
        {
            m_staCurrEnemyEntity = newEntity;
            spikes = KKFieldBufferMgr.Instance.GetFieldBufferByType((int)KKSkill.SpecialSkillType.Spikes6013, (int)KKCharacterEntity.CampType.E_ENEMY);
        }
        bool isDead = false;
        if (null != spikes)
        {
            int level = spikes.Level;
            if (level >= 3)
            {
                level = 3;
            }
            int hp = level * (int)newEntity.GetDefaultHp() / 8;
            newEntity.AddCurrHp(-hp);
            if (newEntity.GetCurrHp() <= 0)
            {
                isDead = true;
                newEntity.ChangeToDeadState();
            }
        }
        // Marks the swap finished for the real-PvP wait in CheckIfRealPvpChangeCharacterFin.
        newEntity.m_playerEntity.m_isChangeFinished = true;
        if (!isDead)
        {
            if (newEntity.GetCampType() == KKCharacterEntity.CampType.E_ENEMY)
            {
                Messenger.Broadcast<KKCharacterEntity>(KKMacro.BATTLE_CHANGE_CHARACTER_FIN, newEntity);
            }
            if (isBatonPass)
            {
                newEntity.PassStatusByBatonPassSkill(oldEntity);
            }
        }
        
        if (null != oldEntity)
        {
            oldEntity.DoActionBeChange();
            if (needRemoveOldEntityBuffs)
            {
                oldEntity.RemoveAllLimitBuffers();
            }
        }

        if (needRestart && newEntity.GetCurrHp() > 0)
        {
            StartCoroutine("TurnManagerUpdate");
        }
    }

    /// <summary>
    /// Ends the battle early with a dialog after a short pause. Only a win is handled:
    /// BattleEndProc gets the inverted flag as the loss value.
    /// </summary>
    private IEnumerator PreForceBattleEnd(bool isWin, string dialog)
    {
        StopAllBattleCoroutines();
        ClearAttackerQueue();
        yield return new WaitForSeconds(0.5f);
        Messenger.Broadcast<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, dialog);
        yield return new WaitForSeconds(0.5f);
        if (isWin)
        {
            BattleEndProc(!isWin);
        }
    }

    /// <summary>
    /// Shows the hero pool containing the entity; the break leaves only the inner loop.
    /// </summary>
    public void ShowWaveHeroByEntity(KKCharacterEntity entity)
    {
        for (int i = 0; i < m_waveHeroPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveHeroPoolList[i].m_characterList.Count; ++j)
            {
                if (m_waveHeroPoolList[i].m_characterList[j] == entity)
                {
                    ShowWaveHero(m_waveHeroPoolList[i]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the enemy pool containing the entity; the break leaves only the inner loop.
    /// </summary>
    public void ShowWaveEnemyByEntity(KKCharacterEntity entity)
    {
        for (int i = 0; i < m_waveEnemyPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveEnemyPoolList[i].m_characterList.Count; ++j)
            {
                if (m_waveEnemyPoolList[i].m_characterList[j] == entity)
                {
                    ShowWaveEnemy(m_waveEnemyPoolList[i]);
                    break;
                }
            }
        }
    }

    public void ShowWaveByEntity(KKCharacterEntity entity)
    {
        if (entity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
        {
            ShowWaveHeroByEntity(entity);
        }
        else
        {
            ShowWaveEnemyByEntity(entity);
        }
    }

    /// <summary>
    /// In real PvP a manual skill choice is sent to the server as the entity's action; offline the
    /// message is ignored here.
    /// </summary>
    private void DoManualSkill(KKCharacterEntity entity)
    {
        if (KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            RealPvpDoActionReq(entity.m_playerEntity);
        }
    }

    /// <summary>
    /// Each time an entity enters the field it is also appended to the statistics list used for
    /// damage totals and cleanup.
    /// </summary>
    private void _AddHeroEntity(KKCharacterEntity entity)
    {
        m_heroEntityList.Add(entity);
        m_heroStatisticsList.Add(entity);
    }

    public static void AddHeroEntity(KKCharacterEntity entity)
    {
        if(null != m_self)
        {
            m_self._AddHeroEntity(entity);
        }
    }

    private void _RemoveHeroEntity(KKCharacterEntity entity)
    {
        m_heroEntityList.Remove(entity);
    }

    public static void RemoveHeroEntity(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._RemoveHeroEntity(entity);
        }
    }

    /// <summary>
    /// Returns the hero at the given stand position, treating any position above 2 as position 1,
    /// and falls back to the first hero on the field. With no enemy on the field it returns null.
    /// </summary>
    private KKCharacterEntity _FindHeroEntity(int myPos)
    {
        int standPos = myPos;
        if (myPos > 2)
        {
            standPos = 1;
        }
        if (m_enemyEntityList.Count > 0)
        {
            for (int i = 0; i < m_heroEntityList.Count; ++i)
            {
                if (m_heroEntityList[i].m_standPos == standPos)
                {
                    return m_heroEntityList[i];
                }
            }
            return m_heroEntityList[0];
        }
        return null;
    }

    public static KKCharacterEntity FindHeroEntity(int myPos)
    {
        if(null != m_self)
        {
            return m_self._FindHeroEntity(myPos);
        }
        return null;
    }

    /// <summary>
    /// Returns the entity with the lowest current-to-default HP ratio. The comparison uses &lt;=,
    /// so ties go to the later entity, and a list where all are at full HP returns the last one; an
    /// empty list returns null. Example: 300/1000 = 0.3 beats 50/100 = 0.5.
    /// </summary>
    public static KKCharacterEntity FindTheLessHpRateCharacter(List<KKCharacterEntity> entityList)
    {
        KKCharacterEntity lessHpCharater = null;
        double lessHpRate = 1f;
        for (int i = 0; i < entityList.Count; ++i)
        {
            double hpRate = (double)entityList[i].GetCurrHp() / (double)entityList[i].GetDefaultHp();
            if (hpRate <= lessHpRate)
            {
                lessHpRate = hpRate;
                lessHpCharater = entityList[i];
            }
        }
        return lessHpCharater;
    }

    /// <summary>
    /// Any camp other than E_ENEMY gets the hero field list; the list itself is returned, not a
    /// copy.
    /// </summary>
    private List<KKCharacterEntity> _GetCharacterListByCamp(KKCharacterEntity.CampType camp)
    {
        List<KKCharacterEntity> entityList = m_heroEntityList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            entityList = m_enemyEntityList;
        }
        return entityList;
    }

    public static List<KKCharacterEntity> GetCharacterListByCamp(KKCharacterEntity.CampType camp)
    {
        if (null != m_self)
        {
            return m_self._GetCharacterListByCamp(camp);
        }
        return null;
    }

    private void _AddEnemyEntity(KKCharacterEntity entity)
    {
        m_enemyEntityList.Add(entity);
        m_enemyStatisticsList.Add(entity);
    }

    public static void AddEnemyEntity(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._AddEnemyEntity(entity);
        }
    }

    private void _RemoveEnemyEntity(KKCharacterEntity entity)
    {
        m_enemyEntityList.Remove(entity);
    }

    public static void RemoveEnemyEntity(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._RemoveEnemyEntity(entity);
        }
    }

    /// <summary>
    /// Removes the entity from the field list of the camp given, not the camp the entity reports.
    /// </summary>
    private void _RemoveEntity(KKCharacterEntity entity, KKCharacterEntity.CampType camp)
    {
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            _RemoveEnemyEntity(entity);
        }
        else
        {
            _RemoveHeroEntity(entity);
        }
    }

    public static void RemoveEntity(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._RemoveEntity(entity, entity.GetCampType());
        }
    }

    public static void RemoveEntity(KKCharacterEntity entity, KKCharacterEntity.CampType camp)
    {
        if (null != m_self)
        {
            m_self._RemoveEntity(entity, camp);
        }
    }

    /// <summary>
    /// Picks one target from the given camp's field list by priority. E_FRONT takes the first
    /// entity at the stand position (positions above 2 count as 1), or with withoutSelf the first
    /// not at myPos, falling back to the first entity or null. The random priorities pick from
    /// positions up to 2 (front) or above 2 (back), or from everyone when that row is empty; other
    /// priorities return null.
    /// </summary>
    private KKCharacterEntity _FindCharacter(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf)
    {
        int standPos = myPos;
        List<KKCharacterEntity> entityList = m_enemyEntityList;
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            entityList = m_heroEntityList;
        }
        if (myPos > 2)
        {
            standPos = 1;
        }
        if (entityList.Count == 0)
        {
            return null;
        }
        switch (priority)
        {
            case KKBattlePriority.AttackPriority.E_FRONT:
                {
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (withoutSelf)
                        {
                            if (entityList[i].m_standPos != myPos)
                            {
                                return entityList[i];
                            }
                        }
                        else
                        {
                            if (entityList[i].m_standPos == standPos)
                            {
                                if (withoutSelf && entityList[i].m_standPos == myPos)
                                {
                                    continue;
                                }
                                return entityList[i];
                            }
                        }
                        
                    }
                    if (withoutSelf && entityList[0].m_standPos == myPos)
                    {
                        return null;
                    }
                    return entityList[0];
                }
            case KKBattlePriority.AttackPriority.E_FRONT_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos <= 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                        return tmpEntityList[index];
                    }
                    else
                    {
                        int index = UnityEngine.Random.Range(0, entityList.Count);
                        return entityList[index];
                    }
                }
            case KKBattlePriority.AttackPriority.E_BACK_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos > 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                        return tmpEntityList[index];
                    }
                    else
                    {
                        int index = UnityEngine.Random.Range(0, entityList.Count);
                        return entityList[index];
                    }
                }
            default:
                break;
        }
        return null;
    }

    public static KKCharacterEntity FindCharacter(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority)
    {
        if (null != m_self)
        {
            return m_self._FindCharacter(myPos, camp, priority, false);
        }
        return null;
    }

    public static KKCharacterEntity FindCharacter(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf)
    {
        if (null != m_self)
        {
            return m_self._FindCharacter(myPos, camp, priority, withoutSelf);
        }
        return null;
    }

    /// <summary>
    /// Chooses the given camp's field list and passes it to FindCharacterListByPriority; an empty
    /// field list returns null.
    /// </summary>
    private List<KKCharacterEntity> _FindCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf, bool isFindEnemy)
    {
        int standPos = myPos;
        List<KKCharacterEntity> entityList = m_enemyEntityList;
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            entityList = m_heroEntityList;
        }
        if (myPos > 2)
        {
            standPos = 1;
        }
        if (entityList.Count == 0)
        {
            return null;
        }
        return FindCharacterListByPriority(entityList, myPos, priority, withoutSelf, isFindEnemy);
    }

    /// <summary>
    /// Turns a priority into the list of targets. When searching enemies with E_FRONT,
    /// E_BACK_REVERSE, E_BACK_RAND or E_ALL_RAND, a taunting entity is returned alone before any
    /// other rule. Front and back rules fall back to the other row when theirs is empty, the
    /// random-two and random-three rules pick distinct entities up to that count, and unknown
    /// priorities return null.
    /// </summary>
    public static List<KKCharacterEntity> FindCharacterListByPriority(List<KKCharacterEntity> entityList, int myPos, KKBattlePriority.AttackPriority priority, bool withoutSelf, bool isFindEnemy)
    {
        int standPos = myPos;
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        if (myPos > 2)
        {
            standPos = 1;
        }
        if (entityList.Count == 0)
        {
            return null;
        }
        if (isFindEnemy)
        {
            switch (priority)
            {
                case KKBattlePriority.AttackPriority.E_FRONT:
                case KKBattlePriority.AttackPriority.E_BACK_REVERSE:
                case KKBattlePriority.AttackPriority.E_BACK_RAND:
                case KKBattlePriority.AttackPriority.E_ALL_RAND:
                    {
                        for (int i = 0; i < entityList.Count; ++i)
                        {
                            if (entityList[i].IsInTaunt())
                            {
                                retList.Add(entityList[i]);
                                return retList;

                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        switch (priority)
        {
            case KKBattlePriority.AttackPriority.E_FRONT:
                {
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (withoutSelf)
                        {
                            if (entityList[i].m_standPos != myPos)
                            {
                                retList.Add(entityList[i]);
                                return retList;
                            }
                        }
                        else
                        {
                            if (entityList[i].m_standPos == standPos)
                            {
                                if (withoutSelf && entityList[i].m_standPos == myPos)
                                {
                                    continue;
                                }
                                retList.Add(entityList[i]);
                                return retList;
                            }
                        }

                    }
                    if (withoutSelf && entityList[0].m_standPos == myPos)
                    {
                        return null;
                    }
                    retList.Add(entityList[0]);
                    return retList;
                }
            case KKBattlePriority.AttackPriority.E_FRONT_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos <= 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                        retList.Add(tmpEntityList[index]);
                        return retList;
                    }
                    else
                    {
                        int index = UnityEngine.Random.Range(0, entityList.Count);
                        retList.Add(entityList[index]);
                        return retList;
                    }
                }
            // All front-row entities (positions up to 2), or all back-row ones when the front row
            // is empty.
            case KKBattlePriority.AttackPriority.E_FRONT_ALL:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos <= 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        return tmpEntityList;
                    }
                    else
                    {
                        for (int i = 0; i < entityList.Count; ++i)
                        {
                            if (entityList[i].m_standPos > 2)
                            {
                                tmpEntityList.Add(entityList[i]);
                            }
                        }
                        return tmpEntityList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_BACK_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos > 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                        retList.Add(tmpEntityList[index]);
                        return retList;
                    }
                    else
                    {
                        int index = UnityEngine.Random.Range(0, entityList.Count);
                        retList.Add(entityList[index]);
                        return retList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_BACK_ALL:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos > 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        return tmpEntityList;
                    }
                    else
                    {
                        for (int i = 0; i < entityList.Count; ++i)
                        {
                            if (entityList[i].m_standPos <= 2)
                            {
                                tmpEntityList.Add(entityList[i]);
                            }
                        }
                        return tmpEntityList;
                    }
                }
            // Picks up to two distinct entities by removing each pick from a copy; fewer are
            // returned when fewer exist.
            case KKBattlePriority.AttackPriority.E_ALL_RAND_TWO:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        tmpEntityList.Add(entityList[i]);
                    }
                    for (int i = 0; i < 2; ++i)
                    {
                        if (tmpEntityList.Count > 0)
                        {
                            int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                            retList.Add(tmpEntityList[index]);
                            tmpEntityList.RemoveAt(index);
                        }
                        else
                        {
                            break;
                        }
                    }
                    return retList;
                }
            case KKBattlePriority.AttackPriority.E_ALL_RAND_THREE:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        tmpEntityList.Add(entityList[i]);
                    }
                    for (int i = 0; i < 3; ++i)
                    {
                        if (tmpEntityList.Count > 0)
                        {
                            int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                            retList.Add(tmpEntityList[index]);
                            tmpEntityList.RemoveAt(index);
                        }
                        else
                        {
                            break;
                        }
                    }
                    return retList;
                }
            case KKBattlePriority.AttackPriority.E_ALL_WITHOUT_SELF:
                {
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos != myPos)
                        {
                            retList.Add(entityList[i]);
                        }
                    }
                    return retList;
                }
            // Returns the list passed in, not a copy, so changing the result changes that list.
            case KKBattlePriority.AttackPriority.E_ALLS:
                {
                    return entityList;
                }
            // Without withoutSelf the input list itself is the candidate list, but only one random
            // entity is copied into the result.
            case KKBattlePriority.AttackPriority.E_ALL_RAND:
                {
                    if (entityList.Count > 0)
                    {
                        List<KKCharacterEntity> characterList = new List<KKCharacterEntity>();
                        if (withoutSelf)
                        {
                            for (int i = 0; i < entityList.Count; ++i)
                            {
                                if (entityList[i].m_standPos != myPos)
                                {
                                    characterList.Add(entityList[i]);
                                }
                            }
                        }
                        else
                        {
                            characterList = entityList;
                        }
                        if (characterList.Count > 0)
                        {
                            int index = UnityEngine.Random.Range(0, characterList.Count);
                            retList.Add(characterList[index]);
                        }
                    }
                    return retList;
                }
            case KKBattlePriority.AttackPriority.E_LESS_LIFE:
                {
                    retList.Add(FindTheLessHpRateCharacter(entityList));
                    return retList;
                }
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Lists the entities a priority could reach, for previews rather than a final pick: the random
    /// priorities return all their candidates instead of choosing one. In the fallback cases and
    /// the E_ALL cases it returns the field list itself, not a copy.
    /// </summary>
    private List<KKCharacterEntity> _FindProbablyCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf)
    {
        int standPos = myPos;
        List<KKCharacterEntity> entityList = m_enemyEntityList;
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            entityList = m_heroEntityList;
        }
        if (myPos > 2)
        {
            standPos = 1;
        }
        if (entityList.Count == 0)
        {
            return null;
        }
        switch (priority)
        {
            case KKBattlePriority.AttackPriority.E_FRONT:
                {
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (withoutSelf)
                        {
                            if (entityList[i].m_standPos != myPos)
                            {
                                retList.Add(entityList[i]);
                                return retList;
                            }
                        }
                        else
                        {
                            if (entityList[i].m_standPos == standPos)
                            {
                                if (withoutSelf && entityList[i].m_standPos == myPos)
                                {
                                    continue;
                                }
                                retList.Add(entityList[i]);
                                return retList;
                            }
                        }

                    }
                    if (withoutSelf && entityList[0].m_standPos == myPos)
                    {
                        return null;
                    }
                    retList.Add(entityList[0]);
                    return retList;
                }
            // The front random rule returns its one random front target, or the whole field list
            // when the front row is empty.
            case KKBattlePriority.AttackPriority.E_FRONT_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos <= 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        int index = UnityEngine.Random.Range(0, tmpEntityList.Count);
                        retList.Add(tmpEntityList[index]);
                        return retList;
                    }
                    else
                    {
                        return entityList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_FRONT_ALL:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos <= 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        return tmpEntityList;
                    }
                    else
                    {
                        return entityList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_BACK_RAND:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos > 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        return tmpEntityList;
                    }
                    else
                    {
                        return entityList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_BACK_ALL:
                {
                    List<KKCharacterEntity> tmpEntityList = new List<KKCharacterEntity>();
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos > 2)
                        {
                            tmpEntityList.Add(entityList[i]);
                        }
                    }
                    if (tmpEntityList.Count > 0)
                    {
                        return tmpEntityList;
                    }
                    else
                    {
                        return entityList;
                    }
                }
            case KKBattlePriority.AttackPriority.E_ALL_RAND:
            case KKBattlePriority.AttackPriority.E_ALL_RAND_TWO:
            case KKBattlePriority.AttackPriority.E_ALL_RAND_THREE:
            case KKBattlePriority.AttackPriority.E_ALLS:
                {
                    return entityList;
                }
            case KKBattlePriority.AttackPriority.E_ALL_WITHOUT_SELF:
                {
                    for (int i = 0; i < entityList.Count; ++i)
                    {
                        if (entityList[i].m_standPos != myPos)
                        {
                            retList.Add(entityList[i]);
                        }
                    }
                    return retList;
                }
            case KKBattlePriority.AttackPriority.E_LESS_LIFE:
                {
                    retList.Add(FindTheLessHpRateCharacter(entityList));
                    return retList;
                }
            default:
                break;
        }
        return null;
    }

    public static List<KKCharacterEntity> FindCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority,bool isFindEnemy)
    {
        if (null != m_self)
        {
            return m_self._FindCharacterList(myPos, camp, priority, false, isFindEnemy);
        }
        return null;
    }
    public static List<KKCharacterEntity> FindCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf,bool isFindEnemy)
    {
        if (null != m_self)
        {
            return m_self._FindCharacterList(myPos, camp, priority, withoutSelf,isFindEnemy);
        }
        return null;
    }

    public static List<KKCharacterEntity> FindProbablyCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority)
    {
        return FindProbablyCharacterList(myPos, camp, priority, false);
    }

    public static List<KKCharacterEntity> FindProbablyCharacterList(int myPos, KKCharacterEntity.CampType camp, KKBattlePriority.AttackPriority priority, bool withoutSelf)
    {
        if (null != m_self)
        {
            return m_self._FindProbablyCharacterList(myPos, camp, priority, withoutSelf);
        }
        return null;
    }

    /// <summary>
    /// Empties both queues and forgets the current active-time attacker; used at wave ends and
    /// battle end so no stale action runs.
    /// </summary>
    private void ClearAttackerQueue()
    {
        m_attackerPriorityQ.Clear();
        m_characterPriorityQ.Clear();
        m_currAtbAttacker = null;
    }

    /// <summary>
    /// Records actTime as the current active-time attacker and shows its owner's queue portrait;
    /// neither queue list is changed here.
    /// </summary>
    private void _AddAttackerQueue(KKBattleActiveTime actTime)
    {
        if (null != actTime)
        {
            m_currAtbAttacker = actTime;
            Messenger.Broadcast<KKCharacterEntity, bool>(KKMacro.CST_UPDATE_QUEUE_PORTRAIT, actTime.m_owner, true);
        }
    }

    public static void AddAttackerQueue(KKBattleActiveTime actTime)
    {
        if (null != m_self)
        {
            m_self._AddAttackerQueue(actTime);
        }
    }

    /// <summary>
    /// Clears the processing flag so the player entity can act in a later round, then removes it
    /// from the round queue, which lets AttackQManagerUpdate start the next entry.
    /// </summary>
    private void _RemoveAttackerQueueByEntity(KKCharacterEntity entity)
    {
        entity.m_playerEntity.m_isProcessingAction = false;
        m_characterPriorityQ.Remove(entity.m_playerEntity);
    }

    private void _RemoveAttackerQueueByEntity(KKBattlePlayerEntity playerEntity)
    {
        playerEntity.m_isProcessingAction = false;
        m_characterPriorityQ.Remove(playerEntity);
    }

    /// <summary>
    /// Removes the first entry matching both action id and owner; breaking right after the removal
    /// keeps the foreach from continuing over the changed list.
    /// </summary>
    private void _RemoveAttackerQueueByActionIdAndEntity(int actionId, KKCharacterEntity entity)
    {
        foreach (KKBattleActiveTime battleTime in m_attackerPriorityQ)
        {
            if (battleTime.m_actionId == actionId && battleTime.m_owner == entity)
            {
                m_attackerPriorityQ.Remove(battleTime);
                break;
            }
        }
    }

    public static void RemoveAttackerQueueByEntity(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._RemoveAttackerQueueByEntity(entity);
        }
    }

    /// <summary>
    /// Removes the current hero's side from the round queue; requires a current hero.
    /// </summary>
    public static void RemoveCurrPlayerInQueue()
    {
        if (null != m_self)
        {
            m_self._RemoveAttackerQueueByEntity(m_staCurrHeroEntity);
        }
    }

    /// <summary>
    /// Removes the current enemy's side from the round queue; requires a current enemy.
    /// </summary>
    public static void RemoveCurrEnemyInQueue()
    {
        if (null != m_self)
        {
            m_self._RemoveAttackerQueueByEntity(m_staCurrEnemyEntity);
        }
    }

    private void _SetCurrSuperSkillAttacker(KKCharacterEntity entity)
    {
        m_currSuperSkillAttacker = entity;
    }

    public static void SetCurrSuperSkillAttacker(KKCharacterEntity entity)
    {
        if (null != m_self)
        {
            m_self._SetCurrSuperSkillAttacker(entity);
        }
    }

    /// <summary>
    /// Sends the state-machine message to each hero on the field by entity id.
    /// </summary>
    private void _SendMsgToHeroes(long sender, int msgId, object userData)
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            MyStateMachine.EntityMessageManager.SendMsg(sender, m_heroEntityList[i].GetId(), msgId, userData);
        }
    }

    public static void BrocastMsgToHeroes(long sender, int msgId, object userData)
    {
        if (null != m_self)
        {
            m_self._SendMsgToHeroes(sender, msgId, userData);
        }
    }

    private void _SendMsgToEnemies(long sender, int msgId, object userData)
    {
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            MyStateMachine.EntityMessageManager.SendMsg(sender, m_enemyEntityList[i].GetId(), msgId, userData);
        }
    }

    public static void BrocastMsgToEnemies(long sender, int msgId, object userData)
    {
        if (null != m_self)
        {
            m_self._SendMsgToEnemies(sender, msgId, userData);
        }
    }

    public static void BrocastMsgToAllEntities(long sender, int msgId, object userData)
    {
        if (null != m_self)
        {
            m_self._BrocastMsgToAllEntities(sender, msgId, userData);
        }
    }

    /// <summary>
    /// A successful catch uses up the hero side's turn as an item action and puts the current enemy
    /// into the caught state with the server's answer and ball id.
    /// </summary>
    private void _CatchPetSuccProc(protocol.CatchPetSC instance, KKItem.PokeBallId ballId)
    {
        m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_ITEM, -1, null, null);
        m_staCurrEnemyEntity.ChangeToBeCatchedState(instance, ballId);
    }

    public static void CatchPetSuccProc(protocol.CatchPetSC instance, KKItem.PokeBallId ballId)
    {
        if (null != m_self)
        {
            m_self._CatchPetSuccProc(instance, ballId);
        }
    }

    private void _BrocastMsgToAllEntities(long sender, int msgId, object userData)
    {
        _SendMsgToHeroes(sender, msgId, userData);
        _SendMsgToEnemies(sender, msgId, userData);
    }

    /// <summary>
    /// True only when both sides have entities and every one is exactly E_IDLE; an empty side makes
    /// it false.
    /// </summary>
    private bool IsAllEntitiesInIdleState()
    {
        bool isIdle = true;
        if(m_heroEntityList.Count == 0 || m_enemyEntityList.Count == 0)
        {
            return false;
        }
        for(int i = 0; i < m_heroEntityList.Count; ++i)
        {
            if(m_heroEntityList[i].GetBattleState() != KKEntityBattleState.E_IDLE)
            {
                isIdle = false;
                break;
            }
        }
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            if (m_enemyEntityList[i].GetBattleState() != KKEntityBattleState.E_IDLE)
            {
                isIdle = false;
                break;
            }
        }
        return isIdle;
    }

    /// <summary>
    /// E_PREPARE_TO_ATTACK also counts as idle, and an empty field returns true, so waits on this
    /// pass at once when no hero is on the field.
    /// </summary>
    private bool AllHeroAreIdle()
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            if (m_heroEntityList[i].GetBattleState() != KKEntityBattleState.E_IDLE && m_heroEntityList[i].GetBattleState() != KKEntityBattleState.E_PREPARE_TO_ATTACK)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same rule as AllHeroAreIdle for the enemy field, so an empty enemy field also counts as
    /// idle.
    /// </summary>
    private bool AllEnemyAreIdle()
    {
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            if (m_enemyEntityList[i].GetBattleState() != KKEntityBattleState.E_IDLE && m_enemyEntityList[i].GetBattleState() != KKEntityBattleState.E_PREPARE_TO_ATTACK)
            {
                return false;
            }
        }
        return true;
    }

    public static int GetTurnCount()
    {
        if (null != m_self)
        {
            return m_self.m_turnCount;
        }
        return 0;
    }

    public static int GetEnemiesAmount()
    {
        if (null != m_self)
        {
            return m_self.m_enemyEntityList.Count;
        }
        return 0;
    }

    private KKCharacterEntity _GetEntity(KKCharacterEntity.CampType camp, string name)
    {
        List<KKCharacterEntity> entityList = m_heroEntityList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            entityList = m_enemyEntityList;
        }
        for (int i = 0; i < entityList.Count; ++i)
        {
            if (entityList[i].m_characterName.Equals(name))
            {
                return entityList[i];
            }
        }
        return null;
    }

    public static KKCharacterEntity GetEntity(KKCharacterEntity.CampType camp, string name)
    {
        if (null != m_self)
        {
            return m_self._GetEntity(camp, name);
        }
        return null;
    }

    /// <summary>
    /// Sends the healing as state-machine message 32001 to every entity on the chosen camp's field.
    /// </summary>
    private void _HealingAllByCamp(KKCharacterEntity.CampType camp, KKHealing healing)
    {
        List<KKCharacterEntity> entityList = m_heroEntityList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            entityList = m_enemyEntityList;
        }
        for (int i = 0; i < entityList.Count; ++i)
        {
            MyStateMachine.EntityMessageManager.SendMsg(0, entityList[i].GetId(), 32001, healing);
        }
    }

    public static void HealingAllByCamp(KKCharacterEntity.CampType camp, KKHealing healing)
    {
        if (null != m_self)
        {
            m_self._HealingAllByCamp(camp, healing);
        }
    }

    /// <summary>
    /// True when the first active-time entry's owner has its super-skill timer at 100% or more.
    /// </summary>
    private bool _CurrAttakerIsSuperSkill()
    {
        if (m_attackerPriorityQ.Count > 0 && m_attackerPriorityQ[0].m_owner.GetSuperSkillActiveTime().GetRunningPercent() >= 1f)
        {
            return true;
        }
        return false;
    }

    public static bool CurrAttakerIsSuperSkill()
    {
        if (null != m_self)
        {
            return m_self._CurrAttakerIsSuperSkill();
        }
        return false;
    }

    private List<KKLocalBuffInfo> _GetSharedBuffList(KKCharacterEntity.CampType camp)
    {
        List<KKLocalBuffInfo> retBuffList = m_heroSharedBuffList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            retBuffList = m_enemySharedBuffList;
        }
        return retBuffList;
    }

    public static void RemovePassiveSkillBuff(KKCharacterEntity entity, KKCharacterEntity.CampType camp)
    {
    }

    /// <summary>
    /// Returns a new empty list when no instance is alive, so callers can iterate without a null
    /// check.
    /// </summary>
    public static List<KKLocalBuffInfo> GetSharedBuffList(KKCharacterEntity.CampType camp)
    {
        if (null != m_self)
        {
            return m_self._GetSharedBuffList(camp);
        }
        return new List<KKLocalBuffInfo>();
    }

    /// <summary>
    /// Hides or unhides every field entity not in the selected list, compared by entity id, so only
    /// the selected ones stay as they are.
    /// </summary>
    private void HideEntities(List<KKCharacterEntity> selectedList, bool hide)
    {
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            bool select = false;
            for (int j = 0; j < selectedList.Count; ++j)
            {
                if (m_heroEntityList[i].GetId() == selectedList[j].GetId())
                {
                    select = true;
                    break;
                }
            }
            if (!select)
            {
                m_heroEntityList[i].Hide(hide);
            }
        }
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            bool select = false;
            for (int j = 0; j < selectedList.Count; ++j)
            {
                if (m_enemyEntityList[i].GetId() == selectedList[j].GetId())
                {
                    select = true;
                    break;
                }
            }
            if (!select)
            {
                m_enemyEntityList[i].Hide(hide);
            }
        }
    }

    /// <summary>
    /// Every hero in every pool, fainted or not, in pool order; this is the list the change window
    /// offers.
    /// </summary>
    private List<KKCharacterEntity> _GetHeroesList()
    {
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        for (int i = 0; i < m_waveHeroPoolList.Count; ++i)
        {
            for (int j = 0; j < m_waveHeroPoolList[i].m_characterList.Count; ++j)
            {
                retList.Add(m_waveHeroPoolList[i].m_characterList[j]);
            }
        }
        return retList;
    }

    public static List<KKCharacterEntity> GetHeroesList()
    {
        if (null != m_self)
        {
            return m_self._GetHeroesList();
        }
        return null;
    }

    /// <summary>
    /// Heroes on the field followed by enemies on the field, in a new list.
    /// </summary>
    private List<KKCharacterEntity> _GetFightingEntityList()
    {
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        for (int i = 0; i < m_heroEntityList.Count; ++i)
        {
            retList.Add(m_heroEntityList[i]);
        }
        for (int i = 0; i < m_enemyEntityList.Count; ++i)
        {
            retList.Add(m_enemyEntityList[i]);
        }
        return retList;
    }

    public static List<KKCharacterEntity> GetFightingEntityList()
    {
        if (null != m_self)
        {
            return m_self._GetFightingEntityList();
        }
        return null;
    }

    /// <summary>
    /// Living members of the opposing side's current pool. It reads the current pools directly, so
    /// both must have been shown.
    /// </summary>
    public static List<KKCharacterEntity> GetFightingEnemyList(KKCharacterEntity.CampType selftype)
    {
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        if (null != m_self)
        {
            if (selftype == KKCharacterEntity.CampType.E_ENEMY)
            {
                for (int i = 0; i < m_self.m_currWaveHeroPool.m_characterList.Count; ++i)
                {
                    if (!m_self.m_currWaveHeroPool.m_characterList[i].IsDead())
                    {
                        retList.Add(m_self.m_currWaveHeroPool.m_characterList[i]);
                    } 
                }
            }else
            {
                for (int i = 0; i < m_self.m_currWaveEnemyPool.m_characterList.Count; ++i)
                {
                    if (!m_self.m_currWaveEnemyPool.m_characterList[i].IsDead())
                    {
                        retList.Add(m_self.m_currWaveEnemyPool.m_characterList[i]);
                    }
                }
            }
            return retList;
        }
        return null;
    }

    /// <summary>
    /// Living members of the caller's own current pool.
    /// </summary>
    public static List<KKCharacterEntity> GetFightingOurList(KKCharacterEntity.CampType selftype)
    {
        List<KKCharacterEntity> retList = new List<KKCharacterEntity>();
        if (null != m_self)
        {
            if (selftype == KKCharacterEntity.CampType.E_ENEMY)
            {
                for (int i = 0; i < m_self.m_currWaveEnemyPool.m_characterList.Count; ++i)
                {
                    if (!m_self.m_currWaveEnemyPool.m_characterList[i].IsDead())
                    {
                        retList.Add(m_self.m_currWaveEnemyPool.m_characterList[i]);
                    }
                }
            }else
            {
                for (int i = 0; i < m_self.m_currWaveHeroPool.m_characterList.Count; ++i)
                {
                    if (!m_self.m_currWaveHeroPool.m_characterList[i].IsDead())
                    {
                        retList.Add(m_self.m_currWaveHeroPool.m_characterList[i]);
                    }
                }
            }
            return retList;
        }
        return null;
    }

    /// <summary>
    /// Returns the first pool in E_IDLE state for the camp, or null when every pool is in battle or
    /// all dead; earlier pools are always preferred.
    /// </summary>
    private KKBattleWavesPool FindUsableWavePool(KKCharacterEntity.CampType type)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (type == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }
        for (int i = 0; i < poolList.Count; ++i)
        {
            if (poolList[i].m_state == KKBattleWavesPool.State.E_IDLE)
            {
                return poolList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the pool of the entity's own camp that contains it, compared by reference, or null.
    /// </summary>
    private KKBattleWavesPool FindWavelPoolByEntity(KKCharacterEntity entity)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (entity.GetCampType() == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j] == entity)
                {
                    return poolList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds a pool by card id and stand position, searching hero pools before enemy pools.
    /// </summary>
    private KKBattleWavesPool FindWavelPool(int battleIndex, long serId)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j].m_cardInfo.id == serId && battleIndex == poolList[i].m_characterList[j].m_standPos)
                {
                    return poolList[i];
                }
            }
        }
        poolList = m_waveEnemyPoolList;
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j].m_cardInfo.id == serId && battleIndex == poolList[i].m_characterList[j].m_standPos)
                {
                    return poolList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Takes the current hero's side out of the round queue and marks the hero to skip its turn.
    /// </summary>
    private void PlayerSkipThisTurn()
    {
        _RemoveAttackerQueueByEntity(m_staCurrHeroEntity);
        m_staCurrHeroEntity.SetSkipThisTurn(true);
    }

    /// <summary>
    /// After an item is used, a pool marked E_ALL_DEAD goes back to E_IDLE when the given entity is
    /// alive again, so a revived character can be sent out.
    /// </summary>
    private void UpdateWavePoolState(KKCharacterEntity entity)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (entity.GetCampType() == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }

        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (entity.GetId() == poolList[i].m_characterList[j].GetId())
                {
                    if (entity.GetCurrHp() > 0 && poolList[i].m_state == KKBattleWavesPool.State.E_ALL_DEAD)
                    {
                        poolList[i].m_state = KKBattleWavesPool.State.E_IDLE;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every entity of the camp with HP above 0 across all pools, on the field or not.
    /// </summary>
    public List<KKCharacterEntity> GetLeftEntityListByCamp(KKCharacterEntity.CampType camp)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }
        List<KKCharacterEntity> entityList = new List<KKCharacterEntity>();
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j].GetCurrHp() > 0)
                {
                    entityList.Add(poolList[i].m_characterList[j]);
                }
            }
        }
        return entityList;
    }

    /// <summary>
    /// Like GetLeftEntityListByCamp, but also leaves out entities carrying an exception buffer.
    /// </summary>
    public List<KKCharacterEntity> GetLeftEntityListByCampNoExcp(KKCharacterEntity.CampType camp)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }
        List<KKCharacterEntity> entityList = new List<KKCharacterEntity>();
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j].GetCurrHp() <= 0)
                {
                    continue;
                }
                KKCharacterBuffer excpBuffer = poolList[i].m_characterList[j].HaveExceptionBuffer();
                if (null != excpBuffer)
                {
                    continue;
                }
                entityList.Add(poolList[i].m_characterList[j]);
            }
        }
        return entityList;
    }

    /// <summary>
    /// Count of the camp's living entities across all pools.
    /// </summary>
    private int GetLeftEntityAmountByCamp(KKCharacterEntity.CampType camp)
    {
        List<KKCharacterEntity> entityList = GetLeftEntityListByCamp(camp);
        return entityList.Count;
    }

    private bool _IsCharacterQueueEmpty()
    {
        if (m_characterPriorityQ.Count == 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsCharacterQueueEmpty()
    {
        if (null != m_self)
        {
            return m_self._IsCharacterQueueEmpty();
        }
        return false;
    }

    public void StopCheckIfWaveEnd()
    {
        StopCoroutine("CheckIfWaveEnd");
    }

    /// <summary>
    /// Restarts the offline wave watcher; real PvP uses RealPvpCheckIfWaveEnd, started when a
    /// turn-end action arrives.
    /// </summary>
    public void StartCheckWaveEndCoroutine()
    {
        StopCheckIfWaveEnd();
        if (!KKBattleDataMgr.SharedInstance().IsRealPvp())
        {
            StartCoroutine("CheckIfWaveEnd");
        }
    }

    private void StarRealPvpWaveEndConroutine()
    {
        StopCoroutine("RealPvpCheckIfWaveEnd");
        StartCoroutine("RealPvpCheckIfWaveEnd");
    }

    public void StopRealPvpWaveEndConroutine()
    {
        StopCoroutine("RealPvpCheckIfWaveEnd");
    }

    /// <summary>
    /// Stops the battle coroutines started by name; coroutines started with an IEnumerator, such as
    /// ChangeCharacter, are not affected.
    /// </summary>
    private void StopAllBattleCoroutines()
    {
        StopCoroutine("CheckIfWaveEnd");
        StopCoroutine("RealPvpCheckIfWaveEnd");
        StopCoroutine("TurnManagerUpdate");
        StopCoroutine("CheckIfCanStartCombat");
        StopCoroutine("AttackQManagerUpdate");
    }

    /// <summary>
    /// True when no queue entry is waiting to start, including when the queue is empty.
    /// </summary>
    private bool IsAllAttackersEntityActed()
    {
        bool isActed = true;
        for (int i = 0; i < m_characterPriorityQ.Count; ++i)
        {
            if (!m_characterPriorityQ[i].m_isProcessingAction)
            {
                isActed = false;
            }
        }
        return isActed;
    }

    /// <summary>
    /// Refills the round queue with each side's player entity in creation order; SortAttacksQueue
    /// then orders it.
    /// </summary>
    private void ResetAttackQueue()
    {
        m_characterPriorityQ.Clear();
        for (int i = 0; i < m_playerEntityList.Count; ++i)
        {
            m_characterPriorityQ.Add(m_playerEntityList[i]);
        }
    }

    /// <summary>
    /// Handles real-PvP server messages: the round's action list is applied, the ready answer opens
    /// the battle start, and a single action message is only decoded.
    /// </summary>
    private void TcpLcNetworkProc(MsgNode msgCntx)
    {
        ProtocolId protocolId = (ProtocolId)msgCntx.msgType;

        switch (protocolId)
        {
            case ProtocolId.E_REAL_PVP_ACTION_REQ_10013:
                {
                    PVPActionSC instance = new PVPActionSC();
                    KKProtocol.PBDeserialize<PVPActionSC>(instance, msgCntx.msg);
                    break;
                }
            case ProtocolId.E_REAL_PVP_ACTION_LIST_10014:
                {
                    PVPRoundActionsSC instance = new PVPRoundActionsSC();
                    KKProtocol.PBDeserialize<PVPRoundActionsSC>(instance, msgCntx.msg);
                    RealPvpUpdateAttackersAction(instance);
                    break;
                }
            case ProtocolId.E_REAL_PVP_READY_TO_PLAY_10012:
                {
                    if (0 != msgCntx.retCode)
                    {
                        // A non-zero return code shows the code in a popup and leaves the battle
                        // waiting for readiness.
                        KKPopupWindow.ShowPopupWindow("ready to play has a error, code=" + msgCntx.retCode);
                    }
                    else
                    {
                        m_isRealPvpReady = true;
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Finds a camp's entity by card id across all its pools, or null.
    /// </summary>
    private KKCharacterEntity FindEntityBySerId(KKCharacterEntity.CampType camp, long id)
    {
        List<KKBattleWavesPool> poolList = m_waveHeroPoolList;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            poolList = m_waveEnemyPoolList;
        }
        for (int i = 0; i < poolList.Count; ++i)
        {
            for (int j = 0; j < poolList[i].m_characterList.Count; ++j)
            {
                if (poolList[i].m_characterList[j].m_cardInfo.id == id)
                {
                    return poolList[i].m_characterList[j];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the current enemy or hero standing at the given battle index if it is alive,
    /// checking the enemy first; otherwise null.
    /// </summary>
    private KKCharacterEntity FindFightingEntityByBattleIndex(int battleIndex)
    {
        if (null != m_staCurrEnemyEntity && !m_staCurrEnemyEntity.IsDead() && m_staCurrEnemyEntity.m_standPos == battleIndex)
        {
            return m_staCurrEnemyEntity;
        }
        else if (null != m_staCurrHeroEntity && !m_staCurrHeroEntity.IsDead() && m_staCurrHeroEntity.m_standPos == battleIndex)
        {
            return m_staCurrHeroEntity;
        }
        return null;
    }

    /// <summary>
    /// Applies the server's action list for a round. A TURN_END action ends the round: the turn-end
    /// wait is released, the hero either gets the skill panel and timer or, when a continuing buff
    /// forces the action, sends it at once, the real-PvP wave watcher starts, and the rest of the
    /// list is ignored. Other actions set the command of the player entity at the matching stand
    /// position, with the acting entity and the target looked up by card id.
    /// </summary>
    private void RealPvpUpdateAttackersAction(PVPRoundActionsSC instance)
    {
        Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
        Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_OPPONENT_COUNT_DOWN, false);
        bool hadSetAllActions = true;
        for (int i = 0; i < instance.actions.Count; ++i)
        {
            if (instance.actions[i].type == (int)KKBattleActionType.TURN_END)
            {
                m_isRealPvpTurnEndMsgBack = true;
                if (m_heroEntityList.Count > 0)
                {
                    // Continuous skill, energy charge and stiff buffs each make the hero act
                    // without a choice, so the opponent's timer is shown and the forced skill, or
                    // -1 when none, is sent.
                    if (m_staCurrHeroEntity.FindBuffer(KKCharacterBuffer.BuffType.ContinuousSkill) == null && 
                        m_staCurrHeroEntity.FindBuffer(KKCharacterBuffer.BuffType.EnergyCharge) == null &&
                        m_staCurrHeroEntity.FindBuffer(KKCharacterBuffer.BuffType.Stiff) == null)
                    {
                        Messenger.Broadcast(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL);
                        Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, true);
                    }
                    else
                    {
                        Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_OPPONENT_COUNT_DOWN, true);
                        StopCoroutine("TurnManagerUpdate");
                        m_staCurrHeroEntity.SelectSkillByBuff();
                        int skillId = -1;
                        if (null != m_staCurrHeroEntity.GetSelectedSkillInfo())
                        {
                            skillId = m_staCurrHeroEntity.GetSelectedSkillInfo().m_id;
                        }
                        m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.USE_SKILL, skillId, m_staCurrHeroEntity, null);
                        RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
                    }
                }
                CancelInvoke("DelayToSendTurnEndMsg");
                StarRealPvpWaveEndConroutine();
                return;
            }
            for (int j = 0; j < m_playerEntityList.Count; ++j)
            {
                // The flag stays true only when every action is a CHANGE_PM, as in a wave-end
                // send-out round.
                if (instance.actions[i].type != (int)KKBattleActionType.CHANGE_PM)
                {
                    hadSetAllActions = false;
                }
                if (instance.actions[i].actionBattleIndex == m_playerEntityList[j].m_standPos)
                {
                    m_playerEntityList[j].SetBattleCmdInfo((KKBattleActionType)instance.actions[i].type, instance.actions[i].skillId, FindFightingEntityByBattleIndex(instance.actions[i].actionBattleIndex), FindEntityBySerId(m_playerEntityList[j].GetCampType(), instance.actions[i].cardId));
                }
            }
        }
        StopCoroutine("CheckIfRealPvpChangeCharacterFin");
        CancelInvoke("RealPvpRunAttackQueue");
        // A swap-only round runs at once and then waits for every swap to finish before reporting
        // the turn end; otherwise the turn start is announced and the queue runs after 0.1
        // seconds. Pending runs and waits are cancelled first so only one is active.
        if (hadSetAllActions)
        {
            RealPvpRunAttackQueue();
            StartCoroutine("CheckIfRealPvpChangeCharacterFin");
        }
        else
        {
            Messenger.Broadcast<int>(KKMacro.CST_BATTLE_TURN_START, KKBattleTurnMgr.m_staTurnCount);
            Invoke("RealPvpRunAttackQueue", 0.1f);
        }
    }

    /// <summary>
    /// Waits until every player entity reports its swap finished, then reports the turn end to the
    /// server.
    /// </summary>
    private IEnumerator CheckIfRealPvpChangeCharacterFin()
    {
        while (true)
        {
            bool canBreak = true;
            bool allAreChange = true;
            for (int i = 0; i < m_playerEntityList.Count; ++i)
            {
                if (!m_playerEntityList[i].m_isChangeFinished)
                {
                    canBreak = false;
                }
            }
            if (canBreak)
            {
                break;
            }
            yield return null;
        }
        DelayToSendTurnEndMsg();
    }

    /// <summary>
    /// Reports the turn end; scheduled by name so RealPvpUpdateAttackersAction can cancel it.
    /// </summary>
    private void DelayToSendTurnEndMsg()
    {
        RealPvpDoTurnEndReq();
    }

    /// <summary>
    /// Sorts the round order from the commands just received and starts running it.
    /// </summary>
    private void RealPvpRunAttackQueue()
    {
        SortAttacksQueue();
        StartCoroutine("AttackQManagerUpdate");
    }

    private IEnumerator RealPvpTurnManager()
    {
        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Real-PvP wave watcher with the same empty-field test as CheckIfWaveEnd. After a wave ends it
    /// blocks new rounds, waits for the opponent's turn end, and either sets up the next send-out
    /// through the server or ends the battle. The enemy side only loses when no enemy with HP above
    /// 0 is left in any pool.
    /// </summary>
    private IEnumerator RealPvpCheckIfWaveEnd()
    {
        bool currWaveHeroDead = false;
        bool currWaveEnemyDead = false;
        bool isGameOver = false;
        bool isLost = false;
        while (true)
        {
            if (m_staBattleStarted && GetChangePMType() == ChangePmType.E_NONE)
            {
                if (m_attackerPriorityQ.Count == 0)
                {
                    if (m_enemyEntityList.Count == 0)
                    {
                        currWaveEnemyDead = true;
                        m_currWaveEnemyPool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                    }
                    if (m_heroEntityList.Count == 0)
                    {
                        currWaveHeroDead = true;
                        m_currWaveHeroPool.m_state = KKBattleWavesPool.State.E_ALL_DEAD;
                        ++m_playerEntityDeadCount;
                    }
                    if ((currWaveHeroDead || currWaveEnemyDead) && GetChangePMType() == ChangePmType.E_NONE)
                    {
                        break;
                    }
                }
            }
            yield return 0;
        }
        
        // Blocks TurnManagerUpdate from starting a round until the next wave is ready.
        m_isWaitingNextWave = true;
        StopCoroutine("TurnManagerUpdate");
        Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
        while(true)
        {
            // The flag is consumed here so the wait further down needs a new turn-end message.
            if (m_isRealPvpTurnEndMsgBack)
            {
                m_isRealPvpTurnEndMsgBack = false;
                break;
            }
            yield return null;
        }
        m_isNextWave = true;
        BrocastMsgToHeroes(0, 90002, null);
        while (true)
        {
            if (AllHeroAreIdle() && AllEnemyAreIdle())
            {
                break;
            }
            yield return null;
        }
        Messenger.Broadcast<int>(KKMacro.CST_BATTLE_WAVE_CLEAR, m_currWaveIndex - 1);
        if (currWaveHeroDead)
        {
            KKBattleWavesPool heroPool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);
            if (null == heroPool)
            {
                isGameOver = true;
                isLost = true;
            }
        }
        if (currWaveEnemyDead)
        {
            int leftEnemyAmount = GetLeftEntityAmountByCamp(KKCharacterEntity.CampType.E_ENEMY);
            if (leftEnemyAmount == 0)
            {
                isGameOver = true;
                isLost = false;
            }
        }
        if (!isGameOver)
        {
            while (true)
            {
                if (AllEnemyAreIdle() && AllHeroAreIdle())
                {
                    break;
                }
                yield return null;
            }
            bool needToAsk = false;
            int leftHeroAmount = GetLeftEntityAmountByCamp(KKCharacterEntity.CampType.E_PLAYER);
            // After a hero wipe with more than one living hero, the change window opens with the
            // player's timer, unless a query is already open, and the coroutine waits for a
            // choice; with one or none the first usable pool's first character is sent
            // automatically.
            if (currWaveHeroDead)
            {
                if (leftHeroAmount > 1)
                {
                    if (!m_changePMQueryFlag)
                    {
                        m_changePMQueryFlag = true;
                        OpenCharacterChangeWindow();
                        Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, true);
                    }
                    while (true)
                    {
                        if (!m_changePMQueryFlag)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
                else
                {
                    KKBattleWavesPool heroPool = FindUsableWavePool(KKCharacterEntity.CampType.E_PLAYER);
                    heroPool.m_characterList[0].m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, null, heroPool.m_characterList[0]);
                    RealPvpDoActionReq(heroPool.m_characterList[0].m_playerEntity);
                    Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
                }
            }
            else
            {
                // With the hero still up and no continuous skill, the player is asked whether to
                // swap; otherwise a CHANGE_PM with no target is sent, meaning no swap.
                if (leftHeroAmount > 1 && m_staCurrHeroEntity.FindBuffer(KKCharacterBuffer.BuffType.ContinuousSkill) == null)
                {
                    m_changePMQueryFlag = true;
                    KKQueryWindow.ShowQueryWindow(Localization.Get("TIP"), Localization.Get("BATTLE_TIP_IF_CHANGE_PM"), null, null, OpenCharacterChangeWindow, ChangePMQueryCancel);
                    Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, true);
                    while(true)
                    {
                        if (!m_changePMQueryFlag)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
                else
                {
                    m_staCurrHeroEntity.m_playerEntity.SetBattleCmdInfo(KKBattleActionType.CHANGE_PM, -1, null, null);
                    RealPvpDoActionReq(m_staCurrHeroEntity.m_playerEntity);
                    Messenger.Broadcast<bool>(KKMacro.RTP_SHOW_SELF_COUNT_DOWN, false);
                }
            }
            // Waits until both sides have someone on the field and are idle, then for the turn-end
            // message, before the next wave's coroutines start.
            while (true)
            {
                if (m_heroEntityList.Count > 0 && m_enemyEntityList.Count > 0 && AllEnemyAreIdle() && AllHeroAreIdle())
                {
                    break;
                }
                yield return null;
            }
            while (true)
            {
                if (m_isRealPvpTurnEndMsgBack)
                {
                    break;
                }
                yield return null;
            }
            Messenger.Broadcast<int, int>(KKMacro.CST_UPDATE_WAVE_COUNT, m_currWaveIndex, m_waveInfoList.Count);
            m_isWaitingNextWave = false;
            ClearAttackerQueue();
            StopAllBattleCoroutines();
            StartCheckWaveEndCoroutine();
            StartCoroutine("CheckIfCanStartCombat");
            StartCoroutine("TurnManagerUpdate");
        }
        else
        {
            // End sequence for real PvP: results and UI hiding are broadcast, heroes get the end
            // message, victory music plays only in field and NPC instance types, and BattleEndProc
            // reports the result.
            SetIsBattleStarted(false);
            ClearAttackerQueue();
            Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_FINISHED, isLost);
            Messenger.Broadcast<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, true, true);
            m_staBattleFinished = true;
            BrocastMsgToHeroes(0, 90004, isLost);
            Messenger.Broadcast<bool, bool>(KKMacro.CST_HIDE_BATTLE_UI, true, false);
            Messenger.Broadcast(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL);
            if (!isLost)
            {
                if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_FIELD)
                {
                    KKSoundMgr.PlayBgMsc("field_victory", false);
                }
                else if (KKBattleDataMgr.SharedInstance().GetCurrInstanceType() == KKInstanceType.E_TYPE_NPC)
                {
                    KKSoundMgr.PlayBgMsc("npc_victory", false);
                }
            }

            BattleEndProc(isLost);
        }
    }

    /// <summary>
    /// Builds the state sent with each real-PvP action: at most one entry, for the camp's current
    /// entity, with card id, HP and level, plus the berry item id while an unused berry is held; an
    /// empty list when there is no current entity.
    /// </summary>
    private List<PVPRoundState> GetRealPvpEntitiesStateByCamp(KKCharacterEntity.CampType camp)
    {
        List<PVPRoundState> states = new List<PVPRoundState>();

        KKCharacterEntity entity = m_staCurrHeroEntity;
        if (camp == KKCharacterEntity.CampType.E_ENEMY)
        {
            entity = m_staCurrEnemyEntity;
        }

        if (null != entity)
        {
            PVPRoundState state = new PVPRoundState();
            state.cardId = entity.m_cardInfo.id;
            state.hp = (int)entity.GetCurrHp();
            state.level = entity.m_cardInfo.level;
            KKLocalItemInfo berryInfo = entity.GetBerryItemInfo();
            if (null != berryInfo && !entity.BerriesHaveUsed)
            {
                state.itemId_pos1 = berryInfo.m_id;
            }
            states.Add(state);
        }

        return states;
    }

    private void RealPvpDoActionReq(KKCharacterEntity entity)
    {
        RealPvpDoActionReq(entity.m_playerEntity);
    }

    /// <summary>
    /// Sends the player entity's current command along with both sides' current states.
    /// </summary>
    private void RealPvpDoActionReq(KKBattlePlayerEntity playerEntity)
    {
        KKGameEntityUtils.RealPvpActionReq(playerEntity, GetRealPvpEntitiesStateByCamp(KKCharacterEntity.CampType.E_PLAYER), GetRealPvpEntitiesStateByCamp(KKCharacterEntity.CampType.E_ENEMY));
    }

    /// <summary>
    /// Sends a TURN_END command owned by the first player-camp player entity; it requires
    /// CreateHeroWavePool to have created one.
    /// </summary>
    private void RealPvpDoTurnEndReq()
    {
        KKBattlePlayerEntity playerEntity = null;
        for (int i = 0; i < m_playerEntityList.Count; ++i)
        {
            if (m_playerEntityList[i].GetCampType() == KKCharacterEntity.CampType.E_PLAYER)
            {
                playerEntity = m_playerEntityList[i];
                break;
            }
        }
        playerEntity.SetBattleCmdInfo(KKBattleActionType.TURN_END, 0, null, null);
        RealPvpDoActionReq(playerEntity);
    }

}
