/*
 * Controls one training slot. It shows a countdown for a character's training, fills a progress
 * bar from the training time set for the slot's building level, and switches to a finished view
 * when time runs out. Start hooks up the cancel and finish buttons and spawns an animation prefab
 * under the character slot; the finish path destroys it shortly after. Callers set
 * m_remaintraiingTime, m_lastTime and m_trainingBuildLv, then call ShowStartTrainingTime and
 * StartProgress; the Stop and Cancel methods halt those coroutines by name. The static
 * m_seleteItem is set in Start and cleared on disable.
 */
using UnityEngine;
using System.Collections;

public class KKTrainingItemContrl : MonoBehaviour 
{
    public UILabel m_unOpenLevelLabel;
    public GameObject m_waitTrainingUI;
    public GameObject m_unOpenTrainingUI;
    public GameObject m_unTrainingUI;
    public GameObject m_finishTrainingUI;
    public GameObject m_stratTrainingUI;
    public KKUIShowTrainingCharacterSlot m_characterSlot;
    public static KKTrainingItemContrl m_seleteItem;
    public UILabel m_startTrainingTimeLabel;
    public UILabel m_charactertrainingLvLabel;
    public UILabel m_characterCurrentExperienceLabel;
    public UISprite m_characterExpProgressLabel;
    public GameObject m_cannelBtn;
    public GameObject m_finishBtn;
    public int m_beforeTrainingCardLv;
    public int m_trainingFirst;
    /// <summary>
    /// Remaining training time as supplied by the caller; ShowStartTrainingTime copies it into
    /// m_remainprogressTime.
    /// </summary>
    public int m_remaintraiingTime;
    /// <summary>
    /// Remaining time that both coroutines read every frame, in the same unit as the level's
    /// m_trainingTime.
    /// </summary>
    public int m_remainprogressTime;
    public float m_leftTime;
    public UILabel m_unOpenSortNumLabel;
    public UILabel m_waitOpenSortNumLabel;
    public UISlider m_progress;
    private float progress;
    /// <summary>
    /// Time.realtimeSinceStartup reference point that the countdown measures from; it is reset when
    /// training finishes.
    /// </summary>
    public float m_lastTime;
    public long m_cardSerId;
    public int m_trainingBuildLv;
    public UILabel m_finishLabel;
    private GameObject m_trainingHeroEff;
    public GameObject m_progressEff;
    private int m_trainingNeedTime;

    public TrainingType m_trainingType;

    public enum TrainingType
    {
        E_TYPE_NONE,
        E_TYPE_OPEN,
        E_TYPE_CLOSE,
        E_TYPE_TRAINING,
        E_TYPE_STARTTRAINING,
        E_TYPE_FINISH
    }

	// Use this for initialization
	void Start ()
    {
        m_seleteItem = this;
        UIEventListener.Get(m_cannelBtn).onClick = CannelBtnListen;
        UIEventListener.Get(m_finishBtn).onClick = FinishBtnListen;
        AddTrainingHeroEff();
	}

    void AddTrainingHeroEff()
    {
        m_trainingHeroEff = (GameObject)Instantiate(Resources.Load("SpriteAnimations/TrainingCharaAnim"));
        // Setting transform.parent keeps the world transform, so local position and scale are
        // reset below to place the effect on the slot.
        m_trainingHeroEff.transform.parent = m_characterSlot.transform;
        m_trainingHeroEff.transform.localPosition = Vector3.zero;
        m_trainingHeroEff.transform.localScale = Vector3.one;
        m_progressEff.SetActive(true);
    }

    /// <summary>
    /// Called through Invoke by name from the countdown's finish branch.
    /// </summary>
    void DestroyTrainingHeroEff()
    {
        Destroy(m_trainingHeroEff);
        m_progressEff.SetActive(false);
    }

    void OnEnable()
    {
        // Deactivation stops coroutines, so both are restarted only if time was left and the bar
        // had moved.
        if (m_leftTime > 0 && m_progress.value > 0)
        {
            StartCoroutine("TrainingTimeCountDown");
            StartCoroutine("_StartProgress");
        }
    }

