using battleBaseDefine;
using battleClient.playerControl;

namespace battleAI
{
    /// <summary>With no enemy in sight the fighter stands by; a skill action in progress is left to end.</summary>
    public class ActionStandby : AIPlayerAction
    {
        public ActionStandby(AIPlayerData aiData, AIConditionNode condition)
            : base(aiData, condition)
        {
        }

        public override EAIActionStatus onExecute()
        {
            BattlePlayerController ctrl = Controller;
            EBattlePlayerActionState eState = ctrl == null ? EBattlePlayerActionState.eIdle : ctrl.ActionState;
            if (eState != EBattlePlayerActionState.eIdle && eState != EBattlePlayerActionState.eSkilling && eState != EBattlePlayerActionState.eSkillMoving)
            {
                ctrl.standby();
            }
            return EAIActionStatus.eActionEnd;
        }
    }
}
