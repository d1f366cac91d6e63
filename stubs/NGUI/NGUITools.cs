// Stand-in for NGUI's NGUITools: helpers for adding, destroying and finding UI objects.
using UnityEngine;

public static class NGUITools
{
    // 实例化预制体挂到 parent 下，局部变换归零
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // 先脱离父节点再销毁，同一帧里排版不再算到它
    public static void Destroy(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }

    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0)
        {
            Destroy(t.GetChild(0).gameObject);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = FindComponent<T>(t.gameObject);
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    // 小部件不缓存父面板，父节点变化后没有要刷新的
    public static void MarkParentAsChanged(GameObject go)
    {
    }

    // 拍该层的摄像机：替身的摄像机没有拍摄层掩码，取放在该层上的摄像机，没有时取主摄像机
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (GameObject root in EngineHost.RootObjects())
        {
            foreach (Camera cam in root.GetComponentsInChildren<Camera>())
            {
                if (cam.gameObject.layer == layer)
                {
                    return cam;
                }
            }
        }
        return Camera.main;
    }

    // 对象上已有的组件（不在占位对象上补组件）
    internal static T FindComponent<T>(GameObject go) where T : Component
    {
        T[] found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : null;
    }
}
