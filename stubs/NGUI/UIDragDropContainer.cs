// Stand-in for NGUI's UIDragDropContainer: a surface that dropped items are moved under (or under reparentTarget).
using System;
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
    [NonSerialized]
    public Transform reparentTarget;
}
