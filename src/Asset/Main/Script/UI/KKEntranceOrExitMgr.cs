/*
 * Show alternately plays a position tween forward and in reverse, and m_IsShow records which way
 * ran last. When any tween finishes the object is hidden, and the player's _Entrance runs if the
 * play was forward.
 */
using UnityEngine;

public class KKEntranceOrExitMgr : MonoBehaviour {

    private TweenPosition m_Tween;

    public static KKEntranceOrExitMgr Instance
    {
        get; private set;
    }

    private bool m_IsShow = false;

	void Awake() {
        Instance = this;
        m_Tween = gameObject.GetComponent<TweenPosition>();
        m_Tween.SetOnFinished(OnFinishiEff);
        
	}

    public void Show()
    {
        gameObject.SetActive(true);

        if (m_IsShow)
        {
            // On the reverse call, _Entrance runs at once, before the tween starts playing.
            KKSceneDataMgr.SharedInstance().Player._Entrance();
            m_Tween.PlayReverse();
            m_IsShow = false;
        }
        else
        {
            m_Tween.PlayForward();
            m_IsShow = true;
        }
    }

    private void OnFinishiEff()
    {
        gameObject.SetActive(false);
        if (m_IsShow)
        {
            KKSceneDataMgr.SharedInstance().Player._Entrance();
        }
    }
}
