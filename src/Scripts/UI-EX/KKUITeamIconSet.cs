/*
 * Fills one slot's icon set. A character with local data gets its portrait atlas from
 * KKAtlasResMgr and its model name as the sprite. An enemy keeps the sprite's current atlas and
 * uses its own model name. The amount label is always emptied.
 */
using UnityEngine;


public class KKUITeamIconSet : MonoBehaviour
{
    public UISprite m_bgSprite;
    public UISprite m_iconSprite;
    public UISprite m_maskSprite;
	public UISprite m_isNewSprite;
    public UILabel m_amountLabel;

    public void SetData(KKUICharacterBaseItem item)
    {
        UIAtlas tempIconAtlas = item.m_localCharacter != null ? KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(item.m_localCharacter.m_isFlash, item.m_localCharacter.m_pokeIndexId) : m_iconSprite.atlas;
        if (item.m_localCharacter != null) {
			m_iconSprite.atlas = tempIconAtlas;
            m_iconSprite.spriteName = item.m_localCharacter.m_modelName;
        } else if (item.m_localEnemyInfo != null) {
			m_iconSprite.atlas = tempIconAtlas;
            m_iconSprite.spriteName = item.m_localEnemyInfo.m_modelName;
        }

        m_amountLabel.text = string.Empty;
    }
}
