// 属性克制表
public static class KKPMElementCntx
{
    // 行：攻击属性(一般..妖精)，列：防御属性；2 效果拔群，h 效果不好，0 无效
    private static readonly string[] m_staChart =
    {
        "11111h10h111111111",   // 一般
        "21hh12h021111h212h",   // 格斗
        "12111h21h112h11111",   // 飞行
        "111hhh1h0112111112",   // 毒
        "110212h1221h211111",   // 地面
        "1h21h121h211112111",   // 岩石
        "1hhh111hhh1212112h",   // 虫
        "0111111211111211h1",   // 幽灵
        "11111211hhh1h12112",   // 钢
        "11111h212hh2112h11",   // 火
        "1111221112hh111h11",   // 水
        "11hh22h1hh2h111h11",   // 草
        "11210111112hh11h11",   // 电
        "12121111h1111h1101",   // 超能力
        "11212111hhh211h211",   // 冰
        "11111111h111111210",   // 龙
        "1h11111211111211hh",   // 恶
        "121h1111hh11111221",   // 妖精
    };

    // 单属性克制系数，无属性时为1
    public static float GetFactor(int attackType, int defendType)
    {
        // Types are 1-based. Zero, negative, or any value above the 18 rows gives a neutral 1, and
        // since each row has 18 characters the same bound fits columns.
        if (attackType <= 0 || defendType <= 0 || attackType > m_staChart.Length || defendType > m_staChart.Length)
        {
            return 1f;
        }
        // Row attackType - 1 and column defendType - 1: attack 2 against defend 1 reads the first
        // character of "21hh12h0…", which is '2', so the factor is 2. A '1' falls to the default.
        switch (m_staChart[attackType - 1][defendType - 1])
        {
            case '2':
                return 2f;
            case 'h':
                return 0.5f;
            case '0':
                return 0f;
            default:
                return 1f;
        }
    }

    // 对双属性目标的克制系数；看穿状态下一般、格斗系可以打中幽灵系
    public static float GetElementFactor(KKPMElementType attackType, KKPMElementType targetType1, KKPMElementType targetType2, bool haveForeSight)
    {
        // Per-type factors multiply: 2 × 0.5 gives 1, and a 0 for either type zeroes the total.
        float factor = GetTargetFactor(attackType, targetType1, haveForeSight);
        // When both types are equal, the factor is applied once, not squared.
        if (targetType2 != targetType1)
        {
            factor *= GetTargetFactor(attackType, targetType2, haveForeSight);
        }
        return factor;
    }

    private static float GetTargetFactor(KKPMElementType attackType, KKPMElementType targetType, bool haveForeSight)
    {
        // Foresight turns the table's 0 in the normal and fighting rows' ghost column into 1;
        // every other pair still reads the table.
        if (haveForeSight && targetType == KKPMElementType.E_GHOST &&
            (attackType == KKPMElementType.E_NORMAL || attackType == KKPMElementType.E_FIGHTING))
        {
            return 1f;
        }
        return GetFactor((int)attackType, (int)targetType);
    }
}
