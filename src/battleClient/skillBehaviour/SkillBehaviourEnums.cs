namespace battleClient.skillBehaviour
{
    /// <summary>
    /// Whether a trajectory flies to a fixed point, follows its targets or follows one target.
    /// </summary>
    public enum ETrajTargetType
    {
        eFixed,
        eDyn,
        eOneDyn,
    }

    /// <summary>
    /// When a trajectory effect starts.
    /// </summary>
    public enum ETrajEffectStartTime
    {
        eAnimKeyFrame,
        eAnimEnd,
        eSkillStart,
        eAnimStart,
    }

    public enum EjectionType
    {
        eShortestDistance,
    }
}
