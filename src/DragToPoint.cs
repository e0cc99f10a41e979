/*
 * Moves Target to the pointer while a drag stays inside the rectangle of the RectTransform field,
 * raising onDrag on each such move and onEndDrag when the drag ends; moves outside that rectangle
 * are ignored. Start first shrinks that rectangle by half this object's size and adds calibration.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SLua;

[SLua.CustomLuaClassAttribute]
public class DragToPoint : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void OnDragDelegate(GameObject startObj);
    public GameObject Target;
    public RectTransform RectTransform;
    public OnDragDelegate onBeginDrag;
    public OnDragDelegate onDrag;
    public OnDragDelegate onEndDrag;
    public Vector2 calibration = Vector2.zero;

    void Start()
    {
        var tmpRT = this.gameObject.GetComponent<RectTransform>();
        if (tmpRT != null)
        {
            // Example: a 400x300 area and a 100x50 handle give 350x275 before calibration is
            // added.
            RectTransform.sizeDelta = (RectTransform.sizeDelta - tmpRT.sizeDelta / 2 + calibration);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (RectTransformUtility.RectangleContainsScreenPoint(RectTransform, eventData.position, eventData.pressEventCamera))
        {
            Vector3 globalMousePos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos);
            Target.transform.position = globalMousePos;

            if (onDrag != null)
            {
                onDrag(gameObject);
            }

        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null)
        {
            onEndDrag(gameObject);
        }
    }
}
