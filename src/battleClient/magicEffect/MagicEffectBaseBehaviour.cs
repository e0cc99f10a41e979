/*
 * Defines what each client magic effect behaviour provides: required add and delete handlers that
 * receive the effect's dynamic data, and optional cancel and update hooks that do nothing by
 * default.
 */
using battleServer.skill;
using battleClient.magicEffect;

namespace battleClient.magicEffect
{
    public abstract class MagicEffectBaseBehaviour
    {
        public abstract void onAddMagicEffect(SkillDynamicMagicEffectObject data);
        public abstract void onDelMagicEffect(SkillDynamicMagicEffectObject data);
        public virtual void onCancelMagicEffect(SkillDynamicMagicEffectObject data)
        {
        }
        public virtual void onUpdateMagicEffect()
        {

        }
    }
}
