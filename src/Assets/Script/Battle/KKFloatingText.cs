/*
 * Spawns and animates short-lived battle and UI popups, shown as text on a label or as an image on
 * a sprite. Each static Create method instantiates a prefab from Resources under FloatingTexts,
 * places and scales it, and fills the instance's KKFloatingText fields in the same frame, before
 * Start runs. Start then fixes the rise speed and schedules self-destruction. Update first grows
 * the popup to a threshold scale, then after half a second makes it rise faster each frame and
 * fade. Timing uses real seconds, so popups look the same under any nonzero Time.timeScale.
 */
using UnityEngine;

//飘字组件
public class KKFloatingText : MonoBehaviour {

    /// <summary>
    /// Picks the prefab colour variant in CreateBattleStateValueText; E_MAX has no variant.
    /// </summary>
    public enum TextColor {
        E_ORANGE,//橙色
        E_RED, //红色
        E_GREEN, //绿色
        E_PURPLE, //紫色
        E_GRAY, //灰色
        E_MAX,
    }
    public UILabel m_textLabel;
    public UISprite m_textSprite;

    /// <summary>
    /// Switches Update to UI units: the grow step and the grow threshold are both multiplied by
    /// 100.
    /// </summary>
    [HideInInspector]
    public bool m_isUi = false;
    /// <summary>
    /// Real seconds since the first Update; rising and fading wait until this passes 0.5.
    /// </summary>
    private float m_elapsedTime = 0f;
    /// <summary>
    /// Start replaces any inspector or caller value with 3, and Update adds m_aSpeed to it on each
    /// floating frame.
    /// </summary>
    [HideInInspector]
    public float m_floatSpeed = 0.4f; //飘字上浮速度
	/// <summary>
	/// Added per frame, not per second, so the rise speeds up faster at higher frame rates.
	/// </summary>
	public float m_aSpeed = 0.07f;		//速度递增
	/// <summary>
	/// Written into the label or sprite colour every frame; it drops by 0.01 per floating frame, so
	/// it reaches zero after 100 such frames if the object still exists.
	/// </summary>
	public float m_alpha = 1f;
	/// <summary>
	/// When false the popup stays in place but still fades.
	/// </summary>
	[HideInInspector]
	public bool m_needFlying = true;		//让飘字飞起来

    /// <summary>
    /// Lifetime in real seconds; floating starts only after 0.5 s, so with values at or below that
    /// the popup is destroyed before it rises or fades.
    /// </summary>
    [HideInInspector]
    public float m_flyingTime = 0.3f;   //飘字飞行时间
    /// <summary>
    /// Selects which widget Update fades: the label alone when true, otherwise the sprite plus the
    /// label if one is assigned.
    /// </summary>
    public bool m_isLabel = true;       //是否是文字飘字，还是图片飘字

	/// <summary>
	/// Invoke counts scaled time, so multiplying by timeScale gives m_flyingTime real seconds: 0.8
	/// at timeScale 2 schedules 1.6 scaled seconds, which pass in 0.8 real seconds. A later
	/// timeScale change shifts this.
	/// </summary>
	void Start () {
		m_floatSpeed = 3f;
        Invoke("DestroySelf", m_flyingTime * Time.timeScale);
	}
	
	void Update () {
        // A zero timeScale pauses the popup and keeps the division below from dividing by zero.
        if (Time.timeScale == 0) {
            return;
        }

        float scale = m_isUi ? 100f : 1f;

        float dt = Time.deltaTime/Time.timeScale;

		Vector3 localScale = transform.localScale;
		
        m_elapsedTime += dt;
		// Grow phase: world popups start at 0.01 and gain 0.00018 per frame, reaching 0.011 after
		// 6 frames; UI popups start at 1, gain 0.018 and pass 1.1 after 6 frames. Only x and y
		// grow.
		if (transform.localScale.x >= 0.011f * scale) {
			if ( m_elapsedTime > 0.5f) {
				m_floatSpeed += m_aSpeed;
				if (m_needFlying) {
            		transform.Translate(0, dt * m_floatSpeed, 0);
				}
            	m_alpha -= 0.01f;	
			} 
		} else{
			localScale.x += 0.00018f * scale;
			localScale.y += 0.00018f * scale;
		}
		
		transform.localScale = localScale;

        if (m_isLabel) {
            m_textLabel.color = new Color(m_textLabel.color.r, m_textLabel.color.g, m_textLabel.color.b, m_alpha);
        } else {
            m_textSprite.color = new Color(m_textSprite.color.r, m_textSprite.color.g, m_textSprite.color.b, m_alpha);
            // Sprite popups may carry an optional label, such as the value text set by
            // CreateBattleStateValueText.
            if (m_textLabel != null) {
                m_textLabel.color = new Color(m_textLabel.color.r, m_textLabel.color.g, m_textLabel.color.b, m_alpha);
            }
            
        }
	}

    void DestroySelf() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 表示普通飘字
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="text">飘字文本</param>
    /// <param name="startPos">飘字初始位置</param>
    /// <param name="flyingTime">飘字飞行时间</param>
    public static void CreateFloatingText(Transform parent, string text, Vector3 startPos, float flyingTime) {
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/testFloatingText"));
		go.transform.parent = parent;
		go.transform.position = startPos;
		go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        // The new instance, not the prefab asset, is passed on as textPrefab, so the settings
        // below apply to this popup only.
        CreateFloatingText(parent, go, text, startPos, flyingTime, 48);
    }

    public static void CreateFloatingText(Transform parent, GameObject textPrefab, string text, Vector3 startPos, float flyingTime, int fontSize) {
        CreateFloatingText(parent, textPrefab, text, startPos, flyingTime, fontSize, new Color(0, 0, 0, 0), false);
    }

