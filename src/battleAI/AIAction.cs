/*
 * Leaf node of the behaviour tree that runs an action in three phases: update calls onEnter once,
 * then onExecute on each tick until it returns eActionEnd, then onExit, and reports eEnd to the
 * parent. Subclasses override these hooks; the base onExecute ends at once, so a bare action
 * finishes in a single update.
 */
using Utils;

namespace battleAI
{
    /**
     * @brief AI指令节点
     */
    public class AIAction : AIBaseNode
    {
		/// <summary>
		/// Phase of the current run; it returns to eActionReady after each finish and on clear(),
		/// so the next update enters again.
		/// </summary>
		private EAIActionStatus _eActionStatus = EAIActionStatus.eActionReady;

        public AIAction(AIDataObject aiData, AIConditionNode condition = null)
            : base(EAINodeType.eAction, aiData, condition)
        {
            
        }

		public virtual void onEnter()
		{

		}

		public virtual void onExit()
		{
            
		}

		public virtual EAIActionStatus onExecute()
		{
            return EAIActionStatus.eActionEnd;
		}
		
        public override EAINodeStatus update()
        {
            EAINodeStatus eStatus = EAINodeStatus.eRunning;
            // The three checks are separate ifs, not else-ifs, so enter, execute and exit can all
            // happen in one call.
            if (_eActionStatus == EAIActionStatus.eActionReady)
            {
                onEnter();

                _eActionStatus = EAIActionStatus.eActionRunning;
            }
            if (_eActionStatus == EAIActionStatus.eActionRunning)
            {
                //策略有多个execute时,当前策略会轮换
                _eActionStatus = onExecute();
            }

            if (_eActionStatus == EAIActionStatus.eActionEnd)
            {
                onExit();

                eStatus = EAINodeStatus.eEnd;
                _eActionStatus = EAIActionStatus.eActionReady;
            }
            return eStatus;
        }

        public override void addNode(AIBaseNode node)
        {
            LogSys.LogError(" Cannot add a node into action");
        }

		public override void removeNode(AIBaseNode node)
        {
			LogSys.LogError(" Cannot remove a node from action");
        }

        public override void clear()
        {
            _eActionStatus = EAIActionStatus.eActionReady;
        }

    }
}
