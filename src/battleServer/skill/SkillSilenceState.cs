/*
 * A silence state that sets only command-filter bit 4 and, when a target exists, interrupts the
 * first target's casting as it starts.
 */
using UnityEngine;
using battleServer.database;
using battleBaseDefine;

namespace battleServer.skill
{
    //效果状态：沉默(只有禁止施法，一定会打断施法)
    public class SkillSilenceState : SkillStateBase
    {
        public SkillSilenceState(int uuidDynMagicEffect, int idStateType, int nLev)
            : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eSilence, nLev)
        {
            // The filter value of 4 is a subset of the stun and bind filters.
            _commanderFilter |= 4;
        }

        public override void start()
        {
            if (_Targets.Count > 0)
            {
                BattleEventArgs objArgs = BattleEventArgs.GetOne();
                objArgs.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, objArgs, false);
            }
        }
    }
}
