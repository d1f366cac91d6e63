/*
 * Holds the player's team formations, each with six hero slots, and keeps them in step with the
 * server. Each TeamInfo keeps two slot maps: the committed formation (m_heroList) and an editable
 * copy (m_cacheList). SetTeams fills both maps from a server reply. UI edits go through
 * UpdateCacheData into the copy only. CheckAndSendUpdateFormationReq sends every formation whose
 * copy differs from its committed slots, and UpdateAllRealData copies the edits into the committed
 * slots. A single shared instance from SharedInstance owns all the formations.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;

public class KKTeamsData  {
    /// <summary>
    /// Values are cast to and from the integer type field of Formation messages; E_TYPE_REAL_PVP
    /// shares the value 3 with E_TYPE_DEFENCE, so the two names compare equal.
    /// </summary>
    public enum TeamType
    {
        E_TYPE_PVE = 1,
        E_TYPE_PVP = 2,
        E_TYPE_DEFENCE = 3,
        E_TYPE_REAL_PVP = 3,
        E_TYPE_CHAMPION = 11,
        E_MAX = 12,
    }

    /// <summary>
    /// Static, so it is shared by every caller; SetCurrSelectedTeamType sets it, and
    /// IsInCurrSelectedFormation and CheckIfCanModifyPvpFormation read it.
    /// </summary>
    public static TeamType m_currSelectedTeamType = TeamType.E_TYPE_PVE;

    /// <summary>
    /// Slots are keyed 1 to 6, and a value of 0 marks an empty slot; other values are hero server
    /// ids. The loops here index by i+1 from 0 to Count-1, so they depend on the keys staying
    /// exactly 1 to Count.
    /// </summary>
    public class TeamInfo
    {
        public TeamType m_teamType;
        /// <summary>
        /// m_heroList holds the committed formation, and m_cacheList holds pending edits that
        /// IsChanged compares against it.
        /// </summary>
        public Dictionary<int, long> m_heroList = new Dictionary<int, long>();
        public Dictionary<int, long> m_cacheList = new Dictionary<int, long>();

        public TeamInfo(TeamType teamType)
        {
            m_teamType = teamType;

            m_heroList.Add(1, 0);
            m_heroList.Add(2, 0);
            m_heroList.Add(3, 0);
            m_heroList.Add(4, 0);
            m_heroList.Add(5, 0);
            m_heroList.Add(6, 0);

            m_cacheList.Add(1, 0);
            m_cacheList.Add(2, 0);
            m_cacheList.Add(3, 0);
            m_cacheList.Add(4, 0);
            m_cacheList.Add(5, 0);
            m_cacheList.Add(6, 0);
        } 

        /// <summary>
        /// Compares the two maps slot by slot and returns at the first mismatch, so it reports
        /// whether any edit is still uncommitted.
        /// </summary>
        public bool IsChanged()
        {
            for (int i = 0; i < m_heroList.Count; i ++)
            {
                if (m_heroList[i+1] != m_cacheList[i+1])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Commits the edits by copying each cached slot into the committed map. Only the PVE team
        /// broadcasts CST_UPDATE_TEAM_FORMATION afterwards.
        /// </summary>
        public void UpdateRealData()
        {
            for (int i = 0; i < m_heroList.Count; i ++)
            {
                m_heroList[i+1] = m_cacheList[i+1];
            }

            if (m_teamType == TeamType.E_TYPE_PVE)
            {
                Messenger.Broadcast(KKMacro.CST_UPDATE_TEAM_FORMATION);
            }
        }

        /// <summary>
        /// Builds the upload form from the cached slots, joined by commas with none after the last;
        /// for example, a cache of 101,0,0,0,0,0 gives info "101,0,0,0,0,0".
        /// </summary>
        public Formation PackData()
        {
            Formation content = new Formation();
            content.type = (int)m_teamType;
            for (int i = 0; i < m_cacheList.Count; i ++)
            {
                content.info += string.Format("{0}", m_cacheList[i+1]);
                if (i < m_cacheList.Count - 1)
                {
                    content.info += ",";
                }
            }

            return content;
        }

        /// <summary>
        /// Writes six entries, using the card ids from cardList first and padding with "0" when the
        /// list is shorter; cards past the sixth are ignored. Because i &lt; 6 always holds inside
        /// the loop, a comma follows every entry, including the last.
        /// </summary>
        public Formation PackData(List<Card> cardList)
        {
            Formation content = new Formation();
            content.type = (int)m_teamType;
            for (int i = 0; i < 6; i ++)
            {
                if (i < cardList.Count)
                {
                    content.info += string.Format("{0}", cardList[i].id);
                }
                else
                {
                    content.info += "0";
                }

                if (i < 6)
                {
                    content.info += ",";
                }
            }

            return content;
        }

        /// <summary>
        /// pos is a slot key from 1 to 6. The dictionary indexer adds a new key for any other
        /// value, and that key would then change Count for every loop in this class.
        /// </summary>
        public void UpdateCacheData(int pos, long serId)
        {
            m_cacheList[pos] = serId;
        }

        /// <summary>
        /// Overwrites this cache slot by slot with the other team's cached slots. Committed slots
        /// are left as they are.
        /// </summary>
        public void SetCacheData(TeamInfo teamInfo)
        {
            for (int i = 1; i <= teamInfo.m_cacheList.Count; i ++)
            {
                m_cacheList[i] = teamInfo.m_cacheList[i];
            }
        }

        /// <summary>
        /// Looks up a Card for each occupied committed slot, in slot order; empty slots are
        /// skipped, so the list can be shorter than six.
        /// </summary>
        public List<Card> GetCardList()
        {
            List<Card> cardList = new List<Card>();
            for (int i = 1; i < m_heroList.Count + 1; i ++)
            {
                if (m_heroList[i] > 0)
                {
                    Card a = KKCharacterDataMgr.SharedInstance().GetPbCharacter(m_heroList[i]);
                    cardList.Add(a);
                }
            }
            return cardList;
        }
    }

    private static  KKTeamsData m_self;
    /// <summary>
    /// Overwritten by SetTeams from the server. When true, PVE edits are mirrored into the PVP
    /// cache and CheckIfCanModifyPvpFormation blocks PVP edits.
    /// </summary>
    public  bool                m_isUsePveFormation = true;

    TeamInfo                    m_pveTeamInfo       = new TeamInfo(TeamType.E_TYPE_PVE);
    TeamInfo                    m_pvpTeamInfo       = new TeamInfo(TeamType.E_TYPE_PVP);
    TeamInfo                    m_defenceTeamInfo   = new TeamInfo(TeamType.E_TYPE_DEFENCE);
    TeamInfo                    m_realPvpTeamInfo   = new TeamInfo(TeamType.E_TYPE_DEFENCE);

    /// <summary>
    /// Stays true until the first SetTeams call, so IsNeedNetwork reports true until formations
    /// have been loaded.
    /// </summary>
    private bool                m_isFirstInit       = true;

    /// <summary>
    /// Creates the instance lazily on first call, with no locking.
    /// </summary>
    public static KKTeamsData SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKTeamsData();
        }
 
        return m_self;
    }

    /// <summary>
    /// Plunder, plunder fight-back and PVP instances select the PVP team; every other instance type
    /// falls back to PVE.
    /// </summary>
    public static void SetCurrSelectedTeamType(KKInstanceType type)
    {
        switch (type)
        {
            case KKInstanceType.E_PVP:
            case KKInstanceType.E_PLUNDER:
            case KKInstanceType.E_PLUNDER_FIGHT_BACK:
                m_currSelectedTeamType = TeamType.E_TYPE_PVP;
                break;
            default:
                m_currSelectedTeamType = TeamType.E_TYPE_PVE;
                break;
        }
    }

    public TeamInfo GetPveTeamInfo()
    {
        return m_pveTeamInfo;
    }

    /// <summary>
    /// Counts occupied committed slots, not cached ones, so unsaved edits do not change the result.
    /// </summary>
    public int GetPveTeamHeroAmount()
    {
        int heroInAmount = 0;
        for (int i = 1; i <= m_pveTeamInfo.m_heroList.Count; i ++)
        {
            if (m_pveTeamInfo.m_heroList[i] > 0)
            {
                heroInAmount ++;
            }
        }

        return heroInAmount;
    }

    public List<Card> GetPveTeamCardList()
    {
        List<Card> cardList = new List<Card>();
        for (int i = 1; i < m_pveTeamInfo.m_heroList.Count + 1; i ++)
        {
            if (m_pveTeamInfo.m_heroList[i] > 0)
            {
                Card card = KKCharacterDataMgr.SharedInstance().GetPbCharacter(m_pveTeamInfo.m_heroList[i]);
                cardList.Add(card);
            }
        }

        return cardList;
    }

    public bool IsPveTeamsHeroExist()
    {
        return GetPveTeamHeroAmount() > 0 ? true : false;
    }

    public int GetPvpTeamHeroAmount()
    {
        int heroInAmount = 0;
        for (int i = 1; i <= m_pvpTeamInfo.m_heroList.Count; i ++)
        {
            if (m_pvpTeamInfo.m_heroList[i] > 0)
            {
                heroInAmount ++;
            }
        }
        
        return heroInAmount;
    }
    
    /// <summary>
    /// Uses the real PVP team's committed slots. SetTeams fills that team from the defence
    /// formation.
    /// </summary>
    public List<Card> GetRealPvpTeamCardList()
    {
        List<Card> cardList = new List<Card>();
        for (int i = 1; i < m_realPvpTeamInfo.m_heroList.Count + 1; i ++)
        {
            if (m_realPvpTeamInfo.m_heroList[i] > 0)
            {
                Card card = KKCharacterDataMgr.SharedInstance().GetPbCharacter(m_realPvpTeamInfo.m_heroList[i]);
                cardList.Add(card);
            }
        }
        
        return cardList;
    }

    public bool IsPvpTeamsHeroExist()
    {
        return GetPvpTeamHeroAmount() > 0 ? true : false;
    }

    public TeamInfo GetPvpTeamInfo()
    {
        return m_pvpTeamInfo;
    }

    public TeamInfo GetDefenceTeamInfo()
    {
        return m_defenceTeamInfo;
    }

    public TeamInfo GetRealPvpTeamInfo()
    {
        return m_realPvpTeamInfo;
    }

    public bool IsNeedNetwork()
    {
        return m_isFirstInit;
    }

    /// <summary>
    /// Checks committed slots only. A serId of 0 matches any empty slot.
    /// </summary>
    public bool IsInPveFormation(long serId)
    {
        for (int i = 1; i <= 6; i ++)
        {
            if (m_pveTeamInfo.m_heroList[i] == serId)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsInPvpFormation(long serId)
    {
        for (int i = 1; i <= 6; i ++)
        {
            if (m_pvpTeamInfo.m_heroList[i] == serId)
            {
                return true;
            }
        }
        
        return false;
    }

    public bool IsInDefenceFormation(long serId)
    {
        for (int i = 1; i <= 6; i ++)
        {
            if (m_defenceTeamInfo.m_heroList[i] == serId)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Checks the PVE, PVP and defence teams in that order; the real PVP team is not checked.
    /// </summary>
    public bool IsInFormation(long serId)
    {
        if (IsInPveFormation(serId)) return true;
        if (IsInPvpFormation(serId)) return true;
        if (IsInDefenceFormation(serId)) return true;
        
        return false;
    }

    /// <summary>
    /// Any team type other than PVE, PVP or defence (value 3) returns false.
    /// </summary>
    public bool IsInCurrSelectedFormation(long serId)
    {
        switch (m_currSelectedTeamType)
        {
            case TeamType.E_TYPE_PVE:      return IsInPveFormation(serId);
            case TeamType.E_TYPE_PVP:      return IsInPvpFormation(serId);
            case TeamType.E_TYPE_DEFENCE:  return IsInDefenceFormation(serId);
            default: return false;
        }
    }

    /// <summary>
    /// Empty means no committed slot holds a value above 0.
    /// </summary>
    public bool IsRealPvpFormationEmpty()
    {
        int num = 0;
        for (int i = 1; i <= m_realPvpTeamInfo.m_heroList.Count; i ++)
        {
            if (m_realPvpTeamInfo.m_heroList[i] > 0)
            {
                num ++;
            }
        }

        if (num > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Splits the comma list, skipping empty pieces, and writes each parsed id into both maps from
    /// slot 1 upward. Slots past the number of parsed ids keep their earlier values, and a null or
    /// empty info leaves the team untouched.
    /// </summary>
    public void ParseFormationInfo(TeamInfo teamInfo, string info)
    {
        if (!string.IsNullOrEmpty(info))
        {
            string[] ids = info.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
            
            long[] serIds = new long[ids.Length];
            
            for (int i = 0; i < ids.Length; i ++)
            {
                serIds[i] = KKUtils.ParseLong(ids[i]);
            }
            
            if (serIds != null && serIds.Length > 0)
            {
                int j = 0;
                // The do-while runs at least once, which is safe only because the guard above
                // ensures serIds has at least one entry.
                do
                {
                    teamInfo.m_heroList[j+1] = serIds[j];
                    teamInfo.m_cacheList[j+1] = serIds[j];
                    
                    j ++;
                }
                while (j < serIds.Length);
            }
        }
    }

    /// <summary>
    /// Dispatches each received formation to its team by type and logs an error for unknown types.
    /// Both maps are overwritten, so any pending edits for those teams are lost.
    /// </summary>
    public void SetTeams(GetFormationsSC teams)
    {
        for (int i = 0; i < teams.formations.Count; i ++)
        {
            switch ((TeamType)teams.formations[i].type)
            {
                case TeamType.E_TYPE_PVE:
                    ParseFormationInfo(m_pveTeamInfo, teams.formations[i].info);
                    break;
                case TeamType.E_TYPE_PVP:
                    ParseFormationInfo(m_pvpTeamInfo, teams.formations[i].info);
                    break;
                case TeamType.E_TYPE_DEFENCE:
                    // The single defence formation from the server fills both the defence team and
                    // the real PVP team.
                    ParseFormationInfo(m_defenceTeamInfo, teams.formations[i].info);
                    ParseFormationInfo(m_realPvpTeamInfo, teams.formations[i].info);
                    break;
                default:
                    Debug.LogError("Unknow team type");
                    break;
            }
        }

        m_isFirstInit         = false;
        m_isUsePveFormation   = teams.usePVEFormation;
    }

    /// <summary>
    /// Only the PVE, PVP and defence teams can be edited here; other types are ignored.
    /// </summary>
    public void UpdateCacheData(TeamType teamType, int pos, long heroSerId)
    {
        switch (teamType)
        {
            case TeamType.E_TYPE_PVE: 
                m_pveTeamInfo.UpdateCacheData(pos, heroSerId);

                // While the PVE formation is in use for PVP, the whole PVE cache is copied into
                // the PVP cache after each PVE edit, so the PVP team tracks the PVE team.
                if (m_isUsePveFormation)
                {
                    m_pvpTeamInfo.SetCacheData(m_pveTeamInfo);
                }
                break;

            case TeamType.E_TYPE_PVP: 
                m_pvpTeamInfo.UpdateCacheData(pos, heroSerId);
                break;

			case TeamType.E_TYPE_DEFENCE: 
                m_defenceTeamInfo.UpdateCacheData(pos, heroSerId);
                break;
        }
    }

    /// <summary>
    /// Copies only cached slots 1 to 6; the committed PVP slots are left unchanged.
    /// </summary>
    public void UpdatePvpCacheDataByPve()
    {
        for (int i = 1; i <= 6; i ++)
        {
            m_pvpTeamInfo.m_cacheList[i] = m_pveTeamInfo.m_cacheList[i];
        }
    }

    /// <summary>
    /// Leaves out the real PVP team; its committed slots change only through SetTeams.
    /// </summary>
    public void UpdateAllRealData()
    {
        m_pveTeamInfo.UpdateRealData();
        m_pvpTeamInfo.UpdateRealData();
        m_defenceTeamInfo.UpdateRealData();
    }

    /// <summary>
    /// Packs only the teams whose cache differs from their committed slots and sends them in one
    /// request. Nothing is committed here; UpdateAllRealData does that separately. Returns whether
    /// a request was sent.
    /// </summary>
    public bool CheckAndSendUpdateFormationReq()
    {
        bool isSend = false;
        UpdateFormationCS content = new UpdateFormationCS();
        if (GetPveTeamInfo().IsChanged())
        {
            content.formations.Add(GetPveTeamInfo().PackData());
            isSend = true;
        }

        if (GetPvpTeamInfo().IsChanged())
        {
            content.formations.Add(GetPvpTeamInfo().PackData());
            isSend = true;
        }

        if (GetDefenceTeamInfo().IsChanged())
        {
            content.formations.Add(GetDefenceTeamInfo().PackData());
            isSend = true;
        }

        // usePVEFormation is sent only together with at least one changed formation.
        if (isSend)
        {
            content.usePVEFormation = m_isUsePveFormation;
            HttpMgr.HttpCmdRequest<UpdateFormationCS>(KKNetworkProtocol.ProtocolId.E_UPDATE_FORMATION_1502,
													  content, true);
        }

        return isSend;
    }

    /// <summary>
    /// Maps only PVE, PVP and defence to a team; for any other type the static overload receives
    /// null.
    /// </summary>
    public int GetTeamsCombatPower(TeamType teamType)
    {
        TeamInfo teamInfo = null;
        switch (teamType)
        {
            case TeamType.E_TYPE_PVE:      
                teamInfo = m_pveTeamInfo;      
                break;

            case TeamType.E_TYPE_PVP:      
                teamInfo = m_pvpTeamInfo;      
                break;

            case TeamType.E_TYPE_DEFENCE:  
                teamInfo = m_defenceTeamInfo;  
                break;
        }

        return GetTeamsCombatPower(teamInfo);
    }

    /// <summary>
    /// Sums combat power over occupied cached slots, so the total includes unsaved edits.
    /// </summary>
    public static int GetTeamsCombatPower(TeamInfo teamInfo)
    {
        int totalCombatPower = 0;

        for (int i = 0; i < teamInfo.m_cacheList.Count; i ++)
        {
            if (teamInfo.m_cacheList[i + 1] > 0)
            {
                totalCombatPower += KKCharacterDataMgr.GetCombatPowerValue(teamInfo.m_cacheList[i + 1]);
            }
        }

        return totalCombatPower;
    }

    /// <summary>
    /// Shows the FORMATION_TIP_1 popup and refuses when the PVP team is selected while it follows
    /// the PVE formation.
    /// </summary>
    public static bool CheckIfCanModifyPvpFormation()
    {
        if (SharedInstance().m_isUsePveFormation && m_currSelectedTeamType == TeamType.E_TYPE_PVP)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FORMATION_TIP_1"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// True as soon as any committed PVE slot holds a card with hp above 0; empty slots and missing
    /// cards are skipped.
    /// </summary>
    public static bool IsPveFormationUsable()
    {
        for (int i = 1; i <= SharedInstance().GetPveTeamInfo().m_heroList.Count; i ++)
        {
            long serId = SharedInstance().GetPveTeamInfo().m_heroList[i];
            if (serId > 0)
            {
                Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(serId);
                if (card != null && card.hp > 0)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Parses the message into a throwaway TeamInfo, so none of the shared teams change.
    /// </summary>
    public static List<protocol.Card> GetCardList(Formation formation)
    {
        TeamInfo teamInfo = new TeamInfo(TeamType.E_TYPE_CHAMPION);
        SharedInstance().ParseFormationInfo(teamInfo, formation.info);

        return GetCardList(teamInfo);
    }

    /// <summary>
    /// Uses GetPbCard and drops slots whose card lookup returns null, so the list holds only cards
    /// that were found.
    /// </summary>
    public static List<protocol.Card> GetCardList(TeamInfo teamInfo)
    {
        List<protocol.Card> cardList = new List<protocol.Card>();
        for (int i = 1; i <= teamInfo.m_heroList.Count; i ++)
        {
            long serId = teamInfo.m_heroList[i];
            if (serId > 0)
            {
                Card card = KKCharacterDataMgr.SharedInstance().GetPbCard(serId);
                if (card != null)
                {
                    cardList.Add(card);
                }
            }
        }

        return cardList;
    }
}
