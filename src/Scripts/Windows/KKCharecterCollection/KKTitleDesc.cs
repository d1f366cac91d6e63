/*
 * Shows the description, duration and use or remove button for one title in a collection panel.
 * While enabled, it listens for the title-item message and refills itself through Init on each
 * broadcast. Disabling stops those updates. Init first clears the labels and hides both buttons
 * through Reset, then writes the description and either a day count or a never-expiring text. It
 * appends any remaining time formatted by Calculate, and shows one button chosen by the in-use
 * flag, except for title type 5.
 */
using UnityEngine;
using protocol;
using LocalDataProto;

public class KKTitleDesc : MonoBehaviour
{
    public UILabel Desc;
    public UILabel TimeShow;
    public GameObject UseBtn;
    public GameObject DischargeBtn;
    private KKTitleInfo m_data;
    private TitleInfo m_activeData;

    void Awake()
    {
        UIEventListener.Get(UseBtn).onClick = UseBtnClick;
        UIEventListener.Get(DischargeBtn).onClick = DischargeBtnClick;
    }

    void OnEnable()
    {
        // The type arguments must match those KKTitleItem broadcasts with the same message key.
        Messenger.AddListener<KKTitleInfo, TitleInfo ,bool>(KKMacro.CST_CHARCTER_TITLE_ITEM, Init);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<KKTitleInfo, TitleInfo ,bool>(KKMacro.CST_CHARCTER_TITLE_ITEM, Init);
    }

    public void Init(KKTitleInfo data , TitleInfo activeData ,bool isUse)
    {
        if (data == null)
        {
            return;
        }

        m_data = data;

        // Runs before filling so that text and buttons from a previously shown title never linger,
        // including for type 5 titles, which return before any button is shown.
        Reset();

        Desc.text = m_data.m_tieltDescribe;
        if (m_data.m_titlePrescription > 0)
        {
            TimeShow.text = m_data.m_titlePrescription.ToString() + Localization.Get("FUNCOLLECT_TITLE_DAY");
        }
        else
        {
            TimeShow.text = Localization.Get("FUNCOLLECT_TITLE_NEVER");
        }

        // The remaining time is appended only for an active title with a positive limit.
        if (activeData != null && activeData.titleTimeLimit > 0)
        {
            string _displayTime = Calculate(activeData.titleTimeLimit);
            TimeShow.text = TimeShow.text + "(" + Localization.Get("FUNCOLLECT_TITLE_LEAST") + _displayTime + ")";
        }

        if (data.m_titleType == 5) //只需要进行图鉴
        {
            return;
        }

        if (isUse)
        {
            DischargeBtn.SetActive(true);
        }
        else
        {
            UseBtn.SetActive(true);
        }
    }

    string Calculate(long second)
    {
        string _result = string.Empty;

        long _day = second / 3600 / 24;
        // For example, 90000 seconds gives 1 day with 3600 seconds left, so the result is 1 day
        // plus 1 hour.
        long _leavesecond = second % (3600 * 24);
        if (_leavesecond == 0)
        {
            _result = _day.ToString() + Localization.Get("FUNCOLLECT_TITLE_DAY");
        }
        else
        {
            // A partial hour is rounded up, so 5000 seconds gives 0 days and 2 hours.
            long _hour = _leavesecond % 3600 == 0 ? _leavesecond / 3600 : _leavesecond / 3600 + 1;
            if (_day > 0)
            {
                _result = _day.ToString() + Localization.Get("FUNCOLLECT_TITLE_DAY") + _hour.ToString() + Localization.Get("FUNCOLLECT_TITLE_HOUR");
            }
            else
            {
                _result = _hour.ToString() + Localization.Get("FUNCOLLECT_TITLE_HOUR");
            }
        }

        return _result;
    }

    void Reset()
    {
        UseBtn.SetActive(false);
        DischargeBtn.SetActive(false);
        Desc.text = string.Empty;
        TimeShow.text = string.Empty;
    }

    void UseBtnClick(GameObject go)
    {
    }

    void DischargeBtnClick(GameObject go)
    {
    }

}
