/*
 * Plays the evolution scene for a card over two clicks of one button. Create instantiates the
 * window; Show stops the music, starts a looping sound, fades the camera in and builds the current
 * character's avatar, with m_evType at EV_BEFORE. The first click starts RotateAvatar, which spins
 * the avatar for nine seconds, then replaces it with the evolved character, plays its special
 * animation and sets EV_AFTER. The second click restores the scene music, runs the finish callback
 * and destroys the window.
 */
using UnityEngine;
using System.Collections;
using LocalDataProto;

public class KKCharacterEvolutionWindow : MonoBehaviour
{
    public enum Type
    {
        EV_BEFORE = 0,
        EV_AFTER = 1
    }

    public GameObject m_avtarRoot;
    private GameObject m_superiorAvatar;
    private protocol.Card m_cardInfo;

    public GameObject m_storyPanel;
    public UILabel m_storyLabel;
    public GameObject m_storyBtn;
    public GameObject m_evolutionEff;
    public GameObject m_evolutionNode;

    /// <summary>
    /// Called only on the second click, just before the window destroys itself; it may be null.
    /// </summary>
    private Callback m_finishCallBack;
    public Camera m_camera;

    private int m_cardId;

    /// <summary>
    /// Decides what the story button does: EV_BEFORE starts the evolution and EV_AFTER closes the
    /// window. Only CreateMode sets EV_AFTER, once the evolved avatar appears.
    /// </summary>
    Type m_evType;

    // Use this for initialization
    void Start()
    {
        
        UIEventListener.Get(m_storyBtn).onClick = StatEvolutionListen;

        KKAppManager.SetCameraViewportRect(m_camera);
    }

    public static void Create(protocol.Card card, Callback finishCallBack)
    {
        GameObject mainWin = (GameObject)Instantiate(Resources.Load("Characters/EvolutionPanel"));
        mainWin.transform.localPosition = new Vector3(0, 500f, 0);
        mainWin.transform.localScale = Vector3.one;

        mainWin.GetComponent<KKCharacterEvolutionWindow>().Show(card, finishCallBack);
    }

    private void Show(protocol.Card card, Callback finishCallBack)
    {
        KKSoundMgr.StopBgMusic();
        KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_EVOLUTIONING, true);
     
        m_cardInfo = card;

        // Starts before CreateMode builds the avatar; FadeIn touches the avatar only after its
        // half-second wait, by which time the avatar exists.
        StartCoroutine("FadeIn");

        m_finishCallBack = finishCallBack;
        m_evType = Type.EV_BEFORE;

        m_storyPanel.SetActive(true);

        KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(card.cardId);

        m_storyLabel.text = string.Format(Localization.Get("EVOLUTION_CONTEXT"), localCharacter.m_name);

        m_cardId = card.cardId;

        CreateMode(card.cardId, false);
    }

    /// <summary>
    /// Replaces any current avatar with the model of the given character id. With playIdle false it
    /// only builds the model. With playIdle true the model is the evolved form, so it also plays
    /// the success sound and the special animation, shows the finish story and moves to EV_AFTER.
    /// </summary>
    private void CreateMode(int cardId, bool playIdle)
    {
        if (m_superiorAvatar != null)
        {
            Destroy(m_superiorAvatar);
            m_superiorAvatar = null;
        } 
        KKLocalCharacterInfo localCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(cardId);

        // The root is scaled by 130, and each avatar sits at unit scale under it.
        m_avtarRoot.transform.localScale = new Vector3(130, 130, 130);
		m_superiorAvatar = KKAvatarMgr.SharedInstance().CreateUiAvatarWithAnimation(localCharacter.m_modelName, localCharacter.m_isFlash);
        m_superiorAvatar.transform.parent = m_avtarRoot.transform;
        m_superiorAvatar.transform.localPosition = Vector3.zero;
        m_superiorAvatar.transform.localScale = Vector3.one;

        if (playIdle)
        {
            KKSoundMgr.PlayUiSeByAb(UISoundEffectType.E_PM_EVOLUTION_SUCC);
            KKUtils.PlayAnimation(m_superiorAvatar, "speact", false);
            StartCoroutine("TurnPlayAnimation");
            
            m_storyPanel.SetActive(true);

            KKLocalCharacterInfo tempLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_cardId);
            // The finish text needs both names, so the evolved character is found through the
            // m_superiorId of the original card stored in Show.
            KKLocalCharacterInfo tempNewLocalCharacter = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(tempLocalCharacter.m_superiorId);

            m_storyLabel.text = string.Format(Localization.Get("EVOLUTION_FINISH"), tempLocalCharacter.m_name, tempNewLocalCharacter.m_name);

            m_evType = Type.EV_AFTER;
        }
    }

    /// <summary>
    /// Each frame adds 10 degrees, plus the elapsed time times 200, so the spin speeds up. At 30
    /// frames per second, after about 1 second the angle is near 300 + 200 = 500 degrees.
    /// </summary>
    IEnumerator RotateAvatar()
    {
        float leftTime = 0;
        int rotateY = 0;
        int aSpeed = 200;

        while (true)
        {
            leftTime += Time.deltaTime;

            if (leftTime <= 9.0f)
            {
                rotateY += 10;
                m_avtarRoot.transform.localEulerAngles = new Vector3(0, rotateY + leftTime * aSpeed, 0);
            }
            else
            {
                KKSoundMgr.StopUiSoundEffect();
                // leftTime is above 9 here, and Mathf.Lerp clamps its last argument to 1, so the
                // angle is set to 0 and the avatar faces front.
                m_avtarRoot.transform.localEulerAngles = new Vector3(0, Mathf.Lerp(rotateY, 0, leftTime), 0);

                KKLocalCharacterInfo localInfo = KKCharacterDataMgr.SharedInstance().GetLocalCharacter(m_cardId);
                // Runs once after nine seconds; the break then ends the coroutine.
                CreateMode(localInfo.m_superiorId, true);
                break;
            }
            yield return null;
        }
    }

    IEnumerator FadeIn()
    {
        // The overlay starts as transparent black and fades to an alpha of 0.3 over 0.5 seconds;
        // it is destroyed once the evolution node appears.
        Texture2D tex = iTween.CameraTexture(Color.white);
        //设置前景
        GameObject CFade = iTween.CameraFadeAdd(tex, 0);
        CFade.GetComponent<GUITexture>().color = new Color(0, 0, 0, 0);
        iTween.CameraFadeTo(0.3f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        m_evolutionNode.SetActive(true);
        KKUtils.PlayAnimation(m_superiorAvatar, "idle", true);

        Destroy(CFade);
    }

    void StatEvolutionListen(GameObject go)
    {
        if (m_evType == Type.EV_BEFORE)
        {
            KKLockScreenWindow.Create(3.0f);

            m_storyPanel.SetActive(false);
            m_evolutionEff.SetActive(true);
            StartCoroutine("RotateAvatar");
        }
        else
        {
            KKSceneMgr.Instance.PlayCurrentSceneBgmRes(true);

            if (m_finishCallBack != null)
            {
                m_finishCallBack();
            }

            Destroy(gameObject);
        }
    }

	/// <summary>
	/// Runs until the window is destroyed. Whenever the avatar's animation has stopped, such as
	/// after the one-shot special animation, it starts idle again without looping, so the check
	/// repeats every frame.
	/// </summary>
	IEnumerator TurnPlayAnimation()
	{
		while(true)
		{
			if(!m_superiorAvatar.GetComponent<Animation>().isPlaying)
			{
				KKUtils.PlayAnimation(m_superiorAvatar,"idle",false);
			}
			yield return null;
		}
	}
}
