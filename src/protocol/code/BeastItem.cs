/*
 * One row for a single item: an icon slot, a name label, an optional count label, an optional use
 * button and an optional highlight effect. Init fills the row from either a server ItemMsg or a
 * bare item id, in both cases loading the local item info into Data. Clicking the row broadcasts
 * the row itself for compound selection, but only for EQUIPMENT_FORGING items. The use button
 * sends a hunt use-item request and closes the detect UI.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class BeastItem : MonoBehaviour
{
    public HuntDetectItemSolt Item;
    public UILabel LbName;
    public UILabel LbNum;
    public GameObject UseBtn;
    //熔炼能用的气泡
    public GameObject Effect;

    private LocalDataProto.KKLocalItemInfo m_data;

    private int m_curNum;
    private int m_needNum;

    public LocalDataProto.KKLocalItemInfo Data
    {
        get { return m_data; }
        set { m_data = value; }
    }

    void Start()
    {
        if (UseBtn!=null)
        {
            UIEventListener.Get(UseBtn).onClick = UseBtnClick;
        }
        UIEventListener.Get(gameObject).onClick = CurItemClick;
    }

    void CurItemClick(GameObject go)
    {
        // Data is set only by Init, so the row must have been initialised before it is clicked.
        if (Data.m_type == (int)ItemType.EQUIPMENT_FORGING)
        {
            Messenger.Broadcast<BeastItem>(KKMacro.CST_Beast_Compound_Choose, this);
        }
    }

    public void SetNumOfCur(int curNum, int needNum)
    {
        m_curNum = curNum;
        m_needNum = needNum;
        if (LbNum != null)
        {
            // The label shows current over needed, for example 3 and 5 give "3/5".
            LbNum.text = curNum.ToString() + "/" + needNum.ToString();
        }

        if (Effect!=null)
        {
            // The effect is on once enough is held: 5 of 5 or 6 of 5 shows it, while 4 of 5 hides
            // it.
            if (curNum>=needNum)
            {
                Effect.SetActive(true);
            }
            else
            {
                Effect.SetActive(false);
            }
        }
    }

    public void SetNumByString(string str)
    {
        if (LbNum!=null)
        {
            LbNum.text = str;
        }
    }

    void UseBtnClick(GameObject go)
    {
        HuntUsingItemCS msg = new HuntUsingItemCS();
        msg.itemId = Data.m_id;
        HttpMgr.HttpCmdWaitingRequest<HuntUsingItemCS>(KKNetworkProtocol.ProtocolId.E_HUNTDETECT_USEDETECT, msg);
        // The detect UI is removed right after the request is issued, in the same click.
        KKSingleton<KKUISystem>.Instance.DelUI("KKBeastDetect");
    }

    public void Init(ItemMsg msg)
    {
        // A null message leaves the row unchanged, including its previous Data.
        if (msg == null)
        {
            return;
        }
        Data = KKItemDataMgr.SharedInstance().GetLocalItemInfo(msg.itemId);
        LbName.text = Data.m_name;
        Item.ItemCreateByMsg(msg);
    }

    public void Init(int id)
    {
        // Ids of zero or below are ignored, so the row keeps whatever it showed before.
        if (id <= 0)
        {
            return;
        }
        Data = KKItemDataMgr.SharedInstance().GetLocalItemInfo(id);
        LbName.text = Data.m_name;
        Item.ItemCreateById(id);
    }
}
