/*
 * Condition on the AI player's current enemy target: the nearest enemy from AIPlayerData, or the
 * threat manager's first target when there is none. With eTrue it passes when that target's player
 * data exists and is alive; with eFalse it passes when there is no target or the target is dead.
 */
using Utils;

namespace battleAI
{
    //目标检查
    public class CheckEnemyInSight : AIConditionNode
    {
        private EConditionCheckType _eChkType;

        public CheckEnemyInSight(AIPlayerData aiData, EConditionCheckType eChkType)
            : base(aiData)
        {
            _eChkType = eChkType;
        }

        public override bool check()
        {
            bool isTarget = false;
            if (null == ns)
                return isTarget;
            int nTarget = ((AIPlayerData)(ns)).getNearestEnemyTarget();
            int idPlayer = ((AIPlayerData)ns).PlayerData.idPlayer;
            // A target id of 0 means no target, and only then is the threat list consulted.
            if (nTarget == 0)
                nTarget = Singleton<Battle3DManager>.getInstance().ThreatDataMgr.getFirstTarget(idPlayer);

            if (_eChkType == EConditionCheckType.eTrue)
            {
                battleServer.player.PlayerDataBase otherPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(nTarget);
                if (null != otherPlayerData)
                {
                    if (!otherPlayerData.isDead())
                        isTarget = true;
                }
            }
            else if (_eChkType == EConditionCheckType.eFalse)
            {
                // A non-zero id with no player data fails under both eTrue and eFalse, and any
                // other check type always returns false.
                if (nTarget == 0)
                    isTarget = true;
                else
                {
                    battleServer.player.PlayerDataBase otherPlayerData = 
                        Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(nTarget);
                    if (otherPlayerData != null )
                    {
                        if (otherPlayerData.isDead())
                            isTarget = true;
                    }
                }
            }
            return isTarget;
        }
    }
}
