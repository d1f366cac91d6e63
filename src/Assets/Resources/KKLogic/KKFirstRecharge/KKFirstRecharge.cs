/*
 * Shows one first-recharge reward tier and its button, with behaviour set by m_getRecharge. At 1
 * it shows the amount still to pay and opens the shop. At 0 it sends a claim request. Any other
 * value greys the button and makes clicks do nothing. The tier's image and index come from where
 * m_fristpayNeedMoney sits in the owning KKFirstRechargeWindow's m_sortNeedMoneyList.
 */
using UnityEngine;
using protocol;

public class KKFirstRechargePanel : MonoBehaviour {

    public GameObject m_rechargeBtn;
    public UILabel m_rechargeLabel;
    public int m_getRecharge;
    public int m_fristpayNeedMoney;
    public DropItems m_dropItemList;
    public UITexture m_rechargeTextrue;
    public GameObject m_rechargeWindow;
    public int m_rechargeIndex;
    public static KKFirstRechargePanel m_self;

    public GameObject m_effNode;
    void Start () {
        UIEventListener.Get(m_rechargeBtn).onClick = RechargeListen;
        initRechargeBtn();
        initRechargeTextrue();
    }

    void initRechargeBtn()
    {
        if (m_getRecharge == 1)
        {
            // The amount shown is this tier's price minus the window's m_rechargeMoney; for
            // example, 60 − 25 shows 35.
            m_rechargeLabel.text = string.Format(Localization.Get("PROMPTLY_PAY"), (m_fristpayNeedMoney - m_rechargeWindow.GetComponent<KKFirstRechargeWindow>().m_rechargeMoney));
        }
        else if (m_getRecharge == 0)
        {
            m_rechargeLabel.text = Localization.Get("PROMPTLY_GET");
          
        }else
        {
            m_rechargeLabel.text = Localization.Get("HAD_RECEIVED");
			m_rechargeBtn.GetComponentInChildren<UISprite>().SetGray();
			m_rechargeLabel.color = new Color(0.9f,0.9f,0.9f);
        }
    }
    void initRechargeTextrue()
    { 
        // If several entries equal the price, the last match wins. If none match, the texture and
        // m_rechargeIndex keep their earlier values.
        for(int i = 0;i < m_rechargeWindow.GetComponent<KKFirstRechargeWindow>().m_sortNeedMoneyList.Count;i++)
        {
            if (m_fristpayNeedMoney == m_rechargeWindow.GetComponent<KKFirstRechargeWindow>().m_sortNeedMoneyList[i])
            {
                // Entry i maps to first_recharge_bg(i+1).png, so the first sorted entry uses
                // first_recharge_bg1.png.
                m_rechargeTextrue.mainTexture = KKFileUtils.CreateTextureFromFile("first_recharge_bg" + (i+1) + ".png");
                m_rechargeTextrue.MakePixelPerfect();
                m_rechargeIndex = i;
            }
        }
    }
    void RechargeListen(GameObject go)
    {
        if (m_getRecharge == 1)
        {
            KKSingleton<KKUISystem>.Instance.m_isTopDiamond = true;
            KKSingleton<KKUISystem>.Instance.ShowUI("KKShop");
             // The whole recharge window is closed once the shop opens.
             Destroy(m_rechargeWindow);
        }
        else if ( m_getRecharge == 0)
        {
            FristPayGetAwardCS fristPayGetAwardCS = new FristPayGetAwardCS();
            // The claim sends the tier's position in the sorted list, not its price.
            fristPayGetAwardCS.index = m_rechargeIndex;
            HttpMgr.HttpCmdRequest(KKNetworkProtocol.ProtocolId.E_GET_RECHARGE_MSG_7109, fristPayGetAwardCS);
        }
    }
}
