using battleBaseDefine;
using Utils;

namespace battleAI
{
    /// <summary>
    /// Passes once the victory camp is anything other than eCampAll.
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
            ECampType camp = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getVictoryCamp();
            if (camp == ECampType.eCampAll)
                isTarget = false;

            return isTarget;
        }


    }
}
