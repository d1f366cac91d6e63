/*
 * Caches references to the shop window's widgets: its close and purchase buttons, VIP display,
 * category toggles and labels, and ten effect groups. The constructor finds them by path under the
 * "KKShop" child of the UI system's parent transform. The class is a plain object, not a
 * component, so it must be built after that hierarchy exists. Every field is filled in the
 * constructor, and other code reads the fields directly.
 */
using UnityEngine;

/// <summary>
/// UIName returns "KKShop", the same name the constructor looks up under the parent transform.
/// </summary>
public class KKShop
{
    public GameObject m_CloseButton = null;
    public GameObject m_BuyDiamondButton = null;
    public GameObject m_BuyGoldButton = null;
    public GameObject m_BuyPackageButton = null;
    public GameObject m_BuyOtherButton = null;

    public GameObject m_VipObj = null;


    // vip info
    public UILabel m_VipLv = null;
    public UIProgressBar m_VipProgress = null;
    public UILabel m_NextVip = null;
    public UISprite m_TitleName = null;
    public GameObject m_TitleNameObj = null;
    public UISprite m_SprObj = new UISprite();
    //钻石背景框
    public GameObject m_DiamondBg1 = null;
    public GameObject m_DiamondBg2 = null;
    //三种类型
    public UIToggle m_DiamondToggle = null;
    public UIToggle m_GlodToggle = null;
    public UIToggle m_MonthCardsToggle = null;
    //设置三种类型label
    public UILabel[] m_label = new UILabel[6];
    //文字特效摄像机
    public Camera[] m_TextCamera = new Camera[10];
    //开的宝箱对象
    public GameObject[] m_ShopObj = new GameObject[14];
    //开的宝箱的文字图片
    public UISprite[] m_ShopSprint = new UISprite[10];

