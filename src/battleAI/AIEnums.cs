/*
 * Enumerations for behaviour-tree nodes: node kinds, node and action statuses, parallel logic, and
 * condition polarity.
 */
namespace battleAI
{
    public enum EAINodeType
    {
        eSelfDefined,
        eAction,
        eCondition,
        eSequence,
        ePriority,
    }

    public enum EAINodeStatus
    {
        eRunning,
        eEnd,
    }

    public enum EAIActionStatus
    {
        eActionReady,
        eActionRunning,
        eActionEnd,
    }

    public enum EAIParallelLogicType
    {
        eAnd,
        eOr,
    }

    public enum EConditionCheckType
    {
        /// <summary>
        /// eTrue and eFalse let one condition class test a fact or its negation, as
        /// CheckEnemyInSight is built both ways.
        /// </summary>
        eTrue,
        eFalse,
    }
}
