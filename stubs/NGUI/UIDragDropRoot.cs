// Stand-in for NGUI's UIDragDropRoot: the object that dragged items are moved under while dragged.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable()
    {
        root = transform;
    }

    void OnDisable()
    {
        if (root == transform)
        {
            root = null;
        }
    }
}
