using System;
using UnityEngine;

public class KKUICursor : MonoBehaviour
{
	public static KKUICursor instance;
	public Camera uiCamera;

	Transform mTrans;
	UISprite mSprite;
	UIAtlas mAtlas;
	string mSpriteName;
	GameObject m_copy;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Start()
	{
		mTrans = transform;
		mSprite = GetComponentInChildren<UISprite>();

		if (uiCamera == null)
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

		if (mSprite != null)
		{
			mAtlas = mSprite.atlas;
			mSpriteName = mSprite.spriteName;

			// Raise the depth to at least 100 to make this sprite draw on top of everything else
			if (mSprite.depth < 100)
				mSprite.depth = 100;
		}
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		Messenger.AddListener(KKMacro.CST_ONCLICK_EXT_PROC, Hide);
	}

	void OnDisable()
	{
		Messenger.RemoveListener(KKMacro.CST_ONCLICK_EXT_PROC, Hide);
	}

	void Hide()
	{
		Clear();
	}

	void Update()
	{
		// Update the position every frame.
		Vector3 pos = Input.mousePosition;

		if (uiCamera != null)
		{
			// Since the screen can be of different than expected size, we want to convert
			// mouse coordinates to view space, then convert that to world position.
			pos.x = Mathf.Clamp01(pos.x / Screen.width);
			pos.y = Mathf.Clamp01(pos.y / Screen.height);

			// This also makes it easier to position the cursor.
			mTrans.position = uiCamera.ViewportToWorldPoint(pos);

			// For pixel-perfect results
			mTrans.localScale = Vector3.one;
			mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, -1000f);

			if (uiCamera.orthographic)
			{
				Vector3 temp = mTrans.localPosition;
				temp.x = Mathf.Round(temp.x);
				temp.y = Mathf.Round(temp.y);
				mTrans.localPosition = temp;
			}
		}
		else
		{
			// Because the rest of the 2D code uses proper pixel coordinates, we can do the same here
			pos.x -= Screen.width * 0.5f;
			pos.y -= Screen.height * 0.5f;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			mTrans.localPosition = pos;
		}
	}

	public static void Clear()
	{
		if (instance != null)
		{
			instance.gameObject.SetActive(false);
			if (instance != null)
			{
				if (instance.m_copy)
				{
					UnityEngine.Object.Destroy(instance.m_copy);
					instance.m_copy = null;
				}
			}
		}
	}

	void SetCopy(GameObject go)
	{
		m_copy = GameObject.Instantiate(go) as GameObject;

		m_copy.transform.parent = transform;
		m_copy.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		m_copy.transform.localPosition = Vector3.zero;

		// 删除碰撞器
		BoxCollider collider = m_copy.GetComponent<BoxCollider>();
		KKUIBaseSlot slot = m_copy.GetComponent<KKUIBaseSlot>();
		if (slot != null)
		{
			GameObject.Destroy(slot);
		}

		if (collider != null)
		{
			GameObject.Destroy(collider);
		}

		UISprite[] sprites = m_copy.GetComponentsInChildren<UISprite>();
		UILabel[] labels = m_copy.GetComponentsInChildren<UILabel>();
		if (sprites != null)
		{
			for (int i = 0; i < sprites.Length; ++i)
			{
				sprites[i].depth += 100;
			}
		}
		if (labels != null)
		{
			for (int i = 0; i < labels.Length; ++i)
			{
				labels[i].depth += 100;
			}
		}
	}

	public static void Set(GameObject go)
	{
		if (instance != null)
		{
			Clear();

			instance.gameObject.SetActive(true);
			instance.SetCopy(go);
			instance.Update();
		}
	}
}
