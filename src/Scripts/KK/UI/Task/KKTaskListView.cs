/*
 * Builds a list of task rows under an NGUI UIGrid by cloning the template m_cellItem once per
 * TaskData, parenting each clone to the grid and asking the grid to lay itself out again. A clone
 * whose InitWith fails is destroyed. ResetItemList first clears the grid's children, then re-adds
 * the rows and resets the panel position. Lookups by index read the grid's current KKTaskItem
 * children in hierarchy order.
 */
using UnityEngine;

public class KKTaskListView : MonoBehaviour
{
    /// <summary>
    /// 列表格子
    /// </summary>
    public UIGrid m_cellGrid;
    public KKTaskItem m_cellItem;

	void Awake()
	{
        // Falls back to the first UIGrid found in the children when none is assigned; if there is
        // still none, AddItem returns null.
        if (m_cellGrid == null)
        {
            m_cellGrid = GetComponentInChildren<UIGrid>();
        }
	}

	void Update () 
    {

	}

    public KKTaskItem AddItem(protocol.TaskData taskData)
    {
        if (m_cellGrid == null)
        {
            return null;
        }
        m_cellGrid.repositionNow = true;

        // 添加格子到表格中
        GameObject target = GameObject.Instantiate(m_cellItem.gameObject) as GameObject;
        target.transform.parent = m_cellGrid.transform;
        // Setting transform.parent keeps the world scale, so the local scale is reset here to keep
        // the clone at its template size.
        target.transform.localScale = new Vector3(1.0f, 1.0f);

        // 配置模型数据
        KKTaskItem taskItem = target.GetComponent<KKTaskItem>();
        bool res = taskItem.InitWith(taskData);

        // 如果失败，删除创建的对象，立即返回
        if (res == false)
        {
            // Deactivated first because Object.Destroy only takes effect at the end of the frame.
            target.SetActive(false);
            Object.Destroy(target);
            return null;
        }
        // 如果成功，重写名字，完成添加，返回对象
        target.gameObject.name = string.Format("taskItem_{0:D}", taskData.taskId);
        return target.GetComponent<KKTaskItem>();
    }

    public void AddItemList(protocol.TaskData[] dataList)
    {
        int c = dataList.Length;
        for (int i = 0; i < c; ++i)
        {
            protocol.TaskData data = dataList[i];
            AddItem(data);
        }
    }

    public void ResetItemList(protocol.TaskData[] dataList)
    {
        CleanAll();

        int c = dataList.Length;
        for (int i = 0; i < c; ++i)
        {
            protocol.TaskData data = dataList[i];
            AddItem(data);
        }

        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            // Only when this object has a UIPanel: puts the panel at local y -50 and clears the
            // clip offset's y.
            transform.localPosition = new Vector3(transform.localPosition.x, -50, transform.localPosition.z);
            panel.clipOffset = new Vector2(panel.clipOffset.x, 0);
        }

        m_cellGrid.repositionNow = true;
    }

    public KKTaskItem GetTaskItem(int index)
    {
        KKTaskItem[] item_List = m_cellGrid.GetComponentsInChildren<KKTaskItem>();
        // No bounds check, so an out-of-range index throws here; the generic overload returns null
        // instead.
        return item_List[index];
    }

    public T GetTaskItem<T>(int index) where T : KKTaskItem
    {
        if (index < 0)
        {
            // For the reference type T this default is null, which is also returned when index is
            // past the last row.
            return default(T);
        }
        T[] item_List = m_cellGrid.GetComponentsInChildren<T>();

        if (item_List.Length <= index)
        {
            return default(T);
        }

        return item_List[index];
    }

    public void CleanAll()
    {
        KKCommon.DestroyAllChildren(m_cellGrid.gameObject);
    }
}
