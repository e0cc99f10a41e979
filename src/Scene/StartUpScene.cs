using UnityEngine;

namespace Scene
{
    /// <summary>
    /// The start-up scene's cameras: the 3D scene camera and the UI camera, set by the scene (here the
    /// host) before the battle and UI code reads them.
    /// </summary>
    public static class StartUpScene
    {
        public static Camera _sceneCamera;
        public static Camera _uiCamera;
    }
}
