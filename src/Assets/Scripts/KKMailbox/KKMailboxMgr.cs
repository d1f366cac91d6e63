/*
 * Runs the mailbox window: Init subscribes OnMailboxResp to network replies, builds the view,
 * wires its buttons and asks the server for the mail list through SetResp(1, 0). A 5101 reply is
 * parsed into m_MailboxDate, keyed by list position, and into the MailboxNum count; InitDate and
 * SetMainbox then rebuild one row per counted mail. Each row's claim button keeps its mail key and
 * reward character ids in hidden labels, which OnClickGetButton reads back before it sends a
 * claim. Claim, claim-all and close replies clear all state through ClearDictionaryDate and
 * request the list again, while a character-list reply after a single claim opens the naming
 * window. CloseUI must run to remove the listener that Init added.
 */
using protocol;
using System;
using System.Collections.Generic;
using LocalDataProto;
using UnityEngine;
using KKNetworkProtocol;

/// <summary>
/// One mail parsed from a 5101 reply; OnMailboxResp overwrites each of these initial values field
/// by field.
/// </summary>
public class MailboxDate
{
    public Card m_Card = null;
    public int msgId= 1;            //邮件ID
    public long msgTime = 2;        //邮件时间
    public string msgStr = string.Empty;  //邮件标题
    public int sendID= 4;           //发送者
    public int recvID= 5;           //接收者
    public MailboxPlay m_playData = new MailboxPlay();//邮件信息
    /// <summary>
    /// Type 0x0008 mails are left out of MailboxNum and the rows; type 0x0009 rows show m_Card
    /// instead of item icons and keep it for claiming.
    /// </summary>
    public int mailType = 9;
    /// <summary>
    /// Shown as whole days by dividing by 60*60*24 with truncation, so 200000 gives 2.
    /// </summary>
    public int liveTime = 10;
    public int award_state = 11;
    /// <summary>
    /// Keyed by the award's position in the reply's award_list; award_listNum uses the same keys,
    /// so position 1 pairs the id award_listId[1] with the count award_listNum[1].
    /// </summary>
    public Dictionary<int, int> award_listId = new Dictionary<int, int>();
    public Dictionary<int, int> award_listNum = new Dictionary<int, int>();

}
/// <summary>
/// Sender profile copied from a mail's playerInfo; SetMainbox shows the name and picks the icon
/// sprite from m_iconUrl.
/// </summary>
public class MailboxPlay
{
    public int m_id= 1;             //玩家Id
    public string m_name= string.Empty;           //玩家名字
    public int m_lv= 3;             //玩家等级
    public int m_vipLv= 4;          //玩家VIP等级
    public string m_iconUrl= string.Empty;        //玩家头像
    public int m_iconFrame= 6;      //玩家头像框
    public int m_fightingCapacity= 7;//玩家战斗力

};
/// <summary>
/// Groups a player's defence data: the formation and the defending cards, keyed by int.
/// </summary>
public class MailboxDate1
{
    public int lightid = 0;	      //降临ID
	public int m_id=1;		      //玩家Id
	public string m_name= string.Empty;	      //玩家名字
	public int m_level=4;	      //玩家等级
	public string m_iconUrl= string.Empty;     //玩家头像
	public int m_iconFrame=6;     //玩家头像框
	public int m_fightingCapacity=7;      //玩家战斗力
	public protocol.Formation m_formation= new protocol.Formation();  //玩家队形
	public Dictionary<int, protocol.Card> m_defCards = new Dictionary<int, protocol.Card>();//防守卡牌
}
/// <summary>
/// Registers itself with KKUISystem under KKMailbox.UIName when constructed; its state outlives
/// each Init/CloseUI cycle, so Init and ClearDictionaryDate reset it.
/// </summary>
public class KKMailboxMgr:KKBaseUIMgr 
{
    private KKMailbox m_KKMailbox;
    /// <summary>
    /// Count of non-0x0008 mails; only ClearDictionaryDate sets it back to zero, while each 5101
    /// reply adds to it, so every reload must be preceded by a clear or the count keeps growing.
    /// </summary>
    private int MailboxNum;             //邮箱剩余数量
    //ScrollView
    private Dictionary<int, GameObject> m_DicCardIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds the scroll view container under key 0; it is destroyed and emptied before every
    /// rebuild and on every clear.
    /// </summary>
    private Dictionary<int, GameObject> m_DicScrollViewIcon = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> m_DicAttackIcon = new Dictionary<int, GameObject>();
    /// <summary>
    /// msgId of the mail last claimed, kept so that CloseMailbox can ask the server to close that
    /// same mail.
    /// </summary>
    private int m_MailBoxId = 0;
    /// <summary>
    /// Mails keyed by their index in the last 5101 reply (0, 1, 2...), not by msgId; SetResp(2,
    /// key) and the row Mark labels depend on this.
    /// </summary>
    private Dictionary<int, MailboxDate> m_MailboxDate = new Dictionary<int, MailboxDate>();   
    private bool m_bOwnCard = false;
    /// <summary>
    /// Slot 0 takes the character from a row's ItemId label and slots 1 to 4 from ItemId1 to
    /// ItemId4; all slots are cleared on Init and on every claim click.
    /// </summary>
    private LocalDataProto.KKLocalCharacterInfo[] GetCardInfo = new LocalDataProto.KKLocalCharacterInfo[5];

