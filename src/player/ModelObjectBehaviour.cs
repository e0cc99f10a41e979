using UnityEngine;

namespace player
{
    /// <summary>
    /// Sits on a model's root object: advances the model's animation with engine time and tells
    /// listeners of each clip event as the played clip reaches it.
    /// </summary>
    public class ModelObjectBehaviour : MonoBehaviour
    {
        public delegate void animationEventDelegate(int idAnim, string strEventName, object obj);

        public event animationEventDelegate onAnimationEvent;

        internal Model _model;

        private void Update()
        {
            if (_model != null)
            {
                _model.updateAnimation(Time.deltaTime);
            }
        }

        internal void fireAnimationEvent(ModelAnimationEventData data)
        {
            if (onAnimationEvent != null)
            {
                onAnimationEvent(data.idAnimation, data.strEventName, data);
            }
        }
    }
}
