/*
 * Holds a shape id from slot 3 for a transformation, and at start interrupts the first target's
 * casting. The class carries out no other part of the change.
 */
using UnityEngine;

using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using battleServer.logicScript;

namespace battleServer.database
{
    public class SkillShapeShiftState : SkillStateBase
    {
        public SkillShapeShiftState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eShapeShift, nLev)
        {
            
        }

        public int newShape()
        {
            // Slot 3 is truncated to an int.
            return (int)_fData3;
        }

        public override void start()
        {
            // With no targets, start does nothing.
            if (_Targets.Count > 0)
            {
                BattleEventArgs CastingInterruptEvent = BattleEventArgs.GetOne();
                CastingInterruptEvent.iData1 = _Targets[0];
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, CastingInterruptEvent, false);
            }
        }
        
    }
}
