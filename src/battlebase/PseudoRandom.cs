/*
 * Implements a success check whose chance grows with each failed try and resets on success. It
 * uses a table that maps a percent chance to a per-try increment C. PseudoRandom gets C from
 * PseudoQueryP2C once at construction, and check multiplies it by the running count of tries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace battlebase
{
    public class PseudoQueryP2C
    {
        static readonly Dictionary<int, float> P2CDictionary = new Dictionary<int, float>
            {
                { 5, 0.0038f },
                { 10, 0.01475f },
                { 15, 0.03221f },
                { 20, 0.0557f },
                { 25, 0.08475f },
                { 30, 0.11895f },
                { 35, 0.14628f },
                { 40, 0.18128f },
                { 45, 0.21867f },
                { 50, 0.25701f },
                { 55, 0.29509f },
                { 60, 0.33324f },
                { 65, 0.38109f },
                { 70, 0.42448f },
                { 75, 0.46134f },
                { 80, 0.50276f },
                { 85, 0.5791f },
                { 90, 0.67068f },
                { 95, 0.77041f },
            };

        //返回的内建的常量值C,如果bPseudo为false,则直接返回p对应的概率值
        static public float queryC(uint p, bool bPseudo = true)
        {
            // 100 and above give a C of 1, which makes every check succeed.
            if (p >= 100)
            {
                return 1;
            }

            if (!bPseudo)
            {
                return (float)p / 100f;
            }

            ///仿伪概率分布,参数计算：
            ///p（百分比概率）的百位，记录“p的百位”出现的次数（例：当p=1时，次数=1;当p=2时，次数=2;当p=101时，次数=3;当p=102时，次数=4;.）
            ///  目的：以便p跨级后，通过此次数，计算出p在当前级别所占的相对概率
            ///当前c需要的概率相对位置H = n / 5;
            ///C = 相对概率表[(5 * H)];
            uint H = p / 5; //计算出概率所在的相对位置
            // p is rounded to the nearest table key: remainders 0 to 2 round down and 3 to 4 round
            // up, so 12 becomes 10 and 13 becomes 15. A result not in the table, such as 0 for p
            // below 3, returns 0.
            uint R = p % 5;		//参与计算的概率修正值
            float f = 2.5f;

            //四舍五入方式：
            //0,1,2,3,4 成为0
            //5,6,7,8,9 成为5
            if (R < f)
            {
                p = H * 5;
            }
            else
            {
                p = (H + 1) * 5;
            }

            if (P2CDictionary.ContainsKey((int)p))
            {
                return P2CDictionary[(int)p];
            }

            return 0f;
        }
    };

    public class PseudoRandom
    {
        //概率
        float _p;
        //二次概率
        float _c;
        //记录伪随机的概率接受方次数（如一个伪概率接受方，连续判断了3次都未执行（返回false），则此次数为3）
        int _n;
        /// <summary>
        /// When false, check uses the plain chance p/100 on every call without counting tries.
        /// </summary>
        bool _bPseudo = true;

        /// <summary>
        /// C stays fixed for the object's life; only the try count changes between checks.
        /// </summary>
        public PseudoRandom(uint p, bool bPseudo = true)
        {
            _bPseudo = bPseudo;
            _c = PseudoQueryP2C.queryC(p, bPseudo);
            //概率初始值赋值为传入的二次概率值,以此模拟war3中的：基础概率总是随着_p的不同而不同的现象
            _p = _c;
        }

        //判断
        // 执行的概率一次增加二次概率
        // 未执行概率降低
        public bool check()
        {
            //随机概率，记录次数，并累加概率值
            _p = _c * (_bPseudo ? ++_n : 1);

            // _p太小时，直接返回false
            if (LocalMathf.Approximately(_p, 0f)) return false;

            // 随机概率，解决精度问题
            // ef ，随机到一个值 0.2，然后_p 0.5
            if (UnityEngine.Random.Range(0f, 1f) <= _p) //执行（在精度允许的位数到一定位数时，0f可能会随机返回0f）
            {
                // On success the count resets, so the next streak starts again at C. With C = 0.25
                // the chances run 0.25, 0.5, 0.75, then 1.0, so the fourth consecutive try always
                // succeeds.
                _p = _c;
                _n = 0;
                return true;
            }

            return false;

        }
    }
}
