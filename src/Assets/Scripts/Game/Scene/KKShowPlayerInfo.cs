/*
 * Creates and tracks the head-up name panels and title panels that hover over scene targets, keyed
 * by target id. Name controllers are held one per id in m_NameDict, and title controllers are held
 * as a list per id in m_TitleDict. The public methods look a target up by id and then rename,
 * recolor, show, hide, shift or destroy what is registered for it. Panels are cloned from prefabs
 * held by KKSceneDataMgr and parented under this object. The static Instance is set in Awake, so
 * callers must not use it before this component has woken.
 */
using UnityEngine;
using System.Collections.Generic;
using LocalDataProto;


public class KKShowPlayerInfo : MonoBehaviour {

    public static KKShowPlayerInfo Instance { get; private set; }

    /// <summary>
    /// Holds at most one name controller per target id; panels created with a sculpture id are
    /// returned to the caller but never stored here.
    /// </summary>
    private Dictionary<int, KKShowNameController> m_NameDict = new Dictionary<int, KKShowNameController>();
    /// <summary>
    /// Title controllers in creation order per target id; the list length drives the height of the
    /// next title.
    /// </summary>
    private Dictionary<int, List<KKShowTitleController>> m_TitleDict = new Dictionary<int, List<KKShowTitleController>>();

    void Awake()
    {
        Instance = this;
    }

    public KKShowNameController CreateShowNamePanel(Transform target, string _name, KKSceneDataMgr.TargetType targetType, int targetId, bool isPass = true, int sculptureId = 0)
    {
        GameObject obj = NGUITools.AddChild(gameObject, KKSceneDataMgr.SharedInstance().PlayerNamePrefab) as GameObject;
        if (obj == null)
        {
            return null;
        }

        obj.name = targetId.ToString();

        obj.transform.parent = transform;

        // Each new panel starts at (1000, 1000, 1000) with unit scale, before Init attaches it to
        // its target.
        obj.transform.position = new Vector3(1000f, 1000f, 1000f);
        obj.transform.localScale = Vector3.one;

        KKShowNameController showNameCtrl = obj.GetComponent<KKShowNameController>();

        // A non-zero sculptureId makes this panel show a title and also keeps it out of m_NameDict
        // below.
        if (sculptureId != 0)
        {
            showNameCtrl.ShowPlayerTitle(sculptureId);
        }

        // Registers the panel only if no live controller is stored for this id, so a second call
        // for the same id returns a panel that the lookup methods cannot reach.
        if ((!m_NameDict.ContainsKey(targetId) || m_NameDict[targetId] == null) && sculptureId == 0)
        {
            m_NameDict[targetId] = showNameCtrl;
        }

        showNameCtrl.Init(target, _name, targetType, isPass);

        return showNameCtrl;
    }

    public void ChangeShowName(string playerName, int targetId = -1)
    {
        // -1 stands for the local player, whose id comes from KKPlayer.
        if (targetId == -1)
        {
            targetId = KKPlayer.sharedInstance().GetId();
        }

        KKShowNameController temp = FindTarget(targetId);
        if (temp == null)
        {
            return;
        }

        temp.ChangeName(playerName);
    }

    public void ChangeShowTitle(int titleType, int targetId)
    {
        KKShowNameController temp = FindTarget(targetId);
        if (temp == null)
        {
            return;
        }

        temp.ChangeTitle(titleType);
    }

    public void ChangeShowNameColor(int targetId)
    {
        KKShowNameController temp = FindTarget(targetId);
        if (temp == null)
        {
            return;
        }

        temp.ChangeNameColor();
    }

    /// <summary>
    /// 清理挂在对象.
    /// </summary>
    /// <param name="targetId"></param>
    public void ClearShowName(int targetId)
    {
        // Does nothing when no controller is registered; otherwise destroys the panel object and
        // drops the id so a later create can register again.
        KKShowNameController temp = FindTarget(targetId);
        if (temp == null)
        {
            return;
        }

        Destroy(temp.gameObject);
        m_NameDict.Remove(targetId);
    }

    /// <summary>
    /// 设置NPC头上的功能图标显示
    /// </summary>
    /// <param name="targetId"></param>
    /// <param name="funcType"></param>
    public void ShowNpcFuncTips(int targetId,int funcType)
    {
        KKShowNameController temp = FindTarget(targetId);
        if (temp == null)
        {
            return;
        }

        // The int is cast straight to OpenUIStyle, so funcType must match one of that enum's
        // values.
        temp.ShowHeadTitle((OpenUIStyle)funcType);

    }

    /// <summary>
    /// Scans every entry for a matching key and returns null when none matches, so callers can
    /// treat an unknown id as a no-op.
    /// </summary>
    private KKShowNameController FindTarget(int targetId)
    {
        foreach (KeyValuePair<int, KKShowNameController> temp in m_NameDict)
        {
            if (temp.Key != targetId)
            {
                continue;
            }

            return temp.Value;
        }

        return null;
    }

