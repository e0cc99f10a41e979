/*
 * Behaviour for dizzy states; it only sets an effect resource path and a bind point for its base
 * class.
 */
using battleClient.magicEffect;

namespace battleClient.magicEffect
{
    public class MagicEffect_Dizzily : TemplateAddEffectState
    {
        public MagicEffect_Dizzily()
        {
            _effectName = "Effects/3D_Effects/Buff_effect/bp_overhead_xuanyun";
            _bindPoint = "bp_overhead";
        }
    }
}
