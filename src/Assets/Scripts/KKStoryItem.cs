/*
 * Drives one dialogue line on screen. Start reads the public fields, so they have to be filled
 * before it runs. It decides whether one or both portrait sides show, loads portrait textures from
 * Resources, fills the name and text labels and toggles the story window's cover background.
 * Clicks first speed up the TypewriterEffect and then close the item. RecoverStory resets the
 * portrait widgets to default positions and colours, then asks KKStoryWindow to start the next
 * talk.
 */
using UnityEngine;

public class KKStoryItem : MonoBehaviour 
{
	/// <summary>
	/// 头像出现位置（1左，2右）
	/// </summary>
	public int m_portraitPosition;

	/// <summary>
	/// 背景图片url
	/// </summary>
	public string m_backgroundUrl;

	/// <summary>
	/// 对话文本
	/// </summary>
	public string m_talkText;

	/// <summary>
	/// 对话id
	/// </summary>
	public int m_talkId;

	/// <summary>
	/// 文本名称
	/// </summary>
	public string m_talkName;

	/// <summary>
	/// 头像资源
	/// </summary>
	public string m_portraitRes;

	/// <summary>
	/// 背景名称
	/// </summary>
	public string m_backName;

	/// <summary>
	/// 下一个出现位置
	/// </summary>
	public int m_nextPortraitPos;

	/// <summary>
	/// 左边头像节点
	/// </summary>
	public GameObject m_leftPortrait;

	/// <summary>
	/// 右边头像节点
	/// </summary>
	public GameObject m_rightPortrait;

	/// <summary>
	/// 左边头像
	/// </summary>
	public UITexture m_leftPortr;

	/// <summary>
	/// 右边头像
	/// </summary>
	public UITexture m_rightPortr;

	/// <summary>
	/// 左边对话姓名
	/// </summary>
	public UILabel m_leftHeroNameLabel;

	/// <summary>
	/// 右边对话姓名
	/// </summary>
	public UILabel m_rightHeroNameLabel;

	/// <summary>
	/// 箭头节点
	/// </summary>
	public GameObject m_arrowNode;

	/// <summary>
	/// 对话内容
	/// </summary>
	public UILabel m_talkLabel;

    /// <summary>
    /// 下一个头像资源
    /// </summary>
    public string m_nextPortraitName;

    /// <summary>
    /// 是否覆盖背景图片
    /// </summary>
    public bool m_isMaskCoverBg;

    /// <summary>
    /// 头像左右位置偏移值
    /// </summary>
    public float m_portraitOffsetX;

    /// <summary>
    /// 下一张头像左右位置偏移值
    /// </summary>
    public float m_nextPortraitOffsetX;

    /// <summary>
    /// Set by the first click while text is still typing, so the next such click closes the item.
    /// </summary>
    private bool m_isOnclick;

