/*
 * Condition that passes when the AI's player has a skill attempt pending, a non-zero
 * idSkillAttempt, while its battle controller reports the running or idle action state.
 */
using battleClient.playerControl;
using battleBaseDefine;
using Utils;

namespace battleAI
{
    /*角色猜测接下来的行为后，检查角色是否已经选择该行为
     */
    public class CheckAttemptSkill : AIConditionNode
    {
        private BattlePlayerController _selfController;

        public CheckAttemptSkill(AIPlayerData aiData)
            : base(aiData)
        {
            // The controller is looked up once, by player id, at construction; if none is found
            // then, check() always fails.
            _selfController = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getBattlePlayerController(aiData.PlayerData.idPlayer);
        }

        public override bool check()
        {
            // Data of any type other than AIPlayerData makes the check fail.
            AIPlayerData playerData = ns as AIPlayerData;
            if (playerData == null || playerData.PlayerData == null)
                return false;

            if (_selfController == null)
                return false;

            EBattlePlayerActionState eActionState = _selfController.ActionState;
            //如果有尝试释放的技能,并且玩家处于跑动或待机状态
            if (playerData.PlayerData.idSkillAttempt != 0)
            {
                if (eActionState == EBattlePlayerActionState.eRunning || eActionState == EBattlePlayerActionState.eIdle)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