    /// <summary>
    /// 设置称号面板.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="targetId"></param>
    /// <param name="titleId"></param>
    public void CreateShowTitlePanel(Transform target, int targetId, int titleId)
    {
        // Stops early with no panel if the title id has no sprite resource name.
        string titleRes = KKPersonalityDataMgr.SharedInstance().GetTitleResName(titleId);
        if (string.IsNullOrEmpty(titleRes))
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(gameObject, KKSceneDataMgr.SharedInstance().PlayerTitlePrefab) as GameObject;
        if (obj == null)
        {
            return;
        }

        obj.name = targetId.ToString();

        obj.transform.parent = transform;

        obj.transform.position = new Vector3(1000f,1000f,1000f);
        obj.transform.localScale = Vector3.one;

        KKShowTitleController showTitleCtrl = obj.GetComponent<KKShowTitleController>();

        // Each call appends a new title, so titles stack per target rather than replace each
        // other.
        if (m_TitleDict.ContainsKey(targetId))
        {
            m_TitleDict[targetId].Add(showTitleCtrl);
        }
        else
        {
            List<KKShowTitleController> titleCtrlList = new List<KKShowTitleController>();
            titleCtrlList.Add(showTitleCtrl);
            m_TitleDict.Add(targetId, titleCtrlList);
        }

        // A new follow point is created next to the body transform for each title, so stacked
        // titles sit at different heights.
        GameObject followTarget = new GameObject();
        followTarget.name = "Title" + m_TitleDict[targetId].Count;
        followTarget.transform.parent = target.parent;

        // With one title in the list, count is 2 and the point sits at twice the body's local y; a
        // second title uses 3 times it.
        float count = (m_TitleDict[targetId].Count) + 1;
        //称号的Y轴="Body"父物体的Y轴 * 称号显示个数
        followTarget.transform.localPosition = new Vector3(0f, target.localPosition.y * count, 0f);

        showTitleCtrl.Init(followTarget.transform, titleRes);
    }

    public void ClearShowTitle(int targetId = -1)
    {
        if (!m_TitleDict.ContainsKey(targetId))
        {
            return;
        }

        // Destroys every title object for the id and then removes the key, so the next title for
        // this id starts a fresh list at the lowest height.
        List<KKShowTitleController> titleList = m_TitleDict[targetId];
        if (titleList.Count < 1)
        {
            return;
        }

        for (int i = 0; i < titleList.Count; i++)
        {
            Destroy(titleList[i].gameObject);
        }

        m_TitleDict[targetId] = null;
        m_TitleDict.Remove(targetId);
    }

    /// <summary>
    /// 显示或隐藏名字和称号.
    /// </summary>
    /// <param name="targetId"></param>
    public void ShowOrHideTitleAndName(int targetId,bool isShow = true)
    {
        // Name and titles are toggled together; an id with only one of them still has that part
        // toggled.
        if (m_NameDict.ContainsKey(targetId) && m_NameDict[targetId] != null)
        {
            m_NameDict[targetId].gameObject.SetActive(isShow);
        }

        if (!m_TitleDict.ContainsKey(targetId))
        {
            return;
        }

        List<KKShowTitleController> titleList = m_TitleDict[targetId];
        if (titleList.Count < 1)
        {
            return;
        }

        for (int i = 0; i < titleList.Count; i++)
        {
            titleList[i].gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// 隐藏或显示头部名字或称号时调整跟随高度.
    /// </summary>
    /// <param name="targetId"></param>
    /// <param name="isHeight"></param>
    public void ChangeFollowTargetHeight(int targetId, bool isHeight = false)
    {
        // Shifts the local y of each follow point by 0.7 up when isHeight is true or 0.7 down
        // otherwise, and resets x and z to 0; for example y 2.0 becomes 2.7 or 1.3.
        float offset = isHeight ? (0.7f) : (-0.7f);

        if (m_NameDict.ContainsKey(targetId))
        {
            m_NameDict[targetId].m_FollowTarget.localPosition = new Vector3(0f, m_NameDict[targetId].m_FollowTarget.localPosition.y + offset,0f);;

        }

        if (!m_TitleDict.ContainsKey(targetId))
        {
            return;
        }

        List<KKShowTitleController> titleList = m_TitleDict[targetId];
        if (titleList.Count < 1)
        {
            return;
        }

        for (int i = 0; i < titleList.Count; i++)
        {
            titleList[i].m_FollowTarget.localPosition = new Vector3(0f, titleList[i].m_FollowTarget.localPosition.y + offset, 0f);
        }
    }
}
