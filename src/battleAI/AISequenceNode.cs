/*
 * Composite that runs its children one after another in list order. accessCheck makes child 0
 * active when no child is running; update runs the active child and, when it ends, clears it and
 * moves on, reporting eRunning until the last child ends, then resets and reports eEnd.
 */
using System;

namespace battleAI
{
    /**
     * @brief 顺序选择策略
     */
    public class AISequenceNode : AIBaseNode
    {
        protected AIBaseNode _activeNode = null;

        private int _nActiveIndex = -1;

        public AISequenceNode(AIDataObject aiData, AIConditionNode condition)
            : base(EAINodeType.eSequence, aiData, condition)
        {
        }

        public override bool accessCheck()
        {
            if (_activeNode == null)
            {
                // Needs at least one child, since index 0 is read directly; only the first child's
                // full access() decides whether the sequence can start.
                bool bAccess = _listChildren[0].access();
                if (bAccess)
                {
                    _activeNode = _listChildren[0];
                    _nActiveIndex = 0;
                }
                return bAccess;
            }
            else
            {
                // While a sequence is running, only the active child's accessCheck is consulted,
                // not its precondition.
                return _activeNode.accessCheck();
            }
        }

        /**
         * @brief 顺序执行每一个子节点, 知道当前节点执行完成，执行下一个节点
         */
        public override EAINodeStatus update()
        {
            EAINodeStatus result = _activeNode.update();
            if (result == EAINodeStatus.eEnd)
            {
                // Example with two children: child 0 ends, the index becomes 1 and eRunning is
                // returned, with child 1 first running on the next tick; when child 1 ends, index
                // 2 reaches Count, so the node resets to -1 and returns eEnd.
                _nActiveIndex++;
                if (_nActiveIndex >= _listChildren.Count)
                {
                    _activeNode.clear();
                    _activeNode = null;
                    _nActiveIndex = -1;
                }
                else
                {
                    _activeNode.clear();
                    _activeNode = _listChildren[_nActiveIndex];
                    result = EAINodeStatus.eRunning;
                }
            }
            return result;
        }

        public override void clear()
        {
            if (null != _activeNode)
            {
                _activeNode = null;
                _nActiveIndex = -1;
            }
            foreach (AIBaseNode node in _listChildren)
            {
                node.clear();
            }
        }
    }
}
