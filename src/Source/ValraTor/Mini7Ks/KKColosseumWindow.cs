/*
 * Shows a queue of newly unlocked combine skills, one page at a time. Create loads the window
 * prefab and passes a list of entries to Show, which displays the first entry and then removes it
 * from that list. The window keeps the same list object, so the next button shows the following
 * entry. When only one entry is left, the view button replaces the next button. Each page builds
 * two character slots from the entry's characters and fills in the skill name, the level-1
 * description and the group icon.
 */
using UnityEngine;
using System.Collections.Generic;
using protocol;
using LocalDataProto;

public class KKNewFetterComingWindow : MonoBehaviour
{
    public UILabel m_skillNameLabel;
    public UILabel m_descLabel;
    public GameObject m_slotsRoot;
    public GameObject m_viewBtn;
    public GameObject m_nextBtn;
    public GameObject m_bgCollider;
    public UISprite m_iconSprite;
    /// <summary>
    /// Same list object the caller passed to Show. Entries are removed from it as they are
    /// displayed, so it holds only the pages not yet shown.
    /// </summary>
    private List<KKNewFetterComingInfo> m_fetterInfoList;

    /// <summary>
    /// Slot objects built by the last Show call; they are handed to KKUtils.DestroyGoList at the
    /// start of the next one.
    /// </summary>
    private List<GameObject> slotGoList = new List<GameObject>();

    void Start()
    {
        UIEventListener.Get(m_viewBtn).onClick = GoFetterWindow;
        UIEventListener.Get(m_nextBtn).onClick = ShowNextFetter;
        UIEventListener.Get(m_bgCollider).onClick = CloseWindow;
    }

    private void CloseWindow(GameObject go)
    {
        m_fetterInfoList.Clear();
        Destroy(gameObject);
    }

    private void GoFetterWindow(GameObject go)
    {
        // Clearing the list also empties the caller's list, since both are the same reference.
        m_fetterInfoList.Clear();
        Destroy(gameObject);
        KKHeroesWindow.CreateAndShowFetterWindow();
    }

    private void ShowNextFetter(GameObject go)
    {
        Show(m_fetterInfoList);
    }

    public void Show(KKLocalCombineSkillInfo skillInfo, KKLocalCharacterInfo firstCharacter, KKLocalCharacterInfo secondCharacter)
    {
        KKUtils.DestroyGoList(slotGoList);
        // Two passes: i = 0 uses firstCharacter and i = 1 uses secondCharacter.
        for (int i = 0; i < 2; ++i)
        {
            KKLocalCharacterInfo info = firstCharacter;
            if (i == 1)
            {
                info = secondCharacter;
            }

            protocol.Card digimon = new protocol.Card();
            // The slot's id is the character id offset by 10000, while cardId stays the character
            // id.
            digimon.id = info.m_id + 10000;
            digimon.cardId = info.m_id;            
            GameObject slotGo = KKUICharacterReviewSlot.CreateByCardInfo(digimon, false);
            slotGo.transform.parent = m_slotsRoot.transform;
            // Places the slots at x = -52 and x = 88 (i * 140 - 52), both at y = -20; their names
            // become slot00 and slot01.
            slotGo.transform.localPosition = new Vector3(i * 140 - 52, -20, 0);
            slotGo.transform.localScale = Vector3.one;
            slotGo.name = string.Format("slot{0:D2}", i);
            var slotCS = slotGo.GetComponent<KKUICharacterReviewSlot>();
            slotCS.m_slotIndex = i;

            slotCS.HideAmountLabel(true);
            slotCS.HideImproveLv(true);
            slotCS.HideLvLabel(true);
            slotCS.HideStars(true);
            slotGoList.Add(slotGo);
        }

        KKLocalActiveSkillInfo skill = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skillInfo.m_skillId);
        // Level is fixed at 1 for both the name label and the description.
        m_skillNameLabel.text = string.Format("{0} Lv.{1}", skill.m_name, 1);
        m_descLabel.text = KKSkillDataMgr.GetCombineSkillDesc(skill, 1);
        m_iconSprite.spriteName = skillInfo.m_groupId.ToString();
    }

    public void Show(List<KKNewFetterComingInfo> infoList)
    {
        m_fetterInfoList = infoList;
        // Count is taken before the removal below. With three entries, the next button shows for
        // counts 3 and 2, and the view button shows for the last entry (count 1).
        if (m_fetterInfoList.Count > 1)
        {
            m_nextBtn.SetActive(true);
            m_viewBtn.SetActive(false);
        }
        else
        {
            m_nextBtn.SetActive(false);
            m_viewBtn.SetActive(true);
        }
        // Requires at least one entry; on an empty list infoList[0] throws.
        Show(infoList[0].m_skillInfo, infoList[0].m_firstCharacter, infoList[0].m_secondCharacter);
        m_fetterInfoList.RemoveAt(0);
    }

    public static void TestCase_CreateOne()
    {
        List<KKNewFetterComingInfo> infoList = new List<KKNewFetterComingInfo>();
        KKNewFetterComingInfo info = new KKNewFetterComingInfo();
        info.m_skillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(170100002);
        info.m_firstCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(170100002);
        info.m_secondCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(170100431);
        infoList.Add(info);
        Create(infoList);
    }

    public static void TestCase_CreateLot()
    {
        List<KKNewFetterComingInfo> infoList = new List<KKNewFetterComingInfo>();
        // i = 0 keeps the default pair, while i = 1 and i = 2 swap in other pairs; the combine
        // skill is looked up by cardA.
        for (int i = 0; i < 3; ++i)
        {
            int cardA = 170100013;
            int cardB = 170100420;
            if (i == 1)
            {
                cardA = 170100002;
                cardB = 170100431;
            }
            else if (i == 2)
            {
                cardA = 170100112;
                cardB = 170100255;
            }
            KKNewFetterComingInfo info = new KKNewFetterComingInfo();
            info.m_skillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(cardA);
            info.m_firstCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardA);
            info.m_secondCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardB);
            infoList.Add(info);
        }
        Create(infoList);
    }

    public static void Create(List<KKNewFetterComingInfo> infoList)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/NewFetterWindow_UI Root"));
        go.transform.position = new Vector3(-10001, -100001, 19999);

        KKNewFetterComingWindow ccs = go.GetComponent<KKNewFetterComingWindow>();
        ccs.Show(infoList);
    }
}
