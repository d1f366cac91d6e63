using UnityEngine;
using System.Collections;

public class KKFriendFightTips : MonoBehaviour {


    public TweenPosition tween;
    public TweenRotation m_leftRotation;
    public TweenRotation m_rightRotation;

    public GameObject showTipsBtn;
    public GameObject checkBtn;
    public UILabel tipsTextLabel;
        
    private bool m_IsShow;

	void Awake () {

        UIEventListener.Get(showTipsBtn).onClick = OnClickCheckInfo;
        UIEventListener.Get(checkBtn).onClick = OnClickCheckInfo;
        tween.PlayReverse();
        ResetRotation();
	}

    private void ResetRotation()
    {
        m_leftRotation.transform.localEulerAngles = new Vector3(0f,0f,-16f);
        m_rightRotation.transform.localEulerAngles = new Vector3(0f, 0f, 16f);
        m_leftRotation.enabled = false;
        m_rightRotation.enabled = false;
    }

    private void PlayRotaionAnim()
    {
        m_leftRotation.enabled = true;
        m_rightRotation.enabled = true;
    }

    private void OnEnable()
    {
        Messenger.AddListener<int>(KKMacro.CST_HAVE_NEW_INVITE, ReceiveNewInvite);
        Messenger.AddListener(KKMacro.CST_CLOSE_FIGHT_WINDOW, ResetRotation);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<int>(KKMacro.CST_HAVE_NEW_INVITE, ReceiveNewInvite);
        Messenger.RemoveListener(KKMacro.CST_CLOSE_FIGHT_WINDOW, ResetRotation);
    }

    void ReceiveNewInvite(int count)
    {
        PlayRotaionAnim();
    }

    /// <summary>
    /// 五秒后隐藏
    /// </summary>
    /// <returns></returns>
    IEnumerator HideTips()
    {
        yield return new WaitForSeconds(5.0f);

        if (m_IsShow)
        {
            OnClickShowTips(null);
        }
        StopCoroutine("HideTips");
    }

    private void OnClickCheckInfo(GameObject go)
    {
        KKFriendFightWindow.Create();
    }

    private void OnClickShowTips(GameObject go)
    {
        if (m_IsShow)
        {
            showTipsBtn.transform.localEulerAngles = new Vector3(0, 0, 0);
            m_IsShow = false;
            ResetRotation();
        }
        else
        {
            tween.PlayForward();
            int count = KKInteractionDataMgr.SharedInstance().HaveNewInvite();
            tipsTextLabel.text = count > 0 ? string.Format(Localization.Get("INVITE_TIPS"), count) : Localization.Get("INVITE_TIPS_NONE");
            m_IsShow = true;
            if (count == 0)
            {
                ResetRotation();
            }
        }
    }
}
