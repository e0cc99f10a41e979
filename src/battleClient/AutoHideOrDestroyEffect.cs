using UnityEngine;

namespace battleClient
{
    /// <summary>
    /// Hides or destroys an effect once it has played. Effects here are blank art with no length,
    /// so an effect has played on the frame after it was shown.
    /// </summary>
    public class AutoHideOrDestroyEffect : MonoBehaviour
    {
        public enum EType
        {
            eAutoHide,
            eAutoDestroy,
        }

        public EType _eType;
        private int _nShownFrame;

        private void OnEnable()
        {
            _nShownFrame = Time.frameCount;
        }

        private void Update()
        {
            if (Time.frameCount == _nShownFrame)
            {
                return;
            }
            if (_eType == EType.eAutoHide)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
