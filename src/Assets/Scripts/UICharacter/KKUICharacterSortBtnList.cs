/*
 * A fold-out list of three sort buttons (quality, level, star) on a prefab that Create loads,
 * hides and gives the three callbacks through Init. OnFoldEvent alternates between opening and
 * closing; opening activates the object, stacks the buttons at fixed offsets and starts a
 * KKMoveTowards on each. Clicking a button runs its callback, if one was given, and closes the
 * list, while pressing the background collider closes it without sorting.
 */
using UnityEngine;

public class KKUICharacterSortBtnList : MonoBehaviour
{
    //-------The View--------
    public GameObject				m_sortQualityBtn;
    public GameObject				m_sortLvBtn;
    public GameObject				m_sortStarBtn;
    public GameObject				m_sortBtnsBgCldr;
    
    //-----The Control------
    private Callback                m_sortByQualityCB;
    private Callback                m_sortByLvCB;
    private Callback                m_sortByStarCB;

    //-----The Data----

    private bool m_isFold = true;

    #region MonoBehaviour functions

    void Awake(){
        // onPress fires on both press and release; the handler acts on the press only.
        UIEventListener.Get(m_sortBtnsBgCldr).onPress = SortBtnsBgOnPress;
        UIEventListener.Get(m_sortQualityBtn).onClick = SortByQualityEvent;
        UIEventListener.Get(m_sortLvBtn).onClick = SortByLvEvent;
        UIEventListener.Get(m_sortStarBtn).onClick = SortByStarEvent;
    }

    #endregion

    #region the Logic functions

    void SortBtnsBgOnPress(GameObject go, bool isPress){
        if (isPress){
            m_isFold = true;
            gameObject.SetActive(false);
        }
    }
    void SortByQualityEvent(GameObject go){
        if (null != m_sortByQualityCB){
            m_sortByQualityCB();
        }
        m_isFold = true;
        gameObject.SetActive(false);
    }
    void SortByLvEvent(GameObject go){
        if (null != m_sortByLvCB){
            m_sortByLvCB();
        }
        m_isFold = true;
        gameObject.SetActive(false);
    }
    void SortByStarEvent(GameObject go){
        if (null != m_sortByStarCB){
            m_sortByStarCB();
        }
        m_isFold = true;
        gameObject.SetActive(false);
    }

    public void OnFoldEvent(){
        if (m_isFold){
            m_isFold = false;
            gameObject.SetActive(true);
            // Start positions are reset on every open, so each opening starts from the same layout
            // wherever an earlier open left the buttons.
            m_sortQualityBtn.transform.localPosition = new Vector3(0, 50f, 0f);
            m_sortLvBtn.transform.localPosition = new Vector3(0, 0, 0f);
            m_sortStarBtn.transform.localPosition = new Vector3(0, -50f, 0f);
            KKMoveTowards.Create(m_sortQualityBtn, 500f, 0f, Vector3.zero, null, true);
            KKMoveTowards.Create(m_sortLvBtn, 720f, 0f, new Vector3(0, -72, 0f), null, true);
            KKMoveTowards.Create(m_sortStarBtn, 940f, 0f, new Vector3(0, -144, 0f), null, true);
            
        }
        else{
            m_isFold = true;
            gameObject.SetActive(false);
        }
    }
	
    public void Init(Callback sortQuality, Callback sortLv, Callback sortStar){
        m_sortByQualityCB = sortQuality;
        m_sortByLvCB = sortLv;
        m_sortByStarCB = sortStar;
    }

    public static KKUICharacterSortBtnList Create(Transform parent, Vector3 pos, Callback sortQuality, Callback sortLv, Callback sortStar){
        GameObject go = Instantiate(Resources.Load("Characters/SortBtnList")) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        go.transform.localScale = Vector3.one;
        // Starts inactive to match m_isFold's initial true, so the first OnFoldEvent opens it.
        go.SetActive(false);
        KKUICharacterSortBtnList ret = go.GetComponent<KKUICharacterSortBtnList>();
        ret.Init(sortQuality, sortLv, sortStar);
        return ret;
    }

    #endregion
}
