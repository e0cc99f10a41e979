/*
 * Abstract leaf driven by check(): update reports eRunning while check() is false and eEnd once it
 * is true, and the node has no precondition of its own.
 */
namespace battleAI
{
    public abstract class AIConditionNode : AIBaseNode
    {
        public AIConditionNode(AIDataObject aiData)
            : base(EAINodeType.eCondition, aiData, null)
        { }

        public abstract bool check();

        public override EAINodeStatus update()
        {
            if (!check())
                return EAINodeStatus.eRunning;
            return EAINodeStatus.eEnd;
        }

    }
}
