/*
 * Call Change after setting m_privateHeroName; it fills NameLabel by formatting the localized
 * PRIVATE_CHAT text with that name.
 */
using UnityEngine;

// 私聊输入栏：显示当前私聊对象
public class KKPrivateInputLb : MonoBehaviour
{
    public string m_privateHeroName = string.Empty;

    public void Change()
    {
        transform.Find("NameLabel").GetComponent<UILabel>().text = string.Format(Localization.Get("PRIVATE_CHAT"), m_privateHeroName);
    }
}
