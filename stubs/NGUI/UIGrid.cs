// Stand-in for NGUI's UIGrid: lays its active children out in cells (sorted as asked), on Start and when repositionNow is set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
    }

    public Sorting sorting = Sorting.None;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // 每行格数，0 为不换行
    public int maxPerLine;
    // 子节点弹到新位置（SpringPosition），否则直接放好
    public bool animateSmoothly;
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

    // 激活的子节点，按 sorting 排序
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        switch (sorting)
        {
            case Sorting.Alphabetic:
                // Ordinal order; NGUI compares names with string.Compare, which follows the
                // current culture.
                return list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
            case Sorting.Horizontal:
                return list.OrderBy(t => t.localPosition.x).ToList();
            case Sorting.Vertical:
                return list.OrderByDescending(t => t.localPosition.y).ToList();
        }
        return list;
    }

    public void AddChild(Transform trans)
    {
        if (trans != null)
        {
            trans.parent = transform;
            Reposition();
        }
    }

    // 第 n 个放在 (列 * cellWidth, -行 * cellHeight)
    public void Reposition()
    {
        int x = 0;
        int y = 0;
        foreach (Transform t in GetChildList())
        {
            // Always fills rows left to right from the origin; NGUI's grid can also fill columns
            // first and shifts cells by its pivot.
            Vector3 pos = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (animateSmoothly)
            {
                SpringPosition.Begin(t.gameObject, pos, 15f);
            }
            else
            {
                t.localPosition = pos;
            }
            x++;
            if (maxPerLine > 0 && x >= maxPerLine)
            {
                x = 0;
                y++;
            }
        }
    }
}
