/*
 * Draws one title sprite over a target: OnAwake hides the sprite, and Init sets its name, shows it
 * and stores the transform to follow.
 */
using UnityEngine;

/// <summary>
/// 显示称号.
/// </summary>
public class KKShowTitleController : KKShowControllerBase {

    private UISprite titleSprite;

    protected override void OnAwake()
    {
        titleSprite =  transform.Find("TitleSprite").GetComponent<UISprite>();
        titleSprite.enabled = false;
    }

    public void Init(Transform target, string titleRes)
    {
        titleSprite.spriteName = titleRes;
        titleSprite.enabled = true;
        gameObject.SetActive(true);
        m_FollowTarget = target;
    }
}
