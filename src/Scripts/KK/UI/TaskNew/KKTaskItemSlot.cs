/*
 * Task-specific item slot. CreateIconSet replaces any existing icon set with a new instance of the
 * Backpack/UITaskIconSet prefab, placed under this object at unit scale and z -2, and passes
 * m_itemData to its KKUITaskIconSet.
 */
using UnityEngine;

public class KKTaskItemSlot : KKUIItemBaseSlot
{
    [HideInInspector]  
    public KKUITaskIconSet m_taskIconSet;

    public override GameObject CreateIconSet()
    {
        DestroyIconSet();

        m_IconSet = (GameObject)GameObject.Instantiate(Resources.Load("Backpack/UITaskIconSet"));
        m_IconSet.transform.parent = gameObject.transform;
        m_IconSet.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        m_IconSet.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);

        // The prefab must carry KKUITaskIconSet, since SetInfo is called without a null check.
        m_taskIconSet = m_IconSet.GetComponent<KKUITaskIconSet>();
        m_taskIconSet.SetInfo(m_itemData);

        return m_IconSet;
    }
}
