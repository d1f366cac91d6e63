/// <summary>
/// Drives one side's battle status panel (HP, level, experience, element tags, debuff badges and a
/// row of per-wave ball icons) by reacting to battle messages registered in Awake and removed in
/// OnDestroy. Most handlers first filter by the panel's camp or by the owner entity, so a player
/// panel and an enemy panel can both listen to the same messages. ShowHpBar binds m_owner and fills
/// every widget, and UpdateHpBar, ShowSkillPanelProc and DoAddExpAnim read m_owner, so they expect
/// a show call to have happened first. HP and experience changes are animated per frame by
/// coroutines. Debuff badges live both as grid children and as entries in m_debuffItemList, which
/// is kept to one entry per buff type.
/// </summary>
public class KKBattleHpBar : UnityEngine.MonoBehaviour {

    /// <summary>
    /// Pairs a wave pool with its ball icon; only the first character in the pool's list decides
    /// whether the icon is greyed.
    /// </summary>
    private class BallItem {
        public KKBattleWavesPool m_wavePool;
        public UISprite m_ballSprite;

        public BallItem() {
        }
    }

    /// <summary>
    /// Links a spawned debuff badge to its buff type so the badge can be found and destroyed by
    /// type.
    /// </summary>
    private class DebuffItem {
        public UnityEngine.GameObject m_goItem;
        public KKCharacterBuffer.BuffType m_buffType;

        public DebuffItem() {
        }
    }

    public UISlider m_hpSlider;
    public UILabel m_hpLabel;
    public UILabel m_nameLabel;
    public UILabel m_lvLabel;
    /// <summary>
    /// The side this panel shows; camp-filtered messages for the other side are ignored.
    /// </summary>
    public KKCharacterEntity.CampType m_campType;
    public UISlider m_expSlider;
    public TweenPosition m_twPos;
    /// <summary>
    /// Template cloned once per non-empty wave pool; UpdateBallStatus also copies its sprite atlas
    /// back onto the balls.
    /// </summary>
    public UnityEngine.GameObject m_ballSprite;
    public UIGrid m_ballGridCS;
    public UISprite m_elementType1Sprite;
    public UILabel m_elementType1Label;
    public UISprite m_elementType2Sprite;
    public UILabel m_elementType2Label;
    public UILabel m_debuffLabel;
    public UISprite m_debuffSprite;
    /// <summary>
    /// Template for debuff badges; Awake deactivates it so only the clones are shown.
    /// </summary>
    public UnityEngine.GameObject m_debuffSetPrefab;
    public UIGrid m_debuffGridCS;
    public UILabel m_rareLabel;
    public UISprite m_rareSprite;
    public UISprite m_sexSprite;
    /// <summary>
    /// Set only by ShowHpBar when showing, and null before the first show.
    /// </summary>
    private KKCharacterEntity m_owner;
    private bool m_isFirstShow = true;
    /// <summary>
    /// One entry per non-empty wave pool, in the same order as the pools and as the icons added to
    /// the grid.
    /// </summary>
    private System.Collections.Generic.List<BallItem> m_ballItemList = new System.Collections.Generic.List<BallItem>();
    /// <summary>
    /// Current debuff badges; AddDebuffItem skips types already present, so each buff type appears
    /// at most once.
    /// </summary>
    private System.Collections.Generic.List<DebuffItem> m_debuffItemList = new System.Collections.Generic.List<DebuffItem>();

    public KKBattleHpBar() {
    }

