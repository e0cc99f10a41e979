namespace SkillFormula
{
    /// <summary>The first operand less each of the others.</summary>
    public class Subtract : FormulaNodeBase
    {
        public override float value()
        {
            float result = operand(0);
            for (int i = 1; i < _calcNodes.Count; i++)
            {
                result -= _calcNodes[i].value();
            }
            return result;
        }
    }
}
