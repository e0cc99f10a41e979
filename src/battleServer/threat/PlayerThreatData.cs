namespace battleServer.threat
{
    /// <summary>
    /// Whom one fighter must attack: the target a taunt forces on it (0 for none), and whether
    /// chaos has turned it against its own camp.
    /// </summary>
    public class PlayerThreatData
    {
        public bool TauntStatus { get; set; }
        internal int _idForceTarget;

        public void setForceTarget(int idTarget)
        {
            _idForceTarget = idTarget;
        }
    }
}
