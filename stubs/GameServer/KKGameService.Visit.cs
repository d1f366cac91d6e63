// 游戏服务器替身 (非原服务器): 查看别的玩家 (他的主城 1111, 他的信息 8100)
using System;
using System.Collections.Generic;
using KKNetworkProtocol;
using protocol;

public partial class KKGameService
{
    private void RegisterVisit()
    {
        m_handlers[ProtocolId.E_GET_FRIENDCITY_MSG_1111] = OtherCity;
        m_handlers[ProtocolId.E_PLAYER_INFO_8100] = OtherPlayerInfo;
    }

    // 他的主城: 建筑, 名片, PVE 阵容与阵容里的精灵
    private void OtherCity(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer other = m_state.GetPlayer(Req<GetMainCityCS>(cmd).playerId);
        if (other == null)
        {
            rsp.Error(ProtocolId.E_GET_FRIENDCITY_MSG_1111, "没有这个玩家");
            return;
        }
        MainCitySC sc = new MainCitySC();
        sc.buildings = other.Get<GetBuildingsSC>().buildings;
        sc.playerInfo = Card(other);
        sc.PVEFormation = TeamOf(other, 1);
        sc.PVECards = TeamCards(other, sc.PVEFormation);
        rsp.Add(ProtocolId.E_GET_FRIENDCITY_MSG_1111, sc);
    }

    // 他的信息: 名片, 公会, 竞技场积分与排名, 防守阵容 (类型 3) 的精灵
    private void OtherPlayerInfo(KKServerAccount account, KKServerPlayer player, byte[] cmd, KKReplyList rsp)
    {
        KKServerPlayer other = m_state.GetPlayer(Req<SeeOtherPlayerInfoCS>(cmd).playerId);
        if (other == null)
        {
            rsp.Error(ProtocolId.E_PLAYER_INFO_8100, "没有这个玩家");
            return;
        }
        PlayerInfo card = Card(other);
        ArenaInfoSC arena = other.Get<ArenaInfoSC>();
        ChallengeTarget info = Target(other, card);
        info.iconFrame = card.iconFrame;
        info.arenaScore = arena.arenaScore;
        info.ranking = arena.ranking;
        info.formation = TeamOf(other, 3);
        info.defCards = TeamCards(other, info.formation);
        HPSeeOtherPlayerInfoSC sc = new HPSeeOtherPlayerInfoSC();
        sc.playerInfo = info;
        rsp.Add(ProtocolId.E_PLAYER_INFO_8100, sc);
    }

    // 他的名片与公会 (查看他的信息与雕像广场的 "查看" 共用)
    private static ChallengeTarget Target(KKServerPlayer other, PlayerInfo card)
    {
        ChallengeTarget target = new ChallengeTarget();
        target.id = other.m_id;
        target.playerId = other.m_id;
        target.name = card.name;
        target.level = card.lv;
        target.vipLevel = card.vipLv;
        target.iconUrl = card.iconUrl;
        target.fightingCapacity = card.fightingCapacity;
        target.allianceName = other.Get<PlayerSC>().allianceName;
        return target;
    }

    // 该类型的阵容, 没有时为空阵容
    private static Formation TeamOf(KKServerPlayer p, int type)
    {
        Formation formation = p.Get<GetFormationsSC>().formations.Find(f => f.type == type);
        if (formation == null)
        {
            formation = new Formation();
            formation.type = type;
            formation.info = "0,0,0,0,0,0";
        }
        return formation;
    }

    // 阵容里的精灵, 按阵容的顺序
    private static List<Card> TeamCards(KKServerPlayer p, Formation formation)
    {
        List<Card> cards = p.Get<GetCardsSC>().cards;
        List<Card> team = new List<Card>();
        foreach (string id in formation.info.Split(','))
        {
            Card card = cards.Find(c => c.id.ToString() == id.Trim());
            if (card != null)
            {
                team.Add(card);
            }
        }
        return team;
    }
}
