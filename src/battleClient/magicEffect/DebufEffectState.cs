/*
 * Marks each target of a debuff with a DebuffEffect component on its player model, and can pause
 * the target's animation while the effect lasts. Subclasses choose the debuff type and the pause
 * flag in their constructors. On add, the base handler runs first, then each resolvable target
 * gets the component. On delete, the base handler runs first, then normal rendering is restored,
 * the component is destroyed and the animation resumes.
 */
using System;
using UnityEngine;
using battleClient.playerControl;
using battleServer.skill;

namespace battleClient.magicEffect
{
    public class DebufEffectState : TemplateAddEffectState
    {
        /// <summary>
        /// The debuff kind passed to DebuffEffect.AddDebuff, for example eFrozen or ePoison as set
        /// by subclasses.
        /// </summary>
        public EDebuffType _eDebuffType;
        /// <summary>
        /// Both handlers read this flag, so it must keep the same value between add and delete for
        /// a paused target to be resumed.
        /// </summary>
        public bool _bAnimationPause = false;

        public override void onAddMagicEffect(SkillDynamicMagicEffectObject data)
        {
            // The base add handler runs before any debuff component is attached.
            base.onAddMagicEffect(data);

            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;
            BattlePlayerController target_playerController = null;
            int target_id = 0;
            for (int i = 0; i < targets.Length; i++)
            {
                target_id = targets[i];
                Transform target_transform = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(target_id);
                if (target_transform != null)
                {
                    target_playerController = target_transform.GetComponent<BattlePlayerController>();
                    if (target_playerController != null)
                    {
                        // The effect's duration is passed with the type, and the returned
                        // component is tagged with the target id.
                        DebuffEffect target_debuffEffect = DebuffEffect.AddDebuff(target_playerController.objPlayerModel, _eDebuffType, duration);
                        target_debuffEffect.idTarget = target_id;

                        if (_bAnimationPause)
                        {
                            target_playerController.animationPause(true);
                        }
                    }
                }
            }
        }

        public override void onDelMagicEffect(SkillDynamicMagicEffectObject data)
        {
            base.onDelMagicEffect(data);

            int[] targets = data.Targets;
            BattlePlayerController target_playerController = null;
            foreach (int target_id in targets)
            {
                Transform target_transform = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(target_id);
                if (target_transform != null)
                {
                    target_playerController = target_transform.GetComponent<BattlePlayerController>();
                    if (target_playerController != null)
                    {
                        // Removal looks the component up on the model again instead of keeping a
                        // reference from the add step, so it acts on the first DebuffEffect found
                        // on that model.
                        DebuffEffect target_debuffEffect = target_playerController.objPlayerModel.GetComponent<DebuffEffect>();
                        if (target_debuffEffect != null)
                        {
                            // Rendering is reset while the component still exists, and only then
                            // is the component destroyed.
                            target_debuffEffect.recoverNormalRender();
                            UnityEngine.Object.Destroy(target_debuffEffect);
                        }
                        if (_bAnimationPause)
                        {
                            target_playerController.animationPause(false);
                        }
                    }
                }
            }
        }
    }
}
