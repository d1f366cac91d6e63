/*
 * Builds the activity popup and shows its three image panels one after another. Create
 * instantiates the prefab, queues three KKActiveRechargeItem panels and raises both flags in
 * KKActiveRechargeData. Each panel's close button calls ShowActivePanel, which activates the next
 * queued panel. Once the queue is empty it clears m_isShowPanel and destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKActiveRechargeWindow : MonoBehaviour {

    public GameObject m_activePanel;
    public GameObject m_activeNode;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInstance returns null while no window exists.
    /// </summary>
    private static KKActiveRechargeWindow m_self;

    /// <summary>
    /// Panels not yet shown; each one is removed from the list as soon as it is activated.
    /// </summary>
    private List<GameObject> m_activePanelList = new List<GameObject>();

    public static KKActiveRechargeWindow GetInstance()
    {
        return m_self;
    }

    void Awake()
    {
        m_self = this;
    }

    void OnDestroy()
    {
        m_self = null;
    }

    public static void Create()
    {
        GameObject window = (GameObject)Instantiate(Resources.Load("FirstRecharge/ActiveWindow_UI Root"));
        window.transform.localPosition = new Vector3(50,0,-200);
        window.transform.localScale = Vector3.one;

        window.GetComponent<KKActiveRechargeWindow>().CreateActivePanel();
        KKActiveRechargeData.GetInstance().m_isShowPanel = true;
        KKActiveRechargeData.GetInstance().m_isShowActive = true;
    }

    private void CreateActivePanel()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject panel = GameObject.Instantiate(m_activePanel) as GameObject;
            panel.transform.parent = m_activeNode.transform;
            panel.transform.localPosition = new Vector3(0, -10, 0);
            panel.transform.localScale = Vector3.one;
            KKActiveRechargeItem item = panel.GetComponent<KKActiveRechargeItem>();
            // Queued panels get active_bg1, active_bg2 and active_bg3 in order. The name is set in
            // the same frame the panel is made, before the item's Start reads it.
            item.m_textrueLoad = "active_bg"+ (i+1);
            m_activePanelList.Add(panel);
        }
        ShowActivePanel();
    }

    public void ShowActivePanel()
    {
        if (m_activePanelList.Count > 0)
        {
            m_activePanelList[0].SetActive(true);
              m_activePanelList.Remove(m_activePanelList[0]);
        }
        else
        {
            KKActiveRechargeData.GetInstance().m_isShowPanel = false;
            Destroy(gameObject);
        }

    }

   
}