    void OnDisable()
    {
        m_seleteItem = null;
    }

    public void ShowStartTrainingTime()
    {
        m_remainprogressTime = m_remaintraiingTime;
        StartCoroutine("TrainingTimeCountDown");
    }

    public void StartProgress()
    {
        StartCoroutine("_StartProgress");
    }

    public void StopProgress()
    {
        StopCoroutine("_StartProgress");
    }

    public void CancelTrainingTimeCountDown()
    {
        StopCoroutine("TrainingTimeCountDown");
    }

    IEnumerator _StartProgress()
    {
        // The level must exist in the loaded table; GetLocalTrainingSchool returns null otherwise,
        // and the next line would then throw.
        KKLocalTrainingBuildingInfo getlocaltraining = KKTrainingSchoolBuildingDataMgr.ShareInstance().GetLocalTrainingSchool(m_trainingBuildLv);
        m_trainingNeedTime = getlocaltraining.m_trainingTime;

        while (true)
        {
            float t = 0.0f;
            if (t < 1.0f)
            {
                t += Time.deltaTime * (1f) / m_remainprogressTime;
            }
            if ((m_trainingNeedTime - m_remainprogressTime) / (float)m_trainingNeedTime > 0)
            {
                progress = progress + Mathf.Lerp(0.0f, 1.0f - (m_trainingNeedTime - m_remainprogressTime) / (float)m_trainingNeedTime, t);
            }
            else
            {
                progress = progress + Mathf.Lerp(0.0f, 1.0f, t);
            }
            // For example, m_trainingNeedTime 600 and m_remainprogressTime 150 give a base of
            // 450/600 = 0.75 plus the accumulated term; the loop never breaks and runs until
            // StopProgress or deactivation.
            m_progress.value = (m_trainingNeedTime - m_remainprogressTime) / (float)m_trainingNeedTime + progress;
            yield return null;
        }
    }

    IEnumerator TrainingTimeCountDown()
    {

        float elapsedTime = 0;

        while (true)
        {
            // Uses real time, so Time.timeScale does not slow the countdown.
            elapsedTime = Time.realtimeSinceStartup - m_lastTime;

            if (elapsedTime < m_remainprogressTime)
            {
                m_leftTime = m_remainprogressTime - elapsedTime;
                m_startTrainingTimeLabel.text = TimeLabel(m_leftTime);
            }
            else
            {
                m_lastTime = Time.realtimeSinceStartup;
                m_finishTrainingUI.SetActive(true);
                m_stratTrainingUI.SetActive(false);
                // The effect is destroyed by name after 0.01 seconds rather than in this frame.
                Invoke("DestroyTrainingHeroEff", 0.01f);
                m_charactertrainingLvLabel.text = "Lv." + m_characterSlot.GetLv();
                // The finished text is filled with the name of the character in the slot.
                m_finishLabel.text = string.Format(Localization.Get("FINISH_TRAINING_NAME"), m_characterSlot.m_itemData.m_localCharacter.m_name);
                m_trainingType = TrainingType.E_TYPE_FINISH;
                // Stops itself, so the yield below is the last point reached.
                StopCoroutine("TrainingTimeCountDown");
            }
            yield return null;
        }

    }

    public string TimeLabel(float Time)
    {
        // Same hh:mm:ss format as the trade slot; e.g. 125 seconds gives 00:02:05.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(Time / 3600), (int)((Time / 60) % 60), (int)(Time % 60));
    }

    private void CannelBtnListen(GameObject go)
    {
        // ConfimCannel is passed as the callback for the yes/no dialog.
        KKQueryWindow.ShowQueryWindow(Localization.Get("TRAININGSCHOOL"), Localization.Get("ASK_YES_NO_TRAINING"), Localization.Get("YES"), Localization.Get("NO"), ConfimCannel);
    }

    private void FinishBtnListen(GameObject go)
    {

    }

    private void ConfimCannel()
    {
    }
}
