using System.Collections.Generic;

namespace battleServer.threat
{
    /// <summary>
    /// Threat data of every fighter of the battle, keyed by player id.
    /// </summary>
    public class ThreatDataManager
    {
        private readonly Dictionary<int, PlayerThreatData> _dictThreatData = new Dictionary<int, PlayerThreatData>();

        public void initialize()
        {
            _dictThreatData.Clear();
        }

        public void clear()
        {
            _dictThreatData.Clear();
        }

        public void addThreatData(int idPlayer)
        {
            _dictThreatData[idPlayer] = new PlayerThreatData();
        }

        /// <summary>
        /// Null for a player with no threat data.
        /// </summary>
        public PlayerThreatData getThreatData(int idPlayer)
        {
            PlayerThreatData data;
            _dictThreatData.TryGetValue(idPlayer, out data);
            return data;
        }

        /// <summary>
        /// The target the player is forced to attack, or 0 when nothing forces one.
        /// </summary>
        public int getFirstTarget(int idPlayer)
        {
            PlayerThreatData data = getThreatData(idPlayer);
            return data == null ? 0 : data._idForceTarget;
        }
    }
}
