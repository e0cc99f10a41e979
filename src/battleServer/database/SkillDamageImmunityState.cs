/*
 * Gives its holder a pool of damage that it soaks up, lasting slot 6 milliseconds. start sizes the
 * pool from slot 1 plus slot 2 per level, and clear empties it. immunityValue is called for each
 * hit; it drains the pool and marks the owning effect object invalid once the pool is spent. Slot
 * 3 picks the damage type covered; slots 3 and 4 can add bits to _commanderFilter.
 */
using UnityEngine;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillDamageImmunityState : SkillStateBase
    {
        /// <summary>
        /// Pool size set at start, including the level bonus.
        /// </summary>
        private int _TotalImmunity;
        private int _LeftImmunity;
        /// <summary>
        /// Set when slot 1 is exactly 99999 or 999999. While it is set, hits never drain the pool.
        /// </summary>
        bool _isInifinityImmunity;

        public SkillDamageImmunityState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eDamageImmunity, nLev)
        {
            
        }

        public ESkillDamageType immunityType()
        {
            // Slot 3: 0 default, 1 heal, 2 state; any other value maps to default.
            int nType = Mathf.FloorToInt(_fData3);
            ESkillDamageType eDamageType = ESkillDamageType.eDefault;
            switch (nType)
            {
                case 0:
                    eDamageType = ESkillDamageType.eDefault;
                    break;
                case 1:
                    eDamageType = ESkillDamageType.eHeal;
                    break;
                case 2:
                    eDamageType = ESkillDamageType.eState;
                    break;
            }
            return eDamageType;
        }

        protected override void setData(int nDataIdx, float Value)
        {
            base.setData(nDataIdx, Value);
            // Bit 32 is added when the data is loaded, for type 2, not at start.
            if (nDataIdx == 3)
            {
                int nType = Mathf.FloorToInt(Value);
                if (nType == 2) // 霸体类型不影响潜行
                {
                    _commanderFilter |= 32;
                }
            }
        }

        public override float effectiveTime()
        {
            return _fData6 / 1000.0f;
        }

        public bool canBeSelected()
        {
            // Slot 4 of 0 keeps the holder selectable; any other value does not, and start then
            // adds bit 16.
            if (Mathf.FloorToInt(_fData4) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the pool left after the hit. A result of 0 or more means the hit was fully
        /// absorbed; a negative one is the damage still to take. Once the pool runs dry the owning
        /// effect object is marked invalid.
        /// </summary>
        public int immunityValue(int nHurtValue)
        {
            if (_isInifinityImmunity)
            {
                // Infinite mode always reports 0, leaves the pool untouched and never marks the
                // effect invalid.
                return 0;
            }
            // For a pool of 100, a hit of 30 leaves 70. A further hit of 120 leaves -50 and ends
            // the effect.
            _LeftImmunity -= nHurtValue;
            if (_LeftImmunity <= 0)
            {
                battleServer.skill.SkillDynamicMagicEffectObject obj = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getDynMagicEffectObj(_uuidDynMagicEffect);
                if (obj != null)
                {
                    obj.Valid = false;
                }
            }
            return _LeftImmunity;
        }

        public override void start()
        {
            int nImmunity = (int)_fData1;

            if (nImmunity == 99999 || nImmunity == 999999)
            {
                _isInifinityImmunity = true;
            }

            // For example, 500 + 2 * 100 = 700 at level 3. Slot 2 is truncated to an int first.
            _TotalImmunity = nImmunity + (_nLevel - 1) * (int)_fData2;
            _LeftImmunity = _TotalImmunity;
            if (!canBeSelected())
            {
                _commanderFilter |= 16;
            }
        }

        public override void clear()
        {
            _TotalImmunity =
            _LeftImmunity = 0;
        }
    }
}