    public KKShop()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        // Transform.Find returns null when a path is missing, and the .gameObject or GetComponent
        // call that follows then throws. So every path below must exist in the prefab, or
        // construction fails.
        Transform uiKKShop = parentTran.Find("KKShop").transform;
        m_CloseButton = uiKKShop.Find("CloseButton").gameObject;
        m_VipLv = uiKKShop.Find("Vip/VipLv/Name").GetComponent<UILabel>();
        m_VipProgress = uiKKShop.Find("Vip/VipProgress").GetComponent<UIProgressBar>();
        m_NextVip = uiKKShop.Find("Vip/NextVip").GetComponent<UILabel>();
        m_TitleName = uiKKShop.Find("Title/Name").GetComponent<UISprite>();
        // m_TitleName, m_TitleNameObj and m_label[5] all come from the same Title/Name node.
        m_TitleNameObj = uiKKShop.Find("Title/Name").gameObject;
        m_label[5] = uiKKShop.Find("Title/Name").GetComponent<UILabel>();
        //购买
        m_BuyDiamondButton = uiKKShop.Find("CrystalButton").gameObject;
        m_BuyGoldButton = uiKKShop.Find("Gold Button").gameObject;
        m_BuyPackageButton = uiKKShop.Find("VipPackage").gameObject;
        m_BuyOtherButton = uiKKShop.Find("OtherButton").gameObject;
        //vip特权
        m_VipObj = uiKKShop.Find("Vip/VipPrivilegeButton").gameObject;
        //钻石类型背景框对象
        m_DiamondBg1 = uiKKShop.Find("CrystalButton/Bg").gameObject;
        m_DiamondBg2 = uiKKShop.Find("CrystalButton/Bg1").gameObject;
        //三种类型
        m_DiamondToggle = uiKKShop.Find("CrystalButton").GetComponent<UIToggle>();
        // The "gold" toggle is read from the VipPackage node, the same node as m_BuyPackageButton,
        // not from "Gold Button".
        m_GlodToggle = uiKKShop.Find("VipPackage").GetComponent<UIToggle>();
        m_MonthCardsToggle = uiKKShop.Find("OtherButton").GetComponent<UIToggle>();
        //设置三种类型label
        m_label[1] = uiKKShop.Find("CrystalButton/ButtonName").GetComponent<UILabel>();
        m_label[2] = uiKKShop.Find("Gold Button/ButtonName").GetComponent<UILabel>();
        m_label[3] = uiKKShop.Find("VipPackage/ButtonName").GetComponent<UILabel>();
        m_label[4] = uiKKShop.Find("OtherButton/ButtonName").GetComponent<UILabel>();
        //Vip特权标签
        m_SprObj = uiKKShop.Find("Vip/VipPrivilegeButton/Name").GetComponent<UISprite>();
        //文字特效摄像机
        m_TextCamera[0] = uiKKShop.Find("TeXiao/TeXiao1/Camera_1").GetComponent<Camera>();
        m_TextCamera[1] = uiKKShop.Find("TeXiao/TeXiao2/Camera_1").GetComponent<Camera>();
        m_TextCamera[2] = uiKKShop.Find("TeXiao/TeXiao3/Camera_1").GetComponent<Camera>();
        m_TextCamera[3] = uiKKShop.Find("TeXiao/TeXiao4/Camera_1").GetComponent<Camera>();
        m_TextCamera[4] = uiKKShop.Find("TeXiao/TeXiao5/Camera_1").GetComponent<Camera>();
        m_TextCamera[5] = uiKKShop.Find("TeXiao/TeXiao6/Camera_1").GetComponent<Camera>();
        m_TextCamera[6] = uiKKShop.Find("TeXiao/TeXiao7/Camera_1").GetComponent<Camera>();
        m_TextCamera[7] = uiKKShop.Find("TeXiao/TeXiao8/Camera_1").GetComponent<Camera>();
        m_TextCamera[8] = uiKKShop.Find("TeXiao/TeXiao9/Camera_1").GetComponent<Camera>();
        m_TextCamera[9] = uiKKShop.Find("TeXiao/TeXiao10/Camera_1").GetComponent<Camera>();
        //开的宝箱对象
        m_ShopObj[0] = uiKKShop.Find("TeXiao/TeXiao1").gameObject;
        m_ShopObj[1] = uiKKShop.Find("TeXiao/TeXiao2").gameObject;
        m_ShopObj[2] = uiKKShop.Find("TeXiao/TeXiao3").gameObject;
        m_ShopObj[3] = uiKKShop.Find("TeXiao/TeXiao4").gameObject;
        m_ShopObj[4] = uiKKShop.Find("TeXiao/TeXiao5").gameObject;
        m_ShopObj[5] = uiKKShop.Find("TeXiao/TeXiao6").gameObject;
        // Entries 6-9 reuse the TeXiao5 and TeXiao6 nodes at child level, so toggling them affects
        // parts of groups that entries 4 and 5 also cover.
        m_ShopObj[6] = uiKKShop.Find("TeXiao/TeXiao5/Sprite").gameObject;
        m_ShopObj[7] = uiKKShop.Find("TeXiao/TeXiao5/Sprite1").gameObject;
        m_ShopObj[8] = uiKKShop.Find("TeXiao/TeXiao6/Sprite").gameObject;
        m_ShopObj[9] = uiKKShop.Find("TeXiao/TeXiao6/Sprite1").gameObject;
        m_ShopObj[10] = uiKKShop.Find("TeXiao/TeXiao7").gameObject;
        m_ShopObj[11] = uiKKShop.Find("TeXiao/TeXiao8").gameObject;
        m_ShopObj[12] = uiKKShop.Find("TeXiao/TeXiao9").gameObject;
        m_ShopObj[13] = uiKKShop.Find("TeXiao/TeXiao10").gameObject;
        //开的宝箱文字
        m_ShopSprint[0] = uiKKShop.Find("TeXiao/TeXiao1/Sprite").GetComponent<UISprite>();
        m_ShopSprint[1] = uiKKShop.Find("TeXiao/TeXiao2/Sprite").GetComponent<UISprite>();
        m_ShopSprint[2] = uiKKShop.Find("TeXiao/TeXiao3/Sprite").GetComponent<UISprite>();
        m_ShopSprint[3] = uiKKShop.Find("TeXiao/TeXiao4/Sprite").GetComponent<UISprite>();
        m_ShopSprint[4] = uiKKShop.Find("TeXiao/TeXiao5/Sprite").GetComponent<UISprite>();
        m_ShopSprint[5] = uiKKShop.Find("TeXiao/TeXiao6/Sprite").GetComponent<UISprite>();
        m_ShopSprint[6] = uiKKShop.Find("TeXiao/TeXiao7/Sprite").GetComponent<UISprite>();
        m_ShopSprint[7] = uiKKShop.Find("TeXiao/TeXiao8/Sprite").GetComponent<UISprite>();
        m_ShopSprint[8] = uiKKShop.Find("TeXiao/TeXiao9/Sprite").GetComponent<UISprite>();
        m_ShopSprint[9] = uiKKShop.Find("TeXiao/TeXiao10/Sprite").GetComponent<UISprite>();
    }

    public static string UIName
    {
        get { return typeof(KKShop).Name; }
    }

}
