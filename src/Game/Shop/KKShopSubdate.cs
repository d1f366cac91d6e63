/*
 * OnClickItem flips Move/Unfold and sets Move/NoUnfold to the opposite state. Start must run
 * first, because it finds both children, hides the unfolded one and hooks up the click.
 */
using UnityEngine;

// 商城里的一个商品条目：点击条目在收起/展开（详细说明）两种显示间切换
public class KKShopSubdate : MonoBehaviour
{
    private GameObject m_noUnfold;
    private GameObject m_unfold;

    void Start()
    {
        m_noUnfold = transform.Find("Move/NoUnfold").gameObject;
        m_unfold = transform.Find("Move/Unfold").gameObject;
        m_unfold.SetActive(false);
        UIEventListener.Get(gameObject).onClick = OnClickItem;
    }

    private void OnClickItem(GameObject go)
    {
        bool unfold = !m_unfold.activeSelf;
        m_unfold.SetActive(unfold);
        m_noUnfold.SetActive(!unfold);
    }
}
