/*
 * Fills one creature slot's icon from a card and its local data. SetData takes the portrait, name
 * colour and attribute type from the local character record, or the name and quality from an enemy
 * record when there is no local character. It then sets the level, strengthen badge and stars from
 * the card and resets the new flag, the mask and the status sprite. The other methods each adjust
 * one part afterwards: hiding the type sprite, showing a status sprite, or greying the portrait.
 */
using UnityEngine;

// 精灵格子里的图标预置：头像、名字、等级、星级、强化、属性类型、特殊状态
public class KKUICharacterIconSet : MonoBehaviour
{
    public UISprite m_bgSprite;
    public UISprite m_iconSprite;
    public UISprite m_maskSprite;
    public UISprite m_isNewSprite;
    public UISprite m_imprSprite;       // +xx 强化
    public UISprite m_typeSprite;       // 属性类型
    public UISprite m_statusSprite;     // 特殊状态（异常、死亡等）
    public UILabel m_nameLabel;
    public UILabel m_lvLabel;
    public UIGrid m_starGridCS;         // 子节点为星星，按星级显示

    public void SetData(KKUICharacterBaseItem item, KKUICharacterBaseSlot.SlotType slotType)
    {
        protocol.Card card = item.m_pbCharacter;
        if (item.m_localCharacter != null)
        {
            m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(item.m_localCharacter.m_isFlash, item.m_localCharacter.m_pokeIndexId);
            m_iconSprite.spriteName = item.m_localCharacter.m_modelName;
            KKCharacterDataMgr.SetNameByQuality(card, item.m_localCharacter, m_nameLabel);
            m_typeSprite.spriteName = KKCharacterDataMgr.GetAttrTypeSpriteName((KKCharacterDataMgr.AttrType)item.GetAttrType());
        }
        else if (item.m_localEnemyInfo != null)
        {
            m_iconSprite.spriteName = item.m_localEnemyInfo.m_modelName;
            KKCharacterDataMgr.SetNameByQuality(item.m_localEnemyInfo.m_name, item.m_localEnemyInfo.m_quality, m_nameLabel);
            // The enemy branch leaves the icon atlas unchanged and hides the type sprite.
            m_typeSprite.gameObject.SetActive(false);
        }

        // The card is read even when neither local record exists, so item.m_pbCharacter must not
        // be null.
        m_lvLabel.text = "Lv." + card.level;
        m_imprSprite.gameObject.SetActive(card.strengthenLevel > 0);
        // The sprite name is set even at level 0, when the sprite is hidden anyway.
        m_imprSprite.spriteName = "improve_lv_" + card.strengthenLevel;

        Transform starRoot = m_starGridCS.transform;
        for (int i = 0; i < starRoot.childCount; i++)
        {
            // Stars are prebuilt children; with five children, a card.star of 2 shows the first
            // two.
            starRoot.GetChild(i).gameObject.SetActive(i < card.star);
        }
        m_starGridCS.repositionNow = true;

        m_isNewSprite.gameObject.SetActive(false);
        m_maskSprite.enabled = false;
        // 图鉴里未拥有的精灵不显示等级
        m_lvLabel.gameObject.SetActive(slotType != KKUICharacterBaseSlot.SlotType.E_TYPE_HANDBOOK);
        SetStatusSprite(null);
    }

    public void HideTypeSprite()
    {
        m_typeSprite.gameObject.SetActive(false);
    }

    public void SetStatusSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName))
        {
            m_statusSprite.gameObject.SetActive(false);
            return;
        }
        m_statusSprite.gameObject.SetActive(true);
        m_statusSprite.spriteName = spriteName;
        m_statusSprite.MakePixelPerfect();
    }

    public void GrayIcon(bool isGray)
    {
        if (isGray)
        {
            m_iconSprite.SetGray();
        }
        else
        {
            m_iconSprite.ResetOriginAtlas();
        }
    }
}
