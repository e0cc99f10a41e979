namespace SkillFormula
{
    /// <summary>The first operand divided by the second.</summary>
    public class Divide : FormulaNodeBase
    {
        public override float value()
        {
            return operand(0) / operand(1);
        }
    }
}
