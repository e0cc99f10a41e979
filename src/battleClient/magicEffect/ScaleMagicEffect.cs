/*
 * Scales each living target uniformly to a configured factor when the effect is added, and back to
 * (1, 1, 1) when it is removed, each over a 0.5 second linear iTween. Both handlers call the base
 * handler first. They then skip targets that have no player data, players who are dead and targets
 * with no transform.
 */
using battleServer.skill;
using battleClient.skill;
using UnityEngine;
using Utils;
using System;

namespace battleClient.magicEffect
{
    public abstract class ScaleMagicEffect : TemplateAddEffectState
    {
        public override void onAddMagicEffect(SkillDynamicMagicEffectObject data)
        {
            base.onAddMagicEffect(data);

            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;
            // The factor comes from the configuration's data5 field converted to float. For
            // example, 1.5 makes a target 1.5 times its normal size on every axis, and
            // Convert.ToSingle throws if the value cannot be converted.
            float scaleRate = Convert.ToSingle(data.CfgData.data5);

            for (int i = 0; i < targets.Length; i++)
            {
                //被影响的玩家
                var playerData = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(targets[i]);
                // Dead targets are left alone here, and the same check in the delete handler means
                // a target that dies while scaled is not reset.
                if (playerData == null || playerData.isDead())
                {
                    continue;
                }
                Transform target = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(targets[i]);
                if (target == null)
                {
                    continue;
                }
                iTween.ScaleTo(target.gameObject, iTween.Hash("time", 0.5f,
                    "scale", new Vector3(scaleRate, scaleRate, scaleRate),
                "easetype", iTween.EaseType.linear,
                "ignoretimescale", false));
            }
        }

        public override void onDelMagicEffect(SkillDynamicMagicEffectObject data)
        {
            base.onDelMagicEffect(data);

            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;


            for (int i = 0; i < targets.Length; i++)
            {
                //被影响的玩家
                var playerData = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(targets[i]);
                if (playerData == null || playerData.isDead())
                {
                    continue;
                }
                Transform target = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(targets[i]);
                if (target == null)
                {
                    continue;
                }
                // Restoring to 1 rather than to a recorded scale assumes targets start at unit
                // scale.
                iTween.ScaleTo(target.gameObject, iTween.Hash("time", 0.5f,
                    "scale", new Vector3(1, 1, 1),
                "easetype", iTween.EaseType.linear,
                "ignoretimescale", false));
            }
        }
    }
}
