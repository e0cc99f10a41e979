using UnityEngine;

namespace SkillFormula
{
    /// <summary>The first operand kept between the second and the third.</summary>
    public class Clamp : FormulaNodeBase
    {
        public override float value()
        {
            return Mathf.Clamp(operand(0), operand(1), operand(2));
        }
    }
}
