using HeroData;

namespace battleServer.skill
{
    public enum ESkillStatus
    {
        eNone,
        eRunning,
        eComplete,
    }

    /// <summary>
    /// Order bits that forbid a cast: the EBattlePlayerOrder bits of normal attack and skill.
    /// </summary>
    public enum EPlayerOrderMode
    {
        eNorrmalAtkForbidden = 2,
        eSkillCastForbidden = 4,
    }

    /// <summary>
    /// Attribute ids read by the hurt manager: eHP is the current HP.
    /// </summary>
    public enum EPlayerAttribute
    {
        eHP = (int)HeroAttrType.HERO_ATTR_CURRENT_HP,
    }
}
