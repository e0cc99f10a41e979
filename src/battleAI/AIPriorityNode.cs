/*
 * Selector that runs the first child, in list order, whose access() passes, and keeps running that
 * child until it ends. The choice is made in accessCheck, so access() must be called before
 * update().
 */
namespace battleAI
{
    /**
     * @brief 优先选择策略
     */
    public class AIPriorityNode : AIBaseNode
    {
        protected AIBaseNode _activeNode = null;

        public AIPriorityNode(AIDataObject aiData, AIConditionNode condition = null)
            : base(EAINodeType.ePriority, aiData, condition)
        {
        }

        /// <summary>
        /// Runs again on every access call, so a higher child that becomes accessible preempts the
        /// running one, which is cleared. If no child passes, the old active node is kept and false
        /// is returned.
        /// </summary>
        public override bool accessCheck()
        {
            foreach (AIBaseNode node in _listChildren)
            {
                if (node.access())
                {
                    if (null != _activeNode && _activeNode != node)
                    {
                        _activeNode.clear();
                    }
                    _activeNode = node;
                    return true;
                }
            }
            return false;
        }

        /**
         * @brief 执行按优先级选中的子节点, 直到该节点结束
         */
        public override EAINodeStatus update()
        {
            if (null == _activeNode)
            {
                _eNodeStatus = EAINodeStatus.eEnd;
            }
            else
            {
                _eNodeStatus = _activeNode.update();
            }

            // An ended child is cleared and released so that the next access() chooses again from
            // the top.
            if (_eNodeStatus == EAINodeStatus.eEnd && null != _activeNode)
            {
                _activeNode.clear();
                _activeNode = null;
            }
            return _eNodeStatus;
        }

        public override void clear()
        {
            if (null != _activeNode)
            {
                _activeNode.clear();
                _activeNode = null;
            }
        }
    }
}
