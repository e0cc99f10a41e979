namespace SkillFormula
{
    /// <summary>1 when the defender's element counters the attacker's, else 0.</summary>
    public class DefCounterAtk : FormulaNodeBase
    {
        public override float value()
        {
            return _formula.isDefCounterAtk() ? 1f : 0f;
        }
    }
}
