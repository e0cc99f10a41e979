using battleBaseDefine;
using battleClient.playerControl;
using battleClient.skillBehaviour;
using battleServer.skill;
using UnityEngine;
using Utils;

namespace battleAI
{
    /// <summary>
    /// Runs to the enemy in sight until it is within the normal attack's fire distance, then stops,
    /// faces it and starts a normal attack through the skill stages; ends once the attack is asked
    /// for. Waits while a skill action is under way or the attack cools down.
    /// </summary>
    public class ActionChaseAndAttack : AIPlayerAction
    {
        public ActionChaseAndAttack(AIPlayerData aiData, AIConditionNode condition)
            : base(aiData, condition)
        {
        }

        public override EAIActionStatus onExecute()
        {
            Battle3DManager battle = Singleton<Battle3DManager>.getInstance();
            BattlePlayerController ctrl = Controller;
            // The same target CheckEnemyInSight found: the nearest enemy, else the top of the threat list.
            int idTarget = ((AIPlayerData)ns).getNearestEnemyTarget();
            if (idTarget == 0)
            {
                idTarget = battle.ThreatDataMgr.getFirstTarget(PlayerData.idPlayer);
            }
            Transform trfmTarget = battle.BattlePlayerMgr.getPlayerTrfm(idTarget);
            if (ctrl == null || trfmTarget == null)
            {
                return EAIActionStatus.eActionEnd;
            }
            if (ctrl.ActionState == EBattlePlayerActionState.eSkilling || ctrl.ActionState == EBattlePlayerActionState.eSkillMoving)
            {
                return EAIActionStatus.eActionRunning;
            }

            SkillDynamicObject normalAtk = null;
            foreach (int uuidSkill in PlayerData.SkillList)
            {
                SkillDynamicObject skill = battle.SkillDynDataMgr.getSkillDynObj(uuidSkill);
                if (skill != null && skill.isNormalAtkSkill())
                {
                    normalAtk = skill;
                    break;
                }
            }
            float fFireDistance = normalAtk == null ? 0f : normalAtk.CfgData.objRange.getFireDistance();
            if (Vector3.Distance(ctrl.transform.position, trfmTarget.position) >= fFireDistance)
            {
                // runToTargetPlayer heads only for a path corner within fDis of the target, and a straight
                // path's corners are the start and the target itself, so chase the position;
                // stopping halfway into the range keeps the target in it when it steps back.
                ctrl.runToTargetPosition(trfmTarget.position, fFireDistance / 2f);
                return EAIActionStatus.eActionRunning;
            }

            if (ctrl.ActionState != EBattlePlayerActionState.eIdle)
            {
                ctrl.standby();
            }
            ctrl.LookAt(trfmTarget);
            if (normalAtk.isCoolingDown())
            {
                return EAIActionStatus.eActionRunning;
            }
            SkillBehaviourBase.sendSkillNextStageReqStatic(normalAtk);
            return EAIActionStatus.eActionEnd;
        }
    }
}
