namespace SkillFormula
{
    /// <summary>
    /// Runs its statements in order: the base behaviour. Its Lua binding exports no member of its
    /// own, so it overrides nothing and gives no value of its own.
    /// </summary>
    public class Sequence : FormulaNodeBase
    {
    }
}
