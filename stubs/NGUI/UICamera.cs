// Stand-in for NGUI's UICamera: marks the camera that draws a UI tree (the host delivers the input itself, see NGUIHost).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // 指针下的对象 (宿主拖到目标上松开时设它)
    public static GameObject hoveredObject;
}
