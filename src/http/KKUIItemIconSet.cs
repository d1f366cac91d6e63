/*
 * Draws an item's icon, background, amount and flag sprites from a KKUIItemBaseItem. Items of type
 * 1100, 10, 12 or 15 show a character portrait looked up by m_iconName. Items with a positive
 * m_bookType get a book background and a small tilted portrait. All other items use the item atlas
 * chosen by item id. The remaining helpers swap the icon directly, or gray it either through the
 * icon field or by child name.
 */
using UnityEngine;
using LocalDataProto;

public class KKUIItemIconSet : MonoBehaviour
{
    // 道具icon背景
    public UISprite m_bgSprite;

    // 道具icon
    public UISprite m_iconSprite;

    // mask sprite
    public UISprite m_maskSprite;

    // new sprite
    public UISprite m_isNewSprite;

    // 道具icon amount显示label
    public UILabel m_amountLabel;

    //道具flag
    public UISprite m_itemFlagSprite;
    
    // 设置道具信息
    public void SetInfo(KKUIItemBaseItem item)
    {
        // These four types share the character portrait path, and types 12 and 15 also turn on a
        // flag sprite.
        if (item.m_localItem.m_type == 1100 || item.m_localItem.m_type == 10 || item.m_localItem.m_type == 12 || item.m_localItem.m_type == 15)
        {
            // Here m_iconName is the key into the character table, not a sprite name.
            KKLocalCharacterInfo lcInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(item.m_localItem.m_iconName);

            // 道具名
            if (null != lcInfo)
            {
                m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(lcInfo.m_isFlash, lcInfo.m_pokeIndexId);  //新ICON的新ATLAS

                m_iconSprite.spriteName = lcInfo.m_modelName;
                //ROLE ICON
                m_iconSprite.width = 78;
                m_iconSprite.height = 75;

                if (item.m_localItem.m_type == 12)
                {
                    m_itemFlagSprite.enabled = true;
                    m_itemFlagSprite.spriteName = "contract_flag";
                    m_itemFlagSprite.MakePixelPerfect();
                }
                else if (item.m_localItem.m_type == 15)
                {
                    m_itemFlagSprite.enabled = true;
                    m_itemFlagSprite.spriteName = "rein_flag";
                    m_itemFlagSprite.MakePixelPerfect();
                }
            }
            else
            {
                // When the character is missing, only an error is logged and the icon keeps the
                // atlas and sprite it already had.
                Debug.LogError("KKUIItemIconSet character info is empty...iconName=" + item.m_localItem.m_iconName);
            }

        }
        else
        {
            if(item.m_localItem.m_bookType > 0)
            {
                m_bgSprite.gameObject.SetActive(true);
                // The background sprite name is built from the book type: m_bookType 3 gives
                // "book_3".
                m_bgSprite.spriteName = "book_" + item.m_localItem.m_bookType;

                KKLocalCharacterInfo lcInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(item.m_localItem.m_iconName);
                // 道具名
                if (null != lcInfo)
                {
                    m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(lcInfo.m_isFlash, lcInfo.m_pokeIndexId);  //新ICON的新ATLAS

                    m_iconSprite.spriteName = lcInfo.m_modelName;
                    //BOOOK ICON
                    m_iconSprite.width = 42;
                    m_iconSprite.height = 42;
                    m_iconSprite.transform.localEulerAngles = new Vector3(0, 0, -9);
                }
                else
                {
                    Debug.LogError("KKUIItemIconSet character info is empty...iconName=" + item.m_localItem.m_iconName);
                }
            }
            else
            {
                m_iconSprite.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas(item.m_localItem.m_id);//新ICON的新ATLAS
                // A positive m_iconName overrides the item id as the sprite name; for example, id
                // 2001 with m_iconName 0 uses sprite "2001".
                if (item.m_localItem.m_iconName > 0)
                {
                    m_iconSprite.spriteName = item.m_localItem.m_iconName.ToString();
                }
                else
                {
                    m_iconSprite.spriteName = item.m_localItem.m_id.ToString();
                }
                m_iconSprite.MakePixelPerfect();
            }
        }

        // 道具数量
        m_amountLabel.text = item.m_pbItem.itemCount.ToString();

        // 碎片判断
        if (item.m_localItem.m_isPiece == true)
        {
            // Pieces turn the flag sprite on without setting its sprite name, so it shows whatever
            // sprite it already holds.
            m_itemFlagSprite.enabled = true;
        }

    }
    // icon
    public void SetIcon(UIAtlas atlas, string spriteName, bool isCharacter)
    {
        m_iconSprite.atlas = atlas;
        m_iconSprite.spriteName = spriteName;

        // Non-character icons keep their current width and height; only character icons get the
        // 78x75 portrait size that SetInfo also uses.
        if (isCharacter)
        {
            m_iconSprite.width = 78;
            m_iconSprite.height = 75;
        }
    }

    public void GrayIcon(bool isGray)
    {
        if (isGray)
        {
            m_iconSprite.SetGray();
        }
        else
        {
            // Ungraying calls ResetOriginAtlas on the icon sprite only, while SetIconGray grays
            // three sprites.
            m_iconSprite.ResetOriginAtlas();
        }
    }
	
	/// <summary>
	/// Grays the children named IconSprite, FlagSprite and BgSprite, found by name under this
	/// transform rather than through the serialized sprite fields.
	/// </summary>
	public void SetIconGray()
	{
		FindSpriteSetGray("IconSprite");
		FindSpriteSetGray("FlagSprite");
		FindSpriteSetGray("BgSprite");
	}
	
	private void FindSpriteSetGray(string spriteName)
	{
		transform.Find(spriteName).GetComponent<UISprite>().SetGray();
	}
}
