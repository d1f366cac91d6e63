/*
 * Holds the animation names that character code plays, as string constants. Several constants
 * share one value, so they are aliases for the same animation rather than separate ones. Other
 * pairs differ only in letter case, so any case-sensitive lookup treats them as different names.
 */
using UnityEngine;

public class KKCharacterAnimName
{
    public const string IDLE = "idle";
    public const string MOVE = "move";
    public const string NORMAL_ATTACK = "attack";
    public const string CRITICAL_ATTACK = "critical";
    public const string NORMAL_SKILL = "skill_01";
    public const string NORMAL_SKILL_PRE = "skill_01_pre";
    public const string SUPER_SKILL = "skill_02";
    public const string SUPER_SKILL_PRE = "skill_02_pre";
    public const string BE_HITTED = "hurt";
    /// <summary>
    /// VICTORY, CITY_SPEACT and SPEACT all hold the same string, so any of them selects the same
    /// animation.
    /// </summary>
    public const string VICTORY = "speact";
    /// <summary>
    /// Same value as IDLE, so the idle animation is reused in the city.
    /// </summary>
    public const string CITY_IDLE = "idle";
    public const string STUN = "stun";
    public const string CITY_SPEACT = "speact";
    public const string SPEACT = "speact";
    public const string DEAD = "dead";
    public const string WALK = "walk";
    public const string RUN = "run";
    /// <summary>
    /// OPEN, CLOSE, SHAKE and DROP start with a capital letter, unlike most names here, and must
    /// match that case exactly.
    /// </summary>
    public const string OPEN = "Open";
    public const string CLOSE = "Close";
    public const string INTERACTION = "interaction";
    public const string JUMP = "jump";
    public const string PMCENTER_PMRECOVER = "pmcenter_pmrecover";
    /// <summary>
    /// The step names add a numbered suffix to the base name above them.
    /// </summary>
    public const string PMCENTER_PMRECOVER_STEP_01 = "pmcenter_pmrecover_step01";
    public const string PMCENTER_PMRECOVER_STEP_02 = "pmcenter_pmrecover_step02";
    public const string SHAKE = "Shake";
    public const string DROP = "Drop";
    /// <summary>
    /// Differs from DROP only in case, so the two name different animations under a case-sensitive
    /// lookup.
    /// </summary>
    public const string DROP2 = "drop";
    public const string CARRY = "carry";
    public const string PICK_UP = "pickup";

    /// <summary>
    /// Each of these lowercase constants holds a value identical to its own identifier.
    /// </summary>
    public const string crash = "crash";
    public const string hit = "hit";
    public const string wing = "wing";
    public const string tail = "tail";
    public const string buffact = "buffact";
    public const string gush = "gush";
    public const string snarl = "snarl";
    public const string debuffact = "debuffact";

    #region 坐骑
    public const string MOUNT_IDLE = "mounts_idle";
    public const string MOUNT_MOVE = "mounts_move";
    /// <summary>
    /// These two add a model-specific prefix to the same idle and move suffixes as the general
    /// mount names above.
    /// </summary>
    public const string SNORLAX_MOUNTS_IDLE = "snorlax_mounts_idle";
    public const string SNORLAX_MOUNTS_MOVE = "snorlax_mounts_move";
    #endregion

    #region 钓鱼
    public const string FISH_FISHING = "fish_fishing";            // 钓手拿着钓竿钓鱼动画
    public const string FISH_IDLE = "fish_idle";                  // 钓手idle动画（如果钓手未手持钓竿，该动画可替换fish_fishing显示）
    public const string FISH_WALK = "fish_walk";                  // 钓手行走（与相机同步移动）
    public const string FISH_RUN = "fish_run";                    // 钓手跑步（与相机同步移动）
    public const string FISH_FISHINGSTART = "fish_fishingstart";  // 钓手入水
    public const string FISH_FISHINGDONE = "fish_fishingdone";    // 钓手成功起杆动画
    #endregion
}
