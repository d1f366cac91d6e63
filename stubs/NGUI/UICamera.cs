// Stand-in for NGUI's UICamera: marks the camera that draws a UI tree (the host delivers the input itself, see NGUIHost).
using UnityEngine;

public class UICamera : MonoBehaviour
{
}
