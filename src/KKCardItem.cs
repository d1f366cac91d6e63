/*
 * Fills a card widget's icon, level, name, improvement sprite, quality frame, background and star
 * text from a protocol Card and its local character data, and scales the widget uniformly. Callers
 * pass a target name, and only the object whose name matches updates.
 */
using UnityEngine;
using LocalDataProto;
using protocol;

public class KKCardItem : MonoBehaviour
{
    public KKCardItem()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// cardstyle is applied as the same scale factor on all three axes.
    /// </summary>
    public void SetCardData(string objName, Card card, float cardstyle)
    {
        if (objName == this.gameObject.name)
        {
            KKLocalCharacterInfo charInfo = new KKLocalCharacterInfo();
            // The looked-up info replaces the fresh instance; its fields drive the atlas, name and
            // quality sprites below.
            charInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);

            transform.localScale = new Vector3(cardstyle, cardstyle, cardstyle);
            transform.Find("Icon").GetComponent<UISprite>().atlas = KKAtlasResMgr.SharedInstance().GetCharacterPortraitAtlas(charInfo.m_isFlash, charInfo.m_pokeIndexId);
            transform.Find("Icon").GetComponent<UISprite>().spriteName = KKCharacterDataMgr.SharedInstance().GetLocalCharacterModelName(card.cardId);
            transform.Find("Lv").GetComponent<UILabel>().text = "Lv." + card.level;
            transform.Find("Name").GetComponent<UILabel>().text = charInfo.m_name;
            transform.Find("ImprLv").GetComponent<UISprite>().spriteName = "improve_lv_" + card.strengthenLevel;
            transform.Find("Frame").GetComponent<UISprite>().spriteName = "quality_frame_" + charInfo.m_quality.ToString();
            transform.Find("Bg").GetComponent<UISprite>().spriteName = "quality_bg_" + charInfo.m_quality.ToString();
            transform.Find("Star").GetComponent<UILabel>().text = GetStar(card.star);
        }
    }

    /// <summary>
    /// Returns star copies of "0"; for example, 3 gives "000", and 0 or a negative count gives an
    /// empty string.
    /// </summary>
    private string GetStar(int star)
    {
        string str = string.Empty;
        for (int i = 0; i < star; i++)
        {
            str += "0";
        }
        return str;
    }
}
