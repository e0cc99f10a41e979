// Stand-in for Unity's EventSystems event data: holders of what the host (the event system's part)
// sets before it calls a handler.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        /// <summary>The object under the pointer.</summary>
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 position;
        public Vector2 pressPosition;
        /// <summary>Movement since the last event, in screen pixels.</summary>
        public Vector2 delta;
        public InputButton button;
        /// <summary>The camera of the canvas that was pressed; null for a screen-space overlay.</summary>
        public Camera pressEventCamera;
        public RaycastResult pointerCurrentRaycast;
    }
}
