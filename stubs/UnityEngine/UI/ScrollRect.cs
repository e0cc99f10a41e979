// Stand-in for Unity UI's ScrollRect: a drag moves the content by the pointer's travel, measured on
// the content's parent plane.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this stub moves the content on every axis with no elastic bounds,
    /// no inertia after release and no left-button check.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;

        private bool m_Dragging;
        private Vector3 m_PointerStart;
        private Vector3 m_ContentStart;

        private Vector3 PointerOnContentParent(PointerEventData eventData)
        {
            Transform area = content.parent;
            Vector3 world;
            RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)area, eventData.position, eventData.pressEventCamera, out world);
            return area.InverseTransformPoint(world);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (content == null)
            {
                return;
            }
            m_Dragging = true;
            m_PointerStart = PointerOnContentParent(eventData);
            m_ContentStart = content.localPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging && content != null)
            {
                content.localPosition = m_ContentStart + (PointerOnContentParent(eventData) - m_PointerStart);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
