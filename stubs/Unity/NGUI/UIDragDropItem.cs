// Stand-in for NGUI's UIDragDropItem (Unity UI plug-in): an item the user drags with the pointer and drops
// on a surface. UICamera sends it OnDragStart, OnDrag(delta) and OnDragEnd; the surface is the object under
// the pointer (UICamera.hoveredObject) when the drag ends. The item stays under its parent while dragged;
// after the drop the grids of its old and new parents lay their children out again.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans;
    protected Transform mParent;
    protected bool mDragging;

    protected virtual void Start()
    {
        mTrans = transform;
    }

    protected virtual void Update()
    {
    }

    void OnDragStart()
    {
        if (!enabled || mDragging)
        {
            return;
        }
        OnDragDropStart();
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !mDragging)
        {
            return;
        }
        OnDragDropMove(delta);
    }

    void OnDragEnd()
    {
        if (!enabled || !mDragging)
        {
            return;
        }
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart()
    {
        mTrans = transform;
        mParent = mTrans.parent;
        mDragging = true;
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        Vector3 p = mTrans.localPosition;
        mTrans.localPosition = new Vector3(p.x + delta.x, p.y + delta.y, p.z);
    }

    // The item keeps the parent it has now (a subclass may have moved it onto the surface).
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        RepositionGrid(mParent);
        if (mTrans.parent != mParent)
        {
            RepositionGrid(mTrans.parent);
        }
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd()
    {
    }

    static void RepositionGrid(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }
}
