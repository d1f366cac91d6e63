// 资源类型（取值即道具id）
public enum AssetType
{
    E_ASSET_COIN = 100000001,   // 金币
    E_ASSET_POWDER = 110000005, // 城市矿场币
}
