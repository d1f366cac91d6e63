/*
 * Builds a 320 by 180 black texture with one transparent rectangle and shows it on a UITexture. A
 * box collider is fitted over the rectangle at 4 units per pixel, with the texture centre as
 * origin.
 */
using UnityEngine;

public class TextureTest : MonoBehaviour {

	public UITexture m_uiTexture;

	public BoxCollider m_boxCollider;

	private Texture2D m_tex2D;
	// Use this for initialization
	void Start () {
	
		m_tex2D = new Texture2D(320, 180, TextureFormat.ARGB32, false);

		Color[] colors = new Color[1];

		colors[0] = Color.black;


		SetPixelByRect(new Rect(120, 60, 40, 20), new Color(0, 0, 0, 0));
		m_tex2D.Apply();
		m_uiTexture.mainTexture = m_tex2D;

	}

	/// <summary>
	/// The rect's yMin acts as its top edge. For (120,60,40,20), columns 120 to 160 and rows 41 to
	/// 59 are coloured, and the collider is 160 by 80, centred at (-80,-160).
	/// </summary>
	void SetPixelByRect(Rect rect, Color color)
	{
		m_boxCollider.size = new Vector3(rect.width * 4.0f, rect.height* 4.0f, 1.0f);

		m_boxCollider.center = new Vector3(((rect.xMin + rect.width * 0.5f -160) * 4.0f), ((rect.yMin - rect.height * 0.5f - 90)* 4.0f), 0.0f);

		for(int i = 0; i < m_tex2D.width; i++)
		{
			for(int j = 0; j < m_tex2D.height; j++)
			{
				if( i >= rect.xMin && i <= rect.xMin + rect.width && 
				    j > rect.yMin - rect.height && j < rect.yMin)
				{
					m_tex2D.SetPixel(i, j, color);
				}
				else
				{
					m_tex2D.SetPixel(i, j, Color.black);
				}
			}
		}
	}
}
