/*
 * Puts the first target into terror: the constructor adds the teleport, move and patrol bits plus
 * bit 8 to _commanderFilter, and start interrupts the target's casting. Slot 1 gives a radius and
 * slot 2 the duration in milliseconds.
 */
using UnityEngine;
using battleBaseDefine;
using Utils;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using battleServer.logicScript;

namespace battleServer.database
{
    public class SkillTerrorState : SkillStateBase
    {
        public SkillTerrorState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eTerror, nLev)
        {
            _commanderFilter |= (int)ECommanderFilterDefine.eTeleport;
            _commanderFilter |= (int)ECommanderFilterDefine.eMove;
            _commanderFilter |= (int)ECommanderFilterDefine.ePatrol;
            _commanderFilter |= 8;
        }

        public float effectiveRadius()
        {
            // Radius read from slot 1.
            return _fData1;
        }

        public override float effectiveTime()
        {
            // Slot 2 in milliseconds, converted to seconds.
            return _fData2 / 1000.0f;
        }

        public override void start()
        {
            // With no targets, start sends nothing.
            if (_Targets.Count > 0)
            {
                BattleEventArgs CastingInterruptEvent = BattleEventArgs.GetOne();
                CastingInterruptEvent.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, CastingInterruptEvent, false);
            }
        }
    }
}
