/*
 * Line effect built on EffectDefaultBehaviour that overrides Start and actionStart with empty
 * bodies and adds an overridable arrival hook.
 */
using UnityEngine;
using Utils;
using EventManager;



namespace effect
{
    public class EffectLineBehaviour : EffectDefaultBehaviour
    {

        public override void Start()
        {
            
        }

        public override void actionStart()
        {
            
        }

        public virtual void onReachDestination(object args)
        {
            
        }
    }

}
