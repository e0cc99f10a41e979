using HeroData;

namespace battleServer.database
{
    /// <summary>
    /// The config's idStateType, one code per state class that SkillDynamicMagicEffectObject
    /// creates (in its order); 0 is no state.
    /// </summary>
    public enum ESkillStateCode
    {
        eNone = 0,
        eDizzy,
        eBind,
        eSilence,
        eAtkForbidden,
        eChaos,
        eShapeShift,
        eDamageImmunity,
        eDamageSuck,
        eRealDamage,
        eSplashDamage,
        eDOT,
        eAttrUpdate,
        eSkillCDUpdate,
        eConjure,
        eMove,
        eTaunt,
        eTerror,
        eSkillLevUp,
        eSlashKill,
        eFixedSlashKill,
        eResurgence,
        eHeal,
        eHurtDeflect,
        eAdditionalHurt,
        eGhost,
        eAccmltHurt2HP,
        eFrozen,
        eScale,
    }

    /// <summary>
    /// Names for the same idStateType numbers: each takes the code of the state it means.
    /// </summary>
    public enum EStateType
    {
        DEAD_RESURGENCE = (int)ESkillStateCode.eResurgence,
        eCavalry = (int)ESkillStateCode.eBind,
        eFreeze = (int)ESkillStateCode.eFrozen,
        eConfusion = (int)ESkillStateCode.eChaos,
        eSilence = (int)ESkillStateCode.eSilence,
        eCure = (int)ESkillStateCode.eHeal,
        eFear = (int)ESkillStateCode.eTerror,
        eStun = (int)ESkillStateCode.eDizzy,
        eImmobilize = (int)ESkillStateCode.eBind,
        eRepulse = (int)ESkillStateCode.eMove,
        eDizzy = (int)ESkillStateCode.eDizzy,
    }

    /// <summary>
    /// Attribute ids the states read and write: the HeroAttrType ids they stand for.
    /// </summary>
    public enum AttributeDefine
    {
        eMaxHP = (int)HeroAttrType.HERO_ATTR_HP_MAX,
        eBaseAtk = (int)HeroAttrType.HERO_ATTR_ATK,
        eKillHpRatio = (int)HeroAttrType.Slash,
        eCritig = (int)HeroAttrType.HERO_ATTR_CRIT,
        eDodge = (int)HeroAttrType.HERO_ATTR_DODGE,
        eAttackSpeed = (int)HeroAttrType.HERO_ATTR_ATTACK_SPEED,
        eCurMoveSpeed = (int)HeroAttrType.HERO_ATTR_MOVE_SPEED,
    }

    /// <summary>
    /// The config's goal column.
    /// </summary>
    public enum ETargetSelectType
    {
        eNull,
        eDefault,
        eSelf,
        eEnemy,
        eFriend,
        eMonster,
        eEnemyWater,
        eEnemyFire,
        eEnemyWind,
    }

    /// <summary>
    /// The config's scope column: how many targets the skill acts on.
    /// </summary>
    public enum ESKillTargetScopeType
    {
        eNone,
        eSingle,
        eMulti,
    }

    /// <summary>
    /// The config's trigger_type; eTouch, eManualSelectArea and eTouchContinue are the active ones.
    /// </summary>
    public enum ESkillCastType
    {
        eEnterSence,
        eEnemyDead,
        eFriendDead,
        eSelfDead,
        eNormalAttack,
        eDamaged,
        eSkill,
        eTouch,
        eManualSelectArea,
        eTouchContinue,
    }

    /// <summary>
    /// Damage kinds; SkillHurtManager keys its calculators by these numbers.
    /// </summary>
    public enum ESkillDamageType
    {
        eDefault = 0,
        eHeal = 1,
        eState = 2,
    }

    public enum ESkillIgnoreImmunityType
    {
        eNone,
    }

    /// <summary>
    /// The config's stop column; no member is named by the code.
    /// </summary>
    public enum ESkillInterruptedType
    {
    }

    /// <summary>
    /// The config's area_action_type; no member is named by the code.
    /// </summary>
    public enum EColliderAreaAction
    {
    }

    /// <summary>
    /// Commands a state blocks; each is a bit of the same filter mask.
    /// </summary>
    public enum ECommanderFilterDefine
    {
        eMove = 1,
        eTeleport = 2,
        ePatrol = 4,
    }

    /// <summary>
    /// What a DOT's value is taken from, numbered as its data slot gives it.
    /// </summary>
    public enum EDOTValueDependOf
    {
        eSkillerBlood = 1,
        eTargetBlood = 2,
        eSkillerAttack = 3,
    }

    /// <summary>
    /// The config's hurt_type.
    /// </summary>
    public enum EMagicEffectType
    {
        eHurt = 1,
        eCure = 2,
    }

    /// <summary>
    /// How a state's value slot is read, numbered as the slot gives it.
    /// </summary>
    public enum ESkillStateValueRepresentationType
    {
        eNumeric = 1,
        ePercentage = 2,
    }
}
