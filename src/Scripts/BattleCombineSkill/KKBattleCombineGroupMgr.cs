/*
 * Creates one group row per add-group broadcast by cloning the prefab under the prefab's own
 * parent, stacking rows 70 units apart on y, and passing the group data to the row's Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKBattleCombineGroupMgr : MonoBehaviour
{

    public GameObject m_groupItemPrefab;

    /// <summary>
    /// Rows added so far; it only grows, so the third row (count 2) sits at y = 140.
    /// </summary>
    int m_groupCount = 0;

    void Awake()
    {
        Messenger.AddListener<int, List<KKCharacterEntity>, bool>(KKMacro.CST_UI_ADD_COMBINE_GROUP, AddGroup);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<int, List<KKCharacterEntity>, bool>(KKMacro.CST_UI_ADD_COMBINE_GROUP, AddGroup);
    }

    void AddGroup(int groupId, List<KKCharacterEntity> characterList, bool isShow)
    {
        GameObject go = GameObject.Instantiate(m_groupItemPrefab) as GameObject;
        go.transform.parent = m_groupItemPrefab.transform.parent;
        go.transform.localPosition = new Vector3(0, m_groupCount * 70, 0);
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        KKBattleCombineGroupItem item = go.GetComponent<KKBattleCombineGroupItem>();
        item.Show(groupId, characterList, isShow);

        m_groupCount += 1;
    }
}
