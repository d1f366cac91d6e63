/*
 * Sets a task reward icon and its amount from a KKUIItemBaseItem, using the item atlas for the
 * local item id and the item's m_id as the sprite name.
 */
using UnityEngine;
using LocalDataProto;

public class KKUITaskIconSet : MonoBehaviour
{
    // 道具icon背景
    public UISprite m_bgSprite;

    // 道具icon
    public UISprite m_iconSprite;

    // 道具icon amount显示label
    public UILabel m_amountLabel;
    
    // 设置道具信息
    public void SetInfo(KKUIItemBaseItem item)
    {
        int tempIconId = item.m_id;
        m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(item.m_localItem.m_id);
        m_iconSprite.spriteName = tempIconId.ToString();
        // Id 100000022 gets a fixed 44x46 size, and every other icon is sized pixel-perfect.
        if (tempIconId.ToString() == "100000022")
        {
            m_iconSprite.width = 44;
            m_iconSprite.height = 46;
        }
        else
        {
            m_iconSprite.MakePixelPerfect();
        }
        // 道具数量
        m_amountLabel.text = item.m_pbItem.itemCount.ToString();

    }
}
