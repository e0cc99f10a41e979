// Stand-in for Unity's Camera: its settings; projection is plain maths on its transform and settings.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>The ray from the camera through a screen point (pixels, origin bottom-left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = (float)Screen.width / Screen.height;
            float x = pos.x / Screen.width * 2f - 1f;
            float y = pos.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.right * (x * orthographicSize * aspect) + transform.up * (y * orthographicSize);
                return new Ray(origin, transform.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Ray(transform.position, transform.TransformDirection(new Vector3(x * tan * aspect, y * tan, 1f)));
        }
    }
}
