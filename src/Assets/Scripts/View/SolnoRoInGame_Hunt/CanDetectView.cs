/*
 * Splits a list of item ids into pages of six, builds one CanDetectPageItem per page under a
 * scrolling grid and leaves the arrow paging to PageTurn. Each page object is named by its 1-based
 * number, which keys m_pagesDic and also lets the centering callback find the current page after a
 * drag. InitPanel has to store the list before Init reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanDetectView : PageTurn {
    public CanDetectPageItem DupliItem;
    public UIGrid ScrollGrid;
    
    private List<int> m_items;
    
	// Use this for initialization
	void Awake () {
        CurUICenterOnChild.onCenter = OnCenterItem;			
    }

    /// <summary>
    /// Relies on page objects being named with their number; the centered page becomes current and
    /// the arrows are updated.
    /// </summary>
    private void OnCenterItem(GameObject go) {
        int page = int.Parse(go.name);
        m_curPage = page;
        SetLeftRightBtns();
    }
    
    public void InitPanel (List<int> items) {
        m_items = items;
        Init();
    }

    /// <summary>
    /// The page size is set here, before base.Reset clears the page map and goes back to page 1, so
    /// Init always pages by six.
    /// </summary>
    public override void Reset () {
        m_perPageNum = 6;
        NGUITools.DestroyChildren(ScrollGrid.transform);
        base.Reset();
    }

    public override void Init() {
        Reset();
        int totalNum = m_items.Count;
        // Example: 13 items give res 1 and 3 pages holding 6, 6 and 1 ids; 12 items give res 0 and
        // 2 full pages; 0 items give no page.
        int res = totalNum % m_perPageNum;
        int pageNum = 0;
        if (res <= 0) {
            pageNum = totalNum / m_perPageNum;
        }
        else {
            pageNum = totalNum / m_perPageNum + 1;
        }

        // One buffer serves every page: CanDetectPageItem.Init reads the ids at once, so clearing
        // the buffer afterwards leaves the built slots unchanged.
        List<int> textList = new List<int>(m_perPageNum);
        for (int i = 0; i < pageNum; i++) {
            GameObject item = NGUITools.AddChild(ScrollGrid.gameObject, DupliItem.gameObject);
            item.SetActive(true);
            item.name = (i+1).ToString();
            m_pagesDic.Add(i + 1, item);
            CanDetectPageItem slotCS = item.GetComponent<CanDetectPageItem>();
            if (i != pageNum - 1 || res == 0) {
                for (int j = 0; j < m_perPageNum; j++) {
                    textList.Add(m_items[i * m_perPageNum + j]);
                }
            }
            else {
                for (int j = 0; j < res; j++) {
                    textList.Add(m_items[i * m_perPageNum + j]);
                }
            }
            slotCS.Init(textList);
            textList.Clear();
        }
        ScrollGrid.repositionNow = true;
        ScrollGrid.GetComponent<UIScrollView>().ResetPosition();
        base.Init();
    }
}
