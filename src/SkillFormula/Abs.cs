using UnityEngine;

namespace SkillFormula
{
    /// <summary>The absolute value of the operand.</summary>
    public class Abs : FormulaNodeBase
    {
        public override float value()
        {
            return Mathf.Abs(operand(0));
        }
    }
}
