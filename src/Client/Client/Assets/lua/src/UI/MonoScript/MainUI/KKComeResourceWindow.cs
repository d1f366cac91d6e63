/*
 * Shows a rising stack of resource tips, each with text and an item icon. AddTipContent queues
 * entries in two parallel lists and restarts the ComeUpTips coroutine. Every 0.5 seconds that
 * coroutine takes the oldest entry, spawns a tip from the template and pushes every shown tip up;
 * once the queue is empty it hides the window 0.8 seconds later. The window survives scene loads
 * and keeps one instance in m_self, and each tip item removes itself from m_tipsList when it
 * fades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalDataProto;
using protocol;


public class KKComeResourceWindow : MonoBehaviour
{
    public UILabel m_comeUpText;
    public GameObject m_comeUpTips;
    public GameObject m_tipsNode;
    public static KKComeResourceWindow m_self;
    float times = 0;
    private string[] content;
    /// <summary>
    /// Tip objects currently shown; each KKComeReourceItem removes its own entry when it deletes
    /// itself.
    /// </summary>
    public List<GameObject> m_tipsList = new List<GameObject>();
    /// <summary>
    /// Pending texts and icon ids are kept index-aligned, so both lists must be added to and
    /// removed from together.
    /// </summary>
    List<string> m_tipContentList = new List<string>();
    List<int> m_tipIconIdList = new List<int>();


    public static KKComeResourceWindow GetInstance()
    {
        return m_self;
    }


    void Awake()
    {
        m_self = this;
        DontDestroyOnLoad(gameObject);
        Camera camera = transform.root.GetComponentInChildren<Camera>();
        KKAppManager.SetCameraViewportRect(camera);
    }
    void OnDestroy()
    {
        m_self = null;
    }

    IEnumerator ComeUpTips()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            if (m_tipContentList.Count > 0)
            {
                // Cancelling a pending Hide keeps the window visible while the queue drains.
                CancelInvoke("Hide");
                GameObject tips = GameObject.Instantiate(m_comeUpTips);
                tips.transform.parent = m_tipsNode.transform;
                tips.transform.localPosition = Vector3.zero;
                tips.transform.localScale = Vector3.one;
                m_tipsList.Add(tips);
                tips.SetActive(true);
                tips.GetComponentInChildren<UILabel>().text = m_tipContentList[0];
                ShowTipsIcon(tips.GetComponent<KKComeReourceItem>().m_equipmentSlot.gameObject, m_tipIconIdList[0]);
                // Every shown tip, the new one at the origin included, moves to 84 units above its
                // current local position, so older tips stack upward.
                for (int i = 0; i < m_tipsList.Count; i++)
                {
                    Vector3 target = m_tipsList[i].transform.localPosition;
                    KKMoveTowards.Create(m_tipsList[i], 150f, 0f, new Vector3(target.x, target.y + 84f, 0f), null, true);
                }
                // Remove takes the first equal element, which here is the head entry that was just
                // shown.
                m_tipContentList.Remove(m_tipContentList[0]);
                m_tipIconIdList.Remove(m_tipIconIdList[0]);
            }
            else
            {
                CancelInvoke("Hide");
                Invoke("Hide", 0.8f);
                StopCoroutine("ComeUpTips");
                break;
            }
        }
    }
    //显示资源图标
    void ShowTipsIcon(GameObject go, int iconId)
    {
        // Builds item data from only the icon id plus its local item info, then hands it to the
        // slot's KKStartForgingSlot to draw the icon.
        KKStartForgingSlot slot = go.GetComponent<KKStartForgingSlot>();
        KKUIItemBaseItem itemData = new KKUIItemBaseItem();
        ItemMsg itemMsg = new ItemMsg();
        itemMsg.itemId = iconId;
        KKLocalItemInfo localItem = KKItemDataMgr.SharedInstance().GetLocalItemInfo(iconId);
        itemData.m_pbItem = itemMsg;
        itemData.m_localItem = localItem;
        slot.m_itemData = itemData;
        slot.CreateIconSet();
    }
    void Hide()
    {
        // Only deactivates the window; tip objects remain until they remove themselves.
        this.gameObject.SetActive(false);
    }
    void CleanTips()
    {
        for (int i = 0; i < m_tipsList.Count; i++)
        {
            Destroy(m_tipsList[i]);
        }
        m_tipsList.Clear();
    }
    void _AddTipContent(string content, int iconId)
    {
        m_tipContentList.Add(content);
        m_tipIconIdList.Add(iconId);
        CancelInvoke("Hide");
        // Restarting the coroutine resets its 0.5 s wait, so the next tip appears 0.5 s after the
        // latest add.
        StopCoroutine("ComeUpTips");
        StartCoroutine("ComeUpTips");
    }
    public static void AddTipContent(string content, int propertyId)
    {
        if (m_self != null)
        {
            m_self.gameObject.SetActive(true);
            m_self._AddTipContent(content, propertyId);
        }
        else
        {
            // Relies on the loaded prefab's Awake setting m_self before the call below.
            GameObject go = (GameObject)Instantiate(Resources.Load("Story/ComeUpResourceWindow_UI Root"));
            go.SetActive(true);
            m_self._AddTipContent(content, propertyId);
        }
    }

    //list形式添加资源提示
    public static void AddTipContent(List<string> contentList, List<int> propertyIdList)
    {
        // propertyIdList needs at least as many entries as contentList; the entries are queued in
        // order.
        for (int i = 0; i < contentList.Count; i++)
        {
            AddTipContent(contentList[i], propertyIdList[i]);
        }
    }
}
