/*
 * A plain data record for one magic effect instance: integer ids, a level, target ids and a float
 * duration.
 */
using System;

namespace battleBaseDefine
{
    public class MagicDynData
    {
        public Int32 uuidMagicEffect;
        public Int32 idMagicEffectType;
        public Int32 nLev;
        public Int32 uuidSkill;
        public Int32 idPlayer;
        public Int32[] arrTarget;
        public float fDuration;
    }
}
