/*
 * Sums every operand node, reading each value afresh; with no operands the sum stays 0.
 */
namespace SkillFormula
{
    /// <summary>The sum of the operands.</summary>
    public class Add : FormulaNodeBase
    {
        public override float value()
        {
            float sum = 0f;
            foreach (FormulaNodeBase node in _calcNodes)
            {
                sum += node.value();
            }
            return sum;
        }
    }
}
