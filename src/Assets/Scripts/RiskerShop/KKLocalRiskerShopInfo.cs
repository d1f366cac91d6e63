public class KKLocalRiskerShopInfo {
    //商店等级
    public int m_shopLv;
    //刷新商品次数，每次递增
    public int m_refreshCount;
    //下次刷新时间
    public int m_refreshTime;
    //刷新所有商品折扣
    public float m_discountItem;
    //扩展刷新次数，每天清零
    public int m_refreshTimes;
    //所需的水晶数量
    public int m_expendCrystalCount;
    //扩展刷新数量
    public int m_extendRefreshNum;
    //随机商品的概率
    public float m_discountPro;

}
