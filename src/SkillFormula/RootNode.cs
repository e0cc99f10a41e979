namespace SkillFormula
{
    /// <summary>The top of a tree: runs its statements and gives its first operand.</summary>
    public class RootNode : FormulaNodeBase
    {
        public override float value()
        {
            return operand(0);
        }
    }
}
