/*
 * Shows the shop entry button with a countdown: Start reads remaining seconds from
 * KKCityMainUICtrl and runs CloseRemainTime, which updates the label each frame until time runs
 * out; the button opens KKMysticalShopPanel.
 */
using UnityEngine;
using System.Collections;

public class KKMysticalEnterWindow : MonoBehaviour {
    public GameObject m_enterMysticalBtn;
    public UILabel m_remainCloseTime;

    int remainCloseTime;
    float leftTime;
    float m_lastTime;

    // Use this for initialization
    void Start() {
        UIEventListener.Get(m_enterMysticalBtn).onClick = OpenMySticalListen;
        remainCloseTime = (int)KKCityMainUICtrl.GetInstance().ShopLeftTime;
        m_lastTime = Time.realtimeSinceStartup;
        StartCoroutine("CloseRemainTime");
    }
    /// <summary>
    /// Coroutines stop on disable, so this resumes the countdown if time was left; on first enable
    /// leftTime is 0 and Start launches it.
    /// </summary>
    void OnEnable() {
        if (leftTime > 0) {
            StartCoroutine("CloseRemainTime");
        }
    }
    public static void Create() {
        GameObject obj = GameObject.Instantiate(Resources.Load("RiskerShop/MysticalShopWindow_UI Root")) as GameObject;
        obj.transform.localPosition = new Vector3(0, 0, -200);
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);
    }

    void OpenMySticalListen(GameObject go) {
        KKMysticalShopPanel.Create();
    }

    IEnumerator CloseRemainTime() {
        float elapsedTime = 0;
        leftTime = 0;
        while (true) {
            yield return null;
            // Measured from m_lastTime, which a restart does not reset, so a resumed countdown
            // keeps the original deadline.
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;
            if (elapsedTime < remainCloseTime) {
                leftTime = remainCloseTime - elapsedTime;
                m_remainCloseTime.text = TimeLabel(leftTime);
            } else {
                m_lastTime = Time.realtimeSinceStartup;
                StopCoroutine("CloseRemainTime");
            }
        }
    }
    public string TimeLabel(float Time) {
        // For example 3725 seconds gives 01:02:05.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), (int)(Time / 60 % 60), (int)(Time % 60));
    }
}
