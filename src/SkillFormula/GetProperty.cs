namespace SkillFormula
{
    /// <summary>An attribute from the formula: the first operand picks the attacker (0) or the defender (any other value), the second gives the attribute type.</summary>
    public class GetProperty : FormulaNodeBase
    {
        public override float value()
        {
            int attrType = (int)operand(1);
            return operand(0) == 0f ? _formula.getAttackerAttr(attrType) : _formula.getDefenderAttr(attrType);
        }
    }
}
