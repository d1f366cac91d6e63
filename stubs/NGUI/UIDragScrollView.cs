// Stand-in for NGUI's UIDragScrollView: marks an item whose drags scroll its scroll view.
using System;
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    [NonSerialized]
    public UIScrollView scrollView;
}