    /// <summary>
    /// Requires the object to hold a KKFloatingText with m_textLabel, and sets the label height
    /// equal to fontSize. The colour is applied only when its alpha is exactly 1, so the
    /// transparent black passed by the shorter overload keeps the prefab's label colour.
    /// </summary>
    public static void CreateFloatingText(Transform parent, GameObject textPrefab, string text, Vector3 startPos, float flyingTime, int fontSize, Color fontColor, bool isUi) {
        KKFloatingText kft = textPrefab.GetComponent<KKFloatingText>();
        kft.m_flyingTime = flyingTime;
        kft.m_textLabel.text = text;
        kft.m_textLabel.fontSize = fontSize;
        kft.m_textLabel.height = fontSize;
        kft.m_isUi = isUi;
        if (fontColor.a == 1) {
            kft.m_textLabel.color = fontColor;
        }
        
    }

    /// <summary>
    /// 表示类型为普通攻击类型的飘字
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="text">飘字文本</param>
    /// <param name="startPos">飘字初始位置</param>
    /// <param name="flyingTime">飘字飞行时间</param>
    public static void CreateNormalAttackText(Transform parent, string text, Vector3 startPos, float flyingTime) {
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/NormalAttackText"));
        go.transform.parent = parent;
        go.transform.position = startPos;
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        CreateFloatingText(parent, go, text, startPos, flyingTime, 48);
    }

    /// <summary>
    /// 表示类型为治疗技能的飘字
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="text">飘字文本</param>
    /// <param name="startPos">飘字初始位置</param>
    /// <param name="flyingTime">飘字飞行时间</param>
    public static void CreateHealingText(Transform parent, string text, Vector3 startPos, float flyingTime) {
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/HealingText"));
        go.transform.parent = parent;
        go.transform.position = startPos;
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        CreateFloatingText(parent, go, text, startPos, flyingTime, 48);
    }

    /// <summary>
    /// 表示UI飘字
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="text">飘字文本</param>
    /// <param name="startPos">飘字初始位置</param>
    /// <param name="flyingTime">飘字飞行时间</param>
    /// <param name="fontColor">字体颜色</param>
    public static void CreateUiText(Transform parent, string text, Vector3 startPos, float flyingTime, Color fontColor) {
        // The scale starts at 1 with m_isUi true, which matches the 100x UI grow threshold.
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/testFloatingText"));
        go.transform.parent = parent;
        go.transform.localPosition = startPos;
        go.transform.localScale = Vector3.one;
        CreateFloatingText(parent, go, text, startPos, flyingTime, 40, fontColor, true);
    }

    /// <summary>
    /// 表示UI图片文本飘字
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="spriteName">Sprite名</param>
    /// <param name="startPos">飘字初始位置</param>
    public static void CreateAttackModeText(Transform parent, string spriteName, Vector3 startPos) {
        // Only the root UISprite is set up here; no KKFloatingText field is touched, so any timing
        // comes from the prefab's own components.
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/AttackModeText"));
        go.transform.parent = parent;
        go.transform.localPosition = startPos;
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    /// <summary>
    /// 表示战斗状态飘字
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <param name="startPos"></param>
    /// <param name="flyingTime"></param>
    public static void CreateBattleStateText(Transform parent, int id, Vector3 startPos, float flyingTime) {
        CreateBattleStateText(parent, id.ToString(), startPos, flyingTime);
    }

    /// <summary>
    /// 表示战斗状态飘字
    /// </summary>
    /// <param name="name">文字的名称</param>
    public static void CreateBattleStateText(Transform parent, string name, Vector3 startPos, float flyingTime) {
        // Image popup: with m_isLabel false, Update fades m_textSprite, so this prefab must have
        // it assigned.
        GameObject go = (GameObject)Instantiate(Resources.Load("FloatingTexts/BattleStateText"));
        go.transform.parent = parent;
        go.transform.localPosition = startPos;
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        KKFloatingText kft = go.GetComponent<KKFloatingText>();
        kft.m_flyingTime = flyingTime;
        kft.m_textSprite.spriteName = name;
        kft.m_textSprite.MakePixelPerfect();
        kft.m_isUi = false;
		kft.m_isLabel = false;		//表示是图片飘字
    }

    /// <summary>
    /// 表示带数值的战斗状态飘字
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <param name="val"></param>
    /// <param name="startPos"></param>
    /// <param name="flyingTime"></param>
    /// <param name="color"></param>
    public static void CreateBattleStateValueText(Transform parent, int id, string val, Vector3 startPos, float flyingTime, TextColor color) {
        string path = string.Empty;
        // Each colour maps to its own prefab variant. The prefab needs both m_textSprite, named
        // after the id, and m_textLabel, which shows val.
        switch (color) {
            case TextColor.E_GRAY:
                path = "FloatingTexts/BattleStateValueText(Gray)";
                break;
            case TextColor.E_ORANGE:
                path = "FloatingTexts/BattleStateValueText(Orange)";
                break;
            case TextColor.E_RED:
                path = "FloatingTexts/BattleStateValueText(Red)";
                break;
            case TextColor.E_PURPLE:
                path = "FloatingTexts/BattleStateValueText(Purple)";
                break;
            case TextColor.E_GREEN:
                path = "FloatingTexts/BattleStateValueText(Green)";
                break;
            default:
                break;
        }
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        go.transform.parent = parent;
        go.transform.localPosition = startPos;
        go.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        KKFloatingText kft = go.GetComponent<KKFloatingText>();
        kft.m_flyingTime = flyingTime;
        kft.m_textSprite.spriteName = id.ToString();
        kft.m_textSprite.MakePixelPerfect();
        kft.m_isUi = false;
        kft.m_isLabel = false;
        kft.m_textLabel.text = val;
    }


}
