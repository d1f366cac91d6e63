// Stand-in for NGUI's UIWrapContent: lays its children out in a vertical list (itemSize apart) and initializes each with its index.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    // 序号范围（相等时不限）；竖排时序号为 0、-1、-2...
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    void Start()
    {
        WrapContent();
    }

    private void WrapContent()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            t.localPosition = new Vector3(0f, -i * itemSize, 0f);
            int realIndex = -i;
            if (onInitializeItem != null && (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)))
            {
                onInitializeItem(t.gameObject, i, realIndex);
            }
        }
    }
}
