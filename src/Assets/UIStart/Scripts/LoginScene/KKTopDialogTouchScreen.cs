/*
 * Shows the child Camera only while a dialog runs, toggled by the DIALOG_START and DIALOG_FINISH
 * messages, and rebroadcasts clicks on the background collider as DIALOG_TOUCH_SCENE.
 */
using UnityEngine;
using ProtoBuf;




public class KKTopDialogTouchScreen : MonoBehaviour
{
    public GameObject m_bgCollider;
    GameObject m_camera;

    
    void Awake()
    {
        UIEventListener.Get(m_bgCollider).onClick = DoOnClickEvent;
        m_camera = transform.Find("Camera").gameObject;
        m_camera.gameObject.SetActive(false);

        Messenger.AddListener(KKMacro.DIALOG_FINISH, OnFinishDialog);
        Messenger.AddListener(KKMacro.DIALOG_START, OnStartDialog);

    }

    /// <summary>
    /// Removes both listeners so that dialog messages are no longer delivered to this destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.DIALOG_FINISH, OnFinishDialog);
        Messenger.RemoveListener(KKMacro.DIALOG_START, OnStartDialog);
    }

    void OnFinishDialog()
    {
        m_camera.gameObject.SetActive(false);
    }

    void OnStartDialog()
    {
        m_camera.gameObject.SetActive(true);
    }

    void DoOnClickEvent(GameObject go)
    {     
        Messenger.Broadcast(KKMacro.DIALOG_TOUCH_SCENE);
    }
}
