// 战斗实体间消息id（Telegram.mMsgId）
public enum KKBattleMsgID
{
    /// <summary>
    /// Values are explicit so sender and receiver agree on the numeric mMsgId. Keep existing
    /// numbers unchanged when adding ids, since a renumbered id would be read as another message.
    /// </summary>
    E_BT_SOMEONE_ATTACK_YOU = 31001,
    E_BT_ATTACK_FINISHED = 31002,
    E_BT_STONE = 31003,
    E_BT_BATTLE_MOVE_TO_STAGE = 31004,
    E_BT_BATTLE_START = 31005,
    E_BT_CURR_WAVE_CLEAR = 31006,
    E_BT_GOTO_NEXT_STAGE = 31007,
    E_BT_BATTLE_END = 31008,
    E_BT_HEALING_ONCE = 32001,          // 附带KKHealing
    E_BT_HEALING_ALL = 32002,           // 附带治疗量
    E_BT_ATT_DIRECT_HURT = 33001,       // 附带KKSkillInfo
    E_BT_GO_SUPER_SKILL = 100001,       // 附带int: 1必杀 2技能 其他普攻
    E_BT_GO_COMBINATION_SKILL = 100002, // 附带bool
    E_BT_COMBINATION_SKILL_CALL_PARTNER = 81000001,
}
