using battleBaseDefine;
using Utils;

namespace battleAI
{
    /// <summary>
    /// Passes once there is a victory camp (anything other than eNone).
    /// </summary>
    public class CheckVictory : AIConditionNode
    {
        private int nCamp;
        public CheckVictory(AIPlayerData aiData)
            : base(aiData)
        {

        }

        public override bool check()
        {
            bool isTarget = true;
            EUserCamp camp = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getVictoryCamp();
            if (camp == EUserCamp.eNone)
                isTarget = false;

            return isTarget;
        }


    }
}
