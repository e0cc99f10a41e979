/*
 * Changes the model shape of each target of a shape-shift effect when the effect is added, and
 * restores it when the effect is removed. Both handlers follow the same path. They read the
 * effect's state, resolve each target id to its scene transform through the battle player manager,
 * and call the target's BattlePlayerController. They then pass the same data to the base class
 * handler. Targets with no transform or no controller are skipped, and the rest of the list is
 * still processed.
 */
using dataconfig;
using UnityEngine;
using battleServer.database;
using battleClient.database;
using battleServer.skill;
using battleClient.magicEffect;
using Utils;
using battleClient.playerControl;

namespace battleClient.magicEffect
{
    public abstract class ChangeShapMagicEffect : TemplateAddEffectState
    {
        public override void onAddMagicEffect(SkillDynamicMagicEffectObject data)
        {
            // State must be a SkillShapeShiftState, because the as-cast gives null for any other
            // state and info.newShape() is then called on it.
            SkillShapeShiftState info = data.State as SkillShapeShiftState;
            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;
            // The shape is read once before the loop, so every target of one effect instance takes
            // the same shape.
            int shape = info.newShape();
            for (int i = 0; i < targets.Length; i++)
            {
                int idTarget = targets[i];
                Transform target = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                // A missing transform is logged and only this target is skipped.
                if (target == null)
                {
                    LogSys.Log("目标不存在");
                    continue;
                }
                BattlePlayerController playerController = target.GetComponent<BattlePlayerController>();
                if (playerController == null) continue;
                playerController.changeShape(shape);
            }
            // The base add handler runs last, after every resolvable target has changed shape.
            base.onAddMagicEffect(data);
        }

        public override void onDelMagicEffect(SkillDynamicMagicEffectObject data)
        {
            SkillShapeShiftState info = data.State as SkillShapeShiftState;
            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;

            int shape = info.newShape();
            for (int i = 0; i < targets.Length; i++)
            {
                int idTarget = targets[i];
                Transform target = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                if (target == null)
                {
                    LogSys.Log("目标不存在");
                    continue;
                }
                BattlePlayerController playerController = target.GetComponent<BattlePlayerController>();
                if (playerController == null) continue;
                // Each resolvable target is returned to its normal shape, using the same skip
                // rules as the add handler.
                playerController.restoreShape();
            }
            base.onDelMagicEffect(data);
        }
    }
}
