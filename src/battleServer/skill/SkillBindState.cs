/*
 * A state that sets command-filter bits 1, 2 and 4 and, when it starts, raises
 * INTERRUPT_PLAYER_CASTING for the first target.
 */
using UnityEngine;
using battleServer.database;
using battleBaseDefine;

namespace battleServer.skill
{
    //效果状态：绑定
    public class SkillBindState : SkillStateBase
    {
        public SkillBindState(int uuidDynMagicEffect, int idStateType, int nLev)
            : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eBind, nLev)
        {
            // Together the three bits give a filter value of 7.
            _commanderFilter |= 1;
            _commanderFilter |= 4;
            _commanderFilter |= 2;
        }

        public override void start()
        {
            // No event is raised for an empty target list, and later targets are not interrupted.
            if (_Targets.Count > 0)
            {
                BattleEventArgs objArgs = BattleEventArgs.GetOne();
                objArgs.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, objArgs, false);
            }
        }
    }
}
