/*
 * Shows a character's skills in a grid and drives the study and recall sub-panels around it.
 * Show(characterSlotData) splits the character's server skills into in-use and replaced lists,
 * then fills up to four grid slots with owned skills followed by locked grow skills. Those lists
 * later filter the study box (SetStudyBoxSkillList) and the unlocked-grow list
 * (SetUnLockGrowSkillList), so Show must run before either. The study button hides the character
 * show panel, found by name, and the close button restores it. While the panel is enabled,
 * backpack updates from the network refresh the skill-book count and the red point.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;
public class KKUICharacterSkillPanel : MonoBehaviour
{
    public GameObject m_skillItemPrefab;
    public UILabel m_skillNameLabel;
    public UILabel m_skillDescLabel;

    public UIGrid m_skillItemGrid;
    public GameObject m_skillReviewBtn;
    public UISprite m_skillBookSprite;
    public UILabel m_skillBookTotalLabel;
    public GameObject m_redPoint;

    public KKUICharacterBaseItem m_currCharacterSlotData;

    private bool m_isShowUpgradePanel;

    private List<GameObject> m_skillItemList = new List<GameObject>();

    //--------------重构技能面板
    public List<protocol.Skill> m_usingSkillList = new List<protocol.Skill>();
    /// <summary>
    /// Holds the character's skills whose using flag is false; like m_usingSkillList, it is rebuilt
    /// by Show(characterSlotData) and read by the study filters.
    /// </summary>
    public List<protocol.Skill> m_replaceedSkillList = new List<protocol.Skill>();

    /// <summary>
    /// Items created by CreateSkillItem(protocol.Skill, ...) in the skill grid; destroyed and
    /// cleared at the start of each Show(characterSlotData).
    /// </summary>
    public List<GameObject> m_usingSkillItemList = new List<GameObject>();
    /// <summary>
    /// Grow-skill items built under the caller's parent by SetUnLockGrowSkillList.
    /// </summary>
    public List<GameObject> m_studySkillItemList = new List<GameObject>();
    private List<GameObject> m_studyBoxSkillItemList = new List<GameObject>(); 

    public List<GameObject> m_replaceUsingSkillItemList = new List<GameObject>();

    public List<int> m_sortSkillIdList = new List<int>();

    public enum SKILLBTNTYPE{
        E_RECALL,
        E_STUDY,
        E_NONE
    }
    /// <summary>
    /// Set to E_STUDY or E_RECALL by the matching button handlers.
    /// </summary>
    public SKILLBTNTYPE m_skillBtnType = SKILLBTNTYPE.E_NONE;

    public GameObject m_growSkillItemPrefab;

    public UIGrid m_growSkillNode;

    public UIGrid m_studyBoxSkillNode;

    public GameObject m_studySkillBtn;
    public GameObject m_studyPanel;
    public GameObject m_studyBoxSkillPanel;
    public GameObject m_studySkillPanel;
    public GameObject m_replaceSkillPanel;
    public GameObject m_closeStudyBtn;

    private GameObject m_characterShowPanel;

    /// <summary>
    /// Passed to KKUICharacterGrowSkillItem.Create to say which kind of entry it shows: an unlocked
    /// grow skill, a learnable skill whose book is owned, or a learnable skill without its book.
    /// </summary>
    public enum SKILLTYPE{
        E_GROW_SKILL,
        E_STUDY_SKILL,
        E_LOCK_STUDY_SKILL
    }

    public GameObject m_studyBoxNull;
    public GameObject m_studyPanelNull;

    public GameObject m_recallSkillBtn;
    public GameObject m_recallSkillPanel;

    /// <summary>
    /// Original local position and clip offset of the study box scroll panel, cached in Awake so
    /// ResetBoxNode can scroll it back to the start.
    /// </summary>
    private Vector3 m_studyBoxPanelPos;
    private Vector2 m_studyBoxClipPos;

    private void Awake()
    {

        Messenger.AddListener(KKMacro.CST_CHARACTER_STAR_LV_UP, UpdateStarLv);
        // The battle-review button exists only when viewing the player's own building.
        if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_PLAYER_SELF)
        {
            m_skillReviewBtn.SetActive(true);
            UIEventListener.Get(m_skillReviewBtn).onClick = GoReviewAction;
        }
        else
        {
            m_skillReviewBtn.SetActive(false);
        }
        // The skill-book icon and the count in UpdateSkillBookInfo both use item id 110000022.
        m_skillBookSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(110000022);
        m_skillBookSprite.spriteName = 110000022.ToString();
        UpdateSkillBookInfo();

        UIEventListener.Get(m_studySkillBtn).onClick = StudySkillListen;
        UIEventListener.Get(m_closeStudyBtn).onClick = CloseStudyListen;
        UIEventListener.Get(m_recallSkillBtn).onClick = RecallListen;

        m_studyBoxPanelPos = m_studyBoxSkillNode.transform.parent.transform.localPosition;
        m_studyBoxClipPos = m_studyBoxSkillNode.transform.parent.transform.GetComponent<UIPanel>().clipOffset;
    }

    private void OnEnable()
    {
        // Registered on enable and removed on disable, so backpack updates are handled only while
        // the panel is active; Show() also runs on each enable.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Show();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    private void OnDestroy()
    {
        // The star-level listener added in Awake lives until destroy, unlike the network one.
        Messenger.RemoveListener(KKMacro.CST_CHARACTER_STAR_LV_UP, UpdateStarLv);
    }

    private void UpdateSkillBookInfo()
    {
        ItemMsg pbItemInfo = KKItemDataMgr.SharedInstance().GetPbItemInfo(110000022);
        // No backpack record for the book means none is owned, shown as x0.
        if (pbItemInfo == null)
        {
            m_skillBookTotalLabel.text = "x0";
            return;
        }

        m_skillBookTotalLabel.text = "x" + pbItemInfo.itemCount.ToString();
    }

    /// <summary>
    /// 回顾战斗
    /// </summary>
    /// <param name="go"></param>
    private void GoReviewAction(GameObject go)
    {
        // Sets static state read by the BattleActionView scene: the character to review, and an
        // instance with the single map map_01_01. UI windows are hidden before the scene loads.
        KKSkillActionReviewMgr.m_staLocalCharacter = m_currCharacterSlotData.m_localCharacter;
        KKInstanceItem.Info instance1 = new KKInstanceItem.Info();
        instance1.m_mapIdNameList.Add("map_01_01");
        KKBattleDataMgr.SharedInstance().m_currInstanceInfo = instance1;
        Messenger.Broadcast<bool>(KKMacro.CST_UIWINDOW_VISABLE, false);
        AsyncLoadingScene.LoadingScene("BattleActionView");
    }

    private void UpdateStarLv()
    {
    }

    private void SkillItemOnToggle()
    {
        // UIToggle.current is set only while NGUI runs a toggle's callback, so this works only as
        // such a handler; only a toggle turning on updates the labels.
        bool isOn = UIToggle.current.value;
        KKUICharacterSkillItem skillItem = UIToggle.current.transform.GetComponent<KKUICharacterSkillItem>();
        if (skillItem != null) {
            if (isOn) {
                SetSkillInfo(skillItem);
            }
        }
    }

    private void SetSkillInfo(KKUICharacterSkillItem skillItem)
    {
        // Active and passive skills are looked up in different tables by the same m_skillId.
        if (!skillItem.m_isPassive) {
            LocalDataProto.KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(skillItem.m_skillId);
            m_skillNameLabel.text = skillInfo.m_name;
            m_skillDescLabel.text = skillInfo.m_desc;
         }
        else {
            LocalDataProto.KKLocalPassiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetPassiveSkillInfo(skillItem.m_skillId);
            m_skillNameLabel.text = skillInfo.m_name;
            m_skillDescLabel.text = skillInfo.m_desc;
        }
    }

    private void CreateSkillItem(int index, int skillId, KKSkillInfo.SkillType skillType)
    {
    }

    private void CreateSkillItem(int index, int skillId, KKSkillInfo.SkillType skillType, bool isGrey, bool isShowUpgradeBtn)
    {
    }

    private void Show()
    {

        if (m_currCharacterSlotData != null) {
        }
    }

    public void Show(KKUICharacterBaseItem characterSlotData, bool isShowImprAllBtn)
    {
        m_currCharacterSlotData = characterSlotData;
        m_isShowUpgradePanel = isShowImprAllBtn;

        KKUtils.DestroyGoList(m_skillItemList);
        // The highest form of the character supplies greyed entries for skill slots the current
        // form has empty.
        KKLocalCharacterInfo highCharacterInfo = KKCharacterDataMgr.SharedInstance().GetLocalHighestCharacter(m_currCharacterSlotData.m_localCharacter);

        /// 实例化技能item
        int index = 0;
        // index advances only when an item is created, so positions stay contiguous; a reference
        // of zero or less means the slot is empty.
        if (m_currCharacterSlotData.m_localCharacter.m_superSkillReference > 0) {
            CreateSkillItem(index++, m_currCharacterSlotData.m_localCharacter.m_superSkillReference, KKSkillInfo.SkillType.E_SUPER_SKILL, false, isShowImprAllBtn);
        }
        if (m_currCharacterSlotData.m_localCharacter.m_normalSkillReference > 0) {
            CreateSkillItem(index++, m_currCharacterSlotData.m_localCharacter.m_normalSkillReference, KKSkillInfo.SkillType.E_NORMAL_SKILL, false, isShowImprAllBtn);
        }
        else {
            // Without its own normal skill, the highest form's normal skill is shown greyed
            // (isGrey true).
            CreateSkillItem(index++, highCharacterInfo.m_normalSkillReference, KKSkillInfo.SkillType.E_NORMAL_SKILL, true, isShowImprAllBtn);
        }
        // Each passive slot shows the character's own skill, else the highest form's skill greyed,
        // else nothing. highCharacterInfo.m_passiveSkillList must be at least as long as the
        // character's list. Example: own [0, 5] and highest [3, 7] give 3 greyed, then 5 normal.
        for (int i = 0; i < m_currCharacterSlotData.m_localCharacter.m_passiveSkillList.Count; i++) {
            if (m_currCharacterSlotData.m_localCharacter.m_passiveSkillList[i] > 0) {
                CreateSkillItem(index++, m_currCharacterSlotData.m_localCharacter.m_passiveSkillList[i], KKSkillInfo.SkillType.E_PASSIVE_SKILL, false, isShowImprAllBtn);
            }
            else if (highCharacterInfo.m_passiveSkillList[i] > 0) {
                CreateSkillItem(index++, highCharacterInfo.m_passiveSkillList[i], KKSkillInfo.SkillType.E_PASSIVE_SKILL, true, isShowImprAllBtn);
            }
        }
        CheckRedPoint();
        // Without the improve-all option, the skill-book counter and red point are hidden, after
        // CheckRedPoint may already have turned the dot on.
        if (!isShowImprAllBtn) {
            m_skillBookSprite.transform.parent.gameObject.SetActive(false);
            KKUtils.ActiveGameObject(m_redPoint, false);
        }
    }

    public void CheckRedPoint()
    {
        // Cleared first, then turned on by the first item whose CheckRedPoint returns true for the
        // current card; later items are not checked.
        m_redPoint.SetActive(false);
        for(int i = 0; i < m_skillItemList.Count; i++) {
            KKUICharacterSkillItem skillItem = m_skillItemList[i].GetComponent<KKUICharacterSkillItem>();
            if (skillItem.CheckRedPoint(m_currCharacterSlotData.GetCardInfo())){
                m_redPoint.SetActive(true);
                break;
            }
        }
    }

    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        KKNetworkProtocol.ProtocolId cmd = msgCntx.msgType;
        switch (cmd) {
            case KKNetworkProtocol.ProtocolId.E_UPDATE_BACKPACK_7002:
                // Only successful backpack updates (code 0) refresh. CheckRedPoint runs 0.3 s
                // later through Invoke by method name, so it must keep that name.
                if (msgCntx.code == 0) {
                    UpdateSkillBookInfo();
                    Invoke("CheckRedPoint", 0.3f);
                }
                break;
        }
    }

    private void CreateSkillItem(protocol.Skill skillInfo, bool locked, int lockLv)
    {
        // Each item is parented to the skill grid at zero offset and scale one; the grid's later
        // reposition lays them out.
        GameObject go = Instantiate(m_skillItemPrefab) as GameObject;
        go.transform.parent = m_skillItemGrid.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        KKUICharacterSkillItem skillItem = go.GetComponent<KKUICharacterSkillItem>();
        skillItem.Create(skillInfo, locked, lockLv);
        m_usingSkillItemList.Add(go);
    }

    private void ClearUsingSkillItemList()
    {    
        for(int i = 0; i < m_usingSkillItemList.Count;i++){
            // DestroyImmediate removes the items at once rather than at end of frame, so they are
            // gone when the grid is next repositioned.
            DestroyImmediate(m_usingSkillItemList[i]);
        }
        m_usingSkillItemList.Clear();
    }

    public void Show(KKUICharacterBaseItem characterSlotData)
    {
        // Rebuilds the grid from the character's server skills; the lists it fills are read later
        // by the study and grow-skill filters.
        m_currCharacterSlotData = characterSlotData;

        m_usingSkillList.Clear();
        m_replaceedSkillList.Clear();
        ClearUsingSkillItemList();

        //---归类技能
        if (characterSlotData.m_pbCharacter.skills.Count > 0)//有技能
        {
            //----先分类，再排序
            for (int i = 0; i < characterSlotData.m_pbCharacter.skills.Count; i++)
            {               
                // Skills flagged using are skipped here; the rest form m_replaceedSkillList.
                if (characterSlotData.m_pbCharacter.skills[i].@using)//在上阵技能
                {
                    continue;                    
                }
                m_replaceedSkillList.Add(characterSlotData.m_pbCharacter.skills[i]);       
            }
            // m_usingSkillList is filled, in order, from whatever SortSkill returns for the full
            // skill list.
            List<protocol.Skill> m_tmpList = KKCharacterDataMgr.SortSkill(characterSlotData.m_pbCharacter.skills);
            for (int i = 0; i < m_tmpList.Count; i++)
            {
                m_usingSkillList.Add(m_tmpList[i]);
            }
        }
        // The grid has four slots. With fewer skills, the remaining slots are filled with locked
        // grow skills that show their demand level. Both branches create min(growSkills.Count, 4 -
        // m_usingSkillList.Count) locked items. Example: 1 skill and 5 grow skills give 3 locked
        // items; 1 skill and 1 grow skill give 1.
        if (m_usingSkillList.Count < 4) // 没满足四个技能   通过等级开启生长技能
        {
            for (int i = 0; i < m_usingSkillList.Count; i++)
            {
                CreateSkillItem(m_usingSkillList[i], false, 0);
            }
            int growSkillRefId = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(characterSlotData.m_pbCharacter.cardId).m_growSkillReference;
            List<KKLocalCharacterGrowSkillInfo> growSkills = KKCharacterDataMgr.SharedInstance().GetLockGrowSkillList(growSkillRefId, characterSlotData.m_pbCharacter.level);
            if (growSkills.Count >= 4 - m_usingSkillList.Count)
            {
                for (int i = 0; i < 4 - m_usingSkillList.Count; i++)
                {
                    // A bare Skill carrying only the id is enough for a locked entry.
                    protocol.Skill tmpSkill = new protocol.Skill();
                    tmpSkill.skillId = growSkills[i].m_skillId;
                    CreateSkillItem(tmpSkill, true, growSkills[i].m_demandLevel);
                }
            }
            else
            {
                for (int i = 0; i < growSkills.Count; i++)
                {
                    protocol.Skill tmpSkill = new protocol.Skill();
                    tmpSkill.skillId = growSkills[i].m_skillId;
                    CreateSkillItem(tmpSkill, true, growSkills[i].m_demandLevel);
                }
            }
          
        }
        else
        {
            // With four or more skills, all are shown and no grow skills are added.
            for (int i = 0; i < m_usingSkillList.Count; i++)
            {
               
                CreateSkillItem(m_usingSkillList[i], false, 0);
            }
        }

        // The grid keeps insertion order and snaps into place without animation; ChangePveCardNode
        // is invoked by name 0.2 s later.
        m_skillItemGrid.sorting = UIGrid.Sorting.None;
        m_skillItemGrid.animateSmoothly = false;
        m_skillItemGrid.repositionNow = true;
        Invoke("ChangePveCardNode", 0.2f);
    }

    private void ChangePveCardNode()
    {
    }

    /// <summary>
    /// 学习技能-进入技能的学习界面
    /// </summary>
    /// <param name="go"></param>
    public void StudySkillListen(GameObject go)
    {
        m_skillBtnType = SKILLBTNTYPE.E_STUDY;
        // The character show panel is found by its instantiated name and cached for
        // CloseStudyListen, which reactivates it, so a study open must come before a close.
        m_characterShowPanel = GameObject.Find("CharacterShowPanel(Clone)");
        m_characterShowPanel.SetActive(false);
        m_studyPanel.SetActive(true);
        SetStudyBoxSkillList();
    }

    /// <summary>
    /// 学习技能-关闭技能学习界面
    /// </summary>
    /// <param name="go"></param>
    public void CloseStudyListen(GameObject go)
    {
        m_characterShowPanel.SetActive(true);
        m_studyPanel.SetActive(false);
    }

    /// <summary>
    /// 重构 -回溯打开回溯界面
    /// </summary>
    /// <param name="go"></param>
    public void RecallListen(GameObject go)
    {
        m_skillBtnType = SKILLBTNTYPE.E_RECALL;
        m_recallSkillPanel.SetActive(true);
        // The recall panel receives the current character's server data.
        m_recallSkillPanel.GetComponent<KKCharacterRecallPanel>().Show(m_currCharacterSlotData.m_pbCharacter);
    }

    private void SetStudySkillPanel()
    {
    }
    //-------------技能学习界面数据

    /// <summary>
    /// 将可学习和已学习的归类显示   根据已经上阵的技能做排除
    /// </summary>
    private void SetStudyBoxSkillList()
    {
        // Builds two lists from the character's study skills at its level, both excluding skills
        // already in use. Skills whose book (the m_studyMachine item) the player owns are shown as
        // E_STUDY_SKILL; those without the book are shown as E_LOCK_STUDY_SKILL. Example:
        // learnable A, B and C, with A in use and C's book in the backpack, give C as studyable
        // and B as locked.
        int studyRefId = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_currCharacterSlotData.m_pbCharacter.cardId).m_studySkillReference; 
        List<KKLocalCharacterStudySkillInfo> studyList = KKCharacterDataMgr.SharedInstance().GetStudySkillList(studyRefId,m_currCharacterSlotData.m_pbCharacter.level);
        List<KKLocalActiveSkillInfo> canStudyList = new List<KKLocalActiveSkillInfo>();
        List<KKLocalActiveSkillInfo> hadStudyList = new List<KKLocalActiveSkillInfo>();
        for (int i = 0; i < studyList.Count; i++)
        {
            KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(studyList[i].m_skillId);
            // Only skills with a positive m_studyMachine can be learned from a book; the others
            // are dropped.
            if (skillInfo.m_studyMachine > 0)
            {
                canStudyList.Add(skillInfo);
            }
        }
        
        List<ItemMsg> userItem = KKItemDataMgr.SharedInstance().GetPbItemList();
        List<KKLocalActiveSkillInfo> sortUserItem = new List<KKLocalActiveSkillInfo>();
        for (int i = 0; i < canStudyList.Count; i++)
        {
            hadStudyList.Add(canStudyList[i]);
        }

        List<KKLocalActiveSkillInfo> tmpList = new List<KKLocalActiveSkillInfo>();
        for(int i  = 0;i < canStudyList.Count;i++){

            for (int j = 0; j < m_usingSkillList.Count; j++)
            {
                // Entries matching an in-use skill are collected here, then removed from
                // hadStudyList below.
                if (canStudyList[i].m_id == m_usingSkillList[j].skillId) // 移除已经上阵的技能
                {
                    tmpList.Add(canStudyList[i]);
                }
            }
            
        }
        for (int i = 0; i < canStudyList.Count; i++) // 排除可学未学技能中的已经上阵技能
        {
            for (int j = 0; j < tmpList.Count; j++)
            {
                if (canStudyList[i].m_id == tmpList[j].m_id)
                {
                    hadStudyList.Remove(canStudyList[i]);
                }
            }
        }

        tmpList.Clear();
        // 技能书排序
        List<KKLocalActiveSkillInfo> tmpSortUserItem = new List<KKLocalActiveSkillInfo>();
        // Backpack order decides the order of studyable entries; a skill is added once per
        // backpack entry carrying its book's item id.
        for (int i = 0; i < userItem.Count; i++) {
            for(int j = 0;j < hadStudyList.Count;j++){
                if (userItem[i].itemId == hadStudyList[j].m_studyMachine)
                {
                    tmpSortUserItem.Add(hadStudyList[j]);
                }
            }
        }
 

        for(int i = 0;i < hadStudyList.Count;i++){
            for (int j = 0; j < tmpSortUserItem.Count; j++)
            {
                if (hadStudyList[i].m_id == tmpSortUserItem[j].m_id)
                {
                    tmpList.Add(hadStudyList[i]);
                }
            }
        }
        // Walks backwards so removing an entry does not shift unvisited indices; break moves on
        // once that entry is removed.
        for (int i = hadStudyList.Count - 1; i >= 0; i--)
        {
            for (int j = 0; j < tmpList.Count; j++)
            {
                if (hadStudyList[i].m_id == tmpList[j].m_id)
                {
                    hadStudyList.Remove(hadStudyList[i]);
                    break;
                }
            }
        }

        ClearStudyBoxList();
        // The empty-box placeholder shows only when both lists are empty; either non-empty branch
        // hides it and resets the scroll.
        if (tmpSortUserItem.Count > 0)//已经学习 有技能书
        {
            m_studyBoxNull.SetActive(false);
            for (int i = 0; i < tmpSortUserItem.Count; i++)
            {
                GameObject go = Instantiate(m_growSkillItemPrefab) as GameObject;
                go.transform.parent = m_studyBoxSkillNode.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                KKUICharacterGrowSkillItem growSkillItem = go.GetComponent<KKUICharacterGrowSkillItem>();
                growSkillItem.Create(tmpSortUserItem[i].m_id, SKILLTYPE.E_STUDY_SKILL);
                m_studyBoxSkillItemList.Add(go);
            }
            ResetBoxNode();
        }
        if (hadStudyList.Count > 0)
        {
            m_studyBoxNull.SetActive(false);
            for (int i = 0; i < hadStudyList.Count; i++)
            {
                GameObject go = Instantiate(m_growSkillItemPrefab) as GameObject;
                go.transform.parent = m_studyBoxSkillNode.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                KKUICharacterGrowSkillItem growSkillItem = go.GetComponent<KKUICharacterGrowSkillItem>();
                growSkillItem.Create(hadStudyList[i].m_id, SKILLTYPE.E_LOCK_STUDY_SKILL);
                m_studyBoxSkillItemList.Add(go);
            }
            ResetBoxNode();
        }
        else
        {
            m_studyBoxNull.SetActive(tmpSortUserItem.Count == 0);
        }
    }

    /// <summary>
    /// 归位
    /// </summary>
    private void ResetBoxNode()
    {
        // A SpringPanel left on the scroll panel would keep moving it, so it is destroyed before
        // the position and clip offset are restored to the values cached in Awake.
        if (m_studyBoxSkillNode.transform.parent.transform.GetComponent<SpringPanel>() != null)
        {
            Destroy(m_studyBoxSkillNode.transform.parent.transform.GetComponent<SpringPanel>());
        }
        m_studyBoxSkillNode.transform.parent.transform.localPosition = m_studyBoxPanelPos;
        m_studyBoxSkillNode.transform.parent.transform.GetComponent<UIPanel>().clipOffset = m_studyBoxClipPos;
        m_studyBoxSkillNode.repositionNow = true;
    }

    private void ClearStudyBoxList()
    {
        for (int i = 0; i < m_studyBoxSkillItemList.Count; i++)
        {
            DestroyImmediate(m_studyBoxSkillItemList[i]);
        }
        m_studyBoxSkillItemList.Clear();
    }

    /// <summary>
    /// 得到已激活未学习的技能并显示已学习的不再显示
    /// </summary>
    /// <param name="parent"></param>
    public void SetUnLockGrowSkillList(GameObject parent)
    {
        // Runs only when the character shows four or more skills; otherwise the parent's existing
        // items and placeholder are left untouched.
        if (m_usingSkillList.Count >= 4)
        {
            // Reads the grow-skill reference and gets the grow skills unlocked at the character's
            // level.
            int studyRefId = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_currCharacterSlotData.m_pbCharacter.cardId).m_growSkillReference; 
            List<KKLocalCharacterGrowSkillInfo> growList = KKCharacterDataMgr.SharedInstance().GetUnLockGrowSkillList(studyRefId, m_currCharacterSlotData.m_pbCharacter.level); 
            List<protocol.Skill> tmpItems = new List<protocol.Skill>();
            List<protocol.Skill> tmpItems1 = new List<protocol.Skill>();
            //两者重合的  技能书 和  未使用   从未生长的列表中移除
            for (int i = 0; i < m_replaceedSkillList.Count; i++)
            {
                // tmpItems collects not-in-use skills, and tmpItems1 in-use skills, that match an
                // unlocked grow skill.
                for (int j = 0; j < growList.Count; j++)
                {
                    if (m_replaceedSkillList[i].skillId == growList[j].m_skillId)
                    {
                        tmpItems.Add(m_replaceedSkillList[i]);
                    }
                }
            }
            for (int i = 0; i < m_usingSkillList.Count; i++)
            {
                for (int j = 0; j < growList.Count; j++)
                {
                    if (m_usingSkillList[i].skillId == growList[j].m_skillId)
                    {
                        tmpItems1.Add(m_usingSkillList[i]);
                    }
                }
            }

            List<KKLocalCharacterGrowSkillInfo> tmpGrowList = new List<KKLocalCharacterGrowSkillInfo>(); 
            List<KKLocalCharacterGrowSkillInfo> tmpGrowList1 = new List<KKLocalCharacterGrowSkillInfo>(); 
            // tmpGrowList starts as a copy of growList. Every grow skill the character already
            // has, in use or not, is then removed, leaving the unlocked grow skills it has never
            // gained. Example: unlocked X, Y and Z, with X in use and Y replaced, leave Z.
            for(int i = 0;i < growList.Count;i++){
                tmpGrowList.Add(growList[i]);
            }
            // 与未使用技能书的技能重合部分
            for (int i = 0; i < growList.Count; i++)
            {
                for (int j = 0; j < tmpItems.Count; j++)
                {
                    if (growList[i].m_skillId == tmpItems[j].skillId)
                    {
                        tmpGrowList1.Add(growList[i]);
                    }
                }
            }
            for (int i = 0; i < growList.Count; i++)
            {
                for (int j = 0; j < tmpGrowList1.Count; j++)
                {
                    if (growList[i].m_skillId == tmpGrowList1[j].m_skillId)
                    {
                        // Remove takes the matching reference out once; a later call for an entry
                        // already removed returns false and changes nothing.
                        tmpGrowList.Remove(tmpGrowList1[j]);
                    }
                    
                }
            }

            tmpGrowList1.Clear();
            //与已使用技能书重合部分
            for (int i = 0; i < growList.Count; i++)
            {
                for (int j = 0; j < tmpItems1.Count; j++)
                {
                    if (growList[i].m_skillId == tmpItems1[j].skillId)
                    {
                        tmpGrowList1.Add(growList[i]);
                    }
                }
            }
            for (int i = 0; i < growList.Count; i++)
            {
                for (int j = 0; j < tmpGrowList1.Count; j++)
                {
                    if (growList[i].m_skillId == tmpGrowList1[j].m_skillId)
                    {
                        tmpGrowList.Remove(tmpGrowList1[j]);
                    }
                }
            }
            ClearStudySkillItemList();
            if (tmpGrowList.Count > 0)
            {
                for (int i = 0; i < tmpGrowList.Count; i++)
                {
                    GameObject go = Instantiate(m_growSkillItemPrefab) as GameObject;
                    go.transform.parent = parent.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    go.SetActive(true);
                    KKUICharacterGrowSkillItem growSkillItem = go.GetComponent<KKUICharacterGrowSkillItem>();
                    growSkillItem.Create(tmpGrowList[i].m_skillId,SKILLTYPE.E_GROW_SKILL);
                    m_studySkillItemList.Add(go);
                }
                // New items are laid out by the parent's UIGrid, and the placeholder stays hidden
                // while any exist.
                parent.GetComponent<UIGrid>().repositionNow = true;
                m_studyPanelNull.SetActive(false);
            }
            else
            {
                m_studyPanelNull.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 清理界面可见数据
    /// </summary>
    public void ClearStudySkillItemList()
    {
        // Called before each rebuild in SetUnLockGrowSkillList, so entries do not accumulate
        // across calls.
        for (int i = 0; i < m_studySkillItemList.Count; i++)
        {
            DestroyImmediate(m_studySkillItemList[i]);
        }
        m_studySkillItemList.Clear();
    }
	
}
