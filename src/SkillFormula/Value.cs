/*
 * setParams converts the first parameter to float; value returns it, or 0 before any setParams.
 */
using System;

namespace SkillFormula
{
    /// <summary>A constant set by its parameter.</summary>
    public class Value : FormulaNodeBase
    {
        private float _value;

        public void setParams(object[] args)
        {
            _value = Convert.ToSingle(args[0]);
        }

        public override float value()
        {
            return _value;
        }
    }
}
