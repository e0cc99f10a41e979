/*
 * A state that sets command-filter bits 2 and 4 and, when it starts, interrupts the first target's
 * casting through the battle event system.
 */
using UnityEngine;
using battleServer.database;
using battleBaseDefine;

namespace battleServer.skill
{
    //效果状态：禁止施法(禁止施法和攻击)
    public class SkillAtkForbiddenState : SkillStateBase
    {
        public SkillAtkForbiddenState(int uuidDynMagicEffect, int idStateType, int nLev)
            : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAtkForbidden, nLev)
        {
            _commanderFilter |= 2;
            _commanderFilter |= 4;
        }

        public override void start()
        {
            // Only _Targets[0] receives the interrupt, and when the list is empty start does
            // nothing.
            if (_Targets.Count > 0)
            {
                BattleEventArgs objArgs = BattleEventArgs.GetOne();
                objArgs.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, objArgs, false);
            }
        }
    }
}
