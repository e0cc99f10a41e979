/*
 * Frozen debuff: sets an effect resource and a root bind point, selects the eFrozen type, and
 * pauses the target's animation while it lasts.
 */
using battleClient.magicEffect;
using UnityEngine;
using battleClient.playerControl;

namespace battleClient.magicEffect
{
    public class MagicEffect_Frozen : DebufEffectState
    {
        public MagicEffect_Frozen()
        {
            _effectName = "Effects/bingdong";
            _bindPoint = "bp_root";
            _eDebuffType = EDebuffType.eFrozen;
            _bAnimationPause = true;
        }
    }
}
