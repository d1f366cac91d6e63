// 精灵 id 的特殊值
public enum PetID
{
    E_INVALID = 0,      //没有跟随/骑乘的精灵
}
