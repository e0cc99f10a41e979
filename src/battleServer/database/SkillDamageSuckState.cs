/*
 * Soaks up incoming damage into a pool from slot 4 and heals back a share of it. suckValue is
 * called for each hit. It works out the recovery from the pool before the hit, drains the pool,
 * marks the owning effect object invalid once the pool reaches 0, and returns the hit minus the
 * recovery. start fills the pool and clear empties it.
 */
using UnityEngine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;
using battleBaseDefine;
namespace battleServer.database
{
    public class SkillDamageSuckState : SkillStateBase
    {
        private float _fTotal;
        private float _fLeft;

        public SkillDamageSuckState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eDamageSuck, nLev)
        {
            
        }

        public ESkillDamageType suckType()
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

        public float suckValue(int nHurtValue)
        {
            // hpRecovery runs before the pool is reduced, so the recovery uses the pool value
            // before this hit.
            float fHeal = hpRecovery(nHurtValue);
            _fLeft -= nHurtValue;
            if (_fLeft <= 0)
            {
                battleServer.skill.SkillDynamicMagicEffectObject obj = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getDynMagicEffectObj(_uuidDynMagicEffect);
                if (obj != null)
                {
                    obj.Valid = false;
                }
            }

            // For a hit of 50 with a recovery of 10, 40 is returned.
            return nHurtValue - fHeal;
        }
    
        public float hpRecovery(int nHurtValue)
        {
            // The recovery percent is slot 6 plus slot 5 per level above 1.
            float fLevAdd = (_nLevel - 1) * _fData5;

            float recoveryRatio = _fData6 + fLevAdd;

            // With ratio 20 and pool 100, a hit of 50 recovers 10. With pool 30, only the overflow
            // counts: 20 * (50 - 30) / 100 = 4. A pool equal to the hit recovers 0.
            if (_fLeft > nHurtValue)
            {
                return (recoveryRatio * nHurtValue / 100.0f);
            }
            else
            {
                return (recoveryRatio * (nHurtValue - _fLeft) / 100.0f);
            }
        }

        public override void start()
        {
            _fTotal = _fData4;
            _fLeft = _fTotal;
        }

        public override void clear()
        {
            _fTotal = _fLeft = 0;
        }

    }
}
