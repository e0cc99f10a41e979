namespace battlebase
{
    /// <summary>
    /// Type of a skill's start effect; no member is named by the code.
    /// </summary>
    public enum EBattleEffectType
    {
    }
}
