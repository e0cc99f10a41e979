/*
 * Maps an index to a number from a table of parameters converted to float.
 */
using System;

namespace SkillFormula
{
    /// <summary>The parameter at the index the operand gives; 0 outside the table.</summary>
    public class Lookup : FormulaNodeBase
    {
        private float[] _table = new float[0];

        public void setParams(object[] args)
        {
            _table = new float[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                _table[i] = Convert.ToSingle(args[i]);
            }
        }

        public override float value()
        {
            // The cast truncates toward zero, so 1.7 reads entry 1; a negative or too large index
            // gives 0.
            int index = (int)operand(0);
            return index >= 0 && index < _table.Length ? _table[index] : 0f;
        }
    }
}
