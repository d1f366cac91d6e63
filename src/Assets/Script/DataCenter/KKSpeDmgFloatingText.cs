/*
 * Shows a damage popup that combines an image, a damage label and a second value label, built by
 * Create from the AbsorbsDamage prefab. It animates like KKFloatingText: Start forces the rise
 * speed to 3 and schedules destruction after m_flyingTime real seconds. Update grows the object
 * for about six frames, then after 0.5 real seconds makes it rise faster and fade each frame.
 */
using UnityEngine;

/// <summary>
///  部分技能伤害飘字特殊处理 - BEG
/// </summary>

//飘字组件
public class KKSpeDmgFloatingText : MonoBehaviour {

    public enum TextColor {
        E_ORANGE,//橙色
        E_RED, //红色
        E_GREEN, //绿色
        E_PURPLE, //紫色
        E_GRAY, //灰色
        E_MAX,
    }
    public UILabel m_textLabel;
    public UILabel m_buffValueLabel;        // 附加属性value文字label2
    public UISprite m_textSprite;

    [HideInInspector]
    public bool m_isUi = false;
    /// <summary>
    /// Real seconds added up by Update; floating begins once this exceeds 0.5.
    /// </summary>
    private float m_elapsedTime = 0f;
    public float m_floatSpeed = 0.4f; //飘字上浮速度
    public float m_aSpeed = 0.07f;		//速度递增
    public float m_alpha = 1f;
    public bool m_needFlying = true;		//让飘字飞起来

    [HideInInspector]
    public float m_flyingTime = 0.3f;   //飘字飞行时间
    public bool m_isLabel = true;       //是否是文字飘字，还是图片飘字

    void Start()
    {
        m_floatSpeed = 3f;
        // The scaled delay times timeScale equals m_flyingTime real seconds at the current game
        // speed.
        Invoke("DestroySelf", m_flyingTime * Time.timeScale);
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        float scale = m_isUi ? 100f : 1f;

        // Real frame time; the zero-timeScale return above keeps this division valid.
        float dt = Time.deltaTime / Time.timeScale;

        Vector3 localScale = transform.localScale;

        m_elapsedTime += dt;
        // Grows x and y by 0.00018 per frame, starting from the 0.01 set in Create, until they
        // reach 0.011, which takes 6 frames.
        if (transform.localScale.x >= 0.011f * scale)
        {
            if (m_elapsedTime > 0.5f)
            {
                m_floatSpeed += m_aSpeed;
                if (m_needFlying)
                {
                    transform.Translate(0, dt * m_floatSpeed, 0);
                }
                m_alpha -= 0.01f;
            }
        }
        else
        {
            localScale.x += 0.00018f * scale;
            localScale.y += 0.00018f * scale;
        }

        transform.localScale = localScale;

        if (m_isLabel)
        {
            m_textLabel.color = new Color(m_textLabel.color.r, m_textLabel.color.g, m_textLabel.color.b, m_alpha);
        }
        else
        {
            m_textSprite.color = new Color(m_textSprite.color.r, m_textSprite.color.g, m_textSprite.color.b, m_alpha);
            if (m_textLabel != null)
            {
                m_textLabel.color = new Color(m_textLabel.color.r, m_textLabel.color.g, m_textLabel.color.b, m_alpha);
            }
        }

        // The value label fades with the rest regardless of m_isLabel, and it is optional here.
        if (m_buffValueLabel != null)
        {
            m_buffValueLabel.color = new Color(m_buffValueLabel.color.r, m_buffValueLabel.color.g, m_buffValueLabel.color.b, m_alpha);
        }
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 表示攻击技能吸收ｈｐ及伤害开始飘字
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="textSprite"></param>生命吸收
    /// <param name="damageText"></param>伤害飘字
    /// <param name="buffValText"></param>发挥百分比
    /// <param name="startPos"></param>
    /// <param name="flyingTime"></param>
    public static void Create(Transform parent, string textSprite, string damageText, string buffValText, Vector3 startPos, float flyingTime)
    {
        // All three widgets must be wired in the prefab: with m_isLabel false, Update fades the
        // sprite and the damage label, and Create writes both labels directly.
        string path = "FloatingTexts/AbsorbsDamage";
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        go.transform.parent = parent;
        go.transform.localPosition = startPos;
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        KKSpeDmgFloatingText kft = go.GetComponent<KKSpeDmgFloatingText>();
        kft.m_flyingTime = flyingTime;
        kft.m_textSprite.spriteName = textSprite;
        kft.m_textSprite.MakePixelPerfect();
        kft.m_isUi = false;
        kft.m_isLabel = false;
        kft.m_textLabel.text = damageText;
        kft.m_buffValueLabel.text = buffValText;
    }
}