    /// <summary>
    /// Registration happens in Awake, which runs once, and pairs with OnDestroy, so the handlers
    /// stay registered while the panel is deactivated below.
    /// </summary>
    private void Awake() {
        if (m_twPos != null) {
            // The position tween stays off until the player's skill panel is shown.
            m_twPos.enabled = false;
        }
        Messenger.AddListener<long>(KKMacro.CST_UPDATE_HP, new Callback<long>(UpdateHpBar));
        Messenger.AddListener<System.Collections.Generic.List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, new Callback<System.Collections.Generic.List<KKBattleWavesPool>, KKCharacterEntity.CampType>(Init));
        Messenger.AddListener<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, new Callback<KKCharacterEntity, bool>(ShowHpBar));
        Messenger.AddListener(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL, new Callback(ResetPosition));
        Messenger.AddListener<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, new Callback<KKCharacterEntity>(CharacterDead));
        Messenger.AddListener<KKCharacterEntity, int, float>(KKMacro.CST_BATTLE_UPDATE_PET_EXP, new Callback<KKCharacterEntity, int, float>(UpdateExp));
        Messenger.AddListener<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, new Callback<KKCharacterEntity, KKCharacterBuffer.BuffType>(UpdateDebuffText));
        Messenger.AddListener<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, new Callback<KKCharacterEntity, KKCharacterBuffer.BuffType>(ClearDebuffText));
        Messenger.AddListener<KKCharacterEntity>(KKMacro.BATTLE_USE_ITEM_SUCC, new Callback<KKCharacterEntity>(UpdateBallStatus));
        Messenger.AddListener<int, KKCharacterEntity>(KKMacro.BATTLE_CHANGE_TYPE, new Callback<int, KKCharacterEntity>(ChangeFirstElement));
        Messenger.AddListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, new Callback(ShowSkillPanelProc));
        // The panel starts hidden; ShowHpBar with isShow true activates it again.
        base.gameObject.SetActive(false);
        m_debuffSetPrefab.SetActive(false);
    }

    /// <summary>
    /// Each removal mirrors a registration in Awake; a handler added there needs a matching removal
    /// here with the same message key and signature.
    /// </summary>
    private void OnDestroy() {
        Messenger.RemoveListener<long>(KKMacro.CST_UPDATE_HP, new Callback<long>(UpdateHpBar));
        Messenger.RemoveListener<System.Collections.Generic.List<KKBattleWavesPool>, KKCharacterEntity.CampType>(KKMacro.CST_BATTLE_INIT_PM_LIST, new Callback<System.Collections.Generic.List<KKBattleWavesPool>, KKCharacterEntity.CampType>(Init));
        Messenger.RemoveListener<KKCharacterEntity, bool>(KKMacro.CST_BATTLE_SHOW_HP_BAR, new Callback<KKCharacterEntity, bool>(ShowHpBar));
        Messenger.RemoveListener(KKMacro.CST_BATTLE_HIDE_SKILL_PANEL, new Callback(ResetPosition));
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.CST_I_AM_DEAD, new Callback<KKCharacterEntity>(CharacterDead));
        Messenger.RemoveListener<KKCharacterEntity, int, float>(KKMacro.CST_BATTLE_UPDATE_PET_EXP, new Callback<KKCharacterEntity, int, float>(UpdateExp));
        Messenger.RemoveListener<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_UPDATE_SPE_EXC_DEBUFF, new Callback<KKCharacterEntity, KKCharacterBuffer.BuffType>(UpdateDebuffText));
        Messenger.RemoveListener<KKCharacterEntity, KKCharacterBuffer.BuffType>(KKMacro.CST_BATTLE_CLEAR_SPE_EXC_DEBUFF, new Callback<KKCharacterEntity, KKCharacterBuffer.BuffType>(ClearDebuffText));
        Messenger.RemoveListener<KKCharacterEntity>(KKMacro.BATTLE_USE_ITEM_SUCC, new Callback<KKCharacterEntity>(UpdateBallStatus));
        Messenger.RemoveListener<int, KKCharacterEntity>(KKMacro.BATTLE_CHANGE_TYPE, new Callback<int, KKCharacterEntity>(ChangeFirstElement));
        Messenger.RemoveListener(KKMacro.CST_BATTLE_SHOW_SKILL_PANEL, new Callback(ShowSkillPanelProc));
    }

    /// <summary>
    /// Only the first element slot is changed. The int is used directly in both names, e.g. 3 gives
    /// sprite "element_type_3" and key "ELEMENT_TYPE_3".
    /// </summary>
    private void ChangeFirstElement(int elementType, KKCharacterEntity entity) {
        if (entity == m_owner) {
            m_elementType1Sprite.spriteName = string.Format("element_type_{0}", elementType);
            m_elementType1Label.text = Localization.Get(string.Format("ELEMENT_TYPE_{0}", elementType));
        }
    }

    /// <summary>
    /// Builds ball icons only for this panel's camp. Pools with no characters get no ball, so a
    /// ball's index can differ from its wave index.
    /// </summary>
    private void Init(System.Collections.Generic.List<KKBattleWavesPool> wavePoolList, KKCharacterEntity.CampType camp) {
        if (m_campType == camp) {
            for (int i2 = 0; i2 < wavePoolList.Count; i2++) {
                if (wavePoolList[i2].m_characterList.Count > 0) {
                    UnityEngine.GameObject go = UnityEngine.Object.Instantiate(m_ballSprite);
                    // Setting the parent keeps the world transform, so local position and scale
                    // are reset to sit cleanly in the grid.
                    go.transform.parent = m_ballGridCS.transform;
                    go.transform.localPosition = UnityEngine.Vector3.zero;
                    go.transform.localScale = UnityEngine.Vector3.one;
                    go.SetActive(true);
                    BallItem item = new BallItem();
                    item.m_wavePool = wavePoolList[i2];
                    item.m_ballSprite = go.GetComponent<UISprite>();
                    m_ballItemList.Add(item);
                }
            }
            // Asks the grid to lay out the newly added children.
            m_ballGridCS.repositionNow = true;
        }
    }

    /// <summary>
    /// Compares the entity id only with the first character of each pool, greys the first matching
    /// ball and stops.
    /// </summary>
    private void CharacterDead(KKCharacterEntity entity) {
        for (int i = 0; i < m_ballItemList.Count; i++) {
            if (m_ballItemList[i].m_wavePool.m_characterList[0].GetId() == entity.GetId()) {
                m_ballItemList[i].m_ballSprite.SetGray();
                return;
            }
        }
    }

    /// <summary>
    /// Each ball is greyed when its pool's first character has exactly zero HP left; otherwise the
    /// template sprite's atlas is assigned to it again.
    /// </summary>
    private void UpdateBallStatus() {
        for (int i = 0; i < m_ballItemList.Count; i++) {
            if (m_ballItemList[i].m_wavePool.m_characterList[0].GetHpLeftPercent() == 0f) {
                m_ballItemList[i].m_ballSprite.SetGray();
            } else {
                m_ballItemList[i].m_ballSprite.atlas = m_ballSprite.GetComponent<UISprite>().atlas;
            }
        }
    }

    /// <summary>
    /// Overload that fits the item-used message; the entity is ignored and every ball is
    /// re-evaluated.
    /// </summary>
    private void UpdateBallStatus(KKCharacterEntity entity) {
        UpdateBallStatus();
    }

    /// <summary>
    /// Acts only for this panel's camp, but the ball refresh at the end runs for every show or hide
    /// message.
    /// </summary>
    private void ShowHpBar(KKCharacterEntity entity, bool isShow) {
        if (m_campType == entity.GetCampType()) {
            // Hiding slides the panel 400 units outward on x (right for the player, left for the
            // enemy) and leaves it active.
            if (!isShow) {
                if (entity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER) {
                    KKMoveTowards.Create(base.gameObject, 1000f, 300f, new UnityEngine.Vector3(400f, 0f, 0f), null, true);
                } else {
                    KKMoveTowards.Create(base.gameObject, 1000f, 300f, new UnityEngine.Vector3(-400f, 0f, 0f), null, true);
                }
            } else {
                // In this branch isShow is true, so this activates the panel.
                base.gameObject.SetActive(isShow);
                m_owner = entity;
                KKCharacterDataMgr.SetPetRareLabel(m_owner.m_localCharacter.m_rare, m_rareLabel);
                m_rareSprite.spriteName = string.Format("rare_{0:d2}", m_owner.m_localCharacter.m_rare);
                KKCharacterDataMgr.SetHpSlider(m_hpSlider, entity.GetHpLeftPercent());
                KKCharacterDataMgr.SetNameByQuality(entity.m_characterName, m_owner.m_cardInfo.quality, m_nameLabel);
                m_lvLabel.text = string.Format("Lv.{0}", entity.GetLv());
                m_hpLabel.text = string.Format("{0}/{1}", entity.GetCurrHp(), entity.GetDefaultHp());
                m_sexSprite.spriteName = entity.m_cardInfo.gender == 1 ? "male" : "female";
                if (entity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER) {
                    // The experience bar is filled only for the player's side.
                    m_expSlider.value = KKCharacterDataMgr.GetCurrCardExpPercent(entity.m_cardInfo);
                }
                if (isShow) {
                    m_isFirstShow = false;
                    if (entity.GetCampType() == KKCharacterEntity.CampType.E_PLAYER) {
                        // Showing places the panel 400 units off to its side and moves it to the
                        // origin: the player panel comes in from the right, the enemy panel from
                        // the left.
                        base.transform.localPosition = new UnityEngine.Vector3(400f, 0f, 0f);
                        KKMoveTowards.Create(base.gameObject, 1000f, 300f, UnityEngine.Vector3.zero, null, true);
                    } else {
                        base.transform.localPosition = new UnityEngine.Vector3(-400f, 0f, 0f);
                        KKMoveTowards.Create(base.gameObject, 1000f, 300f, UnityEngine.Vector3.zero, null, true);
                    }
                }
                // The tag's parent container is toggled, so an E_NONE element hides the whole tag,
                // icon and label together.
                if (entity.GetElement1() != KKPMElementType.E_NONE) {
                    m_elementType1Sprite.transform.parent.gameObject.SetActive(true);
                    m_elementType1Sprite.spriteName = string.Format("element_type_{0}", (int)entity.GetElement1());
                    m_elementType1Label.text = Localization.Get(string.Format("ELEMENT_TYPE_{0}", (int)entity.GetElement1()));
                } else {
                    m_elementType1Sprite.transform.parent.gameObject.SetActive(false);
                }
                if (entity.GetElement2() != KKPMElementType.E_NONE) {
                    m_elementType2Sprite.transform.parent.gameObject.SetActive(true);
                    m_elementType2Sprite.spriteName = string.Format("element_type_{0}", (int)entity.GetElement2());
                    m_elementType2Label.text = Localization.Get(string.Format("ELEMENT_TYPE_{0}", (int)entity.GetElement2()));
                } else {
                    m_elementType2Sprite.transform.parent.gameObject.SetActive(false);
                }
            }
            // Badges are rebuilt from m_owner's current buffers; on a hide message m_owner is
            // still the entity shown before.
            CheckAndUpdateDebuffText();
        }
        UpdateBallStatus();
    }

    /// <summary>
    /// Restarts by name so that a second HP change during an animation continues from the slider's
    /// current value and no two slider coroutines run at once.
    /// </summary>
    private void UpdateHpBar(long cid) {
        if (m_owner.GetId() == cid) {
            base.StopCoroutine("RunHpBarSlider");
            base.StartCoroutine("RunHpBarSlider");
        }
    }

    /// <summary>
    /// Moves the slider toward the owner's HP percent at one full bar per second, direction chosen
    /// once at the start. Example: slider 0.8 and target 0.5 at 60 fps step about 0.0167 per frame,
    /// about 18 frames. The label shows the interpolated HP, e.g. default 200 at slider 0.6 gives
    /// "120/200". Zero HP skips the animation and empties the bar at once.
    /// </summary>
    private System.Collections.IEnumerator RunHpBarSlider() {
        bool isAdd = true;
        if (m_owner.GetHpLeftPercent() < m_hpSlider.value) {
            isAdd = false;
        }
        if (m_owner.GetHpLeftPercent() > 0f) {
            do {
                if (isAdd) {
                    UISlider temp = m_hpSlider;
                    temp.value += UnityEngine.Time.deltaTime;
                    // Overshooting the target clamps the slider to the exact HP percent and ends
                    // the loop.
                    if (m_hpSlider.value > m_owner.GetHpLeftPercent()) {
                        KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_owner.GetHpLeftPercent());
                        break;
                    }
                    KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_hpSlider.value);
                } else {
                    UISlider temp2 = m_hpSlider;
                    temp2.value -= UnityEngine.Time.deltaTime;
                    // Going down, reaching or passing the target clamps to it and ends the loop.
                    if (m_hpSlider.value <= m_owner.GetHpLeftPercent()) {
                        KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_owner.GetHpLeftPercent());
                        break;
                    }
                    KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_hpSlider.value);
                }
                m_hpLabel.text = string.Format("{0}/{1}", (int)(m_owner.GetDefaultHp() * m_hpSlider.value), m_owner.GetDefaultHp());
                yield return null;
            } while (m_hpSlider.value != m_owner.GetHpLeftPercent());
            KKCharacterDataMgr.SetHpSlider(m_hpSlider, m_hpSlider.value);
        } else {
            m_hpSlider.value = 0f;
        }
        // The final label shows the real current HP instead of the interpolated value.
        m_hpLabel.text = string.Format("{0}/{1}", m_owner.GetCurrHp(), m_owner.GetDefaultHp());
    }

    /// <summary>
    /// Only in manual play and only on the player's side: the tween is started and skill selection
    /// is watched until it finishes.
    /// </summary>
    private void ShowSkillPanelProc() {
        if (!KKBattleEntityManager.m_staIsAutoPlay && m_owner.GetCampType() == KKCharacterEntity.CampType.E_PLAYER) {
            m_twPos.enabled = true;
            base.StopCoroutine("CheckIfSelectSkillFin");
            base.StartCoroutine("CheckIfSelectSkillFin");
        }
    }

    /// <summary>
    /// Polls once per frame until the owner has a selected skill, then puts the panel back; with no
    /// owner it ends at once.
    /// </summary>
    private System.Collections.IEnumerator CheckIfSelectSkillFin() {
        if (m_owner != null) {
            while (true) {
                if (m_owner.GetSelectedSkillInfo() != null) {
                    ResetPosition();
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Also the handler for the hide-skill-panel message: it stops the tween and snaps the panel to
    /// the origin. Without a tween it does nothing.
    /// </summary>
    public void ResetPosition() {
        if (m_twPos != null) {
            m_twPos.enabled = false;
            base.transform.localPosition = UnityEngine.Vector3.zero;
        }
    }

    /// <summary>
    /// The check is on this panel's camp, not on the entity's; the new level comes from the
    /// entity's card info.
    /// </summary>
    private void UpdateExp(KKCharacterEntity entity, int oldLv, float addLevels) {
        if (m_campType != KKCharacterEntity.CampType.E_PLAYER) {
            return;
        }
        base.StartCoroutine(DoAddExpAnim(entity.m_cardInfo.level, oldLv, addLevels));
    }

    /// <summary>
    /// Treats experience as one number whose integer part counts levels gained: target = levels
    /// gained + current fraction. Example: old level 5, new level 7, fraction 0.3 gives 2.3; from a
    /// bar at 0.6 the value rises 3 per second, and as it passes 1 and then 2 the label steps to
    /// Lv.6 and Lv.7, each with a popup and a 3 second pause, ending with the bar at 0.3.
    /// </summary>
    private System.Collections.IEnumerator DoAddExpAnim(int currLv, int oldLv, float addLevels) {
        float temp = m_expSlider.value;
        float temp2 = 0f;
        float newValue = (currLv - oldLv) + KKCharacterDataMgr.GetCurrCardExpPercent(m_owner.m_cardInfo);
        int count = 0;
        bool isLvUp = false;
        int currOldLv = oldLv;
        // The screen lock and the adding-experience flag are held for the whole loop and released
        // after it.
        KKLockScreenWindow.Create(10f);
        KKBattleDataMgr.SharedInstance().m_isAddingExp = true;
        while (true) {
            // Clamped to the target so the exit check below can compare for exact equality.
            temp += UnityEngine.Time.deltaTime * 3f;
            if (temp >= newValue) {
                temp = newValue;
            }
            if (temp > 1f) {
                temp2 = temp - (int)temp;
                // count tracks how many whole levels have already been shown, so each integer
                // crossed triggers one level-up.
                if (count < (int)temp) {
                    count++;
                    isLvUp = true;
                }
            } else {
                temp2 = temp;
            }
            m_expSlider.value = temp2;
            // A bar exactly full while the target still has a fraction left is shown as empty,
            // ready for the next level.
            if (m_expSlider.value == 1f && newValue - (int)newValue > 0f) {
                m_expSlider.value = 0f;
            }
            // Level-up display, popup and recovery happen only while the shown level is below the
            // maximum level.
            if (isLvUp && currOldLv < KKCharacterDataMgr.SharedInstance().m_maxLv) {
                isLvUp = false;
                currOldLv++;
                m_lvLabel.text = string.Format("Lv.{0}", currOldLv);
                UnityEngine.GameObject lvUpWin = KKCharacterLevelUpWindow.Create(m_owner.m_cardInfo);
                KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_LEVEL_UP);
                // Each step passes the new level, one at a time, not just the final one.
                m_owner.LevelUpRecover(currOldLv);
                yield return new UnityEngine.WaitForSeconds(3f);
                UnityEngine.Object.Destroy(lvUpWin);
            }
            if (temp == newValue) {
                break;
            }
            yield return null;
        }
        KKLockScreenWindow.Hide();
        KKBattleDataMgr.SharedInstance().m_isAddingExp = false;
    }

    /// <summary>
    /// Rebuilds the badges from scratch: the owner's exception debuff if its type is positive, plus
    /// Confused if present.
    /// </summary>
    private void CheckAndUpdateDebuffText() {
        if (m_owner != null) {
            ClearDebuffItem();
            int exType = m_owner.FindExpceptionDebufferType();
            if (exType > 0) {
                AddDebuffItem((KKCharacterBuffer.BuffType)exType);
            }
            KKCharacterBuffer buffer = m_owner.FindBuffer(KKCharacterBuffer.BuffType.Confused);
            if (buffer != null) {
                AddDebuffItem(KKCharacterBuffer.BuffType.Confused);
            }
        }
    }

    /// <summary>
    /// Only for this panel's owner. The banner text changes unless the owner already has an
    /// exception buffer and the new type is not one, so an exception status keeps the banner. A new
    /// exception type first replaces the old exception badge, so at most one exception badge is
    /// shown; the badge is then added, and duplicates are skipped.
    /// </summary>
    private void UpdateDebuffText(KKCharacterEntity entity, KKCharacterBuffer.BuffType buffType) {
        if (m_owner != null && m_owner == entity) {
            bool flag = true;
            if (m_owner.HaveExceptionBuffer() != null && !KKCharacterBuffer.IsExceptionBuffer(buffType)) {
                flag = false;
            }
            if (flag) {
                m_debuffLabel.text = Localization.Get(string.Format("BUFF_TYPE_{0}", (int)buffType));
                KKCharacterDataMgr.SetDebuffBgSpriteName(m_debuffSprite, buffType);
            }
            if (KKCharacterBuffer.IsExceptionBuffer(buffType)) {
                RemoveExceptionDeubffITem();
            }
            AddDebuffItem(buffType);
        }
    }

    /// <summary>
    /// Removes only the first exception badge found, which matches the one-exception-badge rule
    /// kept by UpdateDebuffText.
    /// </summary>
    private void RemoveExceptionDeubffITem() {
        for (int i = 0; i < m_debuffItemList.Count; i++) {
            if (KKCharacterBuffer.IsExceptionBuffer(m_debuffItemList[i].m_buffType)) {
                UnityEngine.Object.Destroy(m_debuffItemList[i].m_goItem);
                m_debuffItemList.RemoveAt(i);
                break;
            }
        }
        m_debuffGridCS.repositionNow = true;
    }

    private bool IsExistDebuffItem(KKCharacterBuffer.BuffType buffType) {
        for (int i = 0; i < m_debuffItemList.Count; i++) {
            if (m_debuffItemList[i].m_buffType == buffType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Duplicate types are skipped. At four or more badges, the first non-exception badge is
    /// removed to make room; if every badge is an exception type, none is removed and the list
    /// grows past four.
    /// </summary>
    private void AddDebuffItem(KKCharacterBuffer.BuffType buffType) {
        if (IsExistDebuffItem(buffType)) {
            return;
        }
        if (m_debuffItemList.Count >= 4) {
            for (int i = 0; i < m_debuffItemList.Count; i++) {
                if (!KKCharacterBuffer.IsExceptionBuffer(m_debuffItemList[i].m_buffType)) {
                    UnityEngine.Object.Destroy(m_debuffItemList[i].m_goItem);
                    m_debuffItemList.RemoveAt(i);
                    break;
                }
            }
        }
        // The badge is a clone of the template, placed in the grid and labelled with the localized
        // "BUFF_TYPE_" key for the type's int.
        UnityEngine.GameObject go = UnityEngine.Object.Instantiate(m_debuffSetPrefab);
        go.transform.parent = m_debuffGridCS.transform;
        go.transform.localPosition = UnityEngine.Vector3.zero;
        go.transform.localScale = UnityEngine.Vector3.one;
        go.SetActive(true);
        DebuffItem item = new DebuffItem();
        item.m_buffType = buffType;
        item.m_goItem = go;
        KKCharacterDataMgr.SetDebuffBgSpriteName(go.GetComponent<UISprite>(), buffType);
        go.GetComponentInChildren<UILabel>().text = Localization.Get(string.Format("BUFF_TYPE_{0}", (int)buffType));
        m_debuffItemList.Add(item);
        m_debuffGridCS.repositionNow = true;
    }

    /// <summary>
    /// Removes the first badge of that type; if there is none, the grid is only asked to lay out
    /// again.
    /// </summary>
    private void RemoveDebuffItem(KKCharacterBuffer.BuffType buffType) {
        for (int i = 0; i < m_debuffItemList.Count; i++) {
            if (m_debuffItemList[i].m_buffType == buffType) {
                UnityEngine.Object.Destroy(m_debuffItemList[i].m_goItem);
                m_debuffItemList.RemoveAt(i);
                break;
            }
        }
        m_debuffGridCS.repositionNow = true;
    }

    /// <summary>
    /// Destroys every badge object and empties the list without asking the grid to reposition;
    /// callers that add badges afterwards trigger that.
    /// </summary>
    private void ClearDebuffItem() {
        for (int i = 0; i < m_debuffItemList.Count; i++) {
            UnityEngine.Object.Destroy(m_debuffItemList[i].m_goItem);
        }
        m_debuffItemList.Clear();
    }

    /// <summary>
    /// Only for this panel's owner; removes the badge of that type and leaves the banner label as
    /// it is.
    /// </summary>
    private void ClearDebuffText(KKCharacterEntity entity, KKCharacterBuffer.BuffType buffType) {
        if (m_owner != null && m_owner == entity) {
            bool flag = true;
            if (m_owner.FindExpceptionDebuffer() != null && !KKCharacterBuffer.IsExceptionBuffer(buffType)) {
                flag = false;
            }
            RemoveDebuffItem(buffType);
        }
    }
}
