/// <summary>
/// Kinds of floating numbers the hurt manager shows.
/// </summary>
public enum ENumberType
{
    eAtk,
    eHurt,
    eCrit,
    eMagicHurt,
    eDodge,
    eHeal,
    eImmunity,
}

/// <summary>
/// Returned to Lua by Battle3DManager.FireSkill; eNone means the skill was queued.
/// </summary>
public enum EFailReason
{
    eNone = 0,
    ePlayerDataNotExist,
    ePlayerIsDead,
    eCooling,
    eAttempt,
    eEnemyNotInRangeCircle,
}

public enum EBattleState
{
    eNone,
    eReady,
    eRunning,
    eEnd,
}

/// <summary>
/// Init3DBattle takes the battle types 0 to 3; no member is named by the code.
/// </summary>
public enum EBattleType
{
}

/// <summary>
/// Animation clip ids: running is clip 201, as EBattlePlayerActionState.eRunning.
/// </summary>
public enum EBattleAnimations
{
    eBA_Run = 201,
}

public enum EntityState
{
    Idle,
    Attack,
    Die,
}

/// <summary>
/// Camp of an Entity; no member is named by the code.
/// </summary>
public enum EntityCamp
{
}

/// <summary>
/// A 2D monster's status number, the same number MonsterStatus names; attacking and its end
/// come after the statuses MonsterStatus has.
/// </summary>
public enum GameMonsterState
{
    MONSTER_MOVE = MonsterStatus.MonsterStatus_Move,
    MONSTER_ARRIVED = MonsterStatus.MonsterStatus_Come,
    MONSTER_DIE = MonsterStatus.MonsterStatus_Died,
    MONSTER_ATTACK = 9,
    MONSTER_END = 10,
}
