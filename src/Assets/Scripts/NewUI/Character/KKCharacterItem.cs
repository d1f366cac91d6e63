/*
 * Shows one property change as a label and an arrow: a count above 1 gives the text with "+10%", a
 * green effect colour and an up arrow; a count of 1 or less gives "-10%", red and a down arrow.
 */
using UnityEngine;

public class KKCharacterItem : MonoBehaviour
{
    public UILabel m_propertyLabel;
    public UISprite m_arrow;

    public KKCharacterItem()
    {
    }

    public void Show(KKCharacterItemData data)
    {
        if (data.m_num > 1)
        {
            m_propertyLabel.text = data.m_personAbility + "+10%";
            m_propertyLabel.effectColor = new Color(0.37f, 0.75f, 0.0f);
            m_arrow.spriteName = "arrow_up";
        }
        else
        {
            m_propertyLabel.text = data.m_personAbility + "-10%";
            m_propertyLabel.effectColor = new Color(1.0f, 0, 0.0f);
            m_arrow.spriteName = "arrow_down";
        }
    }
}
