// 场景里角色所在的层（与 KKSceneDataMgr 标签层注释一致）
public enum KKLayer
{
    E_PLAYER = 9,
    E_OTHERPLAYER = 17,
}
