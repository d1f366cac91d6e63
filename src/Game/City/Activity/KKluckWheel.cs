/*
 * Finds the wheel UI by the class name under the UI system's parent transform and caches its
 * widgets by fixed child paths Body/Obj0–16, Label0–10 and Texture0–1. It then fills m_Tran with
 * the numbered items of the three wheels in order.
 */
using UnityEngine;

// 幸运转盘界面的控件绑定（KKluckWheelMgr 使用）；8/10/12 格三种转盘各自的格子在 m_Tran 里依次排列
public class KKluckWheel
{
    public static string UIName { get { return typeof(KKluckWheel).Name; } }

    /// <summary>
    /// 8+10+12 is 30, which matches the length of m_Tran, so changing a size means resizing m_Tran.
    /// </summary>
    private static readonly int[] CST_WHEEL_SIZES = { 8, 10, 12 };  //对应 m_Obj[12]、m_Obj[13]、m_Obj[14]

    public GameObject m_CloseButton;

    public GameObject[] m_Obj = new GameObject[17];

    public Transform[] m_Tran = new Transform[30];

    public UILabel[] m_Label = new UILabel[11];

    public UITexture[] m_Texture = new UITexture[2];

    public KKluckWheel()
    {
        Transform parentTran = KKSingleton<KKUISystem>.Instance.parentTran;
        Transform tran = parentTran.Find(UIName).transform;
        m_CloseButton = tran.Find("Body/CloseButton").gameObject;

        for (int i = 0; i < m_Obj.Length; i++)
        {
            m_Obj[i] = tran.Find("Body/Obj" + i).gameObject;
        }
        for (int i = 0; i < m_Label.Length; i++)
        {
            m_Label[i] = tran.Find("Body/Label" + i).GetComponent<UILabel>();
        }
        for (int i = 0; i < m_Texture.Length; i++)
        {
            m_Texture[i] = tran.Find("Body/Texture" + i).GetComponent<UITexture>();
        }

        // index runs on across wheels: the 8-cell wheel fills slots 0–7, the 10-cell wheel 8–17
        // and the 12-cell wheel 18–29.
        int index = 0;
        for (int w = 0; w < CST_WHEEL_SIZES.Length; w++)
        {
            Transform wheel = m_Obj[12 + w].transform;
            for (int i = 0; i < CST_WHEEL_SIZES[w]; i++)
            {
                // Child names are 1-based (Item1…ItemN), so the lookup uses i + 1.
                m_Tran[index++] = wheel.Find("Item" + (i + 1));
            }
        }
    }
}
