// Stand-in for NGUI's UITable: stacks its active children in one column, each below the previous by its widget height.
using UnityEngine;

public class UITable : MonoBehaviour
{
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    private void Reposition()
    {
        float y = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
            UIWidget widget = NGUITools.FindComponent<UIWidget>(t.gameObject);
            y -= widget != null ? widget.height : 0f;
        }
    }
}
