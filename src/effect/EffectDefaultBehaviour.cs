using UnityEngine;

namespace effect
{
    /// <summary>
    /// Base of the effect behaviours: Start begins the effect's action, which subclasses give in
    /// actionStart (or replace Start to begin it themselves).
    /// </summary>
    public class EffectDefaultBehaviour : MonoBehaviour
    {
        public virtual void Start()
        {
            actionStart();
        }

        public virtual void actionStart()
        {
        }
    }
}
