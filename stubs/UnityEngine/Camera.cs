// Stand-in for Unity's Camera: its settings; projection is plain maths on its transform and settings.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
    }
}
