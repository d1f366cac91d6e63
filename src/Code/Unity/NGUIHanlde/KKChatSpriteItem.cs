/*
 * Appends the clicked sprite's name to the visible chat input, checking world first, then guild,
 * else private.
 */
using UnityEngine;

public class KKChatSpriteItem : MonoBehaviour
{
    public UISprite m_spriteItem;
    public KKChatPanel m_chatPanel;

    void OnClick()
    {
        if (m_chatPanel.m_worldInput.gameObject.active)
        {
            m_chatPanel.m_worldInput.value += m_spriteItem.spriteName;
        }
        else if (m_chatPanel.m_guildInputUI.gameObject.active)
        {
            m_chatPanel.m_guildInputCS.value += m_spriteItem.spriteName;
        }
        else
        {
            // Reached whenever neither world nor guild input is active, even if the private input
            // is hidden.
            m_chatPanel.m_privateInput.value += m_spriteItem.spriteName;
        }
    }
}
