/*
 * A freeze state that sets command-filter bits 1, 2, 4 and 8 and interrupts the first target's
 * casting when it starts.
 */
using UnityEngine;
using battleServer.database;
using battleBaseDefine;

namespace battleServer.skill
{
    //效果状态：冰冻(禁止双方移动，打断施法)
    public class SkillFrozenState : SkillStateBase
    {
        public SkillFrozenState(int uuidDynMagicEffect, int idStateType, int nLev)
            : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eDizzy, nLev)
        {
            //冰冻——封禁以下命令
            _commanderFilter |= 1;
            // Together the four bits give a filter value of 15.
            _commanderFilter |= 2;
            _commanderFilter |= 4;
            _commanderFilter |= 8;
        }

        public override void start()
        {
            // start raises the interrupt only for _Targets[0], and raises nothing when the list is
            // empty.
            if (_Targets.Count > 0)
            {
                BattleEventArgs objArgs = BattleEventArgs.GetOne();
                objArgs.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, objArgs, false);
            }
        }
    }
}
