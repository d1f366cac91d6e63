/*
 * Caches references to the widgets of the lottery result panel, which must already exist as a
 * child named "KKLotteryResult" under the UI system's parent transform when the constructor runs.
 * Widgets are found by fixed hierarchy paths and stored in fixed-size arrays by index.
 */
using UnityEngine;

public class KKLotteryResult
{
    /// <summary>
    /// Holds the same object as m_Obj[5], since both use the path "Body/CloseButton".
    /// </summary>
    public GameObject m_CloseButton;
    public GameObject[] m_Obj = new GameObject[8];
    /// <summary>
    /// m_Tran and m_Sprite are never filled here, so their single entries stay null.
    /// </summary>
    public Transform[] m_Tran = new Transform[1];
    public UILabel[] m_Label = new UILabel[4];
    public UITexture[] m_Texture = new UITexture[1];
    public UISprite[] m_Sprite = new UISprite[1];

    public KKLotteryResult()
    {
        Transform parent = KKSingleton<KKUISystem>.Instance.parentTran;

        // If the child is missing, Find returns null and the next line throws.
        Transform bty = parent.Find("KKLotteryResult");

        m_CloseButton = bty.Find("Body/CloseButton").gameObject;
        m_Obj[0] = bty.Find("Body/AgainrButton").gameObject;
        m_Obj[1] = bty.Find("Body/AgainrButton/Icon1").gameObject;
        m_Obj[2] = bty.Find("Body/AgainrButton/Icon2").gameObject;
        m_Obj[3] = bty.Find("Body/ShowLotteryOne").gameObject;
        m_Obj[4] = bty.Find("Body/ShowLotteryTen").gameObject;
        m_Obj[5] = bty.Find("Body/CloseButton").gameObject;
        m_Obj[6] = bty.Find("Body/Bg1").gameObject;
        m_Obj[7] = bty.Find("Body/Bg").gameObject;

        m_Label[0] = bty.Find("Body/AgainrButton/data").GetComponent<UILabel>();
        m_Label[1] = bty.Find("Body/AgainrButton/BtnName").GetComponent<UILabel>();
        m_Label[2] = bty.Find("Body/AgainrButton/Num").GetComponent<UILabel>();
        m_Label[3] = bty.Find("Body/ShowLotteryOne/Tip").GetComponent<UILabel>();

        m_Texture[0] = bty.Find("Body/Bg").GetComponent<UITexture>();
    }

    public static string UIName
    {
        // Gives "KKLotteryResult", the same name the constructor looks up.
        get { return typeof(KKLotteryResult).Name; }
    }

}
