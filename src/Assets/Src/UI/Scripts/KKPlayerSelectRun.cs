/*
 * Builds and runs a character-skin selection screen. For each skin in the shared config table it
 * creates a 3D model card and a matching scroll-list button, then marks which skins the player
 * owns, which one is the current title skin, and what each locked skin costs in crystals and VIP
 * level. Start shows the cached skin state and asks the server for fresh data with request 2300;
 * the first reply rebuilds all cards from the merged cache. A button click either buys a locked
 * skin after a confirmation dialog or switches to an owned one, both through request 2301, and
 * OpenStyle and OpenId carry the choice until the reply arrives. KKRegn is a separate holder that
 * finds and caches the widgets of a panel named after the class.
 */
using KKNetworkProtocol;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using protocol;

public class KKPlayerSelectRun : MonoBehaviour 
{
    /// <summary>
    /// Parent of the model cards; Runing rewrites its x every frame so it follows m_BtnTran.
    /// </summary>
    Transform m_PlayerAllTran;
    /// <summary>
    /// The horizontal scroll view whose localPosition.x drives that follow loop.
    /// </summary>
    Transform m_BtnTran;
    Camera m_camera = new Camera();

    /// <summary>
    /// Set to 1 when the pending 2301 request buys a locked skin and to 2 when it switches to an
    /// owned skin; OnPlayerSelectResp branches on this value.
    /// </summary>
    int OpenStyle;
    /// <summary>
    /// Skin id of the last clicked button, read by BuyPlayer and by the 2301 reply handler to find
    /// the card to update.
    /// </summary>
    int OpenId;

    /// <summary>
    /// True until the first 2300 reply has rebuilt the cards; later replies only update the shared
    /// cache.
    /// </summary>
    private bool m_FistGetData = true;

    /// <summary>
    /// Model cards keyed by skin id, so reply handling can reach a card directly through OpenId.
    /// </summary>
    Dictionary<int, GameObject> m_DicObjIcon1 = new Dictionary<int, GameObject>();
    /// <summary>
    /// List buttons keyed by the same skin id; their hidden labels carry the data that
    /// OnClickGetBtn reads.
    /// </summary>
    Dictionary<int, GameObject> m_DicObjIcon2 = new Dictionary<int, GameObject>();
    /// <summary>
    /// Unity Awake.
    /// </summary>
    void Awake()
    {
        // OnEnable runs right after Awake and starts the follow loop, which dereferences both
        // transforms, so these lookups must succeed here first.
        m_PlayerAllTran = GameObject.Find("Body/Player/Players").transform;
        m_BtnTran = GameObject.Find("Body/KKScrollViewX").transform;

        m_camera = GameObject.Find("Body/Player/Camera").GetComponent<Camera>();

        KKAppManager.SetCameraViewportRect(m_camera);

        // This builds on the viewport that SetCameraViewportRect has just applied and narrows it:
        // a full-screen rect (0,0,1,1) becomes (0.10,0,0.77,1), so the models render between 10%
        // and 87% of the screen width.
        m_camera.rect = new Rect(m_camera.rect.x + 0.10f, m_camera.rect.y, m_camera.rect.width * 0.77f, m_camera.rect.height);

        m_FistGetData = true;
    }

    /// <summary>
    /// Unity Start.
    /// </summary>
    void Start()
    {

        InitUIData();
    }

    /// <summary>
    /// Draws the cards from whatever ownership data is already cached, then requests fresh data;
    /// OnPlayerSelectResp redraws once when the reply arrives.
    /// </summary>
    void InitUIData()
    {
        SetPlayers();

        GetPetIllustrationsCS reqs = new GetPetIllustrationsCS();
        // The reply is handled under ProtocolId.E_PLAYERSELECT_2300, but only while this component
        // is enabled and listening.
        HttpMgr.HttpCmdRequest<GetPetIllustrationsCS>(ProtocolId.E_PLAYERSELECT_2300, reqs, true);
    }

