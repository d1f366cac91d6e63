/*
 * Keeps one persistent popup that flashes a text message. ShowPopupWindow reuses the stored
 * instance, or instantiates the prefab, whose Awake stores it. DoAnim then scales the camera in
 * and starts FadeOut, which fades the panel and deactivates the window about 2.4 seconds later.
 */
using UnityEngine;
using System.Collections;

public class KKPopupWindow : MonoBehaviour
{
    public UILabel m_contentLabel;
    public GameObject m_camera;
    public UIPanel m_panelRootCS;

    private static KKPopupWindow m_self;


    void Awake()
    {
        m_self = this;
        DontDestroyOnLoad(gameObject);

        Camera camera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(camera);
    }

    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1.3f);
        // The alpha tween starts after 1.3 s. The next 1.1 s wait lets it run before alpha and
        // scale are reset, so the next show starts at full opacity and size.
        NGUIPanelTweenAlpha.AlphaTo(m_panelRootCS.gameObject, 0, 1);
        yield return new WaitForSeconds(1.1f);
        m_panelRootCS.alpha = 1;
        m_camera.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }

    public void DoAnim()
    {                
        // Restarting a running popup stops the old fade and removes its alpha tween, so a new
        // message is not cut short or left half transparent.
        StopCoroutine("FadeOut");
        m_camera.transform.localScale = Vector3.one;
        m_panelRootCS.alpha = 1;
        NGUIPanelTweenAlpha.DestroyTweenAlpha(m_panelRootCS.gameObject);
        iTween.ScaleFrom(m_camera, new Vector3(0.2f, 0.2f, 0.2f), 0.5f);
        StartCoroutine("FadeOut");
    }

    public static void ShowPopupWindow(string content)
    {
        HidePopupWindow();
        if(m_self != null)
        {
            m_self.gameObject.SetActive(true);
            m_self.m_contentLabel.text = content;
            m_self.DoAnim();
        }
        else
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("CommonWindows/PopupWindow_UI Root"));
            go.transform.localPosition = new Vector3(0, 0, -1002);
            // Instantiate has already run Awake, which set m_self to the new instance.
            m_self.m_contentLabel.text = content;
            KKPopupWindow popCS = go.GetComponent<KKPopupWindow>();
            popCS.DoAnim();
        }
    }

    private void _HidePopupWindow()
    {
        StopCoroutine("FadeOut");
        gameObject.SetActive(false);
    }

    public static void HidePopupWindow()
    {
        if(m_self != null)
        {
            m_self._HidePopupWindow();
        }
    }
}
