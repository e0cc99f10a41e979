namespace battleServer.player
{
    /// <summary>
    /// Order bits of a player's invalid-order mask.
    /// </summary>
    public enum EBattlePlayerOrder
    {
        eMove = 1,
        eNormalAtk = 2,
        eSkillAtk = 4,
        eUserItem = 8,
        eSelected = 16,
        eAddState = 32,
    }

    /// <summary>
    /// Element of a hero (the hero_prop attribute): fire beats wind, wind beats water, water beats
    /// fire.
    /// </summary>
    public enum EHeroElementType
    {
        eFire,
        eWater,
        eWind,
    }

    public enum EPropType
    {
        eAttack,
    }

    /// <summary>
    /// A field of PlayerDataBase; no member is named by the code.
    /// </summary>
    public enum EPlayerAnimState
    {
    }

    public enum EGuildBossStage
    {
        eFirst,
    }

    /// <summary>
    /// The index of the world boss's current stage in its stage times; no member is named by the
    /// code.
    /// </summary>
    public enum EWorldBossStage
    {
    }
}
