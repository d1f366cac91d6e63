/*
 * Shows a popup for one found enemy pet and lets the player either go to that enemy or dismiss the
 * popup. Start wires the buttons and the drag handler, points the camera at a new render texture
 * shown by the UI texture, fills the three notice labels and then deactivates the panel. Init
 * takes a world position and enemy data, reactivates the panel through Reset, and rebuilds the pet
 * model and character container under PetHang. Catch and Close both hide the panel again.
 */
using UnityEngine;
using protocol;

public class FindBeast : MonoBehaviour
{
    public Transform PetHang;
    public GameObject CatchBtn;
    public GameObject CloseBtn;

    public UILabel LbNotice1;
    //点可以查看，拥有此装备的未猎人可以查看“御魂称号”
    public UILabel LbNotice2;
    //和“御魂造型”，获得“御魂称号”和“御魂造型”的中字为紫色，点击后跳转相应界面，点击“御魂称号”后跳转至头像框界面，点击“御魂造型”后跳转至召唤兽详情界面。
    public UILabel LbNotice3;
    public Camera m_camera;
    public UITexture m_characterTextrue;
    public GameObject m_avatarCollider;

    private GameObject m_avatar;

    private protocol.Enemy m_enemyData = null;
    private Vector3 m_pos;

    void Start()
    {
        UIEventListener.Get(CatchBtn).onClick = CatchBtnClicked;
        UIEventListener.Get(CloseBtn).onClick = CloseBtnClick;

        if (m_camera != null && m_characterTextrue != null)
        {
            // The camera renders into a 940 by 469 texture with a 32-bit depth buffer, and that
            // same texture is what the UI texture displays.
            DelayShowTex(m_characterTextrue, m_camera, 940, 469);
        }

        UIEventListener.Get(m_avatarCollider).onDrag = AvatarOnDrag;

        LbNotice1.text = Localization.Get("HUNT_FIND_BEAST_NOTICE1");
        LbNotice2.text = Localization.Get("HUNT_FIND_BEAST_NOTICE2");
        LbNotice3.text = Localization.Get("HUNT_FIND_BEAST_NOTICE3");

        // The panel starts hidden and only becomes visible when Reset runs from Init.
        gameObject.SetActive(false);
    }

    void CloseBtnClick(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void CatchBtnClicked(GameObject go)
    {
        // Moving needs a scene player, a spawned avatar and enemy data. Before any Init, m_avatar
        // and m_enemyData are null, so the popup message shows instead.
        if (KKSceneDataMgr.SharedInstance().Player != null && m_avatar != null && m_enemyData!=null)
        {
            KKSceneDataMgr.SharedInstance().Player.MoveToEnemy(m_pos, m_enemyData);
        }
        else
        {
            KKPopupWindow.ShowPopupWindow(Localization.Get("FUN_NULL_CATCH_BEAST"));
        }

        // The panel closes on both branches, whether the move started or the popup was shown.
        gameObject.SetActive(false);
    }

    void Reset()
    {
        gameObject.SetActive(true);
        // Removing every child of PetHang drops both the previous avatar and the previous
        // container, so repeated Init calls do not stack models.
        NGUITools.DestroyChildren(PetHang);
        m_avatar = null;
    }

    public void Init(Vector3 pos, protocol.Enemy info)
    {
        m_pos = pos;
        // Reset must run before the new avatar is created, because it clears PetHang and nulls
        // m_avatar. Doing it afterwards would destroy the new model.
        Reset();
        m_enemyData = info;
        m_avatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(info.petId);
        m_avatar.transform.parent = PetHang;
        m_avatar.transform.localScale = new Vector3(130, 130, 130);
        m_avatar.transform.localPosition = Vector3.zero;

        // The container is a second child of PetHang, next to the avatar, and stays at unit scale
        // while the avatar itself is scaled up.
        GameObject characterContainer = GameObject.Instantiate(Resources.Load("Characters/UICharacterContainer")) as GameObject;
        characterContainer.transform.parent = PetHang.transform;
        characterContainer.transform.localPosition = Vector3.zero;
        characterContainer.transform.localScale = Vector3.one;
    }

    private void DelayShowTex(UITexture tex, Camera ShowCamera, int x, int y)
    {

        RenderTexture textrue = new RenderTexture(x, y, 32, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        ShowCamera.targetTexture = textrue;
        tex.mainTexture = textrue;
    }

    private void AvatarOnDrag(GameObject go, Vector2 delta)
    {
        // Only the yaw changes: a rightward drag of 10 units lowers the Y angle by 10 degrees, and
        // X and Z stay as they were.
        m_avatar.transform.localEulerAngles = new Vector3(m_avatar.transform.localEulerAngles.x, m_avatar.transform.localEulerAngles.y - delta.x,
                                                                            m_avatar.transform.localEulerAngles.z);
    }
}
