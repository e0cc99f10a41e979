using System;

namespace SkillFormula
{
    /// <summary>A new random whole number from the first parameter up to, not including, the second.</summary>
    public class RandomInt : FormulaNodeBase
    {
        private int _min;
        private int _max;

        public void setParams(object[] args)
        {
            _min = Convert.ToInt32(args[0]);
            _max = Convert.ToInt32(args[1]);
        }

        public override float value()
        {
            return UnityEngine.Random.Range(_min, _max);
        }
    }
}
