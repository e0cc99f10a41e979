using UnityEngine;

namespace SkillFormula
{
    /// <summary>A new random number from 0 to 1 at each read.</summary>
    public class Random01 : FormulaNodeBase
    {
        public override float value()
        {
            return Random.Range(0f, 1f);
        }
    }
}
