/*
 * Sets up a skill preview scene. It spawns the enemies named in m_enemyNameList and the player
 * character from the static m_staLocalCharacter, then moves them all to idle. The static field
 * must be set before the scene starts, because creating the player entity reads its id and flash
 * setting. While the scene is open, the battle data manager's m_isInSkillReview flag is true.
 * OnDestroy clears the flag, the shared enemy list and the static character. The attack and skill
 * handlers change the player's state only while it is idle.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;

public class KKSkillActionReviewMgr : MonoBehaviour
{
    /// <summary>
    /// Shared through a static field, so its entries outlive a single scene unless OnDestroy clears
    /// them.
    /// </summary>
    public static List<KKCharacterEntity> m_staEnemyEntityList = new List<KKCharacterEntity>();

    public Transform m_characterLayerTrans;
    public GameObject m_quitBtn;
    public KKBattleSkillDescPanel m_skillDescPanel;

    public GameObject m_speedBtn;
	void Start ()
    {
        // Clears the avatar manager's AB list before any entity is created.
        KKAvatarMgr.SharedInstance().ClearAvatarABList();

        UIEventListener.Get(m_quitBtn).onClick = QuitReview;
        KKBattleDataMgr.SharedInstance().m_isInSkillReview = true;

        m_speedBtn.SetActive(false);

        // Enemy i stands at position i. The player is created at position 1 in its own camp.
        for(int i = 0;i<m_enemyNameList.Length;i++)
        {
            KKCharacterEntity entity = CreateEntity(m_enemyNameList[i], KKCharacterEntity.CampType.E_ENEMY, i);
            KKGameEntityUtils.PlayAnimation(entity.m_animation, "idle", 0.0f, true);
            m_staEnemyEntityList.Add(entity);
        }
        
        m_playerEntity = CreateEntity(m_staLocalCharacter.m_modelName, KKCharacterEntity.CampType.E_PLAYER, 1);
        KKGameEntityUtils.PlayAnimation(m_playerEntity.m_animation, "idle", 0.0f, true);

        // Idle states are set 0.015 seconds after Start, not in Start itself.
        Invoke("ChangeToIdleState", 0.015f);
    }
    public static LocalDataProto.KKLocalCharacterInfo m_staLocalCharacter;
    void OnDestroy()
    {
        m_staEnemyEntityList.Clear();
        m_staLocalCharacter = null;
        KKBattleDataMgr.SharedInstance().m_isInSkillReview = false;
    }

    void QuitReview(GameObject go)
    {
        // OnDestroy is called directly so the flag and static data are reset before the City scene
        // loads. It runs again on real destruction, and clearing twice changes nothing.
        OnDestroy();
        AsyncLoadingScene.LoadingScene("City");
    }

    KKCharacterEntity m_playerEntity;

    string[] m_enemyNameList = { "PM_Monster_Pidgey" };
    string m_playerName = "PM_Monster_Pikachu";

    void DelayToShowSkillDesc()
    {
        LocalDataProto.KKLocalActiveSkillInfo skillInfo = null;

        bool isEnhanced = false;

        int lv = KKSkillDataMgr.GetSkillLv(skillInfo.m_id, m_playerEntity.m_cardInfo);

        m_skillDescPanel.Show(skillInfo, lv, m_currPressBtn.transform, skillInfo.m_id.ToString(),isEnhanced);
    }

    GameObject m_currPressBtn;
    void ChangeToIdleState()
    {
        // Resets Time.timeScale to 1 before the state changes.
        Time.timeScale = 1.0f;

        for (int i = 0; i < m_staEnemyEntityList.Count; i++)
        {
            m_staEnemyEntityList[i].GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
        }
        m_playerEntity.GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_IdleState());
    }

    void DoNormalAttack(GameObject go)
    {
        // An attack starts only from E_IDLE, so a press while an action is running does nothing.
        if (m_playerEntity.GetBattleState() == KKEntityBattleState.E_IDLE)
        {
            m_playerEntity.GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_NormalAttackState());
        }
    }

    void DoCriticalAttack(GameObject go)
    {
        if (m_playerEntity.GetBattleState() == KKEntityBattleState.E_IDLE)
        {
            m_playerEntity.GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_CriticalAttackState());
        }
    }

    void DoNormalSkill(GameObject go)
    {
        // A character with no normal skill ignores the button.
        if (m_playerEntity.m_normalSkillInfo == null)
        {
            return;
        }

        if (m_playerEntity.GetBattleState() == KKEntityBattleState.E_IDLE)
        {
            m_playerEntity.GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_NormalSkillState());
        }
    }

    void DoSuperSkill(GameObject go)
    {
        if (m_playerEntity.m_superSkillInfo == null)
        {
            return;
        }

        if (m_playerEntity.GetBattleState() == KKEntityBattleState.E_IDLE)
        {
            m_playerEntity.GetStateMachine().ChangeState(new KKCharacterEntity.KKCharacterEntity_SuperSkillState());
        }
    }

    void DoCombinationSkill(GameObject go)
    {
        
    }

    KKCharacterEntity CreateEntity(string name, KKCharacterEntity.CampType camp, int pos)
    {
        
        // Loads base properties from the file named after the prefab, then overrides them with
        // level-1 card stats.
        KKBattleWaveInfo.Property propertyInfo = KKBattleWaveInfo.Property.CreateFromFile(name);
        KKLocalCharacterInfo localCharacter = null;
        // The player uses the static character passed in. Enemies are looked up by prefab name,
        // and a failed lookup would make localCharacter.m_id throw.
        if (camp == KKCharacterEntity.CampType.E_PLAYER)
        {
            localCharacter = m_staLocalCharacter;
        }
        else
        {
            localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(name);
        }

        protocol.Card card = new protocol.Card();
        card.cardId = localCharacter.m_id;
        card.level = 1;
        propertyInfo.SetAbilityInfo(card, localCharacter);
        propertyInfo.m_prefabName = name;
        propertyInfo.m_standPos = pos;
        // Fixed damage of 50 and HP of 99999999 replace the card's values, so results do not
        // depend on the character's real stats.
        propertyInfo.m_ability.m_physicalDmg = 50;
        propertyInfo.m_ability.m_magicalDmg = 50;
        propertyInfo.m_ability.m_hp = 99999999;


        //创建角色实体
        KKCharacterEntity entity = null;
        entity = KKBattleEntityManager.CreateCharacter(pos, name, propertyInfo.m_scriptName, camp, m_characterLayerTrans, localCharacter.m_isFlash);

        entity.SetProperty(propertyInfo, camp);
        entity.gameObject.SetActive(true);

        return entity;

    }
    
}
