/*
 * Scrolls the clipped NGUI panel above this object so the object sits at the view's center,
 * clamped so the panel never shifts past the parent widget's edges. Awake computes the clamp
 * limits once. The panel is recentered on enable and then every frame while IsFollow is set. A
 * scene object recenters on enable only when its name matches the current scene id.
 */
using UnityEngine;

public class KKOnMapCenter : MonoBehaviour {

    public bool isScene;

    public bool IsFollow;

    private UIPanel panel;

    private Vector3 offset;

    private float tempX;
    private float tempY;

    void Awake()
    {
        panel = NGUITools.FindInParents<UIPanel>(gameObject);
        UIWidget parent = transform.parent.GetComponent<UIWidget>();
        // Half the extra size of the parent over the panel view; e.g. a 1000-wide parent and
        // 400-wide view give tempX 300, the farthest shift either way.
        tempX = (parent.localSize.x - panel.GetViewSize().x) / 2;
        tempY = (parent.localSize.y - panel.GetViewSize().y) / 2;
    }

    void OnEnable()
    {
        if (!gameObject.name.Equals(KKSceneDataMgr.SharedInstance().currentSceneId.ToString()) && isScene)
        {
            return;
        }

        ResetPosToMapCenter();
    }

    void Update()
    {
        if (!IsFollow || panel == null)
        {
            return;
        }

        ResetPosToMapCenter();
    }

    private void ResetPosToMapCenter()
    {
        // Negating the object's panel-space position gives the panel offset that brings the object
        // to the view origin.
        offset = -panel.cachedTransform.InverseTransformPoint(transform.position);
        if (Mathf.Abs(offset.x) > tempX)
        {
            offset.x = offset.x > 0f ? tempX : -tempX;
        }
        if (Mathf.Abs(offset.y) > tempY)
        {
            offset.y = offset.y > 0f ? tempY : -tempY;
        }

        Vector3 movement = panel.transform.localPosition;

        panel.transform.localPosition = offset;

        Vector3 delta = offset - movement;
        Vector2 constraint = panel.clipOffset;

        // Moving clipOffset opposite to the panel's move keeps the clip region on screen while its
        // content scrolls.
        constraint.x -= delta.x;
        constraint.y -= delta.y;

        panel.clipOffset = constraint;

        // The y clip offset is then replaced by the negated panel y, overriding the y step above.
        if (panel.transform.localPosition.y > 0f)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x,-panel.transform.localPosition.y);
        }
        else if(panel.transform.localPosition.y < 0f)
        {
            panel.clipOffset = new Vector2(panel.clipOffset.x,Mathf.Abs(panel.transform.localPosition.y));
        }
    }
}