    #region Btn
    /// <summary>
    /// Rebuilds every card and button from scratch, so it can be called again after the data
    /// changes. It destroys the existing objects, then creates one model card and one button per
    /// entry of m_CharacterSkinXml, in the order that dictionary yields its keys.
    /// </summary>
    void SetPlayers()
    {
        // Old objects are destroyed before new ones are created, so a second call does not leave
        // duplicate cards or buttons.
        foreach (int ID in m_DicObjIcon1.Keys)
        {
            if (m_DicObjIcon1[ID] != null)
            {
                Destroy(m_DicObjIcon1[ID]);
            }
        }
        m_DicObjIcon1.Clear();
        foreach (int ID in m_DicObjIcon2.Keys)
        {
            if (m_DicObjIcon2[ID] != null)
            {
                Destroy(m_DicObjIcon2[ID]);
            }
        }
        m_DicObjIcon2.Clear();

        GameObject LocPlayerBtn = Resources.Load("Windows/KKPlayerSelectIcon") as GameObject;
        GameObject LocPlayerBtn1 = Resources.Load("Windows/KKPlayerSelectIcon1") as GameObject;
        GameObject LocPlayerModel = Resources.Load("Characters/UICharacterContainer") as GameObject;

        Transform LocModeLTran = GameObject.Find("Body/Player/Players/Players").transform;
        Transform LocBtnTran = GameObject.Find("Body/KKScrollViewX/Grid").transform;
        UIGrid LocAddGrid = GameObject.Find("Body/KKScrollViewX/Grid").GetComponent<UIGrid>();


        int index = 0;
        // If the icon prefab fails to load, no cards or buttons are built and both dictionaries
        // stay empty, but the grid and the follow loop are still reset below.
        if (LocPlayerBtn != null)
        {
            foreach (int ID in KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml.Keys)
            {
                GameObject LocModel = KKSingleton<KKUISystem>.Instance.InstantiateObject(LocPlayerBtn, LocModeLTran).gameObject;
                // Cards and buttons are named by their 1-based position, and cards sit 145 units
                // apart: the third skin (index 2) is named "3" and is placed at x = 290, y = -15.
                LocModel.name = (index + 1).ToString();
                LocModel.transform.localPosition = new Vector3(0 + index * 145.0f, -15, 0);
                LocModel.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                // The skin's appearance model is parented under the card, scaled 200x, and given
                // the avatar animation component; a character container is then placed under it at
                // 0.008 scale.
                GameObject LocModel0 = KKEntityAppearence.CreateAppearence(KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinResource).gameObject;
                LocModel0.transform.parent = LocModel.transform;
                LocModel0.transform.localPosition = new Vector3(0, 25f, 0); ;
                LocModel0.transform.localScale = new Vector3(200f, 200f, 200f);
                LocModel0.transform.localEulerAngles = new Vector3(0f,0f,0f);
                LocModel0.AddComponent<KKUIAvatarAnimation>();
                GameObject LocModel1 = KKSingleton<KKUISystem>.Instance.InstantiateObject(LocPlayerModel, LocModel0.transform).gameObject;
                LocModel1.transform.localScale = new Vector3(0.008f, 0.008f, 0.008f);
                GameObject LocBtn = KKSingleton<KKUISystem>.Instance.InstantiateObject(LocPlayerBtn1, LocBtnTran).gameObject;
                LocBtn.name = (index + 1).ToString();

                // The button's hidden labels act as its data record: data1 holds the skin id,
                // data2 the crystal cost, data3 the VIP level, and open is "0" for locked or "1"
                // for owned. OnClickGetBtn parses them back.
                UIEventListener.Get(LocBtn).onClick = OnClickGetBtn;
                LocBtn.transform.Find("GetBtn/data1").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinId.ToString();
                LocModel.transform.Find("Name").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinName.ToString();
                LocBtn.transform.Find("GetBtn/open").GetComponent<UILabel>().text = "0";
                // A skin counts as owned when its id appears in the cached m_SkinInfo.skinIds;
                // owning it sets open to "1" and suppresses the cost and VIP badges below.
                bool IsOpen = false;
                for (int i = 0; i < KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.skinIds.Count; i++)
                {
                    if (KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinId == KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.skinIds[i])
                    {
                        LocBtn.transform.Find("GetBtn/open").GetComponent<UILabel>().text = "1";
                        IsOpen = true;
                        break;
                    }
                }
                // The skin whose id equals titleId gets the ACTIVITY_TITLE_183 text plus Icon1,
                // and every other card gets ACTIVITY_TITLE_182. The 2301 reply handler moves this
                // same marker when the player switches skins.
                if (KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinId == KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.titleId)
                {
                    LocModel.transform.Find("Tip1/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_183");
                    LocModel.transform.Find("Tip1").gameObject.SetActive(true);
                    LocModel.transform.Find("Icon1").gameObject.SetActive(true);
                }
                else
                {
                    LocModel.transform.Find("Tip1/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_182");
                    LocModel.transform.Find("Tip1").gameObject.SetActive(true);
                }

                // Only the first condition entry whose m_UnlockId matches the skin's unlock code
                // is used. Its cost and VIP level are copied to the button even for owned skins.
                foreach (int IDnum in KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml.Keys)
                {
                    if (KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinUnlockCodition == KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_UnlockId)
                    {
                        LocBtn.transform.Find("GetBtn/data2").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_CrystalCost.ToString();
                        LocBtn.transform.Find("GetBtn/data3").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_vipCondition.ToString();

                        // For an unowned skin with a nonzero crystal cost, the price tag Tip2 and
                        // Icon2 replace Tip1; a cost of 0 leaves Tip1 visible.
                        if (KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_CrystalCost != 0&&!IsOpen)
                        {
                            LocModel.transform.Find("Tip2/Label").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_CrystalCost.ToString();
                            LocModel.transform.Find("Tip2").gameObject.SetActive(true);
                            LocModel.transform.Find("Icon2").gameObject.SetActive(true);
                            LocModel.transform.Find("Tip1").gameObject.SetActive(false);
                        }
                        // A nonzero VIP requirement on an unowned skin shows Icon3 with the
                        // required level, independent of the cost check.
                        if (KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_vipCondition != 0 && !IsOpen)
                        {
                            LocModel.transform.Find("Icon3/Label").GetComponent<UILabel>().text = KKSingleton<KKUIDataMgr>.Instance.m_SkinConditionXml[IDnum].m_vipCondition.ToString();
                            LocModel.transform.Find("Icon3").gameObject.SetActive(true);
                        }

                        break;
                    }
                }

                index += 1;
                // Entries are keyed by skin id rather than by list position, which is what the
                // reply handler compares against OpenId.
                m_DicObjIcon1[KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinId] = LocModel;
                m_DicObjIcon2[KKSingleton<KKUIDataMgr>.Instance.m_CharacterSkinXml[ID].m_SkinId] = LocBtn;
            }
        }
        // The grid is enabled only after all buttons are parented under it.
        LocAddGrid.enabled = true;

        // Stopping before starting keeps a single follow loop running, since calling OpenRun alone
        // would start another copy.
        CloseRun();

        OpenRun();
    }

