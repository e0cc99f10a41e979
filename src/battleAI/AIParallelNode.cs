/*
 * Composite that updates its children in list order on each tick. In eAnd mode it records, by
 * child index, which children have ended, skips them afterwards, and reports eEnd once all have
 * ended, then starts over; in eOr mode the first child to return eEnd ends the node for that tick.
 * Beyond its own precondition, it is accessible only when every child's access() passes.
 */
using System;
using System.Collections.Generic;

using Utils;

namespace battleAI
{
    /**
     * @brief 平行节点，完成所有子节点的逻辑
     */
    public class AIParallelNode : AIBaseNode
    {
        private EAIParallelLogicType _eLogicType;

        /// <summary>
        /// Indexes into _listChildren of children that ended in the current eAnd cycle; they must
        /// keep matching child positions, which is why removeNode renumbers them.
        /// </summary>
        private List<int> _listEndNodeIdexs = new List<int>();

        public AIParallelNode(AIDataObject aiData, EAIParallelLogicType eLogicType, AIConditionNode condition = null)
            : base(EAINodeType.ePriority, aiData, condition)
        {
            _eLogicType = eLogicType;
        }

        public override bool accessCheck()
        {
            foreach (AIBaseNode node in _listChildren)
            {
                if (!node.access())
                    return false;
            }
            return true;
        }

        /**
         * @brief 串行执行所有子节点， 直到全部子节点都结束
         */
        public override EAINodeStatus update()
        {
            for (int i = 0; i < _listChildren.Count; i++)
            {
                if (_eLogicType == EAIParallelLogicType.eAnd)
                {
                    // Example with three children where child 1 ends on tick 1 and the others on
                    // tick 2: after tick 1 the list is {1}; tick 2 skips child 1 and adds 0 and 2,
                    // and the count of 3 ends the node.
                    if (!_listEndNodeIdexs.Contains(i) && _listChildren[i].update() == EAINodeStatus.eEnd)
                    {
                        _listEndNodeIdexs.Add(i);
                    }
                }
                else if (_eLogicType == EAIParallelLogicType.eOr)
                {
                    // Later children are not updated on that tick.
                    if (_listChildren[i].update() == EAINodeStatus.eEnd)
                    {
                        return EAINodeStatus.eEnd;
                    }
                }
            }

            // In eOr mode the list stays empty, so there this branch is reached only when there
            // are no children.
            if (_listChildren.Count == _listEndNodeIdexs.Count)
            {
                _listEndNodeIdexs.Clear();
                return EAINodeStatus.eEnd;
            }

            return EAINodeStatus.eRunning;
        }

        public override void removeNode(AIBaseNode node)
        {
            if (_eLogicType == EAIParallelLogicType.eAnd)
            {
                // Done before removal while the index is still valid; indexes of later children
                // are shifted down by one.
                int idex = _listChildren.IndexOf(node);
                if (_listEndNodeIdexs.Contains(idex))
                    _listEndNodeIdexs.Remove(idex);
                // Example: children A, B, C with ended indexes {0, 2}; removing B at index 1
                // leaves 0 alone and lowers 2 to 1, which is C's new position. The idex >= 0 guard
                // skips renumbering when the node is not a child.
                for (int i = 0; idex >= 0 && i < _listEndNodeIdexs.Count; i++)
                {
                    if (_listEndNodeIdexs[i] > idex)
                        _listEndNodeIdexs[i]--;
                }
            }
            base.removeNode(node);
        }

        /**
         * @brief 清除AIParallelNode已缓存的状态
         */
        public override void clear()
        {
            if (_eLogicType == EAIParallelLogicType.eAnd)
            {
                _listEndNodeIdexs.Clear();
            }

            foreach (AIBaseNode node in _listChildren)
            {
                node.clear();
            }
        }
    }
}
