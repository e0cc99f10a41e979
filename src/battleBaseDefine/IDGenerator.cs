/*
 * Static counters that hand out ids for heroes, monsters, skills, magic effects, summoned units
 * and destructables, each from its own starting value. reset() restores every start value, and the
 * is-ID helpers classify an id by dividing it by 100000.
 */
using UnityEngine;
using Utils;

namespace battleBaseDefine
{
    public class IDGenerator
    {
        private static int sHeroField = 100000;
        private static int sMonsterField = 200000;
        private static int sSkillField = 300000;
        private static int sMagicEffectField = 400000;
        private static int sSummonedField = 1000000;
        private static int sDestructableField = 1100000;



        /// <summary>
        /// Set once at type initialisation from Unity's Time.time, truncated to whole seconds;
        /// reset() does not change it.
        /// </summary>
        public static readonly int sRandomSeed = (int)Time.time;

        public static int idHeroGenerator()
        {
            // Pre-increment, so the first hero id after a reset is 100001.
            return ++sHeroField;
        }

        public static int idMonsterGenerator()
        {
            return ++sMonsterField;
        }

        public static int UUIDSkillGenerator()
        {
            return ++sSkillField;
        }

        public static int UUIDMagicEffectGenerator()
        {
            return ++sMagicEffectField;
        }

        public static int idSummonedGenerator()
        {
            return ++sSummonedField;
        }

        public static int idDestructableGenerator()
        {
            return ++sDestructableField;
        }


        public static void reset()
        {
            sHeroField = 100000;
            sMonsterField = 200000;
            sSkillField = 300000;
            sMagicEffectField = 400000;
            sSummonedField = 1000000;
            sDestructableField = 1100000;
        }

        public static bool isHeroID(int idHero)
        {
            // Example: 100001 gives 1, a hero; 200001 gives 2, a monster; 1100001 gives 11, a
            // destructable; summoned ids from 1000001 give 10 and match none of these checks.
            // isHeroID accepts only 100000 to 199999.
            int nType = idHero / 100000;
            if (nType == 1)
                return true;

            return false;
        }

        public static bool isMonsterID(int idMonster)
        {
            int nType = idMonster / 100000;
            if (nType == 2)
                return true;

            return false;
        }

        public static bool isDestructableID( int idDestructable )
        {
            int nType = idDestructable / 100000;
            if (nType == 11)
                return true;

            return false;
        }

    }
}
