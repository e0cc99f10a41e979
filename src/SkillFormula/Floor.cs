/*
 * Rounds the first operand down: 2.9 gives 2, -2.1 gives -3.
 */
using UnityEngine;

namespace SkillFormula
{
    /// <summary>The operand rounded down.</summary>
    public class Floor : FormulaNodeBase
    {
        public override float value()
        {
            return Mathf.Floor(operand(0));
        }
    }
}
