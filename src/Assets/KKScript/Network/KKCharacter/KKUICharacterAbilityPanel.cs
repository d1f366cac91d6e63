/*
 * Fills the character detail panel for the character held in
 * m_characterWindow.m_currCharacterData. It shows the portrait, six stat rows, combat power, the
 * experience and HP bars, element tags and personality items, plus the combine ("fetter") skill
 * section with its upgrade cost. ShowAbility is the single refresh path. OnEnable runs it, and
 * UpdateAbility runs it again after an equip-success message or a successful equip-all or
 * improve-all response, then pops a power-increase window if power rose. The fetter part runs
 * ShowFetterInfo, then UpdateFetterInfo, then SetUpgradeConsumeData. DoUpgrade sends the upgrade
 * request, and on a success response NetworkProc schedules LevelUp, which raises the shown level
 * locally. The network listener is attached only while the panel is enabled, but the equip
 * listener lives from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;
using protocol;
using KKNetworkProtocol;

/// <summary>
/// 角色属性栏目
/// </summary>
public class KKUICharacterAbilityPanel : MonoBehaviour
{
    /// <summary>
    /// Source of the character being shown; ShowAbility, ShowFetterInfo and ShowIntroInfo change
    /// nothing when its m_currCharacterData is null, so the panel keeps its previous values.
    /// </summary>
    public KKCharacterWindow m_characterWindow;
    /// <summary>
    /// Parent for the six stat rows, which CreateAttrItems destroys and rebuilds on every
    /// ShowAbility.
    /// </summary>
    public UIGrid m_attrGrid;
    /** 属性项预制体 */
    public GameObject m_attrItem;

    /** 介绍 */
    public UILabel m_introLabel;
    /** 等级 */
    public UILabel m_lvLabel;
    /// <summary>
    /// 属性数字
    /// </summary>
    public UILabel m_abilityLabel;
    /// <summary>
    /// Shows m_currCombatPower, the value UpdateAbility compares before and after a refresh.
    /// </summary>
    public UILabel m_powerLabel;
    /// <summary>
    /// Filled with GetAttrTypeText for the character's attribute type, next to m_typeSprite.
    /// </summary>
    public UILabel m_typeLabel;
    /** 名称 */
    public UILabel m_nameLabel;
    /** 模式类型 */
    public UILabel m_selfdomLabel;
    /** 经验文本 */
    public UILabel m_expLabel;
    /** 经验滚动条 */
    public UISprite m_expProgressBar;
    /** 生命文本 */
    public UILabel m_hpLabel;
    /** 标签 */
    public UILabel m_rareLabel;
    /** 图鉴 */
    public UILabel m_tujianLabel;
    /** 生命滚动条 */
    public UISlider m_hpProgressBar;
    /** 类型 */
    public UISprite m_typeSprite;
    /** 肖像 */
    public UISprite m_portraitSprite;

    /// <summary>
    /// Made active whenever ShowFetterInfo finds a combine skill; ShowIntroInfo hides it when there
    /// is none.
    /// </summary>
    public GameObject m_fetterPanel;
    /// <summary>
    /// Set inactive in both the fetter branch and ShowIntroInfo, so nothing in this class ever
    /// shows it.
    /// </summary>
    public GameObject m_introPanel;

    /// <summary>
    /// Template cloned three times into each of the two get-way grids by CreateGetWayItemList.
    /// </summary>
    public GameObject m_getWayItem;
    /// <summary>
    /// Holds the clones in m_selfGetWayList; ShowSummonBtns toggles them.
    /// </summary>
    public UIGrid m_selfGetWayGrid;
    /// <summary>
    /// Holds the clones in m_fetterGetWayList; ShowFetterSummonBtns toggles them for the partner
    /// character.
    /// </summary>
    public UIGrid m_fetterGetWayGrid;
    /// <summary>
    /// Always three entries after Awake; index 0, 1, 2 answers to get-way codes 1, 2, 3 in the
    /// Show*SummonBtns methods.
    /// </summary>
    private List<GameObject> m_selfGetWayList = new List<GameObject>();
    private List<GameObject> m_fetterGetWayList = new List<GameObject>();

    /// <summary>
    /// Touched only when the building type is E_OTHER_PLAYER, where it is hidden together with the
    /// consume and get-way panels.
    /// </summary>
    public GameObject m_commonGetWayPanel;
    /// <summary>
    /// Parent of the single fetter slot object, which is created on first use and reused
    /// afterwards.
    /// </summary>
    public Transform m_slotsTrans;
    /** 技能图标 */
    public UISprite m_fetterSkillIcon;
    /** 技能名称 */
    public UILabel m_fetterSkillNameLabel;
    /** 技能描述 */
    public UILabel m_skillDescLabel;
    /** 升级按钮 */
    public GameObject m_upgradeSkillBtn;
    /** 所需金币 */
    public UILabel m_consumeGoldLabel;
    /** 所需强化石图标 */
    public UISprite m_consumeItemSprite;
    /** 所需强化石数量 */
    public UILabel m_consumeItemLabel;
    /// <summary>
    /// Combine skill level on display. ShowFetterInfo resets it to 1 and then takes it from the
    /// intimacy list, and LevelUp adds one after a successful upgrade response. DoUpgrade and the
    /// red point both require it to be below the player's level.
    /// </summary>
    private int m_skillLevel = 1;
    /// <summary>
    /// Shows the gold and item cost; visible only for an owned partner on the player's own view in
    /// equip-all mode.
    /// </summary>
    public GameObject m_consumePanel;
    /// <summary>
    /// Shown instead of the cost panel when the partner is not owned or when m_isShowEquipAllBtn is
    /// false.
    /// </summary>
    public GameObject m_fetterGetWayPanel;

    /// <summary>
    /// Opens KKCharacterShowAbilityWindow for the current server card.
    /// </summary>
    public GameObject m_abilityQuestBtn;
    public GameObject m_CharacterSetQuestBtn;
    public GameObject m_PropetyQuestBtn;
    /// <summary>
    /// Children are destroyed and recreated by SetCharacterPerson, one per entry from
    /// GetCharacterItemList.
    /// </summary>
    public UIGrid m_characterItemNode;
    public GameObject m_detailBtn;
    /// <summary>
    /// Only activated by the detail button here; nothing in this class hides it again.
    /// </summary>
    public KKCharacterAbilityDetail m_detailsPanel;
    /// <summary>
    /// Active only when gold, the upgrade item and the player's level all allow the next combine
    /// skill upgrade.
    /// </summary>
    public GameObject m_upgradeRedPoint;
    public UISprite m_sexIcon;
    public UISprite m_rareSprite;
    public GameObject m_propertyItem;
    public UIGrid m_propertyNode;
    /// <summary>
    /// Reads YES for any nonzero m_isFlash and NO for 0.
    /// </summary>
    public UILabel m_flashLabel;
    /// <summary>
    /// One or two element entries, rebuilt from scratch by SetCharacterProperty on every refresh.
    /// </summary>
    private List<CharacterPropertyItemdata> m_characterPropertyList = new List<CharacterPropertyItemdata>();
    /// <summary>
    /// Instantiated element tag objects, destroyed by ClearPropertyItem before each rebuild.
    /// </summary>
    private List<GameObject> m_propertyItemList = new List<GameObject>();
    /// <summary>
    /// 当前战斗力
    /// </summary>
    private int m_currCombatPower;
    /// <summary>
    /// Fetter slot component, created once under m_slotsTrans and then refilled through
    /// Create(cardInfo).
    /// </summary>
    private KKUICharacterBaseSlot m_fetterSlotCS;
    private bool m_isNoFetter = true;
    /// <summary>
    /// The six stat rows, kept in the order HP, physical damage, magical damage, physical defense,
    /// magical defense and speed; ShowAttrItems indexes 0 to 5 blindly, so CreateAttrItems must run
    /// first.
    /// </summary>
    private List<KKUICharacterAbilityItem> m_abilityItemList = new List<KKUICharacterAbilityItem>();
    /// <summary>
    /// Set by ShowFetterInfo and null for a character with no combine skill; UpdateFetterInfo and
    /// DoUpgrade read its skill and group ids.
    /// </summary>
    private LocalDataProto.KKLocalCombineSkillInfo m_skillInfo;
    /// <summary>
    /// Cost of the next combine skill level, reloaded by SetUpgradeConsumeData; DoUpgrade checks
    /// the player's gold and items against it.
    /// </summary>
    private LocalDataProto.KKLocalCombineSkillUpgradeInfo m_upgradeInfo;
    /// <summary>
    /// Remembered so that the parameterless ShowAbility (OnEnable, UpdateAbility) repeats the last
    /// mode; when false, ShowFetterInfo hides the cost panel and shows the get-way panel even for
    /// an owned partner.
    /// </summary>
    private bool m_isShowEquipAllBtn;

    /// <summary>
    /// 唤醒
    /// </summary>
    void Awake()
    {
        // Attached for the object's whole lifetime, so equip successes refresh the panel even
        // while it is disabled, unlike NetworkProc, which is attached only in OnEnable.
        Messenger.AddListener(KKMacro.CST_EQUIP_SUCC, UpdateAbility);
        UIEventListener.Get(m_detailBtn).onClick = ShowAttrDetail;
        UIEventListener.Get(m_abilityQuestBtn).onClick = AbilityListen;
        UIEventListener.Get(m_CharacterSetQuestBtn).onClick = CharacterSetListen;
        UIEventListener.Get(m_PropetyQuestBtn).onClick = PropetyListen;
        UIEventListener.Get(m_upgradeSkillBtn).onClick = DoUpgrade;
        // The cost icon is fixed to item 110000021, the same id whose owned count
        // SetUpgradeConsumeData shows.
        m_consumeItemSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(110000021);
        m_consumeItemSprite.spriteName = 110000021.ToString();

        // The get-way lists must be filled before any ShowFetterSummonBtns call indexes entries 0
        // to 2.
        CreateGetWayAllItems();
    }

    void OnDestroy()
    {
        // Pairs with the AddListener in Awake, so a destroyed panel no longer receives equip
        // messages.
        Messenger.RemoveListener(KKMacro.CST_EQUIP_SUCC, UpdateAbility);
    }
	
    void OnEnable()
    {
        // Refreshes with the mode stored by the last ShowAbility(bool) call.
        ShowAbility();
        // Removed again in OnDisable, so responses that arrive while the panel is hidden are not
        // handled here.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
    }

    /// <summary>
    /// Click handler of get-way item 0 (code 1).
    /// </summary>
    private void GoLightTemple(GameObject go)
    {
        KKExtractequipmentPanel.Create();
    }

    /// <summary>
    /// Click handler of get-way item 1 (code 2).
    /// </summary>
    private void GoActivity(GameObject go)
    {
        KKFunctionJump.EnterActivity();
    }

    /// <summary>
    /// Click handler of get-way item 2 (code 3); it always enters with argument 0.
    /// </summary>
    private void GoZodiac(GameObject go)
    {
        KKFunctionJump.EnterStarPalace(0);
    }

    /// <summary>
    /// 显示属性详情
    /// </summary>
    /// <param name="go"></param>
    private void ShowAttrDetail(GameObject go)
    {
        // Only shows the detail panel; the panel itself has to close.
        m_detailsPanel.gameObject.SetActive(true);
    }
    //初始化被召唤按钮
    private void CreateGetWayAllItems()
    {
        // Fills the fetter grid first and the self grid second, three items each.
        CreateGetWayItemList(true);
        CreateGetWayItemList(false);
    }
	
    private void CreateGetWayItemList(bool isFetter)
    {
        // The loop index picks the icon, title and click handler, so both grids hold identical
        // buttons in the same order.
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Instantiate(m_getWayItem) as GameObject;
            if (!isFetter)
            {
                go.transform.parent = m_selfGetWayGrid.transform;
                m_selfGetWayList.Add(go);
            }
            else
            {
                go.transform.parent = m_fetterGetWayGrid.transform;
                m_fetterGetWayList.Add(go); 
            }

            // Assigning transform.parent keeps the world transform, so local position and scale
            // are reset so that the clone sits in the grid's space.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.name = "WayItem" + i;
            go.SetActive(true);
            // Expects the template to have children named "Background" and "Label".
            UISprite icon = go.transform.Find("Background").GetComponent<UISprite>();
            UILabel nameLabel = go.transform.Find("Label").GetComponent<UILabel>();
            switch (i)
            {
                case 0:
                    icon.spriteName = "light_temple_icon";
                    nameLabel.text = Localization.Get("KKLIGHTTEMPLE_TITLE_9");
                    UIEventListener.Get(go).onClick = GoLightTemple;
                    break;
                case 1:
                    icon.spriteName = "activity_icon";
                    nameLabel.text = Localization.Get("ACTIVITY_TITLE_1");
                    UIEventListener.Get(go).onClick = GoActivity;
                    break;
                case 2:
                    icon.spriteName = "zodiac_icon";
                    nameLabel.text = Localization.Get("KKDRAGONCORRIDOR_TITLE_10");
                    UIEventListener.Get(go).onClick = GoZodiac;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the old rows at once, so they are no longer children of the grid
    /// when the rebuilt rows are laid out in the same frame.
    /// </summary>
    private void ClearAbilityItemList()
    {
        for (int i = 0; i < m_abilityItemList.Count; i++)
        {
            Object.DestroyImmediate(m_abilityItemList[i].gameObject);
        }
        m_abilityItemList.Clear();
    }

    /// <summary>
    /// Rebuilds exactly six rows and labels each by its index; ShowAttrItems relies on this same
    /// order.
    /// </summary>
    private void CreateAttrItems()
    {
        ClearAbilityItemList();
		
        for (int i = 0; i < 6; i++)
        {
            GameObject go = Instantiate(m_attrItem) as GameObject;
            go.transform.parent = m_attrGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            KKUICharacterAbilityItem m_uiCSItem = go.GetComponent<KKUICharacterAbilityItem>();
            switch (i)
            {
                case 0:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("HP_EX");
                    break;
                case 1:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DMG_EX");
                    break;
                case 2:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DMG_EX");
                    break;
                case 3:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("PHYSICAL_DEF_EX");
                    break;
                case 4:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("MAGICAL_DEF_EX");
                    break;
                case 5:
                    m_uiCSItem.m_attrNameLabel.text = Localization.Get("SPEED_EX");
                    break;
            }
            m_abilityItemList.Add(m_uiCSItem);
        }

        // Asks the NGUI grid to lay out its children again on its next update.
        m_attrGrid.repositionNow = true;
    }
    //设置伙伴被召唤按钮
    private void ShowSummonBtns(KKLocalCharacterInfo info)
    {
        // Hides all three buttons and then shows only those whose codes appear in
        // m_activityGetWay.
        for (int i = 0; i < 3; i++)
        {
            m_selfGetWayList[i].SetActive(false);
        }
        // Example: "1,3" shows items 0 and 2. Empty entries such as in "1,,3" are dropped, codes
        // outside 1 to 3 are ignored, and an empty string leaves all three hidden.
        string[] wikiGetWayArr = info.m_activityGetWay.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < wikiGetWayArr.Length; i++)
        {
            // Each entry is parsed as a float and then truncated, so "2.0" counts as code 2.
            int wikiGetWay = (int)KKUtils.ParseFloat(wikiGetWayArr[i]);
            switch (wikiGetWay)
            {
                case 1:
                    m_selfGetWayList[0].SetActive(true);
                    break;
                case 2:
                    m_selfGetWayList[1].SetActive(true);
                    break;
                case 3:
                    m_selfGetWayList[2].SetActive(true);
                    break;
                default:
                    break;
            }
        }
        m_selfGetWayGrid.repositionNow = true;
    }
    //设置羁绊召唤按钮
    private void ShowFetterSummonBtns(KKLocalCharacterInfo info)
    {
        // Same mapping as for the self grid, but ShowFetterInfo calls it with the partner
        // character taken from the fetter slot.
        for (int i = 0; i < 3; i++)
        {
            m_fetterGetWayList[i].SetActive(false);
        }
        string[] wikiGetWayArr = info.m_activityGetWay.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < wikiGetWayArr.Length; i++)
        {
            int wikiGetWay = (int)KKUtils.ParseFloat(wikiGetWayArr[i]);
            switch (wikiGetWay)
            {
                case 1:
                    m_fetterGetWayList[0].SetActive(true);
                    break;
                case 2:
                    m_fetterGetWayList[1].SetActive(true);
                    break;
                case 3:
                    m_fetterGetWayList[2].SetActive(true);
                    break;
                default:
                    break;
            }
        }
        m_fetterGetWayGrid.repositionNow = true;
    }

    //设置伙伴详情界面的描述（血量、物攻、魔攻、物抗、魔抗、速度）
    private void ShowAttrItems(KKCharacterAbility ability, List<KKUICharacterAbilityItem> abilityItemList, KKLocalCharacterInfo info)
    {

        // m_mainAttrType 1 to 6 highlights row m_mainAttrType - 1 with NGUI color markup
        // [FEF7C9]…[-] and its star; any other value highlights no row. Example: type 3 colors the
        // magical damage row (index 2) and clears the stars on the other five.
        KKUICharacterAbilityItem item = null;
        for (int i = 0; i < 6; i++)
        {
            item = abilityItemList[i];
            switch (i)
            {
                case 0:
                    
                    if (info.m_mainAttrType == 1)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_hp);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_hp.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                case 1:
                    if (info.m_mainAttrType == 2)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_physicalDmg);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_physicalDmg.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                case 2:
                    if (info.m_mainAttrType == 3)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_magicalDmg);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_magicalDmg.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                case 3:
                    if (info.m_mainAttrType == 4)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_physicalDef);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_physicalDef.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                case 4:
                    if (info.m_mainAttrType == 5)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_magicalDef);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_magicalDef.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                case 5:
                    if (info.m_mainAttrType == 6)
                    {
                        item.m_valueLabel.text = string.Format("[FEF7C9]{0}[-]", ability.m_speed);
                        item.ActiveStar(true);
                    }
                    else
                    {
                        item.m_valueLabel.text = ability.m_speed.ToString();
                        item.ActiveStar(false);
                    }
                    break;
                default:
                    break;
            }
        }  
    }

    private void ShowAbility()
    {
        // Repeats the mode stored by the last ShowAbility(bool) call, which is false until one is
        // made.
        ShowAbility(m_isShowEquipAllBtn);
    }



    /// <summary>
    /// 显示角色属性
    /// </summary>
    public void ShowAbility(bool isShowEquipAllBtn)
    {
        // The mode is stored before the null check, so ShowFetterInfo and later parameterless
        // refreshes use it even if no character is set yet.
        m_isShowEquipAllBtn = isShowEquipAllBtn;
        if (m_characterWindow.m_currCharacterData != null)
        {

            // Example: rarity 3 selects the sprite "rare_3".
            m_rareSprite.spriteName = string.Format("rare_{0}", m_characterWindow.m_currCharacterData.GetLocalCharacter().m_rare);
            //角色的图片
            m_portraitSprite.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(m_characterWindow.m_currCharacterData.m_localCharacter.m_isFlash, m_characterWindow.m_currCharacterData.m_localCharacter.m_pokeIndexId);
            m_portraitSprite.spriteName = m_characterWindow.m_currCharacterData.GetLocalCharacter().m_modelName;            
            // Combines the server card with local config. Its m_hp is both the HP stat row and the
            // denominator of the HP bar below.
            KKCharacterAbility ability = KKCharacterDataMgr.GetCharacterAbility(m_characterWindow.m_currCharacterData.m_pbCharacter, m_characterWindow.m_currCharacterData.m_localCharacter);

            // The rows are recreated on each refresh and then filled by ShowAttrItems.
            CreateAttrItems();
            ShowAttrItems(ability, m_abilityItemList, m_characterWindow.m_currCharacterData.m_localCharacter);

            //战力数字
            m_currCombatPower = KKCharacterDataMgr.SharedInstance().GetPetPowerNum(m_characterWindow.m_currCharacterData.m_pbCharacter);
            // Kept in a field so that UpdateAbility can compare it with the value from before the
            // refresh.
            m_powerLabel.text = m_currCombatPower.ToString();

            //描述
            m_introLabel.text = m_characterWindow.m_currCharacterData.m_localCharacter.m_desc;
            //个体名字
            m_nameLabel.text = KKCharacterDataMgr.GetNameByQuality(m_characterWindow.m_currCharacterData.m_localCharacter); ;

            //性格
            m_selfdomLabel.text = Localization.Get("ELFPOKEINDEX_TYPE_" + m_characterWindow.m_currCharacterData.m_pbCharacter.personalityId);
            //等级数字
            m_lvLabel.text = "Lv. " + m_characterWindow.m_currCharacterData.GetLv();
            //经验值，比如185/478
            m_expLabel.text = m_characterWindow.m_currCharacterData.m_pbCharacter.exp + "/" + KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(m_characterWindow.m_currCharacterData.GetLv());
            //经验条
            m_expProgressBar.fillAmount = (float)m_characterWindow.m_currCharacterData.m_pbCharacter.exp / KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(m_characterWindow.m_currCharacterData.GetLv());
            //生命数字，比如1155/1230
            m_hpLabel.text = m_characterWindow.m_currCharacterData.m_pbCharacter.hp + "/" + ability.m_hp;
            //血条
            m_hpProgressBar.value = (float)m_characterWindow.m_currCharacterData.m_pbCharacter.hp / ability.m_hp;
            // Passes the ratio just computed to the shared slider helper; for example hp 1155 of
            // 1230 gives about 0.939.
            KKCharacterDataMgr.SetHpSlider(m_hpProgressBar, m_hpProgressBar.value);
            //编号
            m_tujianLabel.text = string.Format(Localization.Get("TUJIAN_NO"), m_characterWindow.m_currCharacterData.m_localCharacter.m_pokeIndexId);

            // Total ability value from KKCharacterDataMgr for the server card, shown as a plain
            // number.
            m_abilityLabel.text = KKCharacterDataMgr.SharedInstance().GetLocalAbilityTotal(m_characterWindow.m_currCharacterData.m_pbCharacter).ToString();
          //个体等级，超级个体
            KKCharacterDataMgr.SetPetRareLabel(m_characterWindow.m_currCharacterData.m_pbCharacter, m_rareLabel);

            //性别男或者女
            if (m_characterWindow.m_currCharacterData.m_pbCharacter.gender == 1)
            {
                // Only gender 1 is treated as male; every other value, 0 included, shows the
                // female icon.
                m_sexIcon.spriteName = "male";
            }
            else
            {
                m_sexIcon.spriteName = "female";
            }
            // Resizes the sprite to its atlas size after the name change, since the two icons are
            // swapped on the same widget.
            m_sexIcon.MakePixelPerfect();
            //是否闪光
            if (m_characterWindow.m_currCharacterData.m_localCharacter.m_isFlash == 0)
            {
                m_flashLabel.text = Localization.Get("NO");
            }
            else
            {
                m_flashLabel.text = Localization.Get("YES");
            }
            //属性类型
            KKCharacterDataMgr.AttrType attrType = (KKCharacterDataMgr.AttrType)m_characterWindow.m_currCharacterData.GetAttrType();
            // Both the sprite and the label are looked up from the same cast AttrType value.
            m_typeSprite.spriteName = KKCharacterDataMgr.GetAttrTypeSpriteName(attrType);
            m_typeLabel.text = KKCharacterDataMgr.GetAttrTypeText(attrType);
            //属性战力值
            SetCharacterProperty();
            //专属个性
            SetCharacterPerson(m_characterWindow.m_currCharacterData.m_pbCharacter);
            // Runs last, after m_isShowEquipAllBtn has been stored, because ShowFetterInfo reads
            // that mode.
            ShowFetterInfo();
        }
    }

    private void SetCharacterPerson(Card card)
    {
        // One personality item is instantiated per returned entry; the prefab is loaded from
        // Resources on each loop pass.
        List<KKCharacterItemData> infoList = KKCharacterDataMgr.SharedInstance().GetCharacterItemList(card);
        //先清除子节点
        if (m_characterItemNode.transform.GetChildCount() != 0)
        {
            // Old items are removed before new ones are added, so repeated refreshes do not stack
            // personality items.
            NGUITools.DestroyChildren(m_characterItemNode.transform);
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            GameObject go = Instantiate(Resources.Load("Characters/characterItem")) as GameObject;
            go.transform.parent = m_characterItemNode.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            KKCharacterItem characters = go.GetComponent<KKCharacterItem>();
            characters.Show(infoList[i]);
        }
        // Lays the new items out on the grid's next update.
        m_characterItemNode.repositionNow = true;
    }

    private CharacterPropertyItemdata SetCharacterPropertyItemdata(string name, string bgName)
    {
        // Builds the name and background pair that KKCharacterPropertyItem.Create receives.
        CharacterPropertyItemdata data = new CharacterPropertyItemdata();
        data.m_propertyName = name;
        data.m_propertyBg = bgName;
        return data;
    }
    //属性战力值
    private void ClearPropertyItem()
    {
        for (int i = 0; i < m_propertyItemList.Count; i++)
        {
            // Destroy defers removal to the end of the frame; the delayed reposition scheduled in
            // SetCharacterProperty lays out the grid after that.
            Destroy(m_propertyItemList[i]);
        }
        m_propertyItemList.Clear();
    }

    private void SetCharacterProperty()
    {
        // Both the objects and their data list are cleared, so every refresh starts from no
        // element tags.
        ClearPropertyItem();
        m_characterPropertyList.Clear();
        int cardId = m_characterWindow.m_currCharacterData.m_pbCharacter.cardId;
        // Element 2 of -1 means a single element and gives one tag; otherwise two tags are built
        // in the order element 1, element 2. Example: element 1 of 4 gives the name key
        // "ELEMENT_TYPE_EX_4" and the background "element_type_4".
        if (KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId) == -1)
        {
            m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_" + KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)), "element_type_" + KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)));
            for (int i = 0; i < m_characterPropertyList.Count; i++)
            {
                GameObject go = Instantiate(m_propertyItem) as GameObject;
                go.transform.parent = m_propertyNode.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                KKCharacterPropertyItem propertyItem = go.GetComponent<KKCharacterPropertyItem>();
                propertyItem.Create(m_characterPropertyList[i].m_propertyName, m_characterPropertyList[i].m_propertyBg);
                m_propertyItemList.Add(go);
            }
        }
        else
        {
            m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_"+KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)), "element_type_" + KKCharacterDataMgr.SharedInstance().GetCharacterElement1(cardId)));
            m_characterPropertyList.Add(SetCharacterPropertyItemdata(Localization.Get("ELEMENT_TYPE_EX_" + KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId)), "element_type_" + KKCharacterDataMgr.SharedInstance().GetCharacterElement2(cardId)));
            for (int i = 0; i < m_characterPropertyList.Count; i++)
            {
                GameObject go = Instantiate(m_propertyItem) as GameObject;
                go.transform.parent = m_propertyNode.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                KKCharacterPropertyItem propertyItem = go.GetComponent<KKCharacterPropertyItem>();
                propertyItem.Create(m_characterPropertyList[i].m_propertyName, m_characterPropertyList[i].m_propertyBg);
                m_propertyItemList.Add(go);
            }
        }
        // Invoke calls DelayPropertyNode by name after 0.01 s instead of repositioning in the same
        // frame.
        Invoke("DelayPropertyNode", 0.01f);
    }

    private void DelayPropertyNode()
    {
        m_propertyNode.repositionNow = true;
    }

    //能力
    private void AbilityListen(GameObject go)
    {
        // Passes the current server card of m_characterWindow to the ability window.
        KKCharacterShowAbilityWindow.Create(m_characterWindow.m_currCharacterData.m_pbCharacter);
    }
    //专属个性
    private void CharacterSetListen(GameObject go)
    {
        KKCharacterSetShowWindow.Create();
    }
    //属性战力值
    private void PropetyListen(GameObject go)
    {
        KKPropetyShowWindow.Create();
    }
	
    private void DoUpgrade(GameObject go)
    {
        // The skill level may only rise while it is below the player's level; otherwise the "level
        // full" popup is shown and no request is sent.
        if (m_skillLevel < KKPlayer.sharedInstance().GetLv())
        {
            // The gold check runs before the item check, so a player short on both sees only the
            // gold message.
            if (m_upgradeInfo.m_goldCost > KKPlayer.sharedInstance().GetGold())
            {
                KKPopupWindow.ShowPopupWindow(Localization.Get("GOLD_NOT_ENOUGH"));
                return;
            }

            if (m_upgradeInfo.m_itemId > 0)
            {
                // The item count is checked only when the upgrade needs an item (m_itemId > 0) and
                // the player has a record of it.
                ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(m_upgradeInfo.m_itemId);
                if (itemMsg != null && m_upgradeInfo.m_itemCost > itemMsg.itemCount)
                {
                    KKPopupWindow.ShowPopupWindow(Localization.Get("MAT_NOT_ENOUGH"));
                    return;
                }
            }

            // The request carries only the group id; m_skillLevel changes only when NetworkProc
            // gets a success code for E_UPGRADE_COMBINE_SKILL_1432.
            UpCombineSkillCS cs = new UpCombineSkillCS();
            cs.groupId = m_skillInfo.m_groupId;
            HttpMgr.HttpCmdWaitingRequest<UpCombineSkillCS>(ProtocolId.E_UPGRADE_COMBINE_SKILL_1432, cs);
            // Plays the button effect right after sending, before any response arrives.
            GameObject effect = KKEffectProperty.CreateUiEffect(go.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseBtn");
            KKGOKillSelf.Create(effect, 1);
            KKLockScreenWindow.Create(0.6f);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("COMBINE_SKILL_LV_FULL"));
        }
    }

    /// <summary>
    /// 设置下一级所需资源
    /// </summary>
    /// <param name="level"></param>
    private void SetUpgradeConsumeData(int level)
    {
        // Cleared first, so the early return below and the max-level path both leave the red point
        // hidden.
        m_upgradeRedPoint.SetActive(false);
        if (m_consumeGoldLabel == null || m_consumeItemLabel == null)
        {
            return;
        }
        // Costs are shown only while level is below GetMaxCombineSkillLevel and an entry exists;
        // otherwise both labels read "0".
        m_upgradeInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillUpgradeInfo(level);
        if (m_upgradeInfo != null && level < KKSkillDataMgr.SharedInstance().GetMaxCombineSkillLevel())
        {
            int goldAmount = KKPlayer.sharedInstance().GetGold();
            bool isGoldEnough = false;
            bool isItemEnough = false;
            // A gold shortfall is shown by wrapping the cost in [ff0000]…[-] red markup.
            if (goldAmount >= m_upgradeInfo.m_goldCost)
            {
                isGoldEnough = true;
                m_consumeGoldLabel.text = string.Format("{0}", m_upgradeInfo.m_goldCost);
            }
            else
            {
                m_consumeGoldLabel.text = string.Format("[ff0000]{0}[-]", m_upgradeInfo.m_goldCost);
            }

            // Counts the fixed item 110000021 for the item cost; with no record the owned count is
            // 0.
            ItemMsg itemMsg = KKItemDataMgr.SharedInstance().GetPbItemInfo(110000021);
            int proStr = 0;
            if (itemMsg != null)
            {
                proStr = itemMsg.itemCount;
            }
            // Example: owning 3 against a cost of 5 shows a red 3 and "/5"; owning 5 shows "5/5"
            // and counts as enough.
            if (proStr < m_upgradeInfo.m_itemCost)
            {
                m_consumeItemLabel.text = string.Format("[ff0000]{0}[-]/{1}", proStr, m_upgradeInfo.m_itemCost);
            }
            else
            {
                isItemEnough = true;
                m_consumeItemLabel.text = string.Format("{0}/{1}", proStr, m_upgradeInfo.m_itemCost);
            }

            // Matches the DoUpgrade rules: enough gold, enough items and a skill level below the
            // player's level.
            if (isGoldEnough && isItemEnough && level < KKPlayer.sharedInstance().GetLv())
            {
                m_upgradeRedPoint.SetActive(true);
            }
            else
            {
                m_upgradeRedPoint.SetActive(false);
            }
        }
        else
        {
            m_consumeGoldLabel.text = "0";
            m_consumeItemLabel.text = "0";
        }
    }

    private void LevelUp()
    {
        // Raised locally by one instead of being re-read from the intimacy list; this runs 0.1 s
        // after a success response.
        m_skillLevel++;
        // Refreshes the name, description and next-level cost for the new level.
        UpdateFetterInfo();
        GameObject effect = KKEffectProperty.CreateUiEffect(m_fetterSkillIcon.transform, "Effects/UI/SH_Eff_UI_PetUI_CombineSkillIncreaseIcon");
        KKGOKillSelf.Create(effect, 1);
    }

    private void UpdateFetterInfo()
    {
        // Needs m_skillInfo to be set, so it is only reached after ShowFetterInfo has found a
        // combine skill.
        KKLocalActiveSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetActiveSkillInfo(m_skillInfo.m_skillId);
        // Example: a skill named "X" at level 3 shows "X Lv.3".
        m_fetterSkillNameLabel.text = string.Format("{0} Lv.{1}", skillInfo.m_name, m_skillLevel);
        m_skillDescLabel.text = KKSkillDataMgr.GetCombineSkillDesc(skillInfo, m_skillLevel);
        SetUpgradeConsumeData(m_skillLevel);
    }

    private void ShowFetterInfo()
    {
        if (m_characterWindow.m_currCharacterData != null)
        {
            // The combine skill is looked up by the local character id, not by the server card.
            int cardId = m_characterWindow.m_currCharacterData.m_localCharacter.m_id;
            m_fetterPanel.SetActive(true);
            m_introPanel.SetActive(false);
            KKLocalCombineSkillInfo skillInfo = KKSkillDataMgr.SharedInstance().GetCombineSkillInfo(cardId);
            m_skillInfo = skillInfo;
            if (skillInfo != null)
            {
                bool isFirstOwn = false;
                // If the current character is in the first list, its partner comes from the second
                // list; otherwise the partner comes from the first list.
                for (int i = skillInfo.m_firstCharacterInfoList.Count - 1; i >= 0; i--)
                {
                    if (skillInfo.m_firstCharacterInfoList[i].m_id == cardId)
                    {
                        isFirstOwn = true;
                        break;
                    }
                }

                Card cardInfo = null;
                int id = 0;
                if (isFirstOwn)
                {
                    // The fallback id is the partner list's first entry, but the owned-card search
                    // runs from the last entry down, so among several owned partners the highest
                    // index wins.
                    id = skillInfo.m_secondCharacterInfoList[0].m_id;
                    for (int i = skillInfo.m_secondCharacterInfoList.Count - 1; i >= 0; i--)
                    {
                        cardInfo = KKCharacterDataMgr.SharedInstance().GetPbCharacter(skillInfo.m_secondCharacterInfoList[i].m_id);
                        if (cardInfo != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    id = skillInfo.m_firstCharacterInfoList[0].m_id;
                    for (int i = skillInfo.m_firstCharacterInfoList.Count - 1; i >= 0; i--)
                    {
                        cardInfo = KKCharacterDataMgr.SharedInstance().GetPbCharacter(skillInfo.m_firstCharacterInfoList[i].m_id);
                        if (cardInfo != null)
                        {
                            break;
                        }
                    }
                }

                bool isNewCard = false;
                if (cardInfo == null)
                {
                    cardInfo = new Card();
                    cardInfo.id = id + 10000;
                    cardInfo.cardId = id;
                    isNewCard = true;
                }
                // The slot object is created only once and later refilled with Create(cardInfo).
                if (m_fetterSlotCS == null)
                {
                    GameObject slotObj = KKUICharacterReviewSlot.CreateByCardInfo(cardInfo, false);
                    slotObj.transform.parent = m_slotsTrans;
                    slotObj.transform.localPosition = Vector3.zero;
                    slotObj.transform.localScale = Vector3.one;
                    m_fetterSlotCS = slotObj.GetComponent<KKUICharacterReviewSlot>();
                }
                else
                {
                    m_fetterSlotCS.Create(cardInfo);
                }
                // Only the partner icon is shown: amount, improve level, level and stars are
                // hidden.
                m_fetterSlotCS.HideAmountLabel(true);
                m_fetterSlotCS.HideImproveLv(true);
                m_fetterSlotCS.HideLvLabel(true);
                m_fetterSlotCS.HideStars(true);
                if (isNewCard)
                {
                    m_fetterSlotCS.GreyIconSet(true);
                    m_consumePanel.SetActive(false);
                    m_fetterGetWayPanel.SetActive(true);
                }
                else
                {
                    m_consumePanel.SetActive(true);
                    m_fetterGetWayPanel.SetActive(false);
                    m_isNoFetter = false;
                }
                // Another player's building type hides all three panels, overriding the branch
                // above; otherwise a false mode hides the cost panel even for an owned partner.
                if (KKCityBuildingDataMgr.m_staBuildingType == KKCityBuildingDataMgr.BuildingType.E_OTHER_PLAYER)
                {
                    m_consumePanel.SetActive(false);
                    m_fetterGetWayPanel.SetActive(false);
                    m_commonGetWayPanel.SetActive(false);
                }
                else if (m_isShowEquipAllBtn == false)
                {
                    m_consumePanel.SetActive(false);
                    m_fetterGetWayPanel.SetActive(true);
                }
                m_fetterSkillIcon.spriteName = KKSkillDataMgr.GetCombinationSkillIcon(skillInfo.m_groupId);
                List<CombineSkillInfo> fetterIntimacyList = KKCharacterDataMgr.SharedInstance().GetFetterIntimacyList();
                CombineSkillInfo combineInfo = null;
                // Starts at 1 and takes the level of the intimacy entry with the same group id;
                // groups with no entry stay at level 1.
                m_skillLevel = 1;
                if (fetterIntimacyList.Count > 0)
                {
                    bool isFind = false;
                    for (int i = 0; i < fetterIntimacyList.Count; i++)
                    {
                        if (fetterIntimacyList[i].groupId == skillInfo.m_groupId)
                        {
                            isFind = true;
                            combineInfo = fetterIntimacyList[i];
                            break;
                        }
                    }
                    if (isFind)
                    {
                        m_skillLevel = combineInfo.level;
                    }
                }
                // Runs after m_skillLevel is set, because it shows the name and cost for that
                // level.
                UpdateFetterInfo();
                // The fetter get-way buttons follow the partner character held by the slot, not
                // the character being viewed.
                ShowFetterSummonBtns(m_fetterSlotCS.GetLocalCharacter());
            }
            else
            {
                // A character with no combine skill hides both the fetter and the intro panels.
                ShowIntroInfo();
            }
        }
    }

    private void ShowIntroInfo()
    {
        if (m_characterWindow.m_currCharacterData != null)
        {
            m_fetterPanel.SetActive(false);
            m_introPanel.SetActive(false);
        }
    }

    private void UpdateAbility()
    {
        // Power from before the refresh. Example: 1200 before and 1350 after opens the update
        // window with 1200 and 1350; an equal or lower value opens nothing.
        int tempCombatPower = m_currCombatPower;
        ShowAbility();
        if (m_currCombatPower > tempCombatPower)
        {
            KKCombatPowerUpdateWindow.Create(tempCombatPower, m_currCombatPower);
        }
    }

    /// <summary>
    /// 网络协议处理
    /// </summary>
    /// <param name="msgCntx"></param>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        // Success codes of equip-all and improve-all refresh after 0.15 s, and their failures are
        // ignored here. A combine skill upgrade failure shows the server error text, and its
        // success runs LevelUp after 0.1 s.
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_EQUIP_ALL_1412:
            case ProtocolId.E_EQUIPMENT_IMPROVE_ALL_1414:
                if (msgCntx.code == 0)
                {
                    Invoke("UpdateAbility", 0.15f);
                }
                break;
            case ProtocolId.E_UPGRADE_COMBINE_SKILL_1432:
                if (msgCntx.code != 0)
                {
                    ErrSC m_error = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(m_error.msg);
                }
                else
                {
                    Invoke("LevelUp", 0.1f);
                }
                break;
            default:
                break;
        }
    }
}
/// <summary>
/// Name and background sprite name for one element tag, built by SetCharacterPropertyItemdata and
/// handed to KKCharacterPropertyItem.Create.
/// </summary>
public class CharacterPropertyItemdata
{
    //属性战力值
    public string m_propertyName;
    //属性Bg
    public string m_propertyBg;
}

/// <summary>
/// Entry type of the list from GetCharacterItemList, each handed to KKCharacterItem.Show; its
/// fields are not read in this class.
/// </summary>
public class KKCharacterItemData
{
    //专属个性
    public string m_personAbility;
    //百分比
    public float m_num;
}
