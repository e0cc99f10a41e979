using battleClient.playerControl;
using battleServer.player;
using Utils;

namespace battleAI
{
    /// <summary>Base of the actions of a fighter's tree: the fighter's data and its controller.</summary>
    public abstract class AIPlayerAction : AIAction
    {
        protected AIPlayerAction(AIPlayerData aiData, AIConditionNode condition)
            : base(aiData, condition)
        {
        }

        protected PlayerDataBase PlayerData
        {
            get { return ((AIPlayerData)ns).PlayerData; }
        }

        /// <summary>Looked up on each use: the controller exists only while the fighter's object does.</summary>
        protected BattlePlayerController Controller
        {
            get { return Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getBattlePlayerController(PlayerData.idPlayer); }
        }
    }
}
