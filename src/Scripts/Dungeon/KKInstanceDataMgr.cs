/*
 * Keeps the client's dungeon progress in one shared object, built from two sources. The first is a
 * server chapter list, set through SetPbChapterList, that holds chapters and levels with stars,
 * pass flags, attack counts and bought counts. The second is the local chapter and level
 * definitions and map coordinates that LoadLocalData reads from files. Queries scan the server
 * list by id and return sentinel values when the id is absent, while update methods edit those
 * same server objects in place so the client view moves ahead between server refreshes. Local
 * lookups search chapters and then their levels, and GetLevelPointCoor turns a stored map point
 * into a screen-centred position.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;

public class KKInstanceDataMgr  
{
    /// <summary>
    /// E_MAX comes after the three real difficulties, so its value 3 equals CST_MAX_DIFFICULTY.
    /// </summary>
    public enum Difficulty
    {
        E_EASY,
        E_NORMAL,
        E_HARD,
        E_MAX,
    }
    public const int CST_MAX_DIFFICULTY = 3;
    public const int CST_MAX_NORMAL_CHAPTER = 8;
    public const int CST_MAX_STAR_NUM = 3;

    public int m_currLevel = 1001;
    public int m_currDifficulty = 1;
    public Difficulty m_openDifficulty;

    
    private static KKInstanceDataMgr m_self;
    /// <summary>
    /// Held by reference, so the update methods below change the same object that GetPbChapterList
    /// returns.
    /// </summary>
    private protocol.GetChaptersSC m_pbChapterList;
    private List<KKLocalChapterInfo> m_localChapterList = new List<KKLocalChapterInfo>();
    /// <summary>
    /// One array of map points per chapter, in file order; GetLevelPointCoor indexes it by chapter
    /// position, not chapter id.
    /// </summary>
    private List<Vector2[]> m_chapterMapCoorList = new List<Vector2[]>();

    /// <summary>
    /// Created on the first call; every later call returns that same instance.
    /// </summary>
    public static KKInstanceDataMgr SharedInstance()
    {
        if (m_self == null)
        {
            m_self = new KKInstanceDataMgr();
        }
        return m_self;
    }

    /// <summary>
    /// Appends the level to the first local chapter whose id matches m_chapterId; if no chapter
    /// matches, the level is dropped.
    /// </summary>
    private void AddLocalLevelToChapter(KKLocalLevelInfo levelInfo)
    {
        for (int i = 0; i < m_localChapterList.Count; ++i)
        {
            if (m_localChapterList[i].m_id == levelInfo.m_chapterId)
            {
                m_localChapterList[i].m_levelInfoList.Add(levelInfo);
                break;
            }
        }
    }

    public void SetPbChapterList(protocol.GetChaptersSC chaptersData)
    {
        m_pbChapterList = chaptersData;
    }

    public protocol.GetChaptersSC GetPbChapterList()
    {
        return m_pbChapterList;
    }

    /// <summary>
    /// Returns -2 when the level is not in the server list, so a missing level can be told apart
    /// from one with 0 attacks. This method and the ones before GetCurrNewestLevelId read
    /// m_pbChapterList without a null check, so SetPbChapterList must run first.
    /// </summary>
    public int GetlevelChallengeNum(int levelId)
    {
        for (int k = 0; k < m_pbChapterList.levels.Count; k++)
        {
            if (levelId == m_pbChapterList.levels[k].id)
            {
                return m_pbChapterList.levels[k].attackTimes;
            }
        }
        return -2;
    }
	
	
    /// <summary>
    /// An absent level also returns 0, the same value as a level with no purchases.
    /// </summary>
    public int GetLevelBuyTimes(int levelId)
    {
        for (int k = 0; k < m_pbChapterList.levels.Count; k++)
        {
            if (levelId == m_pbChapterList.levels[k].id)
            {
                return m_pbChapterList.levels[k].boughtTimes;
            }
        }
        return 0;
    }
    /// <summary>
    /// Sums stars over the chapter's NPC list and skips locked levels (-1). For example, NPCs with
    /// 3 stars, 2 stars and locked give 5.
    /// </summary>
    public int GetChapterStarNum(int chapterId)
    {
        List<KKLocalNpc> chapterNpcList = KKSceneDataMgr.SharedInstance().GetChapterNpcList(chapterId);

        int starNum = 0;
        for (int j = 0; j < chapterNpcList.Count; j++)
        {
            if (GetLevelStarNum(chapterNpcList[j].m_id) != -1)
            {
                int starNumTwo = GetLevelStarNum(chapterNpcList[j].m_id);
                starNum = starNum + starNumTwo;
            }
        }
        return starNum;
    }

    /// <summary>
    /// A chapter counts as unlocked simply because it is present in the server list; no flag is
    /// read.
    /// </summary>
    public bool IsChapterUnLock(int chapterId)
    {
        for (int a = 0; a < m_pbChapterList.chapters.Count; a++)
        {
            if (chapterId == m_pbChapterList.chapters[a].id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A level counts as unlocked if its id is present in the server level list, the same test
    /// IsLevelUnlock makes after its null check.
    /// </summary>
    public bool IsNpcUnLock(int npcId)
    {
        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (npcId == m_pbChapterList.levels[i].id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// -1 means the id is absent from the server list, and callers such as GetChapterStarNum treat
    /// it as locked.
    /// </summary>
    public int GetLevelStarNum(int npcId)
    {
        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (npcId == m_pbChapterList.levels[i].id)
            {
                return m_pbChapterList.levels[i].star;
            }
        }
        return -1; // lock
    }

    /// <summary>
    /// Returns the stored object itself, so changing it changes the server list held here.
    /// </summary>
    public protocol.Level GetPbLevelInfo(int npcId)
    {
        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (npcId == m_pbChapterList.levels[i].id)
            {
                return m_pbChapterList.levels[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True only for an entry whose passed flag is set; an absent id gives false.
    /// </summary>
    public bool IsPassLevel(int npcId)
    {
        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (npcId == m_pbChapterList.levels[i].id)
            {
                if (m_pbChapterList.levels[i].passed)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Adds one to the first matching level's boughtTimes locally; an unknown id changes nothing.
    /// </summary>
    public void BuyChallengeTimes(int npcId)
    {
        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (npcId == m_pbChapterList.levels[i].id)
            {
                m_pbChapterList.levels[i].boughtTimes = m_pbChapterList.levels[i].boughtTimes + 1;
                break;
            }
        }
    }

    /// <summary>
    /// chestIndex 0, 1 and 2 read receivedReward1, 2 and 3; any other index or an unknown chapter
    /// returns false.
    /// </summary>
    public bool IsRewardReceiveed(int chapterId, int chestIndex)
    {
        for (int i = 0; i < m_pbChapterList.chapters.Count; i++)
        {
            if (chapterId == m_pbChapterList.chapters[i].id)
            {
                switch (chestIndex)
                {
                    case 0:
                        return m_pbChapterList.chapters[i].receivedReward1;
                    case 1:
                        return m_pbChapterList.chapters[i].receivedReward2;
                    case 2:
                        return m_pbChapterList.chapters[i].receivedReward3;
                    default:
                        break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Here chestIndex 1, 2 and 3 set receivedReward1, 2 and 3, and any other value only logs an
    /// error. The loop stops at the first chapter with a matching id.
    /// </summary>
    public void SetChapterChestRewardStateRecved(int chapterId, int chestIndex)
    {
        for (int i = 0; i < m_pbChapterList.chapters.Count; i++)
        {
            protocol.Chapter currChapter = m_pbChapterList.chapters[i];
            if (currChapter.id == chapterId)
            {
                switch (chestIndex)
                {
                    case 1:
                        currChapter.receivedReward1 = true;
                        break;
                    case 2:
                        currChapter.receivedReward2 = true;
                        break;
                    case 3:
                        currChapter.receivedReward3 = true;
                        break;
                    default:
                        Debug.LogError("Wrong index=" + chestIndex);
                        break;
                }
                break;
            }
        }
    }

    // >>>>>>>>>>>>>>>>>>>>>>>>>> attri setting

    public int GetCurrNewestLevelId()
    {
        bool findUnlock = false;

        // Returns the first level in server order whose passed flag is false, or the last level's
        // id once every level is passed. If no list has been set, it returns 0. The order of the
        // list decides which level is newest, and a level unlocked by AddFinishedLevel is appended
        // at the end.
        if (m_pbChapterList == null)
        {
            return 0;
        }

        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (m_pbChapterList.levels[i].passed == false)
            {
                findUnlock = true;
                return m_pbChapterList.levels[i].id;
            }
        }

        if (findUnlock == false)
        {
            return m_pbChapterList.levels[m_pbChapterList.levels.Count-1].id;
        }

        return 0;
    }

    public bool IsLevelPassed(int levelId)
    {
        if (m_pbChapterList == null)
        {
            return false;
        }

        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (m_pbChapterList.levels[i].id == levelId)
            {
                // Gives the passed flag of the first entry with this id; an absent id or a missing
                // list gives false.
                return m_pbChapterList.levels[i].passed;
            }
        }

        return false;
    }
     public bool IsLevelUnlock(int levelId)
     {
         if (m_pbChapterList == null)
         {
             return false;
         }
 
         for (int i = 0; i < m_pbChapterList.levels.Count; i++)
         {
             if (m_pbChapterList.levels[i].id == levelId)
             {
                 return true;// if level exist and can_challenge.
             }
         }
 
         return false;
     }
    /// <summary>
    /// Keeps the best star only: a result of 2 over a stored 3 leaves 3, and 3 over 2 stores 3.
    /// Every call also counts one attack, whatever the star.
    /// </summary>
    public void SetFinishedLevelStar(int npcId, int star)
    {
        if (m_pbChapterList == null)
        {
            return;
        }

        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (m_pbChapterList.levels[i].id == npcId)
            {
                if (star > m_pbChapterList.levels[i].star)
                {
                    m_pbChapterList.levels[i].star = star;
                }
                m_pbChapterList.levels[i].attackTimes = m_pbChapterList.levels[i].attackTimes + 1; 

                break;
            }
        }
    }
    public void AddChallengeNum(int npcId, int addChallengeNum)
    {
        if (m_pbChapterList == null)
        {
            return;
        }

        for (int i = 0; i < m_pbChapterList.levels.Count; i++)
        {
            if (m_pbChapterList.levels[i].id == npcId)
            {
                // Adds the given amount as it is, so a negative value lowers attackTimes.
                m_pbChapterList.levels[i].attackTimes = m_pbChapterList.levels[i].attackTimes + addChallengeNum;
                break;
            }
        }
    }
    /// <summary>
    /// Marks a first clear and makes sure the next level exists in the server list. It returns true
    /// only when this call set the level as passed.
    /// </summary>
    public bool AddFinishedLevel(KKLocalLevelInfo levelInfo, int star)
    {
        if (m_pbChapterList == null)
        {
            return false;
        }

        bool hasAdded = false;
        // indicate current level, second time swiping and update by data in this function.
        if (IsLevelPassed(levelInfo.m_id) == false)
        {
            protocol.Level pbLevel = GetPbLevelInfo(levelInfo.m_id);
            // The cleared level may not be in the server list yet, so a new entry is appended for
            // it.
            if (pbLevel == null)
            {
                pbLevel = new protocol.Level();
                m_pbChapterList.levels.Add(pbLevel);
            }
            pbLevel.id = levelInfo.m_id;
            pbLevel.passed = true;
            pbLevel.star = star;
            hasAdded = true;
        }

        // unlock new level.
        if (levelInfo.m_nextLevelId > 0) // npcid value is 0 in local table.
        {
            bool hasSameInfo = false;
            for (int i = 0; i < m_pbChapterList.levels.Count; i++)
            {
                if (m_pbChapterList.levels[i].id == levelInfo.m_nextLevelId)
                {
                    hasSameInfo = true;
                    break;
                }
            }

            if (hasSameInfo == false)
            {
                protocol.Level pbLevel = new protocol.Level();
                pbLevel.id = levelInfo.m_nextLevelId;
                pbLevel.passed = false;
                pbLevel.star = 0;
                m_pbChapterList.levels.Add(pbLevel);
            }
        }

        return hasAdded;
    }

    // >>>>>>>>>>>>>>>>>>>>>>>>>> data for local usage ( protocal buffer )
    
    public List<KKLocalChapterInfo> GetLocalChapterList()
    {
        return m_localChapterList;
    }
    /// <summary>
    ///  find index of all the chapters.
    /// </summary>
    public int GetChapterIndex(int chapterId)
    {
        for (int i = 0; i < m_localChapterList.Count; ++i)
        {
            if (m_localChapterList[i].m_id == chapterId)
            {
                return i;
            }
        }
        return -1;
    }
    public KKLocalChapterInfo GetChapterInfo(int chapterId)
    {
        for (int i = 0; i < m_localChapterList.Count; ++i)
        {
            if (m_localChapterList[i].m_id == chapterId)
            {
                return m_localChapterList[i];
            }
        }
        return null;
    }

    public KKLocalChapterInfo GetChapterInfoByLevelId(int levelId)
    {
        // GetLocalLevelInfo returns null for an unknown id, and the next line dereferences it, so
        // the level must exist in the local data.
        KKLocalLevelInfo levelInfo = GetLocalLevelInfo(levelId);
        return GetChapterInfo(levelInfo.m_chapterId);
    }

    /// <summary>
    /// Replaces the whole local chapter list with the file's list, then reloads the map coordinates
    /// so both come from the same load.
    /// </summary>
    public void LoadLocalData()
    {
        KKLocalChapterList chapterList = new KKLocalChapterList();
        KKFileUtils.ReadPbFile<KKLocalChapterList>("/Xml/RC2/chapter.pb", chapterList);

        m_localChapterList = chapterList.m_dataList;
        LoadChapterMapCoor();
    }

    /// <summary>
    /// Walks each chapter element under the root, and within it each position element, parsing each
    /// position's text into a Vector2 in file order.
    /// </summary>
    private void LoadChapterMapCoor()
    {
        m_chapterMapCoorList.Clear();
        string xmlString = KKFileUtils.ReadXmlFile("/Xml/RC2/ChapterMapCoor.rc2");
        TBXML xml = new TBXML(xmlString);
        TBXML.TBXMLElement root = xml.GetRootXMLElement();
        TBXML.TBXMLElement chapter = xml.childElement("chapter", root);
        do
        {
            TBXML.TBXMLElement position = xml.childElement("position", chapter);
            // Each chapter gets ten slots, and any slot past the chapter's last position keeps the
            // zero vector.
            Vector2[] positionArray = new Vector2[10];
            int count = 0;
            do
            {
                string coorString = xml.textForElement(position);
                Vector2 coor = KKUtils.ParseVector2(coorString);
                positionArray[count++] = coor;
                position = position.nextSibling;
            } while (position!=null);
            m_chapterMapCoorList.Add(positionArray);
            chapter = chapter.nextSibling;
        } while (chapter!=null);
    }

    /// <summary>
    /// Searches chapters in order and returns the first level with the id, or null when none
    /// matches.
    /// </summary>
    public KKLocalLevelInfo GetLocalLevelInfo(int levelId)
    {
        List<KKLocalChapterInfo> chapterList = GetLocalChapterList();
        List<KKLocalLevelInfo> levelList = null;
        for (int i = 0; i < chapterList.Count; i++)
        {
            levelList = chapterList[i].m_levelInfoList;
            for (int j = 0; j < levelList.Count; j++)
            {
                if (levelList[j].m_id == levelId)
                {
                    return levelList[j];
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// Gives the chapter's position in the local list, not its id, and -1 when no chapter holds the
    /// level.
    /// </summary>
    public int GetChapterIndexByLevelId(int levelId)
    {
        List<KKLocalChapterInfo> chapterList = GetLocalChapterList();
        List<KKLocalLevelInfo> levelList = null;
        for (int i = 0; i < chapterList.Count; i++)
        {
            levelList = chapterList[i].m_levelInfoList;
            for (int j = 0; j < levelList.Count; j++)
            {
                if (levelList[j].m_id == levelId)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    
	public Vector2 GetLevelPointCoor(int chapterIndex, int levelIndex)
    {
        Vector2 coor = m_chapterMapCoorList[chapterIndex][levelIndex];
        // Scales by 1.25, moves the origin to the screen centre and flips y. For example, a stored
        // (512, 288) becomes (0, 0), and a stored (0, 0) becomes (-640, 360).
        return new Vector2(coor.x * 1.25f - 640f, 360f - coor.y * 1.25f);
    }
    
}
