/*
 * Base for paged views with left and right arrows. m_pagesDic maps 1-based page numbers to page
 * objects, m_curPage tracks the shown page, and each click moves it within 1 to the page count and
 * centers UICenterOnChild on that page. Subclasses fill m_pagesDic between Reset and Init, and
 * Init hides the arrow at each end.
 */
using UnityEngine;
using System.Collections.Generic;

public class PageTurn : MonoBehaviour {
    public GameObject LeftBtn;
    public GameObject RightBtn;
    public UICenterOnChild CurUICenterOnChild;

    protected Dictionary<int, GameObject> m_pagesDic = new Dictionary<int, GameObject>();
    protected int m_perPageNum = 1;
    protected int m_curPage = 1;

	// Use this for initialization
	void Start () {
        UIEventListener.Get(LeftBtn).onClick = LeftBtnClick;
        UIEventListener.Get(RightBtn).onClick = RightBtnClick;
	}

    void LeftBtnClick(GameObject go) {
        m_curPage--;
        // Clamped at 1, so a left click on page 1 stays there and centers it again.
        m_curPage = m_curPage < 1 ? 1 : m_curPage;
        RightBtn.SetActive(true);
        if (m_curPage == 1) {
            LeftBtn.SetActive(false);
        }
        CurUICenterOnChild.CenterOn(m_pagesDic[m_curPage].transform);
    }

    void RightBtnClick(GameObject go) {
        m_curPage++;
        // Example: with 3 pages, a right click on page 3 stays on 3 and the right arrow is hidden.
        m_curPage = m_curPage > m_pagesDic.Count ? m_pagesDic.Count : m_curPage;
        LeftBtn.SetActive(true);
        if(m_curPage == m_pagesDic.Count) {
            RightBtn.SetActive(false);
        }
        CurUICenterOnChild.CenterOn(m_pagesDic[m_curPage].transform);
    }

    /// <summary>
    /// Both arrows are shown first and then hidden at the ends, so with a single page both end up
    /// hidden.
    /// </summary>
    protected void SetLeftRightBtns() {
        LeftBtn.SetActive(true);
        RightBtn.SetActive(true);
        if (m_curPage == 1) {
            LeftBtn.SetActive(false);
        }

        if (m_curPage == m_pagesDic.Count) {
            RightBtn.SetActive(false);
        }
    }

    public virtual void Reset() {
        m_pagesDic.Clear();
        m_curPage = 1;
    }

    public virtual void Init() {
        SetLeftRightBtns();
    }
}
