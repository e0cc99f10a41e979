/*
 * Adds a flat extra amount to hits on the first target while the state lasts, for slot 3
 * milliseconds. hurtPostProcess is the hook. For a hit on a living _Targets[0] it adds the
 * level-scaled value and raises PLAYER_REAL_HURT for that extra amount. Hits on any other unit
 * pass through unchanged.
 */
using UnityEngine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;
using battleBaseDefine;

namespace battleServer.database
{
    public class SkillRealDamageState : SkillStateBase
    {
        public SkillRealDamageState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eRealDamage, nLev)
        {
        }

        public float damageValue()
        {
            // Slot 1 plus slot 2 per level above 1: 10 + 2 * 5 = 20 at level 3.
            return (_fData1 + (_nLevel - 1) * _fData2);
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            if (_Targets.Count == 0)
            {
                return nHurtValue;
            }

            if (idHurtTarget == _Targets[0])
            {
                battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idHurtTarget);
                if (target == null || target.isDead())
                {
                    return nHurtValue;
                }

                // Rounded up: 10.2 adds 11, so a hit of 50 becomes 61.
                int nValue = Mathf.CeilToInt(damageValue());
                nHurtValue += nValue;

                BattleEventArgs eArgs = BattleEventArgs.GetOne();
                eArgs.iData1 = idPlayer;
                eArgs.iData2 = idHurtTarget;
                // The event carries only the extra amount, not the whole hit.
                eArgs.iData3 = nValue;
                eArgs.iData4 = 0;// 默认伤害
                eArgs.bData1 = false;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_REAL_HURT, eArgs, false);
            }

            return nHurtValue;
        }
    }
}
