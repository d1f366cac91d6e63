/*
 * Places UI widgets over world objects. The base class projects its follow target through the
 * follow camera's viewport into the UI camera each fixed step, and calls OnHide once the target is
 * gone. The name controller fills in a head label's text, colors, function icon and title image,
 * and destroys itself when its target disappears. CommonNpcInfo only bundles an NPC object, its
 * show point and its Animation.
 */
using UnityEngine;

public class CommonNpcInfo
{
    public readonly GameObject npcGo;
    public readonly Transform showPoint;
    public readonly Animation npcAnima;

    public CommonNpcInfo(GameObject _npcGo, Transform _showPoint, Animation _npcAnima)
    {
        npcGo = _npcGo;
        showPoint = _showPoint;
        npcAnima = _npcAnima;
    }
}

public class KKShowControllerBase : MonoBehaviour {

    public Transform m_FollowTarget;

    protected Camera m_Camere;
    protected Camera m_FollowCamera;

    private void Awake()
    {
        // Runs before the camera lookups, so a subclass's OnAwake cannot use m_Camere or
        // m_FollowCamera yet.
        OnAwake();
        // Objects at both paths must exist when this awakes, or the lookup throws.
        m_Camere = GameObject.Find("CityUIRoot/Camera").GetComponent<Camera>();
        m_FollowCamera = GameObject.Find("Camera/FollowCamera").GetComponent<Camera>();
    }

    private void Update()
    {
        OnUpdate();
    }

    private void FixedUpdate()
    {
        // Also triggers when the target has been destroyed, since a destroyed Unity object
        // compares equal to null.
        if (m_FollowTarget == null)
        {
            OnHide();
            return;
        }

        ResetPos();
    }

    protected void ResetPos()
    {
        // Viewport x and y run 0 to 1, so a target at the follow camera's center gives (0.5, 0.5,
        // z) and lands at the UI camera's center. z, the distance from the follow camera, is
        // reused as the distance from the UI camera.
        Vector3 temp = m_FollowCamera.WorldToViewportPoint(m_FollowTarget.position);
        Vector3 uitTargetV3 = m_Camere.ViewportToWorldPoint(temp);
        transform.position = uitTargetV3;
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnHide()
    {
    }
}

/// <summary>
/// 头顶名字的挂在对象.
/// </summary>
/// 
public class KKShowNameController : KKShowControllerBase
{
    private UILabel   m_NameLabel;
    private UISprite  m_headSprite;
    private UISprite  m_iconSprite;
    private UITexture m_titleTexture;

    protected override void OnAwake()
    {
        // The prefab must have children with these four names.
        m_NameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        m_headSprite = transform.Find("HeadSprite").GetComponent<UISprite>();
        m_iconSprite = transform.Find("IconSprite").GetComponent<UISprite>();
        m_titleTexture = transform.Find("TitleTexture").GetComponent<UITexture>();
    }

    protected override void OnHide()
    {
        // Followers of lost targets are removed rather than hidden.
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Sets the target and text, then picks colors by target type; a type with no case keeps the
    /// prefab's colors.
    /// </summary>
    public void Init(Transform target, string _name, KKSceneDataMgr.TargetType targetType, bool isPass)
    {
        m_FollowTarget = target;
        gameObject.SetActive(true);
        m_NameLabel.text = _name;

        switch (targetType)
        {
            case KKSceneDataMgr.TargetType.Player:
                // Channels are written as 0–255 values divided by 255 to get Color's 0–1 range.
                m_NameLabel.color = new Color(137f / 255, 252 / 255f, 117 / 255f);
                m_NameLabel.effectColor = new Color(13 / 255f, 90 / 255f, 0f);
                break;
            case KKSceneDataMgr.TargetType.OtherPlayer:
                m_NameLabel.color = new Color(122 / 255f, 206 / 255f, 253 / 255f);
                m_NameLabel.effectColor = new Color(0f, 56 / 255f, 87 / 255f);
                break;
            case KKSceneDataMgr.TargetType.Npc:
                if (isPass)
                {
                    m_NameLabel.color = new Color(253 / 255f, 221 / 255f, 141 / 255f);
                    m_NameLabel.effectColor = new Color(79 / 255f, 55 / 255f, 0f);
                }
                else
                {
                    // Only the main color changes here, so the effect color keeps whatever it last
                    // had.
                    m_NameLabel.color = new Color(253 / 255f, 122 / 255f, 122 / 255f);
                }
                break;
        }
    }

    public void ChangeName(string _name)
    {
        m_NameLabel.text = _name;
    }

    public void ShowHeadTitle(OpenUIStyle funcType)
    {
        // The enum value is passed on as its integer code.
        ShowHeadFuncTitle((int)funcType);
    }

    public void ShowHeadFuncTitle(int type)
    {
        KKSceneDataMgr.SetFuncSpite(m_headSprite, m_iconSprite, type);
    }

    public void ShowPlayerTitle(int titleType)
    {
        // The file name is the title number plus ".png", e.g. title 5 loads "5.png".
        Texture2D playerTitleTex = KKFileUtils.CreateTextureFromFile(titleType + ".png");
        m_titleTexture.mainTexture = playerTitleTex;
        m_titleTexture.MakePixelPerfect();
        m_titleTexture.gameObject.SetActive(true);
    }

    public void ChangeTitle(int titleType)
    {
        // A title of 0 hides the title image instead of loading a file.
        if (titleType == 0)
        {
            m_titleTexture.gameObject.SetActive(false);
        }
        else
        {
            ShowPlayerTitle(titleType);
        }
    }

    public void ChangeNameColor()
    {
        // Same colors as a passed NPC in Init.
        m_NameLabel.color = new Color(253 / 255f, 221 / 255f, 141 / 255f);
        m_NameLabel.effectColor = new Color(79 / 255f, 55 / 255f, 0f);
    }
}
