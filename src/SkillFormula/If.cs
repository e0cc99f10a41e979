namespace SkillFormula
{
    /// <summary>Runs the first or second statement and gives the second or third operand, as the first operand is non-zero or zero.</summary>
    public class If : FormulaNodeBase
    {
        public override void execute()
        {
            int branch = operand(0) != 0f ? 0 : 1;
            if (branch < _execNodes.Count)
            {
                _execNodes[branch].execute();
            }
        }

        public override float value()
        {
            return operand(0) != 0f ? operand(1) : operand(2);
        }
    }
}
