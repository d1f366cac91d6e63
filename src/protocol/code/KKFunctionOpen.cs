/*
 * A popup that announces a newly unlocked function or building. Create instantiates the prefab,
 * keeps it inactive, fills the name, the content text and the icon, and queues it in the city main
 * UI's m_openPanelList. It then scales the panel up from 0.2 over one second. Awake raises the
 * static flag m_isShowFunctionOpenPanel. Clicking the cover background asks the main UI to open
 * the next queued window when the list is not empty, destroys this one and clears the flag.
 * OnDestroy broadcasts that both tutorial kinds have finished. SendCreateSucces reports the module
 * id to the server.
 */
using UnityEngine;
using protocol;
using LocalDataProto;


public class KKFunctionOpenWindow : MonoBehaviour
{
    public UILabel m_openNameLabel;

    public UILabel m_openContentLabel;

    public GameObject m_coverBg;

    public UITexture m_openBuildName;

    public int m_functionOpenType;

    public GameObject m_openPanel;

    // Use this for initialization
    void Awake()
    {
        UIEventListener.Get(m_coverBg).onClick = CoverBGListen;
        KKFunctionOpen.m_isShowFunctionOpenPanel = true;
    }

    void OnDestroy()
    {
        Messenger.Broadcast<KKTutorialInfo>(KKMacro.CST_FINISHED_TUTORIAL, null);
        Messenger.Broadcast(KKMacro.CST_FINISHED_WEAK_TUTORIAL);
    }

    public static void Create(int openType)
    {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Buildings/FunctionOpen/FunctionOpenRoot"));
        go.SetActive(false);
        go.transform.localPosition = new Vector3(0, 0, -2000);
        go.transform.localScale = Vector3.one;
        KKFunctionOpenWindow functionOpenWindow = go.GetComponent<KKFunctionOpenWindow>();
        functionOpenWindow.GetOpenName(openType);
        functionOpenWindow.InitOpenIcon(openType);
        // The window is still inactive at this point. It only becomes visible when the main UI
        // activates it from this list.
        KKCityMainUICtrl.GetInstance().m_openPanelList.Add(go);
        functionOpenWindow.m_functionOpenType = openType;
        iTween.ScaleFrom(functionOpenWindow.m_openPanel, new Vector3(0.2f, 0.2f, 0.2f), 1);
    }

    public void SendCreateSucces(int openType)
    {
        CompleteModuleCS completeModuleCs = new CompleteModuleCS();
        completeModuleCs.moduleId = openType;
        // The request carries the opened type as moduleId.
        HttpMgr.HttpCmdRequest<CompleteModuleCS>(KKNetworkProtocol.ProtocolId.E_FUNCTION_OPEN_6703, completeModuleCs, true);
    }

    private void GetOpenName(int openType)
    {
        string name = KKFunctionOpenDataMgr.GetInstance().GetOpenBuildingName(openType);
        m_openNameLabel.text = name;

        // Type 2008 gets the new-function text, and every other type gets the new-building text.
        if (openType == 2008)
        {
            m_openContentLabel.text = Localization.Get("NEW_FUNCITON");
        }
        else
        {
            m_openContentLabel.text = Localization.Get("NEW_BUILDING");
        }
    }

    private void CoverBGListen(GameObject go)
    {  
        if (KKCityMainUICtrl.GetInstance().m_openPanelList.Count > 0)
        {
            KKCityMainUICtrl.GetInstance().StartCreateOpenWindow();
            // Destroy takes effect at the end of the frame, so the flag reset below still runs on
            // both branches.
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

       
        KKFunctionOpen.m_isShowFunctionOpenPanel = false;
    }

    private void InitOpenIcon( int openType)
    {
        // Types 4001, 4002, 4003 and 2008 load a texture named after the type number itself. Every
        // other type looks up its building name, converts that name to a building id and loads
        // "function_" plus that id.
        if (openType == 4001)
        {
            GetOpenBuildNameLoad(string.Format("Texture/FunctionOpen/{0}", openType));
        }
        else if (openType == 4002)
        {
            GetOpenBuildNameLoad(string.Format("Texture/FunctionOpen/{0}", openType));
        }
        else if (openType == 4003)
        {
            GetOpenBuildNameLoad(string.Format("Texture/FunctionOpen/{0}", openType));
        }
        else if (openType == 2008)
        {
            GetOpenBuildNameLoad(string.Format("Texture/FunctionOpen/{0}", openType));
        }
        else
        {
            string name = KKFunctionOpenDataMgr.GetInstance().GetOpenBuildingName(openType);
            int buildingId = KKCityBuildingDataMgr.SharedInstance().GetBuildingId(name);
            GetOpenBuildNameLoad(string.Format("Texture/FunctionOpen/{0}", "function_" + buildingId));
        }
        

        // The widget is resized to the loaded texture only after the texture has been assigned.
        m_openBuildName.MakePixelPerfect();
    }

    private void GetOpenBuildNameLoad(string load)
    {
        m_openBuildName.mainTexture = Resources.Load(load) as Texture;
    }
}
