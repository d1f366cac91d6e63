// Stand-in for NGUI's UIButtonScale: the press-scale effect of a button (the host clicks without a press state, so it keeps only enabled).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
