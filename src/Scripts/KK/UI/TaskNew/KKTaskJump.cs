/*
 * Maps a task's typeId to a screen jump, to whether such a jump exists, and to a background sprite
 * name. The typeIds fall into three groups: main quests 3001–3011, daily quests 2001–2012 and
 * achievements 1001–1008. DoJump and CheckJump switch on the same ids, and CheckJump returns true
 * for exactly the ids that make DoJump call a KKFunctionJump entry. This lets a caller find out
 * whether DoJump would act without triggering it. DoJump returns false on every path, even after
 * navigating. Null data, tasks of type 3 and unlisted typeIds never jump.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

/// <summary>
/// 任务跳转方法    name=typeid 目标类型
/// </summary>
class KKTaskJump
{
    #region typeid define
    // Main quest
    public const int mq_01 = 3001;
    public const int mq_02 = 3002;
    public const int mq_03 = 3003;
    public const int mq_04 = 3004;
    public const int mq_05 = 3005;
    public const int mq_06 = 3006;
    public const int mq_07 = 3007;
    public const int mq_08 = 3008;
    public const int mq_09 = 3009;                      // tianfu
    public const int mq_10 = 3010;
    public const int mq_11 = 3011;

    // Daily quest
    public const int dq_01 = 2001;
    public const int dq_02 = 2002;
    public const int dq_03 = 2003;
    public const int dq_04 = 2004;
    public const int dq_05 = 2005;
    public const int dq_06 = 2006;
    public const int dq_07 = 2007;
    public const int dq_08 = 2008;
    public const int dq_09 = 2009;                      // star
    public const int dq_10 = 2010;
    public const int dq_11 = 2011;                  // qianghua
    public const int dq_12 = 2012;                  // ore

    // Achievement quest
    public const int aq_01 = 1001;
    public const int aq_02 = 1002;
    public const int aq_03 = 1003;
    public const int aq_04 = 1004;
    public const int aq_05 = 1005;
    public const int aq_06 = 1006;
    public const int aq_07 = 1007;
    public const int aq_08 = 1008;
    #endregion

    /// <summary>
    /// 执行跳转
    /// </summary>
    /// <param name="data"></param>
    /// <returns>是否跳转完成，并返回</returns>
    public static bool DoJump(TaskData data)
    {
        // Null data leaves the screen unchanged and reports false.
        if (data == null)
        {
            return false;
        }

        // 宝箱类型不跳转
        if (data.type == 3)
        {
            return false;
        }

        // Only the PVE, dragon corridor and star palace entries take targetId; the other entries
        // are called without arguments.
        int targetId = data.targetId;
        int type = data.typeId;
        switch (type)
        {
            case dq_07:
            case mq_01:
            case aq_05:
            case aq_07:
                {
                    KKFunctionJump.EnterNormalPve(targetId);
                    return false;
                }
            case dq_08:
            case aq_06:
                {
                    // Same call as the group above; CheckJump likewise gives both groups the same
                    // answer.
                    KKFunctionJump.EnterNormalPve(targetId);
                    return false;
                }
            case dq_02:
            case mq_02:
                {
                    KKFunctionJump.EnterDragonCorridor(targetId);
                    return false;
                }
            case dq_09:
                {
                    KKFunctionJump.EnterStarPalace(targetId);
                    return false;
                }
            case dq_11:
                {
                    KKFunctionJump.EnterForging();      // 锻造
                    return false;
                }
            case dq_10:
                {
                    // 日常交易进入的精彩活动界面
                    KKFunctionJump.TradeActivity();
                    return false;
                }
            case dq_03:
            case aq_08:
                {
                    KKFunctionJump.EnterArena();
                    return false;
                }
            case dq_05:
            case mq_08:
            case aq_02:
                {
                    KKFunctionJump.EnterCharacterImprovment();
                    return false;
                }
            case mq_09:
                {
                    // mq_09 and mq_11 repeat the call made for dq_05, mq_08 and aq_02; CheckJump
                    // folds all five into one case.
                    KKFunctionJump.EnterCharacterImprovment();
                    return false;
                }
            case mq_11:
                {
                    KKFunctionJump.EnterCharacterImprovment();
                    return false;
                }
            case dq_06:
            case mq_10:
                {
                    KKFunctionJump.EnterEquipmentImprovment();
                    return false;
                }
            case dq_04:
                {
                    KKFunctionJump.EnterPlunder();
                    return false;
                }
            case dq_12: //采矿任务，跳转到采矿界面
                {
                    KKFunctionJump.GetOre();
                    return false;
                }
            case dq_01:
            case mq_04:
            case aq_01:
                {
                    KKFunctionJump.EnterGetCard();
                    return false;
                }
            case mq_03:
            case aq_03:
            case aq_04:
                {
                    KKFunctionJump.EnterShop();
                    return false;
                }

            // 龙堡任务
            #region Draon Tower quest
            case mq_05:
            case mq_06:
            case mq_07:
                // The three dragon tower main quests are listed but do nothing, the same result as
                // the default.
                return false;
            #endregion
        }

        // Unlisted typeIds, for example 3000 or 2013, end here with no navigation.
        return false;
    }

    /// <summary>
    /// 检查是否有跳转模块
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static bool CheckJump(TaskData data)
    {
        if (data == null)
        {
            return false;
        }

        // 宝箱类型不跳转
        if (data.type == 3)
        {
            return false;
        }

        int targetId = data.targetId;
        int type = data.typeId;
        // Keep these cases in step with DoJump: a typeId added there with a KKFunctionJump call
        // needs a true case here, or the two methods disagree.
        switch (type)
        {
            case dq_07:
            case mq_01:
            case aq_05:
            case aq_07:
                {
                    return true;
                }
            case dq_08:
            case aq_06:
                {
                    return true;
                }
            case dq_02:
            case mq_02:
                {
                    return true;
                }
            case dq_09:
                {
                    return true;
                }
            case dq_11:
                {
                    return true;
                }
            case dq_10:
                {
                    return true;
                }
            case dq_03:
            case aq_08:
                {
                    return true;
                }
            case dq_05:
            case mq_08:
            case mq_09:
            case mq_11:
            case aq_02:
                {
                    return true;
                }
            case dq_06:
            case mq_10:
                {
                    return true;
                }
            case dq_04:
                {
                    return true;
                }
            case dq_12: 
                {
                    return true;
                }
            case dq_01:
            case mq_04:
            case aq_01:
                {
                    return true;
                }
            case mq_03:
            case aq_03:
            case aq_04:
                {
                    return true;
                }

            // 龙堡任务
            #region Draon Tower quest
            case mq_05:
            case mq_06:
            case mq_07:
                // mq_05 to mq_07 report no jump, matching DoJump doing nothing for them.
                return false;
            #endregion
        }

        // Reached for unlisted ids such as 1009, so such tasks report no jump.
        return false;
    }

    public static string getIconName(TaskData data)
    {
        if (data == null)
        {
            // Null falls back to the same sprite as mq_05, mq_06 and any unlisted id; the type 3
            // check is not applied here, so chest tasks take their sprite from typeId.
            return "task_main_bg3";
        }

        int type = data.typeId;
        switch (type)
        {
            // 普通任务
            case mq_05:
            case mq_06:
                return "task_main_bg3";

            case dq_01:
            case dq_05:
            case dq_06:
            case dq_11:
            case aq_01:
            case aq_02:
            case mq_04:
                // For example, typeId 2005 (dq_05) gives "task_main_bg4".
                return "task_main_bg4";

            case dq_10:
            case dq_12:
            case aq_03:
            case aq_04:
                // For example, typeId 2010 (dq_10) gives "task_main_bg5".
                return "task_main_bg5";

            case dq_02:
            case dq_03:
            case dq_04:
            case dq_07:
            case dq_08:
            case dq_09:
            case aq_05:
            case aq_06:
            case aq_07:
            case aq_08:
            case mq_01:
            case mq_02:
                // For example, typeId 1005 (aq_05) gives "task_main_bg6".
                return "task_main_bg6";
        }

        // mq_03 and mq_07 to mq_11 are not listed above, so they reach this default and get
        // "task_main_bg3".
        return "task_main_bg3";
    }
}
