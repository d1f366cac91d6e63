/*
 * Plays a pop-in animation for one activity image, and when it is closed asks the window for the
 * next image. Start loads the texture named by m_textrueLoad, which KKActiveRechargeWindow sets
 * right after instantiating the panel. It then scales m_camera from 0.2 up to 1.05 and back down
 * to 1. Closing hands control back to KKActiveRechargeWindow.ShowActivePanel and then destroys
 * this panel.
 */
using UnityEngine;
using System.Collections;

public class KKActiveRechargeItem : MonoBehaviour
{
    public GameObject m_closeBtn;
    public UITexture m_activeTex;
    public string m_textrueLoad;
    public GameObject m_camera;
    /// <summary>
    /// Becomes true only when ShowWindow's animation ends, and HideWindow sets it back to false.
    /// </summary>
    bool m_canClick = false;

    void Start()
    {
        // Resolves Resources/Texture/FirstRecharge/<name>, so an m_textrueLoad of active_bg2 loads
        // Texture/FirstRecharge/active_bg2. The as cast gives null if the asset is missing or is
        // not a Texture2D.
        m_activeTex.mainTexture = Resources.Load(string.Format("Texture/FirstRecharge/{0}", m_textrueLoad)) as Texture2D;
        UIEventListener.Get(m_closeBtn).onClick = CloseListen;
        // The coroutine is started by name, so renaming ShowWindow stops the animation without any
        // compile error.
        StartCoroutine("ShowWindow");
    }
    private void CloseListen(GameObject go)
    {
        // Asks the window to activate the next queued panel, or to close itself when none remain.
        // The window's singleton must still exist at this point, or GetInstance returns null.
        KKActiveRechargeWindow.GetInstance().ShowActivePanel();
        Destroy(gameObject);
    }
    IEnumerator HideWindow()
    {
        float elapsedTime = 0;
        float scaleSpeed1 = 10;
        m_canClick = false;

        float lastRealTime = 0;
        float deltaTime = 0;
        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1);

            if (m_camera.transform.localScale.x <= 0)
            {
                break;
            }

        }
        gameObject.SetActive(false);
    }
    IEnumerator ShowWindow()
    {
        float elapsedTime = 0;
        float scaleSpeed1 = 8;
        float scaleSpeed2 = 1;
        m_camera.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        float lastRealTime = 0;
        float deltaTime = 0;
        while (true)
        {
            // Frame time is taken from realtimeSinceStartup, so the animation still runs when
            // Time.timeScale is 0.
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            // At 8 units per real second, the scale goes from 0.2 to 1.05 in about 0.11 s, and any
            // overshoot is clamped to exactly 1.05.
            m_camera.transform.localScale += new Vector3(deltaTime * scaleSpeed1, deltaTime * scaleSpeed1, 1);

            if (m_camera.transform.localScale.x >= 1.05f)
            {
                m_camera.transform.localScale = new Vector3(1.05f, 1.05f, 1);
                break;
            }

        }

        while (true)
        {
            lastRealTime = Time.realtimeSinceStartup;
            yield return null;
            deltaTime = Time.realtimeSinceStartup - lastRealTime;
            // Then shrinks at 1 unit per second, which takes about 0.05 s to settle back to
            // exactly 1.
            m_camera.transform.localScale -= new Vector3(deltaTime * scaleSpeed2, deltaTime * scaleSpeed2, 1);

            if (m_camera.transform.localScale.x < 1)
            {
                m_camera.transform.localScale = Vector3.one;
                break;
            }

        }
        m_canClick = true;
    }
}
