// Stand-in for NGUI's UIToggledObjects: shows its objects while the toggle on the same object is on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    // 预制体里设好的一个槽位
    public List<GameObject> activate = new List<GameObject> { null };

    void Awake()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            EventDelegate.Add(toggle.onChange, Toggle);
        }
    }

    private void Toggle()
    {
        if (!enabled)
        {
            return;
        }
        bool on = UIToggle.current.value;
        foreach (GameObject go in activate)
        {
            if (go != null)
            {
                go.SetActive(on);
            }
        }
    }
}
