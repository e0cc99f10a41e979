namespace battleBaseDefine
{
    /// <summary>
    /// Skill stages in the order a skill runs them; SkillStageInfo numbers them 1 to 5 and
    /// SkillDynamicObject walks eBefore..eGeneratePath asking the factory for each.
    /// </summary>
    public enum ESkillStage
    {
        eNone = 0,
        eStart = 1,
        eSinging = 2,
        eCast = 3,
        eTrajectory = 4,
        eEnd = 5,
        eBefore = eStart,
        eGeneratePath = eEnd,
    }

    /// <summary>
    /// Camps as numbered in the spawn info (1 and 2); eNone means no camp (no winner).
    /// </summary>
    public enum EUserCamp
    {
        eNone = 0,
        eCamp1 = 1,
        eCamp2 = 2,
    }

    /// <summary>
    /// Idle, running, normal attack and dead are played as animation clip ids, so they carry the
    /// clip ids of the model data; eNone is the default state.
    /// </summary>
    public enum EBattlePlayerActionState
    {
        eNone = 0,
        eSkilling = 1,
        eSkillMoving = 2,
        eIdle = 101,
        eRunning = 201,
        eNormalAtk1 = 301,
        eDead = 601,
    }

    /// <summary>
    /// Animation clip ids of skill casts: 401 is the default skill clip, 403 the third.
    /// </summary>
    public enum EPlayerActionType
    {
        eSkillHit = 401,
        eSkill3 = 403,
    }

    public enum EBattlePlayerType
    {
        eNone,
        eHero,
        eMonster,
        eBoss,
        eSummoned,
        eDestructable,
    }

    public enum ECastActionStage
    {
        eNone,
        eFrontSwing,
        eBackSwing,
    }

    /// <summary>
    /// The skill config's goal_need: 1 means the skill needs a target.
    /// </summary>
    public enum ETargetGoalType
    {
        eNone = 0,
        eForce = 1,
    }

    /// <summary>
    /// Codes sent with ERROR_MESSAGE; the skill behaviours send 4 for "no target".
    /// </summary>
    public enum EBattleErrorMessage
    {
        eNotTarget = 4,
    }

    /// <summary>
    /// ActiveBuffSkillBehaviour's code for the same "no target" error message.
    /// </summary>
    public enum EFailGetTargetSelectType
    {
        eGetTarget = (int)EBattleErrorMessage.eNotTarget,
    }

    /// <summary>
    /// Passed to the battle scene's opening-animation event; no member is named by the code.
    /// </summary>
    public enum EBattleSceneAnimationEvent
    {
    }
}
