// 贴图按格动画

using UnityEngine;

public class TextureTileAnimationEx : MonoBehaviour {
	public int XTile = 1;
	public int YTile = 1;
	public float interval = 0.05f;
	public bool loop = true;

	public bool share;
	
	private float m_timer;
	private int index = 0;
	private int tileCount = 1;

	private float _xRev;
	private float _yRev;
	private Vector2 tileOffset = new Vector2();
	private Material material;
	
	// Use this for initialization
	void Start () {
		tileCount = XTile * YTile;
		
		_xRev = 1f/XTile;
		_yRev = 1f/YTile;
		
		// With share set, the shared material is animated, so every renderer using it changes
		// together.
		material = share?GetComponent<Renderer>().sharedMaterial:GetComponent<Renderer>().material;
		material.mainTextureScale = new Vector2(_xRev, _yRev);
	}
	
	void OnEnable(){
		index = 0;
		m_timer = interval;
	}
	
	// Update is called once per frame
	void Update () {
		m_timer -= Time.deltaTime;
		
		if(m_timer < 0)
		{
			if (index < tileCount - 1) {
				index ++;
			}
			else if (loop) {
				index = 0;
			}
			else {
				this.enabled = false;
			}
			
			// The next wait lasts at least one frame, so intervals shorter than a frame still
			// advance one tile per frame.
			m_timer = interval < Time.deltaTime ? Time.deltaTime : interval;
			
			// The row is index divided by XTile, counted from the top because texture v starts at
			// the bottom. For example, with 4 by 2 tiles, index 5 gives offset (0.25, 0).
			tileOffset.Set (index%XTile * _xRev, (YTile - 1 - (int)((index * _xRev)))* _yRev);
			material.mainTextureOffset = tileOffset;
		}
		
	}
}
