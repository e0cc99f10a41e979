/*
 * Multiplies every operand's value, starting from 1, so a node with no operands gives 1, not 0.
 */
namespace SkillFormula
{
    /// <summary>The product of the operands.</summary>
    public class Multiply : FormulaNodeBase
    {
        public override float value()
        {
            float product = 1f;
            foreach (FormulaNodeBase node in _calcNodes)
            {
                product *= node.value();
            }
            return product;
        }
    }
}
