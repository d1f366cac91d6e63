/*
 * Shows an NPC portrait with typed-out dialog during battle. On Start the portrait image is loaded
 * from a file and slid into place. UpdateDialog shows the first entry of a story-line list, and
 * each later click on the arrow shows the next one. When the list runs out, a battle-end dialog
 * just hides itself; any other dialog plays a leave animation, broadcasts that the UI camera
 * should be active, and fades out. IsDialogEnd reports when this has finished, and
 * DoBattleEndDialog brings the same object back for a closing conversation.
 */
using UnityEngine;
using LocalDataProto;
using System.Collections;
using System.Collections.Generic;

public class KKBattleNpcIllustration : MonoBehaviour 
{
    public UILabel m_contentLabel;
    public TypewriterEffect m_twEffect;
    public GameObject m_arrowGo;
    public UITexture m_illustrationTex;
    public GameObject m_bgEffect;
    public GameObject m_panelRoot;

    private bool m_isDialogFinished = false;
    private bool isBattleEndDialog = false;
    private List<KKLocalStoryChatInfo> m_currStoryInfoList;

    void Awake()
    {
        // The arrow is the only way to advance, and it is shown only by DialogFinished below, so a
        // line can't be skipped while it is still typing.
        UIEventListener.Get(m_arrowGo).onClick = DialogFinishedOnClick;
        EventDelegate.Add(m_twEffect.onFinished, DialogFinished);

        m_bgEffect.SetActive(true);
    }

    void Start()
    {
        m_illustrationTex.gameObject.SetActive(true);
        KKLocalNpc npcInfo = KKBattleDataMgr.SharedInstance().GetCurrNpcInfo();
        // The portrait image is read from a file named after the NPC resource plus ".png", then
        // sized to its pixel dimensions.
        m_illustrationTex.mainTexture = KKFileUtils.CreateTextureFromFile(npcInfo.m_NpcResName+".png");
        m_illustrationTex.MakePixelPerfect();

        
		// Animates the portrait toward position (0,0,0).
		KKMoveTowards.Create(m_illustrationTex.gameObject, 1000, 300, new Vector3(0, 0, 0));
    }

    /// <summary>
    /// 更新文字内容
    /// </summary>
    /// <param name="content">Content.</param>
    public void UpdateDialog(string content)
    {
        // Resets the typewriter so the new text types from the start instead of continuing the old
        // one.
        m_twEffect.Clear();
        m_contentLabel.text = content;
        // Long lines type in about one second. For example, a 60-character line gets 60 chars/s,
        // while a 10-character line uses the floor of 20 chars/s and takes about half a second.
        if (content.Length>20)
        {
            m_twEffect.charsPerSecond = content.Length;
        }
        else
        {
            m_twEffect.charsPerSecond = 20;
        }
    }

    public void UpdateDialog(List<KKLocalStoryChatInfo> storyInfoList)
    {
        // Keeps a reference to the caller's list and removes entries as they are shown, so the
        // caller's list is emptied as the dialog advances. An empty list only logs an error and
        // leaves the old text in place.
        m_currStoryInfoList = storyInfoList;
        if (m_currStoryInfoList.Count>0)
        {
            UpdateDialog(m_currStoryInfoList[0].m_ChatContent);
            m_currStoryInfoList.RemoveAt(0);
        }
        else
        {
            Debug.LogError("UpdateDialog(List<KKLocalStoryInfo> storyInfoList)  NONE");
        }
    }

    void DialogFinished()
    {
        m_arrowGo.SetActive(true);
    }

    void DialogFinishedOnClick(GameObject go)
    {
        m_arrowGo.SetActive(false);
        // The null check covers a click that arrives before any list was given.
        if (m_currStoryInfoList!=null&&m_currStoryInfoList.Count>0)
        {
            m_arrowGo.SetActive(false);
            UpdateDialog(m_currStoryInfoList[0].m_ChatContent);
            m_currStoryInfoList.RemoveAt(0);
        }
        else
        {
            // A battle-end dialog closes at once, with no leave animation, camera broadcast or
            // fade.
            if (isBattleEndDialog)
            {
                m_isDialogFinished = true;
                this.gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine("DoLeave");
            }
        }
    }

    /// <summary>
    /// Nudges the portrait to x=-160, then after 0.25 s sends it to x=1000 with DialogEnd as the
    /// callback. Meanwhile alpha fades from 1 to 0.2 over 0.3 s. The TweenAlpha added here stays on
    /// the portrait and is reused by DoBattleEndDialog.
    /// </summary>
    IEnumerator DoLeave()
    {
        KKMoveTowards.Create(m_illustrationTex.gameObject, 500, 100, new Vector3(-160, 0, 0));
        yield return new WaitForSeconds(0.25f);
        KKMoveTowards.Create(m_illustrationTex.gameObject, 2000, 400, new Vector3(1000, 0, 0),DialogEnd);

        TweenAlpha tw = m_illustrationTex.gameObject.AddComponent<TweenAlpha>();
        tw.duration = 0.3f;
        tw.from = 1;
        tw.to = 0.2f;
    }

    void DialogEnd(GameObject go)
    {
        // The flag is set before the fade, so IsDialogEnd turns true about 0.5 s before the object
        // is deactivated.
        m_isDialogFinished = true;
        m_panelRoot.SetActive(false);
        Messenger.Broadcast<bool>(KKMacro.CST_BATTLE_ACTIVE_UI_CAMERA, true);
        StartCoroutine("FadeOut");
    }

    IEnumerator FadeOut()
    {
        // Adds a full-screen overlay tinted black at 0.4 alpha, fades it to 0 over 0.5 s, then
        // destroys it and hides this object.
        Texture2D tex = iTween.CameraTexture(Color.white);
        GameObject cFade = iTween.CameraFadeAdd(tex);
        cFade.GetComponent<GUITexture>().color = new Color(0,0,0,0.4f);
        iTween.CameraFadeTo(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        GameObject.Destroy(cFade);
        this.gameObject.SetActive(false);
    }

    public bool IsDialogEnd()
    {
        return m_isDialogFinished;
    }

    public void DoBattleEndDialog(List<KKLocalStoryChatInfo> storyInfoList)
    {
        // isBattleEndDialog is never cleared in this class, so every later dialog on this object
        // also ends by hiding directly. Start does not run again on reactivation, so the portrait
        // texture from the first showing is kept.
        m_isDialogFinished = false;
        isBattleEndDialog = true;
        this.gameObject.SetActive(true);
        m_panelRoot.SetActive(true);
        m_bgEffect.SetActive(false);
        UpdateDialog(storyInfoList);
        KKMoveTowards.Create(m_illustrationTex.gameObject, 2000, 400, new Vector3(0, 0, 0));

        TweenAlpha tweenAlpha = m_illustrationTex.GetComponent<TweenAlpha>();
        // Reuses the tween left by DoLeave if there is one, re-enabling it and reversing its range
        // so the portrait fades back in from 0.2 to 1.
        if (tweenAlpha!=null)
        {
            tweenAlpha.enabled = true;
            tweenAlpha.duration = 0.3f;
            tweenAlpha.from = 0.2f;
            tweenAlpha.to = 1;
        }
        else
        {
            tweenAlpha = m_illustrationTex.gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.duration = 0.3f;
            tweenAlpha.from = 0.2f;
            tweenAlpha.to = 1;
        }
    }
}
