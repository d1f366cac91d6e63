// Stand-in for NGUI's UIDragDropItem: an item dragged out of its grid/table and dropped on a container (virtual steps the game overrides).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

    public bool interactable = true;
    // 拖动复制品（替身不拖复制品：源码只在不可拖时设它）
    public bool cloneOnDrag;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIButton mButton;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UIDragScrollView mDragScrollView;
    protected bool mDragging;

    protected virtual void Awake()
    {
        mTrans = transform;
        mCollider = NGUITools.FindComponent<Collider>(gameObject);
        mCollider2D = NGUITools.FindComponent<Collider2D>(gameObject);
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
        if (mDragging)
        {
            mDragging = false;
            OnDragDropRelease(null);
        }
    }

    void Start()
    {
        mButton = NGUITools.FindComponent<UIButton>(gameObject);
        mDragScrollView = NGUITools.FindComponent<UIDragScrollView>(gameObject);
    }

    // ---------------- 拖动消息 ----------------

    void OnDragStart()
    {
        // Reacts to any drag message; NGUI's item also applies its restriction and press-and-hold
        // settings and only follows the touch that began the drag.
        if (interactable && enabled && !cloneOnDrag && !mDragging)
        {
            mDragging = true;
            OnDragDropStart();
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragging && enabled)
        {
            OnDragDropMove(delta);
        }
    }

    // 松手：指针下的对象为落点
    protected virtual void OnDragEnd()
    {
        if (interactable && enabled && mDragging)
        {
            mDragging = false;
            OnDragDropRelease(UICamera.hoveredObject);
        }
    }

    // ---------------- 可重写的步骤 ----------------

    // 离开原父节点，挂到拖动根下，关掉碰撞与滚动
    protected virtual void OnDragDropStart()
    {
        if (!draggedItems.Contains(this))
        {
            draggedItems.Add(this);
        }
        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = false;
        }
        SetCollider(false);
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (UIDragDropRoot.root != null)
        {
            mTrans.parent = UIDragDropRoot.root;
        }
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
        RepositionParent();
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        // Adds the raw screen delta; NGUI first turns it into the item's local space, so movement
        // differs under a scaled UI root.
        mTrans.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    // 松手：放进 surface 所在的容器，没有时回到原父节点
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        SetCollider(true);
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else
        {
            mTrans.parent = mParent;
        }
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (mDragScrollView != null)
        {
            StartCoroutine(EnableDragScrollView());
        }
        RepositionParent();
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd()
    {
        draggedItems.Remove(this);
    }

    // 下一帧再打开拖动滚动
    protected IEnumerator EnableDragScrollView()
    {
        yield return null;
        if (mDragScrollView != null)
        {
            mDragScrollView.enabled = true;
        }
    }

    private void SetCollider(bool on)
    {
        if (mButton != null)
        {
            mButton.isEnabled = on;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = on;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = on;
        }
    }

    private void RepositionParent()
    {
        if (mTable != null)
        {
            mTable.repositionNow = true;
        }
        if (mGrid != null)
        {
            mGrid.repositionNow = true;
        }
    }
}
