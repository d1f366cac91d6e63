using UnityEngine;

public class KKBattlePriority{

    public enum AttackPriority
    {
        E_START = 0,

        E_FRONT,
        E_FRONT_RAND,       //前排随机一个武将
        E_FRONT_ALL,        //全体前排攻击
        
        E_BACK_REVERSE,       //倒序后排一个(蓉花)
        E_BACK_RAND,        //随机后排1个
        E_BACK_ALL,         //全体后排攻击
        E_ALL_RAND,			//随机任意1个武将
        E_ALL_RAND_TWO,     //随机任意2个武将
        E_ALL_RAND_THREE,   //随机任意3个武将
        E_ALL_WITHOUT_SELF, //全部攻击除了自己
        E_ALLS,             //攻击全体的效果(10210升级接地裂)
        E_SELF,             //只对自己作用
        E_LESS_LIFE,        //血量最少
        E_MOST_LIFE,        //血量最多

        E_MAX
    };
}
