/*
 * Collects references to the light tower panel's widgets, so other code can read and set them
 * without searching the hierarchy again. The constructor finds the panel under the UI system's
 * parent transform, then resolves each widget by a fixed path relative to it, once. The panel must
 * therefore already be in the hierarchy when an instance is built.
 */
using UnityEngine;

public class KKLightTower
{
    /// <summary>
    /// Evaluates to the class's own name, which is also the name the panel's root object must carry
    /// under the UI parent.
    /// </summary>
    public static string UIName { get { return typeof(KKLightTower).Name; } }

    public GameObject m_CloseButton;
    public UILabel m_TitleName;
    // effect
    public UILabel m_LightTowerLv;
    public UILabel m_Time;
    public UILabel m_Speed;
    public UILabel m_LightTowerLvName;
    public UILabel m_TimeName;
    public UILabel m_SpeedName;
    public GameObject m_PutButton;
    // show
    public UILabel m_Tip;
    public GameObject m_LightDefense;
    public GameObject m_LightAttack;
    public GameObject m_LightAttackNo;
    public GameObject m_LightSpeed;
    public GameObject m_LightSpeedNo;
    public GameObject m_LightCrit;
    public GameObject m_LightCritNo;
    public GameObject m_LightAll;
    public GameObject m_LightAllNo;
    public UILabel m_LightName1;
    public UILabel m_LightName2;
    public Transform m_EffectTran;
    public GameObject m_PutBtn1;
    public UISprite m_PutBtn1Spritel;
    public UISprite m_PutBtn1Sprite2;
    public UISprite[] m_Effect = new UISprite[6];
    public GameObject[] m_BtnBg = new GameObject[4];
    public UILabel[] m_BtnBgLable = new UILabel[4];

    public KKLightTower()
    {
        Transform parent = KKSingleton<KKUISystem>.Instance.parentTran;
        // Transform.Find returns null when a path is absent, so a missing panel or a renamed child
        // makes the dereferences that follow throw during construction.
        Transform tran = parent.Find(KKLightTower.UIName);
        m_CloseButton = tran.Find("CloseButton").gameObject;
        m_PutButton = tran.Find("Light/PutButton").gameObject;
        m_TitleName = tran.Find("Title/Name").GetComponent<UILabel>();
        m_LightTowerLv = tran.Find("LightEffect/LightTowerLv").GetComponent<UILabel>();
        m_Time = tran.Find("LightEffect/Time").GetComponent<UILabel>();
        m_Speed = tran.Find("LightEffect/Speed").GetComponent<UILabel>();
        // Each effect row pairs a caption label with a Num child that holds its value; the effect
        // script writes the time caption to m_Time and the formatted countdown to m_TimeName.
        m_LightTowerLvName = tran.Find("LightEffect/LightTowerLv/Num").GetComponent<UILabel>();
        m_TimeName = tran.Find("LightEffect/Time/Num").GetComponent<UILabel>();
        m_SpeedName = tran.Find("LightEffect/Speed/Num").GetComponent<UILabel>();
        m_Tip = tran.Find("Light/Show/Tip").GetComponent<UILabel>();
        m_LightDefense = tran.Find("Light/Light1").gameObject;
        m_LightAttack = tran.Find("Light/Light2").gameObject;
        // Lights 2 to 5 each have a Bg2 child referenced as the matching "No" object; no such
        // child is referenced for Light1.
        m_LightAttackNo = tran.Find("Light/Light2/Bg2").gameObject;
        m_LightSpeed = tran.Find("Light/Light3").gameObject;
        m_LightSpeedNo = tran.Find("Light/Light3/Bg2").gameObject;
        m_LightCrit = tran.Find("Light/Light4").gameObject;
        m_LightCritNo = tran.Find("Light/Light4/Bg2").gameObject;
        m_LightAll = tran.Find("Light/Light5").gameObject;
        m_LightAllNo = tran.Find("Light/Light5/Bg2").gameObject;

        // Only slots 4 and 5 are filled here, and they are the two put-button sprites that the
        // effect script greys or restores.
        m_Effect[4] = tran.Find("Light/PutButton/Bg").GetComponent<UISprite>();
        m_Effect[5] = tran.Find("Light/PutButton/Sprite").GetComponent<UISprite>();

        m_LightName1 = tran.Find("Light/Show/Label1").GetComponent<UILabel>();
        m_LightName2 = tran.Find("Light/Show/Label2").GetComponent<UILabel>();
        m_EffectTran = tran.Find("Frame/Bg/Bg5").transform;

        // Index i of m_BtnBg and m_BtnBgLable refers to Light(i+2), so index 0 is Light2 and index
        // 3 is Light5.
        m_BtnBg[0] = tran.Find("Light/Light2/Icon1").gameObject;
        m_BtnBg[1] = tran.Find("Light/Light3/Icon1").gameObject;
        m_BtnBg[2] = tran.Find("Light/Light4/Icon1").gameObject;
        m_BtnBg[3] = tran.Find("Light/Light5/Icon1").gameObject;
        m_BtnBgLable[0] = tran.Find("Light/Light2/Icon1/Label").GetComponent<UILabel>();
        m_BtnBgLable[1] = tran.Find("Light/Light3/Icon1/Label").GetComponent<UILabel>();
        m_BtnBgLable[2] = tran.Find("Light/Light4/Icon1/Label").GetComponent<UILabel>();
        m_BtnBgLable[3] = tran.Find("Light/Light5/Icon1/Label").GetComponent<UILabel>();

        m_PutBtn1 = tran.Find("Light/PutButton1").gameObject;

        m_PutBtn1Spritel = tran.Find("Light/PutButton1/Sprite").GetComponent<UISprite>();
        m_PutBtn1Sprite2 = tran.Find("Light/PutButton1/Bg").GetComponent<UISprite>();
    }
}