    /// <summary>
    /// Set by a single-mail claim and cleared by claim-all or after one 1401 character list is
    /// handled, so only a single claim opens the naming window.
    /// </summary>
    private bool m_bGetPet = false;
    Card m_Cards;
    /// <summary>
    /// Id of the last newly seen card; NoChangName removes the card with this id.
    /// </summary>
    long m_PetId=0;
    /// <summary>
    /// Cards already announced, keyed by card id; a 1401 reply opens the naming window only for ids
    /// not stored here yet. Cleared on Init.
    /// </summary>
    private Dictionary<long, Card> m_DicCard = new Dictionary<long, Card>();
    public KKMailboxMgr()
    {
        KKSingleton<KKUISystem>.Instance.uiMgrs.Add(KKMailbox.UIName, this);
    }
    public override void Init()
    {
        //发送请求获取信息
        Messenger.AddListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnMailboxResp);
        m_KKMailbox = new KKMailbox();
        // Destroys rows left from an earlier open and zeroes MailboxNum before the new list
        // arrives.
        ClearDictionaryDate();
        m_DicCard.Clear();
        UIEventListener.Get(m_KKMailbox.m_CloseButton).onClick = OnClickCloseButton;
        UIEventListener.Get(m_KKMailbox.m_CloseButton).onClickPlaySound = null;
        UIEventListener.Get(m_KKMailbox.m_GetAllButton).onClick = OnClickGetAllButton;
        // Sends the list request; the rows appear only later, when OnMailboxResp handles the 5101
        // reply.
        SetResp(1, 0);
        m_bOwnCard = false;
        for (int i = 0; i < 5; i++)
        {
            GetCardInfo[i] = null;
        }
        m_MailBoxId = 0;
        m_KKMailbox.m_MaiLboxLabel[2].text = Localization.Get("MAILBOX_TITLE_6");
        m_KKMailbox.m_MaiLboxLabel[3].text = Localization.Get("MAILBOX_TITLE_1");
        // MailboxNum is zero here after the clear, so this label reads 0/50 until InitDate
        // rewrites it.
        m_KKMailbox.m_MaiLboxLabel[1].text = Localization.Get("MAILBOX_TITLE_2") + " "+MailboxNum.ToString()+"/50";
    }
    /// <summary>
    /// Called after a 5101 reply is parsed: updates the count label, with 50 shown as capacity,
    /// shows the empty-mailbox object and hides claim-all when no counted mail exists, then
    /// rebuilds the rows.
    /// </summary>
    private void InitDate()
    {
        m_KKMailbox.m_MaiLboxLabel[1].text = Localization.Get("MAILBOX_TITLE_2") + " " + MailboxNum.ToString() + "/50";
        if (MailboxNum == 0)
        {
            m_KKMailbox.m_MailboxObj_1.SetActive(true);
            m_KKMailbox.m_GetAllButton.SetActive(false);
        }
            SetMainbox();
    }
    //邮箱数据展示
    void SetMainbox()
    {
        // Destroys the previous scroll view and rows first, so repeated replies don't stack
        // duplicate rows.
        foreach (int Key in m_DicScrollViewIcon.Keys)
        {
            if(m_DicScrollViewIcon[Key] != null)
                GameObject.Destroy(m_DicScrollViewIcon[Key]);
        }
        m_DicScrollViewIcon.Clear();
        foreach (int Key in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[Key] != null)
                GameObject.Destroy(m_DicCardIcon[Key]);
        }
        m_DicCardIcon.Clear();
        // Rows are built only when the row, scroll view and mailbox-icon prefabs all load;
        // otherwise the list stays empty and no error is shown.
        GameObject GetPet = Resources.Load("Windows/KKMailboxSubkey") as GameObject;
        GameObject Prefab = Resources.Load("Windows/KKMailboxItemIcon") as GameObject;
        GameObject ObjUI_Grid = Resources.Load("Windows/KKScrollViewVertical") as GameObject;
        GameObject ItemIcon = Resources.Load("Windows/KKItemIcon") as GameObject;
        int iMailboxNum = 0;
        // Counts down once per row and picks that row's vertical slot.
        int MailboxNums = MailboxNum;
        int Num = 0;
        if (GetPet != null && Prefab != null && ObjUI_Grid != null)
        {
            GameObject Obj_Grid = KKSingleton<KKUISystem>.Instance.InstantiateObject(ObjUI_Grid, KKSingleton<KKUISystem>.Instance.parentTran.Find("KKMailbox").transform);
            Obj_Grid.name = "KKScrollViewVertical";
            Obj_Grid.transform.localPosition = new Vector3(-20.0f, 145.0f, 0.0f);
            Obj_Grid.transform.GetComponent<UIPanel>().clipRange = new Vector4(20.0f, -200.0f, 1000f, 400.0f);
            m_DicScrollViewIcon[0] = Obj_Grid;
            foreach (int Key in m_MailboxDate.Keys)
            {
                // Type 0x0008 mails are skipped here, matching how the 5101 handler counts
                // MailboxNum.
                if (m_MailboxDate[Key].mailType != 0x0008)
                {
                    iMailboxNum++;
                    MailboxNums--;
                    GameObject PrefabObj = KKSingleton<KKUISystem>.Instance.InstantiateObject(GetPet, Obj_Grid.transform.Find("Grid").transform).gameObject;
                    // With Num at 0, y = -120 - remaining*200; for 3 mails the first row sits at
                    // -520, the second at -320 and the last at -120.
                    PrefabObj.transform.localPosition = new Vector3(18.0f, -120.0f - (MailboxNums + Num) * 200.0f, 0.0f);
                    if (m_MailboxDate[Key].mailType == 0x0008)
                    {
                        PrefabObj.transform.localPosition = new Vector3(18.0f, -112.0f, 0.0f);
                        Num = 1;
                    }
                    //标题
                    PrefabObj.transform.Find("Tip/Name").GetComponent<UILabel>().text = m_MailboxDate[Key].msgStr;
                    PrefabObj.transform.Find("Title/Time").GetComponent<UILabel>().text = Localization.Get("MAILBOX_TITLE_3") + " " + m_MailboxDate[Key].m_playData.m_name;//昵称
                    // An iconUrl of "0" falls back to sprite "2"; any other value is used as the
                    // sprite name, and the sprite is resized to its native size.
                    if (m_MailboxDate[Key].m_playData.m_iconUrl == "0")
                    {
                        PrefabObj.transform.Find("Title/Icon").GetComponent<UISprite>().spriteName = "2";
                    }
                    else
                    {
                        PrefabObj.transform.Find("Title/Icon").GetComponent<UISprite>().spriteName = m_MailboxDate[Key].m_playData.m_iconUrl;
                        PrefabObj.transform.Find("Title/Icon").GetComponent<UISprite>().MakePixelPerfect();
                    }
                    UILabel LableTime = PrefabObj.transform.Find("Title/Name").GetComponent<UILabel>();
                    // msgTime goes through KKUISystem.ToDateTime, and only the date part is shown.
                    DateTime dateTime = KKSingleton<KKUISystem>.Instance.ToDateTime(m_MailboxDate[Key].msgTime);
                    LableTime.text = dateTime.ToString("yyyy-MM-dd");//时间
                    // liveTime is cut down to whole days with truncation, so 100000 shows 1.
                    PrefabObj.transform.Find("Title/Date").GetComponent<UILabel>().text = Localization.Get("MAILBOX_TITLE_4") + " " + (m_MailboxDate[Key].liveTime / 60 / 60 / 24).ToString() + Localization.Get("MAILBOX_TITLE_7");
                    if (m_MailboxDate[Key].mailType == 0x0008)
                    {
                        PrefabObj.transform.Find("GetButton/Sprite").GetComponent<UISprite>().spriteName = "5";
                        PrefabObj.transform.Find("GetButton/Sprite").GetComponent<UISprite>().MakePixelPerfect();
                    }
                    // Stores the dictionary key plus one in the hidden Mark label;
                    // OnClickGetButton parses it and subtracts one, so key 0 is written as "1" and
                    // read back as 0.
                    PrefabObj.transform.Find("GetButton/Mark").GetComponent<UILabel>().text = (Key + 1).ToString();
                    GameObject ObjGetButton = PrefabObj.transform.Find("GetButton").gameObject;
                    ObjGetButton.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("MAILBOX_TITLE_5");
                    // All rows share one handler; the clicked button's child labels tell it which
                    // mail and which characters it is for.
                    UIEventListener.Get(ObjGetButton).onClick = OnClickGetButton;
                    int Ids = 0;
                    // Card mails show the card itself, with its name label hidden, in place of
                    // item icons.
                    if (m_MailboxDate[Key].mailType == 0x0009)
                    {
                        GameObject card = KKUICharacterReviewSlot.CreateByCardInfo(m_MailboxDate[Key].m_Card, false);
                        card.transform.parent = PrefabObj.transform.Find("Scroll View/Grid").transform;
                        card.transform.localPosition = new Vector3(-95f, -19f, 0f);
                        card.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                        if (card.transform.Find("UICharacterIconSet(Clone)"))
                            card.transform.Find("UICharacterIconSet(Clone)/NameLabel").gameObject.SetActive(false);
                    }
                    else
                    {
                        foreach (int Key1 in m_MailboxDate[Key].award_listId.Keys)
                        {
                            GameObject SetIcon = KKSingleton<KKUISystem>.Instance.InstantiateObject(ItemIcon, PrefabObj.transform.Find("Scroll View/Grid").transform).gameObject;
                            // Award icons step 95 units to the right per award position: position
                            // 0 sits at -105 and position 2 at 85.
                            SetIcon.transform.localPosition = new Vector3(-105.0f + Key1 * 95, -12.0f, 0.0f);
                            SetIcon.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                            KKRegnRun CS_IconSet = SetIcon.transform.GetComponent<KKRegnRun>();
                            CS_IconSet.Create(m_MailboxDate[Key].award_listId[Key1]);
                            if (SetIcon.transform.Find("UIItemIconSet(Clone)"))
                            {
                                UILabel Num1 = SetIcon.transform.Find("UIItemIconSet(Clone)/AmountLabel").GetComponent<UILabel>();
                                Num1.text = m_MailboxDate[Key].award_listNum[Key1].ToString();
                                Num1.width = 80;
                            }
                            LocalDataProto.KKLocalItemInfo local = KKItemDataMgr.SharedInstance().GetLocalItemInfo(m_MailboxDate[Key].award_listId[Key1]);
                            // Items of type 10 carry a character id: the first goes to the ItemId
                            // label, the next four to ItemId1 to ItemId4, and any later ones are
                            // dropped once Ids passes 4.
                            if (local.m_type == 10)
                            {
                                if (Ids == 0)
                                {
                                    PrefabObj.transform.Find("GetButton/ItemId").GetComponent<UILabel>().text = local.m_characterId.ToString();
                                }
                                else if (Ids <= 4 && Ids > 0)
                                {
                                    PrefabObj.transform.Find("GetButton/ItemId/ItemId" + Ids.ToString()).GetComponent<UILabel>().text = local.m_characterId.ToString();
                                }
                                Ids++;
                            }
                        }
                    }
                    // Rows are keyed from 1 upward by their count among shown rows, not by mail
                    // key.
                    m_DicCardIcon[iMailboxNum] = PrefabObj;
                }
            }
        }
    }
    //关闭按钮
    private void OnClickCloseButton(GameObject obj)
    {
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_COMMON_WINDOW_CLOSE);
        CloseUI();
    }
    /// <summary>
    /// Undoes Init: removes the network listener, destroys rows and data, then asks KKUISystem to
    /// remove the window.
    /// </summary>
    public void CloseUI()
    {
        Messenger.RemoveListener<KKProtocol.RspMsgCntx>(KKMacro.CST_NETWORK_CMD, OnMailboxResp);
        ClearDictionaryDate();
        KKSingleton<KKUISystem>.Instance.DelUI(KKMailbox.UIName);
    }
    /// <summary>
    /// Reads back the hidden labels that SetMainbox wrote into the clicked button: Mark gives the
    /// mail key, and ItemId and ItemId1 to ItemId4 give character ids, with "0" meaning none.
    /// </summary>
    private void OnClickGetButton(GameObject obj)
    {
        for (int i = 0; i < 5; i++)
        {
            GetCardInfo[i] = null;
        }
        // Acts only while the button label still shows the claim text that SetMainbox set.
        if (obj.transform.Find("Label").GetComponent<UILabel>().text == Localization.Get("MAILBOX_TITLE_5"))
        {
            string str = obj.transform.Find("Mark").GetComponent<UILabel>().text;
            // int.Parse throws if the label doesn't hold a number.
            int iMark = int.Parse(str);
            // The claim request goes out before the card info slots are filled.
            SetResp(2, iMark - 1);
            string CardStr = obj.transform.Find("ItemId").GetComponent<UILabel>().text;
            string[] ItemStr = new string[4];
            for (int i = 0; i < 4; i++)
            {
                ItemStr[i] = obj.transform.Find("ItemId/ItemId" + (i + 1).ToString()).GetComponent<UILabel>().text;
                if (ItemStr[i] != "0")
                {
                    // Label ItemIdN fills slot N, which leaves slot 0 for the ItemId label.
                    GetCardInfo[i + 1] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(ItemStr[i]));
                }
            }
            if (CardStr != "0")
            {
                m_bOwnCard = true;
                GetCardInfo[0] = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(int.Parse(CardStr));
            }
        }
    }
    //一键领取按钮
    private void OnClickGetAllButton(GameObject obj)
    {
        // Its 5105 reply clears the list and loads it again.
        SetResp(3, 0);
    }
    //全部清零，以防万一
    private void ClearDictionaryDate()
    {
        // Destroys and empties the scroll view and rows, then drops all mail data and zeroes
        // MailboxNum; every reload path calls this before SetResp(1, 0).
        foreach (int Key in m_DicScrollViewIcon.Keys)
        {
            if (m_DicScrollViewIcon[Key] != null)
                GameObject.Destroy(m_DicScrollViewIcon[Key]);
        }
        m_DicScrollViewIcon.Clear();
        foreach (int Key in m_DicCardIcon.Keys)
        {
            if (m_DicCardIcon[Key] != null)
                GameObject.Destroy(m_DicCardIcon[Key]);
        }
        m_DicCardIcon.Clear();
        m_MailboxDate.Clear();
        MailboxNum = 0;
    }
    /// <summary>
    /// Sends one mailbox request chosen by id; ItemId is a mail key for id 2 but a msgId for id 6,
    /// and the other ids ignore it. Unknown ids send nothing.
    /// </summary>
    public void SetResp(int id, int ItemId)
    {
        switch (id)
        {
            //请求邮箱数据
            case 1:
                {
                    GetMailCS Resp = new GetMailCS();
                    HttpMgr.HttpCmdRequest<GetMailCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_5101, Resp, true);
                }
                break;
            //领取单个邮件
            case 2:
                {
                    GetMailExtCS Resp = new GetMailExtCS();
                    // ItemId must be a key present in m_MailboxDate, otherwise the indexer throws
                    // KeyNotFoundException.
                    Resp.msgId = m_MailboxDate[ItemId].msgId;
                    // Remembered so that the confirm dialog of a failed claim can close this same
                    // mail through CloseMailbox.
                    m_MailBoxId = m_MailboxDate[ItemId].msgId;
                    if (m_MailboxDate[ItemId].mailType == 0x0009)
                    {
                        m_Cards = null;
                        m_Cards = m_MailboxDate[ItemId].m_Card;
                    }
                    // Lets the 1401 handler open the naming window for a newly received card.
                    m_bGetPet = true;
                    HttpMgr.HttpCmdRequest<GetMailExtCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_5104, Resp, true);
                }
                break;
            //领取全部
            case 3:
                {
                    m_bGetPet = false;
                    GetAllMainExtCS Resp = new GetAllMainExtCS();
                    HttpMgr.HttpCmdRequest<GetAllMainExtCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_5105, Resp, true);
                }
                break;
            //战报
            case 4:
                {
                    //战斗服务
                    GetFightBackInfoCS fightInfo = new GetFightBackInfoCS();
                    HttpMgr.HttpCmdRequest<GetFightBackInfoCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_1631, fightInfo, true);
                }
                break;
            //刷新
            case 5:
                {
                    GetMailCS Resp = new GetMailCS();
                    // Same request as case 1, except that the third argument is false.
                    HttpMgr.HttpCmdRequest<GetMailCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_5101, Resp, false);
                }
                break;
            //关闭对应邮件
            case 6:
                {
                    CloseMsgCS Resp = new CloseMsgCS();
                    // ItemId is used as a msgId here, because CloseMailbox passes m_MailBoxId.
                    Resp.msgId = ItemId;
                    HttpMgr.HttpCmdRequest<CloseMsgCS>(ProtocolId.E_RECHARGE_MAILBOX_MSG_5103, Resp, false);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Receives every network reply and dispatches on msgType; for mailbox replies with a non-zero
    /// code it shows the server's error popup and stops.
    /// </summary>
    private void OnMailboxResp(KKProtocol.RspMsgCntx msgCntx)
    {
        // Nothing is handled while KKUISystem's m_bResp flag is false.
        if (!KKSingleton<KKUISystem>.Instance.m_bResp)
        {
            return;
        }
        switch (msgCntx.msgType)
        {
            //请求邮箱
            case ProtocolId.E_RECHARGE_MAILBOX_MSG_5101:
                {
                    if (msgCntx.code != 0)
                    {
                        var err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                        return;
                    }
                    else
                    {
                        GetMailSC MailSC = new GetMailSC();
                        KKProtocol.PBDeserialize<GetMailSC>(MailSC, msgCntx.cmd);
                        // Keys restart at 0 for each reply, so they always match positions in
                        // mailList.
                        m_MailboxDate.Clear();
                        for (int i = 0; i < MailSC.mailList.Count; i++)
                        {
                            MailboxDate CSMailbox = new MailboxDate();
                            Dictionary<int, int> ListID = new Dictionary<int, int>();
                            Dictionary<int, int> ListNum = new Dictionary<int, int>();
                            if (MailSC.mailList[i].mailType != 0x0008)
                            {
                                // Adds to MailboxNum without resetting it, so callers must clear
                                // it first.
                                MailboxNum++;
                            }
                            CSMailbox.msgId = MailSC.mailList[i].msgId;
                            CSMailbox.msgTime = MailSC.mailList[i].msgTime;
                            CSMailbox.m_Card = MailSC.mailList[i].card;
                            CSMailbox.msgStr = MailSC.mailList[i].msgStr;
                            CSMailbox.sendID = MailSC.mailList[i].sendID;
                            CSMailbox.recvID = MailSC.mailList[i].recvID;
                            CSMailbox.m_playData.m_id = MailSC.mailList[i].playerInfo.id;
                            CSMailbox.m_playData.m_name = MailSC.mailList[i].playerInfo.name;
                            CSMailbox.m_playData.m_lv = MailSC.mailList[i].playerInfo.lv;
                            CSMailbox.m_playData.m_vipLv = MailSC.mailList[i].playerInfo.vipLv;
                            CSMailbox.m_playData.m_iconUrl = MailSC.mailList[i].playerInfo.iconUrl;
                            CSMailbox.m_playData.m_iconFrame = MailSC.mailList[i].playerInfo.iconFrame;
                            CSMailbox.m_playData.m_fightingCapacity = MailSC.mailList[i].playerInfo.fightingCapacity;
                            CSMailbox.mailType = MailSC.mailList[i].mailType;
                            CSMailbox.liveTime = MailSC.mailList[i].liveTime;
                            CSMailbox.award_state = MailSC.mailList[i].award_state;
                            // Award positions become the keys that both award dictionaries share.
                            for (int j = 0; j < MailSC.mailList[i].award_list.Count; j++)
                            {
                                ListID.Add(j, MailSC.mailList[i].award_list[j].itemId);
                                ListNum.Add(j, MailSC.mailList[i].award_list[j].itemCount);
                            }
                            CSMailbox.award_listId = ListID;
                            CSMailbox.award_listNum = ListNum;
                            m_MailboxDate.Add(i, CSMailbox);
                        }
                        InitDate();
                        // With no counted mail left, the city red point and the mailbox red flag
                        // are turned off.
                        if (MailboxNum == 0)
                        {
                            KKSetRedPoint.GetInstance().CloseCityRedPoint(RenPointStyle.E_REDPOINT_MAILBOX);
                            KKSingleton<KKUISystem>.Instance.m_MailBoxRed = false;
                        }
                    }
                    break;
                }
            //关闭对应邮件
            case ProtocolId.E_RECHARGE_MAILBOX_MSG_5103:
                {
                    if (msgCntx.code != 0)
                    {
                        var err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                        return;
                    }
                    else
                    {
                        // A successful close rebuilds everything from a fresh list request.
                        ClearDictionaryDate();
                        SetResp(1, 0);
                    }
                    break;
                }
            //获得卡牌
            case ProtocolId.E_GET_CHARACTER_LIST_1401:
                {
                    GetCardsSC card = new GetCardsSC();
                    KKProtocol.PBDeserialize<GetCardsSC>(card, msgCntx.cmd);
                    // The character-list reply is used only right after a single claim, and the
                    // flag is reset after one reply.
                    if (m_bGetPet)
                    {
                        for (int i = 0; i < card.cards.Count; i++)
                        {
                            // Cards already in m_DicCard are skipped, so the same card never opens
                            // the window twice.
                            if (!m_DicCard.ContainsKey(card.cards[i].id))
                            {
                                m_DicCard[card.cards[i].id] = card.cards[i];
                                if (card.cards[i] != null)
                                {
                                    m_PetId = card.cards[i].id;
                                    string str = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cards[i].id).m_name;
                                    // The naming window opens only while the mailbox window is
                                    // still found under parentTran.
                                    if (KKSingleton<KKUISystem>.Instance.parentTran.Find("KKMailbox"))
                                    {   
                                        KKGetCharacterWindow.Create(card.cards[i],
                                            str, YesChangName, NoChangName);
                                    }
                                }
                            }
                        }
                        m_bGetPet = false;
                    }
                    break;
                }
            //领取回复
            case ProtocolId.E_RECHARGE_MAILBOX_MSG_5104:
                {
                    if (msgCntx.code != 0)
                    {
                        var err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                        return;
                    }
                    else
                    {
                        GetMailExtSC getmail = new GetMailExtSC();
                        KKProtocol.PBDeserialize<GetMailExtSC>(getmail, msgCntx.cmd);
                        // Code 0 means the mail was claimed, so the list reloads. Code 1 asks
                        // whether to close the mail, with the message chosen by error 1 or 2, and
                        // confirm sends SetResp(6) through CloseMailbox. Other codes do nothing.
                        if (getmail.code == 0)
                        {
                            ClearDictionaryDate();
                            SetResp(1, 0);
                        }
                        else if (getmail.code == 1)
                        {
                            Callback _deleteCb = CloseMailbox;
                            if (getmail.error == 1)
                            {
                                KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("MAILBOX_TITLE_13"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), _deleteCb, null);
                            }
                            else if (getmail.error == 2)
                            {
                                KKQueryWindow.ShowQueryWindow(Localization.Get("KKDRAGONCORRIDOR_TITLE_6"), Localization.Get("MAILBOX_TITLE_14"), Localization.Get("CONFIRM"), Localization.Get("CANCEL"), _deleteCb, null);
                            }
                        }
                    }
                    break;
                }
            //一键领取回复
            case ProtocolId.E_RECHARGE_MAILBOX_MSG_5105:
                {
                    if (msgCntx.code != 0)
                    {
                        var err = KKProtocol.GetErrorMsg(msgCntx.cmd);
                        KKPopupWindow.ShowPopupWindow(err.msg);
                        return;
                    }
                    else
                    {
                        GetAllMainExtSC getall = new GetAllMainExtSC();
                        KKProtocol.PBDeserialize<GetAllMainExtSC>(getall, msgCntx.cmd);
                        // The list reloads whatever the reply contains.
                        ClearDictionaryDate();
                        SetResp(1, 0);
                    }
                    break;
                }
            default:
                break;
        }
    }
    //领取邮件后关闭
    private void CloseMailbox()
    {
        // m_MailBoxId holds the msgId of the last single claim.
        SetResp(6, m_MailBoxId);
    }
    //点击取名
    private void YesChangName()
    {
        
    }
    //点击不取名
    private void NoChangName()
    {
        // Declining a name removes the card whose id is in m_PetId, the last new card from the
        // 1401 reply.
        KKCharacterDataMgr.SharedInstance().RemovePbCard(m_PetId);
    }
}
