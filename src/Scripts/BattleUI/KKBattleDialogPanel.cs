/*
 * Queues battle dialog strings that arrive through a Messenger event and shows them one at a time
 * on a label with a typewriter effect. UpdateDialog adds to a list and starts DialogProc if it is
 * not running. The coroutine shows the next entry only after the typewriter's onFinished callback
 * sets the idle flag, and it ends when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LocalDataProto;

public class KKBattleDialogPanel : MonoBehaviour
{
    /// <summary>
    /// This is static so other code can read it through IsProcessing. Disable and destroy reset it,
    /// because Unity stops the coroutine before it can clear the flag itself.
    /// </summary>
    public static bool m_staIsProcessing = false;

    public UILabel m_contentLabel;

    private UIPanel m_uiPanel;
    private TypewriterEffect m_twEffect;

    private List<string> m_dialogList = new List<string>();

    /// <summary>
    /// Starts true so the first queued line shows without waiting for a finish callback.
    /// </summary>
    private bool m_isIdle = true;


    void Awake()
    {
        m_uiPanel = GetComponent<UIPanel>();
        m_twEffect = m_contentLabel.GetComponent<TypewriterEffect>();

        EventDelegate.Add(m_twEffect.onFinished, DialogFinished);

        m_staIsProcessing = false;
    }

    void OnEnable()
    {
        Messenger.AddListener<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, UpdateDialog);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<string>(KKMacro.CST_BATTLE_UPDATE_DIALOG, UpdateDialog);
        m_staIsProcessing = false;
    }

    void OnDestroy()
    {
        m_staIsProcessing = false;
    }

    public static bool IsProcessing()
    {
        return m_staIsProcessing;
    }

    void DialogFinished()
    {
        m_isIdle = true;
    }

    void UpdateDialog(string content)
    {
        m_dialogList.Add(content);
        if (!m_staIsProcessing)
        {
            // The static flag keeps a second coroutine from starting while one is already running.
            StartCoroutine("DialogProc");
        }
    }

    IEnumerator DialogProc()
    {
        string content = string.Empty;

        m_staIsProcessing = true;

        while (true)
        {
            if (m_dialogList.Count > 0)
            {
                if (m_isIdle)
                {
                    content = m_dialogList[0];
                    m_dialogList.RemoveAt(0);

                    yield return new WaitForSeconds(0.5f);

                    m_contentLabel.text = content;
                    m_twEffect.Clear();
                    // Lines over 20 characters type at their own length per second, so a
                    // 40-character line takes about one second; shorter lines type at 20 per
                    // second.
                    if (content.Length > 20)
                    {
                        m_twEffect.charsPerSecond = content.Length;
                    }
                    else
                    {
                        m_twEffect.charsPerSecond = 20;
                    }
                    m_twEffect.ResetToBeginning();

                    m_isIdle = false;
                }
            }
            else
            {
                break;
            }

            // Waits one frame per pass while the current line is still typing.
            yield return null;
        }

        m_staIsProcessing = false;
    }
}
