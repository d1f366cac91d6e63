/*
 * Popup that shows a picture explaining exclusive traits. Create instantiates the prefab far above
 * the scene at y 5000. Start hooks up the close background, runs the popup animation on the child
 * NGUI camera and loads the image from a file.
 */
using UnityEngine;

// 专属个性说明弹窗（与属性战力说明 KKPropetyShowWindow 同样以图片展示）
public class KKCharacterSetShowWindow : MonoBehaviour
{
    public GameObject m_closeBg;
    public UITexture m_setTexture;

    void Start()
    {
        UIEventListener.Get(m_closeBg).onClick = CloseListen;
        UICamera cameraNGUI = transform.GetComponentInChildren<UICamera>();
        KKUIPopupAnimation.Create(cameraNGUI.gameObject, null);
        m_setTexture.mainTexture = KKFileUtils.CreateTextureFromFile("character_set.jpg");
    }

    public static void Create()
    {
        GameObject popupWindow = (GameObject)Instantiate(Resources.Load("Characters/CharacterSetShowWindow_UI Root"));
        popupWindow.transform.localPosition = new Vector3(0, 5000, 0);
        popupWindow.transform.localScale = Vector3.one;
    }

    void CloseListen(GameObject go)
    {
        Destroy(gameObject);
    }
}
