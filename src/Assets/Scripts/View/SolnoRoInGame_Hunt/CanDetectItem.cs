/*
 * Shows one hunt detection tier: a rotatable model of the hot target, drawn by a camera into a UI
 * texture, with its name, the held count of the tier's item, a paged list of the other targets and
 * a tier icon. Awake sets up the render texture and the drag rotation once. CanDetectWin calls
 * Init for each entry with one HuntType, and Init clears the model hang point before it fills the
 * widgets.
 */
using UnityEngine;
using System.Collections.Generic;
using KKNetworkProtocol;
using LocalDataProto;
using protocol;

public class CanDetectItem : MonoBehaviour {
    public Transform ModelHang;
   	public GameObject m_avatarCollider;
    public UILabel LbHotName;
    public UISprite Icon;
    public HaveNumItem HaveNum;
    public CanDetectView CanDetectItems;
    public Camera m_camera;
	public UITexture m_characterTextrue;

    /// <summary>
    /// Stays at the primary tier until Init casts the server's numeric type into it, and this value
    /// picks the icon sprite.
    /// </summary>
    private DetectType m_curDetectType = DetectType.PrimaryType;
    public DetectType CurDetectType { get { return m_curDetectType; } }

    private KKLocalItemInfo m_data;
    public KKLocalItemInfo Data { get { return m_data; } }

    private GameObject m_avatar = null;
	
	// Use this for initialization
	void Awake () {
		// Both the camera and the target texture must be assigned, or the model is not drawn into
		// the UI and only the drag hook is set; Awake uses a 406 by 398 texture.
		if(m_camera != null && m_characterTextrue != null)
		{
			DelayShowTex(m_characterTextrue, m_camera, 406, 398);
		}
		UIEventListener.Get(m_avatarCollider).onDrag = AvatarOnDrag;
	}

	/// <summary>
	/// A horizontal drag spins the model about its local Y axis, for example a drag of +10 in x
	/// lowers the Y angle by 10 degrees, while X and Z are kept.
	/// </summary>
	private void AvatarOnDrag(GameObject go, Vector2 delta)
	{
		m_avatar.transform.localEulerAngles = new Vector3(m_avatar.transform.localEulerAngles.x, m_avatar.transform.localEulerAngles.y - delta.x , m_avatar.transform.localEulerAngles.z);
	}
    public void Init(HuntType mHuntType) {
        Reset();
        // Reset has already cleared the old model, so a null entry leaves the item without a
        // model.
        if (mHuntType == null) return;
        m_curDetectType = (DetectType)mHuntType.type;
        List<int> list = new List<int>();
        // Each hot target adds a model under ModelHang and sets the name label, so with several
        // hot targets the label keeps the last name; every other target's local item id goes to
        // the paged list.
        for (int i = 0; i < mHuntType.targets.Count; i++) {
            int temp = KKItemDataMgr.SharedInstance().GetLocalItemIdByCardId(mHuntType.targets[i].petId);
            if (mHuntType.targets[i].isHot) {
                CreateAvartaById(mHuntType.targets[i].petId);
                LbHotName.text = KKItemDataMgr.SharedInstance().GetLocalItemInfo(temp).m_name;
            } else {
                list.Add(temp);
            }
        }
        // The count stays 0 when the player holds none of the tier's item, which gives a label of
        // the item name followed by "X0".
        int haveNum = 0;
        int cardId = mHuntType.typeItemId;
        m_data = KKItemDataMgr.SharedInstance().GetLocalItemInfo(cardId);
        // Without local data for the tier item, the count, the page list and the icon are left as
        // they were.
        if (m_data == null) return;
        if (KKItemDataMgr.SharedInstance().CheckIfContainPbItem(cardId)) {        
            haveNum = KKItemDataMgr.SharedInstance().GetPbItemInfo(cardId).itemCount;
        }       
        HaveNum.InitBtyIcon(m_data.m_iconName.ToString(), m_data.m_name+"X"+haveNum);
        CanDetectItems.InitPanel(list);

        Icon.atlas = KKAtlasResMgr.SharedInstance().GetItemAtlas();

        if (CurDetectType == DetectType.PrimaryType) {
            Icon.spriteName = "100900002";
        }
        else if (CurDetectType == DetectType.MiddleType) {
            Icon.spriteName = "100900003";
        }
        else {
            Icon.spriteName = "100900004";
        }
        Icon.SetDimensions(57, 66);
    }

    private void Reset() {
        NGUITools.DestroyChildren(ModelHang);
    }
	
    private void CreateAvartaById(int id) {
        m_avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(id);
        m_avatar.transform.parent = ModelHang;
        m_avatar.transform.localScale = new Vector3(130, 130, 130);
        m_avatar.transform.localPosition = Vector3.zero;
        // A container prefab is placed at the same origin as the model, under the same hang point.
        GameObject obj = (GameObject)Instantiate(Resources.Load("Characters/UICharacterContainer"));
        obj.transform.parent = ModelHang.transform;        
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }
	
	private void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
	{
		// Builds a render texture of x by y pixels with a 32-bit depth buffer, shared by the
		// camera as its target and by the UITexture as its image; ResetAspect makes the camera
		// take the texture's aspect instead of the screen's.
		RenderTexture tempTex = new RenderTexture(x, y, 32, RenderTextureFormat.Default);
	    ShowCamera.targetTexture = tempTex;
	    tex.mainTexture = tempTex;
	    ShowCamera.ResetAspect();
	}
}
