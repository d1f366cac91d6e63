/*
 * Task window created from a prefab by Create, which hands the task to ShowCityTaskPanel to fill
 * its main-quest item. Awake stores the newest instance in a static field that getInstance returns
 * and OnDestroy clears. Awake also finds the camera under the same root. That camera is disabled
 * while a battle scene is open and re-enabled when it closes, through Messenger events subscribed
 * in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalDataProto;
using protocol;

/// <summary>
/// 任务面板
/// </summary>
public class KKCityTaskWindow : MonoBehaviour
{

    /// <summary>
    /// 容器、子对象.
    /// </summary>
    public int m_taskMainId;
    public GameObject m_mainTaskItem;

    private KKCityMainTaskItem m_MainTask;
    public KKCityMainTaskItem MainTask
    {
        get { return m_MainTask; }
    }

    private TaskData m_data;
    private KKTaskModel m_model;

    private Camera m_camera;

    protected static KKCityTaskWindow instance;

    public List<KKLocalItemDrop.DropInfo> m_dropList = new List<KKLocalItemDrop.DropInfo>();

    #region Unity positoin methods

    void Awake()
    {
        instance = this;
        // The camera is looked up under the window's root and then has its viewport adjusted by
        // KKAppManager.
        m_camera = transform.root.GetComponentInChildren<Camera>();
        Messenger.AddListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.AddListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);


        KKAppManager.SetCameraViewportRect(m_camera);
    }

    void OnDestroy()
    {
        // After the window is destroyed, getInstance returns null.
        instance = null;
        Messenger.RemoveListener(KKMacro.CST_BATTLE_OPEN_SCENE, DoOpenBattleSceneEvent);
        Messenger.RemoveListener(KKMacro.CST_BATTLE_CLOSE_SCENE, DoCloseBattleSceneEvent);
    }

    void DoOpenBattleSceneEvent()
    {
        m_camera.enabled = false;
    }

    void DoCloseBattleSceneEvent()
    {
        m_camera.enabled = true;
    }

    #endregion

    #region Unity manages methods

    /// <param name="taskData">Task data.</param>
    public static void Create( protocol.TaskData taskData )
    {
        // Null task data creates no window at all.
        if (taskData == null)
        {
            return;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load("CityPrefab/Task/CityTaskWindow_UI Root"));
        // The root is placed at z -200 with unit scale.
        go.transform.localPosition = new Vector3(0, 0f, -200f);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        KKCityTaskWindow window = go.GetComponent<KKCityTaskWindow>();
        window.ShowCityTaskPanel(taskData);
    }

    #endregion

    #region Public method

    /// <summary>
    /// 根據任務.
    /// </summary>
    /// <param name="taskData">Task data.</param>
    public void ShowCityTaskPanel( protocol.TaskData taskData )
    {
        if (taskData != null)
        {
            // Null data keeps the previous id, but it is still passed on to InitWith below.
            m_taskMainId = taskData.id;
        }

        m_MainTask = m_mainTaskItem.GetComponent<KKCityMainTaskItem>();
        KKTaskItem itemData = m_MainTask.GetComponent<KKTaskItem>();
        // When InitWith reports no main task, the item is also deactivated so it disappears at
        // once, because Destroy only takes effect at the end of the frame.
        bool hasMainTask = itemData.InitWith( taskData );
        if( hasMainTask == false )
        {
            m_mainTaskItem.SetActive(false);
            Destroy(m_mainTaskItem);
        }

        KKTaskModelManager manager = KKTaskModelManager.GetInstance();
    }

    public static KKCityTaskWindow getInstance()
    {
        return instance;
    }

    #endregion
}
