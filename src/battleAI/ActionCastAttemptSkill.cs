using battleClient.skillBehaviour;

namespace battleAI
{
    /// <summary>
    /// Casts the skill the player asked for (Battle3DManager.FireSkill set idSkillAttempt) through
    /// the skill stages, and clears the attempt so that the next one can be made.
    /// </summary>
    public class ActionCastAttemptSkill : AIPlayerAction
    {
        public ActionCastAttemptSkill(AIPlayerData aiData, AIConditionNode condition)
            : base(aiData, condition)
        {
        }

        public override EAIActionStatus onExecute()
        {
            int uuidSkill = PlayerData.idSkillAttempt;
            PlayerData.idSkillAttempt = 0;
            // A running fighter stops where it is before casting.
            Controller.standby();
            SkillBehaviourBase.sendSkillNextStageReqStatic(uuidSkill);
            return EAIActionStatus.eActionEnd;
        }
    }
}
