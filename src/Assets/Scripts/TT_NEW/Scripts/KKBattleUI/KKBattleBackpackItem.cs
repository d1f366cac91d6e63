/*
 * Registers a click handler on its own game object in Start, and each click is passed on to
 * ShowItemList.
 */
using UnityEngine;

public class KKBattleBackpackItem : MonoBehaviour
{
    public int m_index;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = DoOnClickEvent;
    }

    void DoOnClickEvent(GameObject go)
    {
        ShowItemList();
    }

    void ShowItemList()
    {
    }
}
