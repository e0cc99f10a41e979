/*
 * Detects an upward drag. A drag that rises more than offSet_Y pixels above its start raises
 * onDrag and marks the gesture valid, and a valid drag then raises onEndDrag. Releasing without
 * such a rise raises onUp. Each left-button press resets the valid flag.
 */
using SLua;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[SLua.CustomLuaClassAttribute]
public class DragMon : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public delegate void OnDragDelegate(GameObject startObj);

    bool valid = false;
    Vector2 mBeginDrag_Position = Vector2.zero;
    Vector2 mEndDrag_Position = Vector2.zero;
    public float offSet_Y = 250;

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
    public OnDragDelegate onEndDrag;

    public OnDragDelegate onUp;

    public OnDragDelegate onPress;


    public void OnBeginDrag(PointerEventData eventData)
    {
        mBeginDrag_Position = eventData.position;
        if (onBeginDrag != null)
        {
            onBeginDrag(gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Example: with offSet_Y at 250, a drag from y 100 to y 400 rises 300 and is valid; moving
        // back down to y 300 makes it invalid again, because the check repeats on every move.
        if (eventData.position.y - mBeginDrag_Position.y > offSet_Y)
        {
            if (onDrag != null)
            {
                onDrag(gameObject);
            }
            valid = true;
        }
        else
        {
            valid = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        mEndDrag_Position = eventData.position;
        // onEndDrag fires only when onUp is also set.
        if (onEndDrag != null && onUp != null && valid)
        {
            onEndDrag(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Reads valid as the last OnDrag left it, so releasing after a valid upward drag raises no
        // onUp.
        if (onUp != null && eventData.button == PointerEventData.InputButton.Left && !valid)
        {
            onUp(gameObject);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
            valid = false;
        if (onPress != null && eventData.button == PointerEventData.InputButton.Left)
        {
            onPress(gameObject);
        }
    }
}
