/*
 * Create sets a property label's text and its background sprite by name, and does nothing else.
 */
using UnityEngine;

public class KKCharacterPropertyItem : MonoBehaviour
{
    public UILabel m_propertyLabel;
    public UISprite m_propertyBg;

    public KKCharacterPropertyItem()
    { 
    }

    public void Create(string propertyName, string propertybg)
    {
        m_propertyLabel.text = propertyName;
        m_propertyBg.spriteName = propertybg;
    }

}
