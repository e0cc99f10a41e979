namespace SkillFormula
{
    /// <summary>Runs its statements in order and gives its last operand.</summary>
    public class Sequence : FormulaNodeBase
    {
        public override float value()
        {
            return operand(_calcNodes.Count - 1);
        }
    }
}
