/*
 * Drives the training school window: it builds a roster slot for each character card that is not
 * an upgrade material, asks the server for the current trainings, and rebuilds the grid of
 * training rows from the reply. Picking a roster slot fills the ready slot and previews the level
 * it would reach, and closing the window pushes row counts and red-point state back to the
 * building. The window and its roster slots talk through Messenger broadcasts: show-item on and
 * off, character off, and grey-icon. One list of sort data is filled from the server reply or from
 * the live rows, consumed by SetSortTrainingItem, and then cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KKNetworkProtocol;
using LitJson;
using protocol;

public class KKTrainingSchoolWindow : KKUIWindow
{
    public GameObject m_CloseTrainingBtn;
    public UILabel m_trainingSchoolLvLabel;
    public UILabel m_trainingNeedTimeLabel;
	public UILabel m_trainingMaxLvLabel;
    public UILabel m_trainingExperienceLabel;
    public UIGrid m_heroesGrid;
    public UIGrid m_trainingItemGrid;
    public GameObject m_StartTrainingBtn;

    /// <summary>
    /// Cached instance for GetInstance; Start sets it and OnDestroy clears it, so lookups after the
    /// window is gone fall back to FindObjectOfType.
    /// </summary>
    private static KKTrainingSchoolWindow m_self = null;

    [HideInInspector]
    public List<GameObject> m_trainingItemList = new List<GameObject>();
    [HideInInspector]
    public List<KKUITrainingCharacterSlot> m_trainingCharacterSlotList = new List<KKUITrainingCharacterSlot>();
    /// <summary>
    /// The same slots as m_trainingCharacterSlotList, but this list is reordered by the sort
    /// buttons, so display order can change without disturbing lookups.
    /// </summary>
    private List<KKUICharacterBaseSlot> m_trainingSortCharacterSlotList = new List<KKUICharacterBaseSlot>();
    [HideInInspector]
    public List<GameObject> m_unTrainingItemList = new List<GameObject>();


    [HideInInspector]
    public int m_trainingNeedTime;

    /// <summary>
    /// Ends up holding the card id of the last row filled by SetSortTrainingItem.
    /// </summary>
    [HideInInspector]
    public long m_characterId;
    private int m_gainExp;

    public GameObject m_slotBarGO;
    public UIGrid m_slotBarGrid;

    public float m_lastTime = 0;

    private List<long> m_startTrainingList = new List<long>();
    /// <summary>
    /// Per-row snapshot filled by SetTrainingItem or TrainingItemSort and cleared at the end of
    /// SetSortTrainingItem; without that clear the next rebuild would append to stale entries.
    /// </summary>
    private List<KKTrainingSortData> m_trainingSortList = new List<KKTrainingSortData>();

    /// <summary>
    /// Slot that holds the character chosen for training; its id is compared in ClickHandler to
    /// decide between selecting and deselecting.
    /// </summary>
    public KKUICharacterBaseSlot m_readytrainingSlot;
    public GameObject m_nullHero;
    public GameObject m_readytrainingSlotState;
    public UILabel m_characterExpProgressLabel;
    public UISprite m_charaterExpProgress;

    public UILabel m_predictLvLabel;

    /// <summary>
    /// Predicted level after training, recomputed on each selection; it keeps its previous value
    /// when no level up to 90 satisfies the search.
    /// </summary>
    private int m_nextLevel=1;

    private KKTrainingItemContrl m_finishItem;

    private KKLocalTrainingBuildingInfo getlocaltraining;

    private long m_finishTrainingCardId = new long();

    //整理按键相关
    public UIPopupList m_sortPopupList;
    public GameObject m_sortMethodBtn;
    public Transform m_sortBtnListParent;
    private KKUICharacterSortBtnList m_sorBtnListCS;

    GameObject m_startTrainingBtnEffect;
    //完成特效相关
    List<GameObject> m_finishEffList = new List<GameObject>();
    public GameObject m_finishEffNode;

    /// <summary>
    /// Subscriptions live only while the window is enabled, and OnDisable removes the same four
    /// handlers.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.AddListener<KKUIBaseSlot, bool>(KKMacro.CST_TRAINING_SHOW_ITEM_ON, TrainingShowItem);
        Messenger.AddListener<long>(KKMacro.CST_TRAININGCHARACTER_OFF, TrainingCharacterOff);
        Messenger.AddListener<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, TrainingShowOff);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKUIBaseSlot, bool>(KKMacro.CST_TRAINING_SHOW_ITEM_ON, TrainingShowItem);
        Messenger.RemoveListener<long>(KKMacro.CST_TRAININGCHARACTER_OFF, TrainingCharacterOff);
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, NetworkProc);
        Messenger.RemoveListener<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, TrainingShowOff);
    }

    void OnDestroy()
    {
        m_self = null;
    }
    /// <summary>
    /// Returns the cached window, searching the scene only when the cache is null.
    /// </summary>
    public static KKTrainingSchoolWindow GetInstance()
    {
        if (m_self == null)
        {
            m_self = FindObjectOfType<KKTrainingSchoolWindow>();
        }
        return m_self;
    }
    /// <summary>
    /// The roster is built before the trainings request goes out, because the reply handler matches
    /// training card ids against m_trainingCharacterSlotList to grey and lock slots.
    /// </summary>
    void Awake()
    {
		CreateCharacterList ();
        UIEventListener.Get(m_sortMethodBtn).onClick = SortBtnsOnFold;

        // The sort button list gets the three sort callbacks, so each sort button re-sorts
        // m_trainingSortCharacterSlotList and renames the slots.
        m_sorBtnListCS = KKUICharacterSortBtnList.Create(m_sortBtnListParent, new Vector3(31, -2, 0), SortByQuality, SortByLv, SortByStar);
        
        GetTrainingMsg();
    }

    // Use this for initialization
    void Start()
    {
        // Loads getlocaltraining for the current building level; TrainingShowItem reads its
        // training exp, so selection relies on this having run.
        InitPannelData();
        UIEventListener.Get(m_CloseTrainingBtn).onClick = CloseTrainingListen;
        UIEventListener.Get(m_StartTrainingBtn).onClick = StartTrainingListen;
        UIEventListener.Get(m_CloseTrainingBtn).onClickPlaySound = CloseTrainingSound;
        // Sets the cache directly, so GetInstance needs no scene search from here on.
        m_self = this;
    }

    void CloseTrainingSound(GameObject go)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_BUILDING_MENU_CLOSE);
    }

    private void GetTrainingMsg()
    {
        GetTrainingsCS param_instance = new protocol.GetTrainingsCS();
        HttpMgr.HttpCmdRequest<GetTrainingsCS>(ProtocolId.E_GET_TRAINING_MSG_1131, param_instance);
    }

    private void SortBtnsOnFold(GameObject go)
    {
        m_sorBtnListCS.OnFoldEvent();
    }

    /// <summary>
    /// Instantiates the window prefab and registers it with the window manager; if the manager
    /// refuses the window, the new object is destroyed so no unmanaged copy stays in the scene.
    /// </summary>
    public static void Create()
    {
        GameObject pGo = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/TrainingSchool/TrainingSchoolWindow"));
        if(!KKUIWindowMgr.CreateWindow(KKWindowID.E_WINDOW_ID_TRAININGSCHOOL,pGo))
        {
            Destroy(pGo);
        }
    }

    /// <summary>
    /// Fills the header labels from the local training data that matches the building's current
    /// level.
    /// </summary>
    private void InitPannelData()
    {
        getlocaltraining = KKTrainingSchoolBuildingDataMgr.ShareInstance().GetLocalTrainingSchool(
            KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel((int)KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL));
        m_trainingNeedTime = getlocaltraining.m_trainingTime;
        // Converts seconds to hh:mm:ss: for 3725 seconds the hours are 3725/3600 = 1, the minutes
        // 3725/60 - 1*60 = 62 - 60 = 2, and the seconds 3725%60 = 5, which gives 01:02:05.
        m_trainingSchoolLvLabel.text =
            KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel((int)KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL).ToString();
        //训练时间显示转换秒数
        m_trainingNeedTimeLabel.text =
            string.Format("{0:D2}:{1:D2}:{2:D2}", m_trainingNeedTime / 3600
            , m_trainingNeedTime / 60 -
            m_trainingNeedTime / 3600 * 60, m_trainingNeedTime % 60);

		m_trainingMaxLvLabel.text = getlocaltraining.m_trainingMaxLv.ToString();

    }

    void CreateCharacterList()
    {
        // Each card that is not an upgrade material gets a roster slot, and the slot index is the
        // card's position in the full list, so the indices can skip numbers.
        List<Card> characterList = KKCharacterDataMgr.SharedInstance().GetPbCharacterList();

        //创建slot
        for (int i = 0; i < characterList.Count; ++i)
        {
            //不显示升级材料
            if (KKCharacterDataMgr.IsImprMat(characterList[i]))
                continue;

            GameObject slotGo = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/TrainingSchool/UITrainingCharacterStorageSlot"));
            //订好显示顺序
            slotGo.name = string.Format("slot{0:d2}", i);
            slotGo.transform.parent = m_heroesGrid.gameObject.transform;
            slotGo.transform.localScale = Vector3.one;
            slotGo.transform.localPosition = Vector3.zero;

            KKUITrainingCharacterSlot slotCs = slotGo.GetComponent<KKUITrainingCharacterSlot>();
            KKUICharacterBaseItem characterItem = new KKUICharacterBaseItem();
            characterItem.m_pbCharacter = characterList[i];
            characterItem.m_localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(characterList[i].cardId);
            slotCs.m_itemData = characterItem;
            slotCs.m_slotIndex = i;
            //重新刷新icon
            slotCs.CreateIconSet();

            m_trainingCharacterSlotList.Add(slotCs);
            m_trainingSortCharacterSlotList.Add(slotCs);

            m_heroesGrid.AddChild(slotGo.transform);
            m_heroesGrid.repositionNow = true;
        }

        // Sorts once by quality right after creation, which also renames every slot with the
        // three-digit pattern.
        SortByQuality();

        //创建武将槽位背景
        List<Card> characterList1 = new List<Card>();
        for (int i = 0; i < characterList.Count; i++)
        {
            if (!KKCharacterDataMgr.IsImprMat(characterList[i]))
            {
                characterList1.Add(characterList[i]);              
                
            }
            
        }
        // One bar per started group of four cards, with at least four bars: 10 cards give 10/4 = 2
        // plus 1 for the remainder = 3, which is then raised to 4; 18 cards give 4 plus 1 = 5.
        int myCount = characterList1.Count / 4;       
        if (characterList1.Count % 4 != 0)
        {            
            ++myCount;
        }
        if (myCount < 4)
            myCount = 4;

        for (int i = 0; i < myCount; i++)
        {
            GameObject go = GameObject.Instantiate(m_slotBarGO) as GameObject;
            go.transform.parent = m_slotBarGrid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            go.name = string.Format("bar{0:D2}", i);
            // Even-numbered bars are tinted white and odd ones keep the prefab colour, which makes
            // the bars alternate.
            if (i % 2 == 0)
            {
                UISprite sprite = go.GetComponent<UISprite>();
                sprite.color = Color.white;
            }
        }
        m_slotBarGrid.repositionNow = true;
    }

    //显示训练列表
    void SetTrainingItem(GetTrainingsSC instance)
    {
        KKTrainingSchoolBuildingDataMgr.ShareInstance().ClearPbTrainingList();
        KKTrainingSchoolBuildingDataMgr.ShareInstance().SetPbTrainingList(instance.items);
        for (int i = 0; i < instance.items.Count; i++)
        {
            KKTrainingSortData data = new KKTrainingSortData();
            data.m_remainTrainingTime = instance.items[i].remainTime;
            data.m_trainingCardId = instance.items[i].petId;
            data.m_trainingBuildLv = instance.items[i].level;
            data.m_trainingSn = instance.items[i].itemId;
            m_trainingSortList.Add(data);
        }
        CleanTraining();
        SetSortTrainingItem(m_trainingSortList);
    }

    /// <summary>
    /// Attaches the highlight effect to the start button; DestroyStartTrainingEff removes it when
    /// the selection is cleared.
    /// </summary>
    void AddStartTrainingBtnEffect()
    {
        m_startTrainingBtnEffect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_TrainingStationUI_startBtn"));
        m_startTrainingBtnEffect.transform.parent = m_StartTrainingBtn.transform;
        m_startTrainingBtnEffect.transform.localPosition = Vector3.zero;
        m_startTrainingBtnEffect.transform.localScale = Vector3.one;
    }

    void DestroyStartTrainingEff()
    {
        Destroy(m_startTrainingBtnEffect);
    }

    /// <summary>
    /// 按下武将槽后点击处理
    /// </summary>
    void TrainingShowItem(KKUIBaseSlot slot, bool Onclick)
    {
        // If a character is already selected, a deselect for it is broadcast first;
        // TrainingShowOff handles it by clearing the slot, ungreying that character and destroying
        // the button effect.
        if (!m_readytrainingSlot.IsEmpty())
        {
            Messenger.Broadcast<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, m_readytrainingSlot.GetItemSerId());
        }

        m_nullHero.SetActive(false);
        AddStartTrainingBtnEffect();
        m_readytrainingSlotState.SetActive(true);

        KKUICharacterBaseSlot tempSelot = (KKUICharacterBaseSlot)slot;
        //经验显示等级
        int levelExp = KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(tempSelot.m_itemData.m_pbCharacter.level);

        KKUICharacterBaseSlot instance = m_readytrainingSlot;
        m_readytrainingSlot.m_itemData = tempSelot.m_itemData;
        m_readytrainingSlot.CreateIconSet();
        //添加置灰icon
        Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, m_readytrainingSlot.GetItemSerId(), true);

        instance.HideNameLabel(true);
        //显示选中武将的当前等级的进度
        m_characterExpProgressLabel.text =
            tempSelot.m_itemData.m_pbCharacter.exp + "/" + levelExp;
        m_charaterExpProgress.fillAmount = (float)tempSelot.m_itemData.m_pbCharacter.exp / (float)levelExp;

        //本身的经验加上培养的经验超过当前武将等级的最大值时执行
        if (tempSelot.m_itemData.m_pbCharacter.exp + getlocaltraining.m_trainingExp > levelExp)
        {
            for (int i = 1; i < 91; i++)
            {
                if ((tempSelot.m_itemData.m_pbCharacter.exp + GetLevelExp(tempSelot.m_itemData.m_pbCharacter.level - 1) + getlocaltraining.m_trainingExp) <= GetLevelExp(i))
                {
                    m_nextLevel = i;
                    // The prediction is capped at the player's level, so in the example a level 2
                    // player makes m_nextLevel 2.
                    if (KKPlayer.sharedInstance().GetLv() < m_nextLevel)
                    {
                        m_nextLevel = KKPlayer.sharedInstance().GetLv();
                    }
                    break;
                }
            }
        }
        else
        {
            m_nextLevel = tempSelot.m_itemData.m_pbCharacter.level;
            if (KKPlayer.sharedInstance().GetLv() < m_nextLevel)
            {
                m_nextLevel = KKPlayer.sharedInstance().GetLv();
            }
        }

        m_predictLvLabel.text = string.Format(Localization.Get("PREDICTLEVEL"), tempSelot.m_itemData.m_pbCharacter.level, m_nextLevel);

        // Shows the exp actually gained: the training exp, or less if the capped level is reached
        // sooner. In the example, capped at 2: 300 - (150 + 100) = 50 < 100, so 50 is shown; at
        // level 3 it would be 600 - 250 = 350 > 100, so 100 is shown. When the player cap puts
        // m_nextLevel below the current level, this label is left unchanged.
        if (tempSelot.m_itemData.m_pbCharacter.level <= m_nextLevel)
        {
            int wujiangCurExp = tempSelot.m_itemData.m_pbCharacter.exp + GetLevelExp(tempSelot.m_itemData.m_pbCharacter.level - 1);
            int reachMaxLevExpNeeded = GetLevelExp(m_nextLevel) - wujiangCurExp;
            if (reachMaxLevExpNeeded > getlocaltraining.m_trainingExp)
            {
                m_trainingExperienceLabel.text = getlocaltraining.m_trainingExp.ToString();
            }
            else
            {
                m_trainingExperienceLabel.text = reachMaxLevExpNeeded.ToString();
            }
        }
    }

    //算出等级的总经验
    int GetLevelExp(int Lv)
    {
        int exp = 0;
        for (int i = 1; i <= Lv; i++)
        {
            exp += KKCharacterDataMgr.SharedInstance().GetCurrLvNeedExp(i);
        }
        return exp;
    }

    //武将释放跳转至上阵武将待命队列
    void TrainingCharacterOff(long serId)
    {
        Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, serId, false);
    }

    //训练界面释放
    void TrainingShowOff(long serId)
    {
        //使武将释放到训练队列中
        Messenger.Broadcast<long>(KKMacro.CST_TRAININGCHARACTER_OFF, m_readytrainingSlot.GetItemSerId());
        m_nullHero.SetActive(true);
        DestroyStartTrainingEff();
        m_readytrainingSlotState.SetActive(false);
        m_readytrainingSlot.Clear();
        m_trainingExperienceLabel.text = "0";
        m_characterExpProgressLabel.text = "0";
        m_charaterExpProgress.fillAmount = 0;
        m_predictLvLabel.text = string.Format(Localization.Get("PREDICTPROMOTELEVEL"));

    }

    /// <summary>
    /// Before closing, stores the open row count, syncs the building red points, and hands the
    /// stored training list to the training data manager.
    /// </summary>
    void CloseTrainingListen(GameObject go)
    {
        KKTrainingDataManager.GetInstance().m_nullTrainingItemNum = GetNullTrainingItemNum();
        DestroyTrainingRedPoint();
        KKTrainingDataManager.GetInstance().GetTrainingList(KKTrainingSchoolBuildingDataMgr.ShareInstance().GetPbTrainingList());
        KKUIWindowMgr.CloseWindow(KKWindowID.E_WINDOW_ID_TRAININGSCHOOL);
    }

    /// <summary>
    /// Finds the building item by object name. Both red points are removed when no row is finished
    /// and both exist, and both are created when some row is finished and neither exists. A mixed
    /// state, where only one red point exists, is left as it is.
    /// </summary>
    void DestroyTrainingRedPoint()
    {
        KKBuildingTrainingSchoolItem trainigSchool = GameObject.Find("TrainingSchoolItem").GetComponent<KKBuildingTrainingSchoolItem>();
        if (GetOverTrainingItemNum() == 0 && trainigSchool.m_trainingLogoRedPoint != null
            && trainigSchool.m_trainingOpenBtnRedPoint != null)
        {
            Destroy(trainigSchool.m_trainingOpenBtnRedPoint);
            Destroy(trainigSchool.m_trainingLogoRedPoint);
            KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL, 0);
        }
        else if (GetOverTrainingItemNum() > 0 &&
            trainigSchool.m_trainingLogoRedPoint == null && trainigSchool.m_trainingOpenBtnRedPoint == null)
        {
            trainigSchool.m_trainingOpenBtnRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint(trainigSchool.m_btnList[2],
                new Vector3(83, 29, 0));
            trainigSchool.m_trainingLogoRedPoint = KKSetRedPoint.GetInstance().InitOperationRedPoint(trainigSchool.m_buildLogolabel.transform.parent.gameObject,
                new Vector3(0, -70, 0));
            KKRedPointMoveBuild.GetInstance().SetBuildMoveState(KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL, 1);
        }
    }

    /// <summary>
    /// Counts rows in the open (idle) state.
    /// </summary>
    public int GetNullTrainingItemNum()
    {
        int num = 0;
        for (int i = 0; i < m_trainingItemList.Count; i++)
        {
            if (m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_trainingType ==
                KKTrainingItemContrl.TrainingType.E_TYPE_OPEN)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts rows in the finished state; DestroyTrainingRedPoint calls it to decide whether to
    /// show red points.
    /// </summary>
    public int GetOverTrainingItemNum()
    {
        int num = 0;
        for (int i = 0; i < m_trainingItemList.Count; i++)
        {
            if (m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_trainingType ==
                KKTrainingItemContrl.TrainingType.E_TYPE_FINISH)
            {
                num++;
            }
        }
        return num;
    }

	/// <summary>
	/// Requests training for the card in the ready slot; NetworkProc only shows errors for this
	/// reply, so nothing else in this window reacts to success.
	/// </summary>
	void StartTrainingListen(GameObject go)
	{
		StartTrainingPetCS cs = new StartTrainingPetCS();
		cs.petId = m_readytrainingSlot.GetItemSerId();
		cs.type = 1;
		HttpMgr.HttpCmdRequest<StartTrainingPetCS>(ProtocolId.E_START_TRAINING_MSG_1132, cs);
	}

    /// <summary>
    /// Each pass waits a moment and refreshes m_finishTrainingCardId; the loop ends only when
    /// RefreshCard stops this coroutine by name.
    /// </summary>
    IEnumerator DelayRefreshCard()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.001f);
            RefreshCard(m_finishTrainingCardId);
        }
    }

    void DelayAddFinishEff()
    {
        AddFinishEff(m_finishItem);
    }

    //添加完成特效
    void AddFinishEff(KKTrainingItemContrl TrainingItem)
    {
        int num = TrainingItem.m_characterSlot.GetLv() - TrainingItem.m_beforeTrainingCardLv;
        AddFinishCharaEff(num, TrainingItem.transform.localPosition);
        StartCoroutine("StartPlayFinishEff");
    }

    void AddFinishCharaEff(int playNum, Vector3 pos)
    {
        for (int i = 0; i < playNum; i++)
        {
            GameObject effGo = (GameObject)GameObject.Instantiate(Resources.Load("Effects/UI/SH_Eff_UI_TrainingStationUI_CharacterLvUp"));
            effGo.transform.parent = m_finishEffNode.transform;
            effGo.transform.localPosition = pos;
            effGo.transform.localScale = Vector3.one;
            effGo.SetActive(false);

            m_finishEffList.Add(effGo);

            KKGOKillSelf.Create(effGo, 3 * 2 - 2);
        }
    }

    /// <summary>
    /// Shows one queued effect every 0.01 seconds, oldest first, and stops itself by name once the
    /// queue is empty.
    /// </summary>
    IEnumerator StartPlayFinishEff()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            if (m_finishEffList.Count > 0)
            {
                m_finishEffList[0].SetActive(true);
                m_finishEffList.Remove(m_finishEffList[0]);
            }
            else
            {
                StopCoroutine("StartPlayFinishEff");
            }
        }
    }

    /// <summary>
    /// Redraws the icon of the slot for cardId, then disables clicks on and greys every roster slot
    /// whose card sits in any training row.
    /// </summary>
    void RefreshCard(long cardId)
    {
        for (int i = 0; i < m_trainingCharacterSlotList.Count; i++)
        {
            if (m_trainingCharacterSlotList[i].GetItemSerId() == cardId)
            {
                m_trainingCharacterSlotList[i].UpdateIconSet();
            }
        }
        for (int i = 0; i < m_trainingCharacterSlotList.Count; i++)
        {
            for (int j = 0; j < m_trainingItemList.Count; j++)
            {
                if (m_trainingItemList[j].GetComponent<KKTrainingItemContrl>().m_cardSerId == m_trainingCharacterSlotList[i].GetItemSerId())
                {
                    m_trainingCharacterSlotList[i].onClick = false;
                    //发送事件添加灰置icon
                    Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET,
                        m_trainingItemList[j].GetComponent<KKTrainingItemContrl>().m_cardSerId, true);
                }
            }
        }
        StopCoroutine("DelayRefreshCard");        
    }

    /// <summary>
    /// Snapshots each occupied row (slot id not -1), including its remaining time, before
    /// CleanTraining destroys the rows, then rebuilds the grid from those snapshots.
    /// </summary>
    void TrainingItemSort()
    {
        for (int i = 0; i < m_trainingItemList.Count; i++)
        {
            if (m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_characterSlot.GetItemSerId() != -1)
            {
                KKTrainingSortData instance = new KKTrainingSortData();
                instance.m_remainTrainingTime = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_leftTime;
                instance.m_trainingCardId = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_characterSlot.GetItemSerId();
                instance.m_trainingBuildLv = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_trainingBuildLv;
                instance.m_trainingSn = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>().m_trainingFirst;
                m_trainingSortList.Add(instance);
            }
        }
        CleanTraining();
        SetSortTrainingItem(m_trainingSortList);
        m_trainingItemGrid.repositionNow = true;
    }

    /// <summary>
    /// Waits briefly and then sorts; SetSortTrainingItem stops this coroutine by name at its end,
    /// so one start normally gives one sort.
    /// </summary>
    IEnumerator StartTrainingItemSort()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.001f);
            TrainingItemSort();
            yield return null;
        }
    }

    public void _StartTrainingItemSort()
    {
        StartCoroutine("StartTrainingItemSort");
    }

    //清空训练
    void CleanTraining()
    {
        for (int i = 0; i < m_trainingItemList.Count; i++)
        {            
            Destroy(m_trainingItemList[i]);
        }
        m_trainingItemList.Clear();
    }

    /// <summary>
    /// Rebuilds every row: it creates GetLocalTrainingMaxCount(5) rows with 1-based labels, fills
    /// the first instance.Count rows with active trainings in list order, and opens the rows after
    /// them up to m_trainingMaxCount. Both counts must not exceed the number of rows created.
    /// Example: 5 rows, max count 3 and one training give row 0 training, rows 1 and 2 open, and
    /// rows 3 and 4 untouched.
    /// </summary>
    void SetSortTrainingItem(List<KKTrainingSortData> instance)
    {
        // Reloads the local data for the current building level, which may have changed since
        // Start.
        getlocaltraining = KKTrainingSchoolBuildingDataMgr.ShareInstance().GetLocalTrainingSchool(
                KKCityBuildingDataMgr.SharedInstance().GetPbBuildLevel((int)KKCityBuildingDataMgr.BuildingId.E_TRANING_SCHOOL));

        for (int i = 0; i < KKTrainingSchoolBuildingDataMgr.ShareInstance().GetLocalTrainingMaxCount(5); i++)
        {
            GameObject itemGo = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/TrainingSchool/TrainingItem"));
            KKTrainingItemContrl itemCS = itemGo.GetComponent<KKTrainingItemContrl>();
            itemGo.transform.parent = m_trainingItemGrid.transform;
            itemGo.transform.localPosition = Vector3.zero;
            itemGo.transform.localScale = Vector3.one;
            itemGo.name = string.Format("TrainingItem{0:d2}", i);
            itemGo.GetComponent<KKTrainingItemContrl>().m_unOpenLevelLabel.text = (i + 1).ToString();
            itemGo.GetComponent<KKTrainingItemContrl>().m_unOpenSortNumLabel.text = (i + 1).ToString();
            itemGo.GetComponent<KKTrainingItemContrl>().m_waitOpenSortNumLabel.text = (i + 1).ToString();
            m_trainingItemList.Add(itemGo);
        }

        if (instance.Count == 0)
        {
            for (int i = 0; i < getlocaltraining.m_trainingMaxCount; i++)
            {
                KKTrainingItemContrl itemCS1 = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>();
                itemCS1.m_waitTrainingUI.SetActive(true);
                itemCS1.m_unOpenTrainingUI.SetActive(false);
                itemCS1.m_trainingType = KKTrainingItemContrl.TrainingType.E_TYPE_OPEN;
            }
        }
        else if (instance.Count > 0)
        {
            for (int i = 0; i < instance.Count; i++)
            {
                KKTrainingItemContrl itemCS = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>();
                itemCS.m_unOpenTrainingUI.SetActive(false);
                itemCS.m_unTrainingUI.SetActive(true);
                itemCS.m_stratTrainingUI.SetActive(true);
                // Copies the roster slot's data into the row by card id, then greys and locks that
                // roster slot so the same card cannot be picked again.
                for (int j = 0; j < m_trainingCharacterSlotList.Count; j++)
                {
                    if (instance[i].m_trainingCardId == m_trainingCharacterSlotList[j].GetItemSerId())
                    {
                        itemCS.m_characterSlot.m_itemData = m_trainingCharacterSlotList[j].m_itemData;
                        itemCS.m_characterSlot.CreateIconSet();
                        itemCS.m_characterSlot.HideNameLabel(true);
                        //发送事件添加灰置icon
                        Messenger.Broadcast<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, instance[i].m_trainingCardId, true);
                        //添加不能点击训练按钮
                        m_trainingCharacterSlotList[j].GetComponent<KKUITrainingCharacterSlot>().onClick = false;
                    }
                }
                itemCS.m_charactertrainingLvLabel.text = "Lv." + itemCS.m_characterSlot.GetLv();
                // Records the real time at which the row starts counting and the character's level
                // before training; AddFinishEff subtracts that level later.
                itemCS.m_lastTime = Time.realtimeSinceStartup;
                itemCS.m_beforeTrainingCardLv = itemCS.m_characterSlot.GetLv();
                itemCS.m_remaintraiingTime = (int)instance[i].m_remainTrainingTime ;
                itemCS.m_cardSerId = instance[i].m_trainingCardId;
                itemCS.m_trainingFirst = instance[i].m_trainingSn;
                itemCS.m_trainingBuildLv = instance[i].m_trainingBuildLv;
                itemCS.m_trainingType = KKTrainingItemContrl.TrainingType.E_TYPE_STARTTRAINING;
                itemCS.ShowStartTrainingTime();
                itemCS.StartProgress();
                m_characterId = instance[i].m_trainingCardId;
            }

            for (int i = instance.Count; i < getlocaltraining.m_trainingMaxCount; i++)
            {
                KKTrainingItemContrl itemCS1 = m_trainingItemList[i].GetComponent<KKTrainingItemContrl>();
                itemCS1.m_waitTrainingUI.SetActive(true);
                itemCS1.m_unOpenTrainingUI.SetActive(false);
                itemCS1.m_trainingType = KKTrainingItemContrl.TrainingType.E_TYPE_OPEN;
            }
        }
        m_trainingSortList.Clear();
        StopCoroutine("StartTrainingItemSort");
    }

    #region 整理相关函数
    /// <summary>
    /// Each sort renames the slots with zero-padded indices so name order matches index order
    /// (slot009 before slot010), then asks the grid to reposition.
    /// </summary>
    void SortByQuality()
    {
        KKCharacterDataMgr.SortSlotByQuality(m_trainingSortCharacterSlotList);
        for (int i = 0; i < m_trainingSortCharacterSlotList.Count; ++i)
        {
            m_trainingSortCharacterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        }
        m_heroesGrid.repositionNow = true;
    }

    void SortByStar()
    {
        KKCharacterDataMgr.SortSlotByStarLv(m_trainingSortCharacterSlotList);
        for (int i = 0; i < m_trainingSortCharacterSlotList.Count; ++i)
        {
            m_trainingSortCharacterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        }
        m_heroesGrid.repositionNow = true;
    }

    void SortByLv()
    {
        KKCharacterDataMgr.SortSlotByLv(m_trainingSortCharacterSlotList);
        for (int i = 0; i < m_trainingSortCharacterSlotList.Count; ++i)
        {
            m_trainingSortCharacterSlotList[i].gameObject.name = string.Format("slot{0:d3}", i);
        }
        m_heroesGrid.repositionNow = true;
    }
    #endregion

    /// <summary>
    /// Every reply type listed shows the server error message on a nonzero code; only a successful
    /// trainings reply is decoded and used to rebuild the rows.
    /// </summary>
    private void NetworkProc(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_START_TRAINING_MSG_1132:
                if (msgCntx.code != 0)
                {
                    ErrSC errinstance = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errinstance.msg);
                }
                break;
            case ProtocolId.E_CANNEL_TRAINING_MSG_1133:
                if (msgCntx.code != 0)
                {
                    ErrSC errinstance = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errinstance.msg);
                }
                break;
            case ProtocolId.E_GET_TRAINING_MSG_1131:
                if (msgCntx.code != 0)
                {
                    ErrSC errinstance = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(errinstance.msg);
                }
                else
                {
                    GetTrainingsSC instance = new GetTrainingsSC();
                    KKProtocol.PBDeserialize<GetTrainingsSC>(instance, msgCntx.cmd);
                    SetTrainingItem(instance);
                }
                break;
            default:
                break;
        }
    }
}

/// <summary>
/// Plain carrier for one row's training state between the server reply or the old rows and
/// SetSortTrainingItem.
/// </summary>
public class KKTrainingSortData
{
    public float m_remainTrainingTime;
    public long m_trainingCardId;
    public int m_trainingBuildLv;
    public int m_trainingSn;
}

/// <summary>
/// Display-only character slot: no long press, it refuses every swap, and clicks do nothing.
/// </summary>
public class KKUIShowTrainingCharacterSlot : KKUICharacterBaseSlot
{
    public override void Init()
    {
        base.Init();
        SetLongPressable(false);
    }
    /// <summary>
    /// 训练界面不能交换
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public override bool Replace(KKUICharacterBaseSlot slot)
    {
        return false;
    }

    public override bool Replace(KKUITeamBaseSlot slot)
    {
        return false;
    }

    public override void ClickHandler()
    {
        
    }
}

/// <summary>
/// Roster slot in the training window that toggles selection through broadcasts and follows the
/// grey-icon broadcast.
/// </summary>
public class KKUITrainingCharacterSlot : KKUICharacterBaseSlot
{
    //在训练队列里的武将不能点击训练，已经在居所中的武将不能点击
    public bool onClick = true;
    public bool uponClick = true;

    public override void Init()
    {
        base.Init();
        // Each roster slot listens for grey-icon broadcasts keyed by card id; Deinit removes the
        // listener again.
        Messenger.AddListener<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, GreyIconSet);
        Messenger.MarkAsPermanent(KKMacro.CST_GREY_CHARACTER_ICON_SET);
        SetLongPressable(false);
    }

    public override void Deinit()
    {
        base.Deinit();
        Messenger.RemoveListener<long, bool>(KKMacro.CST_GREY_CHARACTER_ICON_SET, GreyIconSet);
    }
    
    /// <summary>
    /// 训练界面不能交换
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public override bool Replace(KKUICharacterBaseSlot slot)
    {
        return false;
    }

    /// <summary>
    /// With both flags set, a click selects this card if it is not the ready slot's card and
    /// deselects it otherwise. A blocked click shows a message instead, and the training lock takes
    /// precedence over the second flag.
    /// </summary>
    public override void ClickHandler()
    {
        if (onClick && uponClick)
        {
            //判断是否选中当前武将，选中进入训练状态，取消则回到队列显示状态
            if (KKTrainingSchoolWindow.GetInstance().m_readytrainingSlot.GetItemSerId()
                != GetItemSerId())
            {
                Messenger.Broadcast<KKUIBaseSlot, bool>(KKMacro.CST_TRAINING_SHOW_ITEM_ON,this, onClick);
            }
            else
            {
                Messenger.Broadcast<long>(KKMacro.CST_TRAINING_SHOW_ITEM_OFF, GetItemSerId());
            }
        }
        if (!onClick)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CARDS_TRAINING"));
        }
        else if (!uponClick)
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("CARDS_UP"));
        }
        
    }
}
