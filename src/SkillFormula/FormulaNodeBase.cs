using System.Collections.Generic;

namespace SkillFormula
{
    /// <summary>
    /// A node of a formula tree. Operand children give the values a node computes with; statement
    /// children are run in order by execute(). Nodes read attributes and counter flags through the
    /// formula they are bound to by Formula.create.
    /// </summary>
    public class FormulaNodeBase
    {
        protected Formula _formula;
        protected List<FormulaNodeBase> _calcNodes = new List<FormulaNodeBase>();
        protected List<FormulaNodeBase> _execNodes = new List<FormulaNodeBase>();

        public void setFormula(Formula formula)
        {
            _formula = formula;
        }

        public void addCalcNode(FormulaNodeBase node)
        {
            _calcNodes.Add(node);
        }

        public void addExecNode(FormulaNodeBase node)
        {
            _execNodes.Add(node);
        }

        public bool haveCalcNodes()
        {
            return _calcNodes.Count > 0;
        }

        public bool haveExecNodes()
        {
            return _execNodes.Count > 0;
        }

        public virtual void execute()
        {
            foreach (FormulaNodeBase node in _execNodes)
            {
                node.execute();
            }
        }

        public virtual float value()
        {
            return 0f;
        }

        /// <summary>The value of the i-th operand; a missing operand counts as 0.</summary>
        protected float operand(int i)
        {
            return i >= 0 && i < _calcNodes.Count ? _calcNodes[i].value() : 0f;
        }
    }
}