	void Start () 
	{
		// Position 1 speaks from the left and 2 from the right; any other value skips both
		// branches, so only the text label and cover background are set.
		if (m_portraitPosition == 1)
		{
            // Only the speaker's side shows when m_backName matches the speaker's name or the next
            // line uses the same side.
            if (m_backName == m_talkName || m_nextPortraitPos == m_portraitPosition)
            {
                m_leftPortrait.SetActive(true);
                m_rightPortrait.SetActive(false);
                ReadLeftTalkText(null);
            }
            else if (m_backName != m_talkName && m_nextPortraitPos != m_portraitPosition)
            {
                // An empty m_backName together with a next position of 0 also shows only the
                // speaker's side.
                if (m_backName == string.Empty && m_nextPortraitPos == 0)
                {
                    m_leftPortrait.SetActive(true);
                    m_rightPortrait.SetActive(false);
                    ReadLeftTalkText(null);
                }
                else
                { 
                    // Otherwise the right side shows too, dimmed to 0.3 grey with the next
                    // portrait and its offset, and only the left name label is shown.
                    m_leftPortrait.SetActive(true);
                    m_rightPortrait.SetActive(true);

                    //右边头像变灰
                    m_rightPortr.color = new Color(0.3f, 0.3f, 0.3f);
                    m_rightPortr.mainTexture = Resources.Load(string.Format("Story/PortraitImg/{0}", m_nextPortraitName)) as Texture2D;
                    m_rightPortr.MakePixelPerfect();
                    //直接偏移方式
                    Vector3 pos = m_rightPortr.transform.localPosition;
                    // The right portrait is not put at a base position first, so the offset adds
                    // to wherever it stands; RecoverStory returns it to (535, 31).
                    m_rightPortr.transform.localPosition = new Vector3(pos.x + m_nextPortraitOffsetX, pos.y, 0);
                    m_talkLabel.gameObject.SetActive(true);
                    m_leftHeroNameLabel.gameObject.SetActive(true);
                    m_rightHeroNameLabel.gameObject.SetActive(false);
                }
            }

            m_leftPortr.mainTexture = Resources.Load(string.Format("Story/PortraitImg/{0}", m_portraitRes)) as Texture2D;
            // The left portrait is placed at (-162, 31) first, so its offset always counts from
            // the same point.
            m_leftPortr.transform.localPosition = new Vector3(-162f, 31f, 0f);
            m_leftPortr.MakePixelPerfect();
            //直接偏移方式
            Vector3 pos1 = m_leftPortr.transform.localPosition;
            m_leftPortr.transform.localPosition = new Vector3(pos1.x + m_portraitOffsetX, pos1.y, 0);
            m_leftHeroNameLabel.text = m_talkName;
		}
		else if (m_portraitPosition == 2)
		{
            if (m_backName == m_talkName || m_nextPortraitPos == m_portraitPosition)
            {
                m_leftPortrait.SetActive(false);
                m_rightPortrait.SetActive(true);
                ReadRightTalkText(null);
            }
            else if (m_backName != m_talkName && m_nextPortraitPos != m_portraitPosition)
            {
                if (m_backName == string.Empty && m_nextPortraitPos == 0)
                {
                    m_leftPortrait.SetActive(false);
                    m_rightPortrait.SetActive(true);
                    ReadRightTalkText(null);
                }
                else
                {
                    // Mirror of the left case: the left side is dimmed and shows the next
                    // portrait, and only the right name label is shown.
                    m_leftPortrait.SetActive(true);
                    m_rightPortrait.SetActive(true);

                    //左边图片变灰
                    m_leftPortr.color = new Color(0.3f, 0.3f, 0.3f);
                    m_leftPortr.mainTexture = Resources.Load(string.Format("Story/PortraitImg/{0}", m_nextPortraitName)) as Texture2D;
                    m_leftPortr.transform.localPosition = new Vector3(-162f, 31f, 0f);
                    m_leftPortr.MakePixelPerfect();
                    //直接偏移方式
                    Vector3 pos = m_leftPortr.transform.localPosition;
                    m_leftPortr.transform.localPosition = new Vector3(pos.x + m_nextPortraitOffsetX, pos.y, 0);
                    m_talkLabel.gameObject.SetActive(true);
                    m_rightHeroNameLabel.gameObject.SetActive(true);
                    m_leftHeroNameLabel.gameObject.SetActive(false);
                }
            }

            m_rightPortr.mainTexture = Resources.Load(string.Format("Story/PortraitImg/{0}", m_portraitRes)) as Texture2D;
            m_rightPortr.MakePixelPerfect();
            //直接偏移方式
            Vector3 pos1 = m_rightPortr.transform.localPosition;
            m_rightPortr.transform.localPosition = new Vector3(pos1.x + m_portraitOffsetX, pos1.y, 0);
            m_rightHeroNameLabel.text = m_talkName;
		}
		// The text is indented by two full-width spaces.
		m_talkLabel.text = "　　" + m_talkText;

        if (m_isMaskCoverBg)
        {
            KKStoryWindow.GetInstance().m_coverBg.SetActive(true);
        }
        else
        {
            KKStoryWindow.GetInstance().m_coverBg.SetActive(false);
        }
	}
	
	void OnClick()
	{
		// Once the arrow shows, one click closes the item. Before that, the first click raises the
		// typewriter speed to 10000 characters per second so the rest of the text appears almost
		// at once, and the next click closes it.
		if (m_arrowNode.active)
		{
			RecoverStory();
		}
		else if (!m_isOnclick)
		{
			m_talkLabel.GetComponent<TypewriterEffect>().charsPerSecond = 10000;
			m_isOnclick = true;
		}
		else
		{
			m_isOnclick = false;
			RecoverStory();
		}
	}

	void RecoverStory()
	{
		// Unity destroys the object only at the end of the frame, so the lines below still run and
		// return the portraits to their default positions, white colour and hidden state before
		// the next talk starts.
		GameObject.Destroy(gameObject);
		m_rightPortr.transform.localPosition = new Vector3(535f, 31f, 0f);
		m_leftPortr.transform.localPosition = new Vector3(-162f, 31f, 0f);
		m_rightPortr.color = new Color(1f, 1f, 1f); 
		m_leftPortr.color = new Color(1f, 1f, 1f); 
		m_leftPortrait.SetActive(false);
		m_rightPortrait.SetActive(false);
		KKStoryWindow.GetInstance().StartTalk();
	}

	public void ShowArrow()
	{
		m_arrowNode.SetActive(true);
	}

	/// <summary>
	/// Shows the text label and the right speaker's name; the GameObject argument is not used.
	/// </summary>
	void ReadRightTalkText(GameObject go)
	{
		m_talkLabel.gameObject.SetActive(true);
		m_rightHeroNameLabel.gameObject.SetActive(true);
	}

	void ReadLeftTalkText(GameObject go)
	{
		m_talkLabel.gameObject.SetActive(true);
		m_leftHeroNameLabel.gameObject.SetActive(true);
	}
}
