/*
 * Base class for behaviour-tree nodes: it holds a child list, an optional precondition node and
 * the shared AI data object, and supplies the virtual hooks that composite and leaf nodes
 * override. A parent calls access() first, which combines the precondition with accessCheck(), and
 * then drives the node with update(); clear() resets any state a node keeps between ticks.
 */
using System.Collections.Generic;

namespace battleAI
{
    //节点的基类
    public class AIBaseNode
    {
        protected EAINodeType _eNodeType = EAINodeType.eSelfDefined;
        protected string _strName = "";
        protected EAINodeStatus _eNodeStatus = EAINodeStatus.eEnd;
        protected List<AIBaseNode> _listChildren = new List<AIBaseNode>();
        protected AIConditionNode _preCondition;
        /// <summary>
        /// Shared per-AI data given to every node's constructor; condition nodes cast it to
        /// AIPlayerData.
        /// </summary>
        protected AIDataObject ns = null;
        protected bool _valid = true;

        public string Name
        {
			get{ return _strName; }
        }

         public EAINodeType NodeType
        {
            get { return _eNodeType; }
        }

        public EAINodeStatus Status
        {
            get { return _eNodeStatus; }
        }

        public AIBaseNode(EAINodeType eType,AIDataObject aiData, AIConditionNode condition)
        {
            ns = aiData;
            _preCondition = condition;
        }

        /**
         * @brief 必须满足的前置条件
         * @return 前置条件满足的情况
         */
        public virtual bool checkPreCondtion()
        {
            // A node built without a precondition always passes this check.
            if (_preCondition == null)
                return true;
            else
                return _preCondition.check();
        }

        /**
         *  @brief 子节点需要满足的接受条件
         *  @return　接受条件是否满足
         */
        public virtual bool accessCheck()
        {
            return true;
        }

        /**
         * @brief 只有满足前置条件和接受条件时，该节点才有可能运行
         */
        public bool access()
        {
            // Order matters: composite accessCheck implementations can select their active child,
            // so that runs only after the precondition has passed.
            return checkPreCondtion() && accessCheck();
        }

        /**
         * @brief 节点逻辑的更新
         * @return 更新后节点的情况
         */
        public virtual EAINodeStatus update()
        {
            return EAINodeStatus.eEnd;
        }

        /**
         * @brief 增加子节点
         */
        public virtual void addNode(AIBaseNode node)
        {
            // Null is ignored, but duplicates are kept.
            if (node != null)
            {
                _listChildren.Add(node);
            }
        }
        /**
         * @brief 删除子节点
         */
        public virtual void removeNode(AIBaseNode node)
        {
            if (node != null)
            {
                _listChildren.Remove(node);
            }
        }

        /**
         * @brief 是否是有效的子节点
         */
        public bool Valid
        {
           
            get{return _valid;}
            set{ _valid = value;}
        }

        //清除缓存
        public virtual void clear() { }

        /**
         * @brief 获取节点名字
         */
        public string nodeName()
        {
            // Uses the runtime type's full name, not the _strName field behind Name.
            return this.GetType().FullName;
        }
    }
}
