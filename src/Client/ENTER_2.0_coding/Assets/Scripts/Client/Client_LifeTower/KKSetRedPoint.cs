/*
 * Creates red-dot indicator objects from Resources prefabs and tracks "city" red points in a
 * dictionary keyed by style, so each style has at most one tracked object. SetCityRedPoint
 * replaces the tracked object for a style, CloseCityRedPoint destroys one, and ClearRedPoint
 * destroys them all. GetRedPoint and InitOperationRedPoint return objects that are not tracked, so
 * the caller must destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class KKSetRedPoint {

    static KKSetRedPoint m_self;

    public Dictionary<int, GameObject> RedPoint = new Dictionary<int, GameObject>();



    public static KKSetRedPoint GetInstance()
    {
        if (m_self == null)
        {
            m_self = new KKSetRedPoint();
        }
        return m_self;
    }

    public GameObject InitOperationRedPoint(GameObject go, Vector3 redPos)
    {
        GameObject child = (GameObject)GameObject.Instantiate(Resources.Load("Story/OperationRedPoint"));
        // Scale and position are reset after parenting so the dot sits at redPos in go's local
        // space at unit scale.
        child.transform.parent = go.transform;
        child.transform.localScale = Vector3.one;
        child.transform.localPosition = redPos;

        return child;
    }

    public void SetCityRedPoint(RenPointStyle Style, Transform parent,Vector3 RedPos)
    {
        // A null parent does nothing and leaves any tracked dot for this style in place.
        if (parent != null)
        {
            GameObject asset = Resources.Load("Windows/KKRedTip") as GameObject;
            int value = (int)Style;
            if (!RedPoint.ContainsKey(value))
            {
                GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(asset, parent);
                go.transform.localPosition = RedPos;
                // The prefab must have a child named "Sprite" with a UISprite, or this throws.
                go.transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                RedPoint.Add(value, go);
            }
            else
            {
                    // Destroy is deferred to the end of the frame, so the old dot briefly coexists
                    // with its replacement.
                    Object.Destroy(RedPoint[value]);
                    RedPoint.Remove(value);

                    GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(asset, parent);
                    go.transform.localPosition = RedPos;
                    go.transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();
                    RedPoint.Add(value, go);
            }
        }
    }

    public void CloseCityRedPoint(RenPointStyle Style)
    {
        int value = (int)Style;
        if (RedPoint.ContainsKey(value))
        {
            Object.Destroy(RedPoint[value]);
            RedPoint.Remove(value);
        }
    }

    public GameObject GetRedPoint(Transform parent, Vector3 RedPos)
    {
        GameObject asset = Resources.Load("Windows/KKRedTip") as GameObject;

        GameObject go = KKSingleton<KKUISystem>.Instance.InstantiateObject(asset, parent);
        go.transform.localPosition = RedPos;
        go.transform.Find("Sprite").GetComponent<UISprite>().MakePixelPerfect();

        return go;
    }


    public void ClearRedPoint()
    {
        foreach (int i in RedPoint.Keys)
        {
            // Skips entries whose objects were already destroyed elsewhere.
            if (RedPoint[i] != null)
                UnityEngine.Object.Destroy(RedPoint[i]);
        }
        // The dictionary is cleared after the loop, because changing it while enumerating would
        // throw.
        RedPoint.Clear();
    }
}
