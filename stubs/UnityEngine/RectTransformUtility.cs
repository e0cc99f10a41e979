// Stand-in for Unity's RectTransformUtility: screen points cast onto a RectTransform's plane.
// A null camera is a screen-space overlay canvas, where a screen pixel is one world unit.
// The stand-in RectTransform has no pivot or anchors: its rect is sizeDelta centred on its position.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            Vector3 dir = Vector3.forward;
            if (cam != null)
            {
                origin = cam.ScreenToWorldPoint(origin);
                dir = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f)) - origin;
            }
            Vector3 normal = rect.forward;
            float along = Vector3.Dot(dir, normal);
            if (along == 0f)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            worldPoint = origin + dir * (Vector3.Dot(rect.position - origin, normal) / along);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(world);
            return Mathf.Abs(local.x) <= rect.sizeDelta.x / 2f && Mathf.Abs(local.y) <= rect.sizeDelta.y / 2f;
        }
    }
}
