/*
 * Animates a UISprite by sliding its atlas rectangle across a grid of equal frames. OnEnable saves
 * the first frame's origin and size and starts a repeating SetChange, which steps one column per
 * tick and wraps to the next line; OnDisable stops it and restores the origin.
 */
using UnityEngine;

public class OrderByAtlas : MonoBehaviour
{
	private UISpriteData m_spriteData;
	//当前索引
	private int m_curLine = 1;
	private int m_curRow = 1;
	private int m_spriteX;
	private int m_spriteY;
	private int m_spriteWidth;
	private int m_spriteHeight;

	public int SpriteLine = 2;
	public int SpriteRow = 4;
	public float rate = 0.1f;

	void OnEnable()
	{
		InvokeRepeating("SetChange", 0.1f, rate);
		m_spriteData = GetComponent<UISprite>().GetAtlasSprite();
		m_spriteX = m_spriteData.x;
		m_spriteY = m_spriteData.y;
		m_spriteWidth = m_spriteData.width;
		m_spriteHeight = m_spriteData.height;
	}

	void OnDisable()
	{
		CancelInvoke("SetChange");
		m_spriteData.x = m_spriteX;
		m_spriteData.y = m_spriteY;
	}

	void SetChange()
	{
		if (m_curRow >= SpriteRow)
		{
			m_curRow = 1;
			if (m_curLine >= SpriteLine)
			{
				m_curLine = 1;
			}
			else
			{
				m_curLine ++;
			}
		}
		else
		{
			m_curRow ++;
		}

		m_spriteData.x = m_spriteX + m_spriteWidth * (m_curRow-1);
		m_spriteData.y = m_spriteY + m_spriteHeight * (m_curLine-1);

		GetComponent<UISprite>().MarkAsChanged();
	}
}
