/*
 * Shows or hides the heroes button red point and passes the same state to the fold button under
 * the fetter type.
 */
using UnityEngine;

public class KKCityHeroesBtn : MonoBehaviour 
{
    public GameObject m_redPoint;

    void Awake()
    {
        // Registered in Awake and removed in OnDestroy, so broadcasts refresh the dot even while
        // the object is disabled.
        Messenger.AddListener(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT, UpdateRedPoint);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(KKMacro.CST_CITY_UPDATE_HEROES_BTN_RED_POINT, UpdateRedPoint);
    }

    void OnEnable()
    {
        // Refreshes on every enable, in case the state changed while the button was hidden.
        UpdateRedPoint();
    }

    void UpdateRedPoint()
    {
        if (KKCharacterDataMgr.SharedInstance().CheckIfHeroesBtnNeedShowRedPoint())
        {
            m_redPoint.SetActive(true);
            Messenger.Broadcast<KKCityMainUICtrl.RedPointType, bool>(KKMacro.CST_UPDATE_FOLDBTN_RED_POINT, KKCityMainUICtrl.RedPointType.E_TYPE_FETTER, true);
        }
        else
        {
            m_redPoint.SetActive(false);
            Messenger.Broadcast<KKCityMainUICtrl.RedPointType, bool>(KKMacro.CST_UPDATE_FOLDBTN_RED_POINT, KKCityMainUICtrl.RedPointType.E_TYPE_FETTER, false);
        }
    }
}
