/*
 * Holds TaskData records in the inherited list and adds lookups by type, id and taskId, an
 * add-or-replace keyed on id, removal by id, an ascending-id sort and a text dump. Each lookup
 * builds a filter delegate and passes it to the base FindAll or FindOne, so matching behaviour
 * comes from KKDataList. The sort comparison is cached in a static field that all instances share.
 */
using System;
using System.Collections.Generic;

using protocol;
/*
 * 任务列表
 */
public class KKTaskList : KKDataList<TaskData>
{
    public KKTaskList()
    {
    }

    /// <summary>
    /// Both overrides forward to the base implementation without changing it.
    /// </summary>
    public override List<TaskData> FindAll(KKDataList<TaskData>.DFilter filter)
    {
        return base.FindAll(filter);
    }

    public override TaskData FindOne(KKDataList<TaskData>.DFilter filter)
    {
        return base.FindOne(filter);
    }

    /// <summary>
    /// 根据类型查找任务
    /// </summary>
    /// <param name="taskType">Task type - 任务类型.</param>
    public List<TaskData> FindAllOfType(int taskType)
    {
        // Matches on TaskData.type; for example, FindAllOfType(3) returns the entries whose type
        // is 3.
        KKDataList<TaskData>.DFilter filter = delegate(TaskData data)
        {
            if (data.type == taskType) return true;
            return false;
        };
        return FindAll(filter);
    }

    /// <summary>
    /// 寻找指定ID的任务
    /// </summary>
    /// <returns>The of identifier.</returns>
    /// <param name="id">Identifier.</param>
    public TaskData FindOfId(int id)
    {
        // Matches the record's id field, not taskId; FindOfTaskId below matches taskId, which
        // KKTaskItem uses to look up the config model.
        KKDataList<TaskData>.DFilter filter = delegate(TaskData data)
        {
            return (data.id == id);
        };
        return FindOne(filter);
    }

    /// <summary>
    /// 寻找指定taskId的任务
    /// </summary>
    /// <returns>The of identifier.</returns>
    /// <param name="taskId">taskId</param>
    public TaskData FindOfTaskId(int taskId)
    {
        KKDataList<TaskData>.DFilter filter = delegate(TaskData data)
        {
            return (data.taskId == taskId);
        };
        return FindOne(filter);
    }

    /// <summary>
    /// 添加或者替换
    /// </summary>
    /// <returns><c>true</c>, if or replace was added, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    public bool AddOrReplace(TaskData data)
    {
        // The key is data.id despite the local name taskId, so two records with the same taskId
        // but different ids stay as separate entries.
        int taskId = data.id;
        // 匹配方式
        KKDataList<TaskData>.DFilter filter = (f => { return f.id == taskId; });

        // 执行替换操作
        int r = base.Replace(data, filter);
        // 替换成功 - 在列表中存在相同项
        if (r >= 0)
        {
            // A result of zero or more from Replace counts as a replacement and returns true;
            // otherwise the record is appended and false is returned.
            return true;
        }
        // 替换失败 - 说明列表中不存在相同项-执行添加操作
        base.Add(data);
        return false;
    }
    
    /// <summary>
    /// 移除指定ID的任务
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void RemoveOfId(int id)
    {
        // An id that is not in the list is ignored.
        TaskData t = this.FindOfId(id);
        if (null == t)
        {
            return;
        }

        this.Remove(t);
    }

    /// <summary>
    /// Sort the specified list.
    /// </summary>
    /// <param name="list">List. - 需要排序的列表</param>
    public void Sort(List<TaskData> list = null)
    {
        // The comparison is created on first use and reused through the static field; it orders by
        // id ascending, so ids 7, 2, 5 become 2, 5, 7.
        if (null == rr)
        {
            rr = (x, y) => { if (x.id == y.id) return 0; return x.id > y.id ? 1 : -1; };
        }

        System.Comparison<TaskData> c = rr;
        // With no argument, the container's own list is sorted in place; a list that is passed in
        // is sorted instead, and the container is left as it is.
        List<TaskData> l = list ?? base.list;
        l.Sort(c);
    }

    public override string ToString()
    {
        // Builds one line per task, each starting with a newline, so an empty list gives an empty
        // string.
        string r = string.Empty;
        int c = list.Count;
        for (int i = 0; i < c; ++i)
        {
            TaskData data = list[i];
            int id = data.id;
            int taskType = data.type;
            int taskId = data.taskId;

            int state = data.state;
            int progress = data.progress;

            r += string.Concat("\n id=", id, " taskId=", taskId, " type=", taskType, 
                " state=", state, " progress=", progress);
        }

        return r;
    }

    /// <summary>
    /// 清除容器中所有物品
    /// </summary>
    public void ClearAll()
    {
        this.Clear();
    }

    /// <summary>
    /// Created lazily by Sort and shared by every instance.
    /// </summary>
    private static System.Comparison<TaskData> rr;
}
