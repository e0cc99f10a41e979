namespace battleClient.playerControl
{
    public enum EDebuffType
    {
        ePoison,
        eFiring,
        eFrozen,
        eBlooding,
        ePetrification,
        eCustomer,
    }

    /// <summary>
    /// What a preload task loads.
    /// </summary>
    public enum ETaskType
    {
        MODEL,
        EFFECT,
    }
}
