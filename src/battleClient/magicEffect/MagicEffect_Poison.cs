/*
 * Poison debuff: sets an effect resource, a body bind point and the ePoison type, and leaves the
 * animation running.
 */
using battleClient.magicEffect;
using UnityEngine;
using battleClient.playerControl;

namespace battleClient.magicEffect
{
    public class MagicEffect_Poison : DebufEffectState
    {
        public MagicEffect_Poison()
        {
            _effectName = "Effects/zhongdu";
            _bindPoint = "bp_body";
            _eDebuffType = EDebuffType.ePoison;
        }
    }
}
