/*
 * Rounds the first operand up: 2.1 gives 3, -2.1 gives -2.
 */
using UnityEngine;

namespace SkillFormula
{
    /// <summary>The operand rounded up.</summary>
    public class Ceil : FormulaNodeBase
    {
        public override float value()
        {
            return Mathf.Ceil(operand(0));
        }
    }
}
