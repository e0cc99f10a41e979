namespace SkillFormula
{
    /// <summary>1 when the attacker's element counters the defender's, else 0.</summary>
    public class AtkCounterDef : FormulaNodeBase
    {
        public override float value()
        {
            return _formula.isAtkCounterDef() ? 1f : 0f;
        }
    }
}
