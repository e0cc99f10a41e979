/*
 * Lets a UI element be dragged by moving a separate preview object, cellShow, which follows the
 * pointer at the offset measured when the drag starts. Begin, drag and end are reported through
 * delegates. A drag that starts mostly horizontal can instead be handed to a ScrollRect so the
 * surrounding list scrolls. OnBeginDrag makes that choice once and stores it in bHorizontalDrag,
 * which OnDrag and OnEndDrag follow.
 */
using SLua;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


[SLua.CustomLuaClassAttribute]
public class DragEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
    public delegate void OnDragDelegate(GameObject startObj);
    public delegate void OnDragEndDelegate(GameObject startObj, GameObject endObj);

    RectTransform rt;
    Vector3 offSet;
    /// <summary>
    /// 当前拖拽显示的物体
    /// </summary>
    public GameObject cellShow;

    /// <summary>
    /// 拖拽开始回调
    /// </summary>
    public OnDragDelegate onBeginDrag;

    /// <summary>
    /// 拖拽回调
    /// </summary>
    public OnDragDelegate onDrag;

    /// <summary>
    /// 拖拽结束回调
    /// </summary>
    public OnDragEndDelegate onEndDrag;

    /// <summary>
    /// 透明度
    /// </summary>
    public float setAlpha = 0.5f;

    /// <summary>
    /// 是否是按钮的物体是孩子物体
    /// </summary>
    public bool bFindParent = false;
    /// <summary>
    /// 是否是横向拖拽当前物体
    /// </summary>
    private bool bHorizontalDrag = false;
    /// <summary>
    /// 横向拖拽是否发送给父节点的监听ScrollView
    /// </summary>
    public bool sendToLisenerWhenDragHorizontal = false;

    public UnityEngine.UI.ScrollRect dragLisener = null;

    // Use this for initialization
    void Start()
    {
        // Pointer positions are projected onto the parent's rectangle, so Start has to run before
        // the first drag.
        rt = transform.parent as RectTransform;
    }

    /// <summary>
    /// 当开始拖曳UI 物体时，会执行的方法
    /// 获取鼠标点击点到当前UI物体中心的坐标
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos);
        // Keeps the grab point: if the pointer is 20 units right of the object's centre, offSet is
        // 20 units left, and OnDrag places cellShow at the pointer plus offSet.
        offSet = transform.position - globalMousePos;

        bHorizontalDrag = false;
        // Example: a first-move delta of (10, 3) gives 5 > 3 and counts as horizontal, while (10,
        // 6) does not; the x change must be more than twice the y change.
        if (sendToLisenerWhenDragHorizontal && (Mathf.Abs(eventData.delta.x) / 2) > Mathf.Abs(eventData.delta.y))
        {
            bHorizontalDrag = true;
            if (dragLisener != null)
            {
                dragLisener.OnBeginDrag(eventData);
            }
            return;
        }

        if (cellShow != null)
        {
            cellShow.SetActive(true);
            // cellShow must carry a CanvasGroup for this alpha.
            cellShow.GetComponent<CanvasGroup>().alpha = setAlpha;
        }
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject);
        }
    }

    /// <summary>
    /// 在开始拖曳的时候， 不断执行
    /// 设置被拖曳物体的位置为（鼠标当前位置+开始偏移）
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos);
        // cellShow moves even when the drag has been handed to the ScrollRect.
        if (cellShow != null) cellShow.transform.position = globalMousePos + offSet;

        if (sendToLisenerWhenDragHorizontal && bHorizontalDrag)
        {
            if (dragLisener != null)
            {
                dragLisener.OnDrag(eventData);
            }
            return;
        }
        else
        {
            if (onDrag != null)
            {
                onDrag(gameObject);
            }
        }
    }

    /// <summary>
    /// 拖曳结束后， 被执行一次，不管有没有被放入拖入区域
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        GameObject go = null;
        // With bFindParent set, the drop target is the parent of the object under the pointer.
        if (bFindParent && eventData.pointerCurrentRaycast.gameObject != null)
        {
            go = eventData.pointerCurrentRaycast.gameObject.transform.parent.gameObject;
        }
        else
        {
            go = eventData.pointerCurrentRaycast.gameObject;
        }

        if (cellShow != null) cellShow.SetActive(false);

        if (sendToLisenerWhenDragHorizontal && bHorizontalDrag)
        {
            if (dragLisener != null)
            {
                dragLisener.OnEndDrag(eventData);
            }
            return;
        }
        else
        {
            if (onEndDrag != null)
            {
                // The end callback receives this object and the drop target, which is null when no
                // raycast target is under the pointer.
                onEndDrag(gameObject, go);
            }
        }
    }
}