    /// <summary>
    /// Handles a list-button click using only that button's own labels. For a locked skin it sets
    /// OpenStyle to 1 and asks the player to confirm the purchase when the VIP level is high
    /// enough, otherwise it offers the diamond shop. For an owned skin it sets OpenStyle to 2 and
    /// sends the switch request at once.
    /// </summary>
    void OnClickGetBtn(GameObject obj)
    {
        string open =  obj.transform.Find("GetBtn/open").GetComponent<UILabel>().text;
        int vipLv = int.Parse(obj.transform.Find("GetBtn/data3").GetComponent<UILabel>().text);
        int gold = int.Parse(obj.transform.Find("GetBtn/data2").GetComponent<UILabel>().text);
        int id = int.Parse(obj.transform.Find("GetBtn/data1").GetComponent<UILabel>().text);

        if (open == "0")
        {
            OpenStyle = 1;
            // Example: data3 is "3" and the player is VIP 2, so the else branch opens the shop
            // prompt instead of a purchase dialog.
            if (KKPlayer.sharedInstance().GetVipLv() >= vipLv)
            {
                // When OpenRechargeDiamond returns false, no dialog is shown here, although
                // OpenStyle and OpenId are still updated.
                if (KKSingleton<KKUISystem>.Instance.OpenRechargeDiamond(gold))
                {
                    Callback callback = BuyPlayer;
                    // The cost is inserted into the localized ACTIVITY_TITLE_184 text through
                    // string.Format.
                    string body = string.Format(Localization.Get("ACTIVITY_TITLE_184"), gold);
                    KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), body, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), callback);
                }
            }
            else
            {
                Callback callback = KKSingleton<KKUISystem>.Instance.GoToShopDiamond;
                string body = Localization.Get("ACTIVITY_TITLE_185");
                KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), body, Localization.Get("CONFIRM"), Localization.Get("CANCEL"), callback);
            }
        }
        else if (open == "1")
        {
            OpenStyle = 2;
            ChangeSkinIdCS reqs = new ChangeSkinIdCS();
            reqs.skinId = id;
            HttpMgr.HttpCmdRequest<ChangeSkinIdCS>(KKNetworkProtocol.ProtocolId.E_PLAYERSELECT_2301, reqs, true);
        }
        // OpenId is set after either branch. BuyPlayer, run from the confirm button, and the 2301
        // reply both read it to know which skin was chosen.
        OpenId = id;
    }

    /// <summary>
    /// Sends the same 2301 change request that switching uses; OpenStyle, set to 1 at click time,
    /// is what makes the reply handler treat this as a purchase.
    /// </summary>
    void BuyPlayer()
    {
        ChangeSkinIdCS reqs = new ChangeSkinIdCS();
        reqs.skinId = OpenId;
        HttpMgr.HttpCmdRequest<ChangeSkinIdCS>(KKNetworkProtocol.ProtocolId.E_PLAYERSELECT_2301, reqs, true);
    }
	#endregion

    /// <summary>
    /// Unity OnEnable.
    /// </summary>
    void OnEnable()
    {
        // The network listener is tied to the enabled state, so replies that arrive while the
        // screen is disabled are not handled here. The follow loop is restarted because Unity
        // stops coroutines when the GameObject is deactivated.
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnPlayerSelectResp);
        CloseRun();
        OpenRun();
    }    

    /// <summary>
    /// Unity OnDisable.
    /// </summary>
    void OnDisable()
    {        
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnPlayerSelectResp);
    }

    /// <summary>
    /// Unity OnDestroy.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnPlayerSelectResp);
    }

    #region Run
    public void OpenRun()
    {
        // The coroutine is started by name so CloseRun can stop it with the same string; renaming
        // Runing means changing both strings.
        StartCoroutine("Runing");
    }

    public void CloseRun()
    {
        StopCoroutine("Runing");
    }

    IEnumerator Runing()
    {
        while (true)
        {
            // Each frame the model strip's x is set to 0.59 times the scroll view's x, with y
            // fixed at -40: a scroll offset of -290 puts the strip at x = -171.1.
            m_PlayerAllTran.localPosition = new Vector3(m_BtnTran.localPosition.x * 0.59f, -40, 0);
            yield return null;
        }
    }
    #endregion
    /// <summary>
    /// Receives every network command broadcast and acts only on the two skin protocols. On
    /// success, both reply types append the returned skin ids to the shared m_SkinInfo list and
    /// overwrite titleId.
    /// </summary>
    void OnPlayerSelectResp(KKProtocol.RspMsgCntx msgCntx)
    {
        switch (msgCntx.msgType)
        {
            case ProtocolId.E_PLAYERSELECT_2300:
                if (msgCntx.code != 0)
                {
                    // On an error code, the server's message is shown in a popup and the cache is
                    // left unchanged.
                    ErrSC ret = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ret.msg);
                }
                else
                {
                    SkinInfoSyncS reqs = new SkinInfoSyncS();
                    KKProtocol.PBDeserialize<SkinInfoSyncS>(reqs, msgCntx.cmd);
                    for (int i = 0; i < reqs.skinInfo.skinIds.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.skinIds.Add(reqs.skinInfo.skinIds[i]);
                    }
                    KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.titleId = reqs.skinInfo.titleId;
                }

                // This check also runs after an error, so the first 2300 reply always rebuilds the
                // cards from whatever the cache holds; later 2300 replies only update the cache.
                if (m_FistGetData)
                {
                    SetPlayers();

                    m_FistGetData = false;
                }

                break;
            case ProtocolId.E_PLAYERSELECT_2301:
                if (msgCntx.code != 0)
                {
                    ErrSC ret = KKProtocol.GetErrorMsg(msgCntx.cmd);
                    KKPopupWindow.ShowPopupWindow(ret.msg);
                }
                else
                {
                    SkinInfoSyncS reqs = new SkinInfoSyncS();
                    KKProtocol.PBDeserialize<SkinInfoSyncS>(reqs, msgCntx.cmd);
                    for (int i = 0; i < reqs.skinInfo.skinIds.Count; i++)
                    {
                        KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.skinIds.Add(reqs.skinInfo.skinIds[i]);
                    }
                    KKSingleton<KKUIDataMgr>.Instance.m_SkinInfo.titleId = reqs.skinInfo.titleId;
                    // A purchase turns the bought card into a plain owned card with the
                    // ACTIVITY_TITLE_182 text and all badges hidden. It also sets its button's
                    // open label to "1", so the next click switches to the skin instead of buying
                    // it.
                    if (OpenStyle == 1)
                    {
                        foreach (int ID in m_DicObjIcon1.Keys)
                        {
                            if (ID == OpenId)
                            {
                                m_DicObjIcon1[ID].transform.Find("Tip1/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_182");
                                m_DicObjIcon1[ID].transform.Find("Tip1").gameObject.SetActive(true);
                                m_DicObjIcon1[ID].transform.Find("Tip2").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Tip3").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Icon1").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Icon2").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Icon3").gameObject.SetActive(false);
                                break;
                            }
                        }

                        foreach (int ID in m_DicObjIcon2.Keys)
                        {
                            if (ID == OpenId)
                            {
                                m_DicObjIcon2[ID].transform.Find("GetBtn/open").GetComponent<UILabel>().text = "1";
                                break;
                            }
                        }
                    }
                    else if (OpenStyle == 2)
                    {
                        // A switch moves the title marker: the first card found with Icon1 visible
                        // loses it and reverts to ACTIVITY_TITLE_182. The card for OpenId then
                        // gets ACTIVITY_TITLE_183 and Icon1, with its other tips and badges
                        // hidden.
                        foreach (int ID in m_DicObjIcon1.Keys)
                        {
                            if (m_DicObjIcon1[ID].transform.Find("Icon1").gameObject.active)
                            {
                                m_DicObjIcon1[ID].transform.Find("Icon1").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Tip1/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_182");
                                break;
                            }
                        }
                        foreach (int ID in m_DicObjIcon1.Keys)
                        {
                            if (ID == OpenId)
                            {
                                m_DicObjIcon1[ID].transform.Find("Tip1/Label").GetComponent<UILabel>().text = Localization.Get("ACTIVITY_TITLE_183");
                                m_DicObjIcon1[ID].transform.Find("Tip1").gameObject.SetActive(true);
                                m_DicObjIcon1[ID].transform.Find("Tip2").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Tip3").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Icon1").gameObject.SetActive(true);
                                m_DicObjIcon1[ID].transform.Find("Icon2").gameObject.SetActive(false);
                                m_DicObjIcon1[ID].transform.Find("Icon3").gameObject.SetActive(false);
                                break;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
}
/// <summary>
/// Finds the KKRegn panel under the UI system's parent transform and caches its buttons, prompt
/// labels, and rule and tip widgets in fields and fixed-size arrays for other code to use.
/// </summary>
public class KKRegn
{
    public GameObject[] m_Obj = new GameObject[11];
    public Transform[] m_Tran = new Transform[1];
    public UILabel[] m_Label = new UILabel[12];
    public UISprite[] m_Sprite = new UISprite[1];
    public GameObject m_CloseButton;
    public GameObject m_RuleButton;
    public UILabel m_FullDay;
    public UILabel m_FullDayNum;
    public UILabel m_NowDay;
    public UILabel m_NowDayNum;
    public UILabel m_UILabel_1;
    public KKRegn()
    {
        // The panel must already exist under parentTran when this constructor runs: if Find
        // returns null, reading .transform throws a NullReferenceException.
        Transform LocTransform = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform LocUIName = LocTransform.Find("KKRegn").transform;

        m_CloseButton = LocUIName.Find("CloseButton").gameObject;
        m_RuleButton = LocUIName.Find("Frame/RuleButton").gameObject;
        m_FullDay = LocUIName.Find("Frame/Prompt/FullDay").GetComponent<UILabel>();
        m_FullDayNum = LocUIName.Find("Frame/Prompt/FullDay/Num").GetComponent<UILabel>();
        m_NowDay = LocUIName.Find("Frame/Prompt/NowDay").GetComponent<UILabel>();
        m_NowDayNum = LocUIName.Find("Frame/Prompt/NowDay/Num").GetComponent<UILabel>();
        m_UILabel_1 = LocUIName.Find("Frame/RuleButton/Name").GetComponent<UILabel>();
        // Array slots map to fixed paths. Slots 0-2 are the rule dialog and its confirm button,
        // and 3-10 belong to the tips dialog, with 5, 6 and 10 under Tips1 and 7-9 under Tips2;
        // callers index by these positions.
        m_Obj[0] = LocUIName.Find("Rule").gameObject;
        m_Obj[1] = LocUIName.Find("Rule/Body").gameObject;
        m_Obj[2] = LocUIName.Find("Rule/Body/YesButton").gameObject;
        m_Obj[3] = LocUIName.Find("Tips").gameObject;
        m_Obj[4] = LocUIName.Find("Tips/Body").gameObject;
        m_Obj[5] = LocUIName.Find("Tips/Body/Tips1").gameObject;
        m_Obj[6] = LocUIName.Find("Tips/Body/Tips1/YesButton").gameObject;
        m_Obj[7] = LocUIName.Find("Tips/Body/Tips2").gameObject;
        m_Obj[8] = LocUIName.Find("Tips/Body/Tips2/YesButton").gameObject;
        m_Obj[9] = LocUIName.Find("Tips/Body/Tips2/NoButton").gameObject;
        m_Obj[10] = LocUIName.Find("Tips/Body/Tips1/Pos").gameObject;
        // Label slots follow the same split: 0-1 are the rule title and text, 2-7 belong to Tips1,
        // and 8-11 belong to Tips2.
        m_Label[0] = LocUIName.Find("Rule/Body/Title/Name").GetComponent<UILabel>();
        m_Label[1] = LocUIName.Find("Rule/Body/Tip").GetComponent<UILabel>();
        m_Label[2] = LocUIName.Find("Tips/Body/Tips1/YesButton/Label").GetComponent<UILabel>();
        m_Label[3] = LocUIName.Find("Tips/Body/Tips1/Title/Name").GetComponent<UILabel>();
        m_Label[4] = LocUIName.Find("Tips/Body/Tips1/Tip1").GetComponent<UILabel>();
        m_Label[5] = LocUIName.Find("Tips/Body/Tips1/Tip").GetComponent<UILabel>();
        m_Label[6] = LocUIName.Find("Tips/Body/Tips1/Num").GetComponent<UILabel>();
        m_Label[7] = LocUIName.Find("Tips/Body/Tips1/Name").GetComponent<UILabel>();
        m_Label[8] = LocUIName.Find("Tips/Body/Tips2/YesButton/Label").GetComponent<UILabel>();
        m_Label[9] = LocUIName.Find("Tips/Body/Tips2/NoButton/Label").GetComponent<UILabel>();
        m_Label[10] = LocUIName.Find("Tips/Body/Tips2/Title/Name").GetComponent<UILabel>();
        m_Label[11] = LocUIName.Find("Tips/Body/Tips2/Vip").GetComponent<UILabel>();
    }
	/// <summary>
	/// Returns the class name, "KKRegn", which is also the child name the constructor looks up.
	/// </summary>
	public static string UIName
	{
		get { return typeof(KKRegn).Name; }
	}
}
