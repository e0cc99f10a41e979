using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleAI
{
    /// <summary>The data a fighter's behaviour tree reads: the fighter itself and its surroundings.</summary>
    public class AIPlayerData : AIDataObject
    {
        private PlayerDataBase _playerData;

        public AIPlayerData(PlayerDataBase playerData)
        {
            _playerData = playerData;
        }

        public PlayerDataBase PlayerData
        {
            get { return _playerData; }
        }

        /// <summary>The nearest living enemy of this fighter, or 0 when there is none.</summary>
        public int getNearestEnemyTarget()
        {
            return Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getNearestTargetPlayer(_playerData.idPlayer, ETargetSelectType.eEnemy);
        }
    }
}
