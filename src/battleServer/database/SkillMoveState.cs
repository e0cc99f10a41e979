/*
 * Describes a forced move of a unit: duration in slot 1 milliseconds, horizontal distance slot 2,
 * vertical distance slot 3, animation id slot 4 and move kind slot 5. The constructor adds the
 * teleport, move and patrol bits to _commanderFilter. start only interrupts the first target's
 * casting when that target is not the caster; the move itself is read through the accessors and is
 * not carried out in this class.
 */
using UnityEngine;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillMoveState : SkillStateBase
    {
        // 移动类型
        public enum MoveType
        {
            eNormal = 0, // 普通移动
            eCloseToCastPlayer = 1, // 最终距离距施法者距离 施法距离内
            eCloseToCastArea = 2, // 最终距离距施法者距离 施法区域内
            eCastVertical = 3, // 垂直于施法方向和移动向量的方向移动
            eCrazyDestination = 4, // along the caster's facing
        }

        public SkillMoveState(int uuidDynMagicEffect, int idStateType, int nLev) :
        base(uuidDynMagicEffect, idStateType, ESkillStateCode.eMove, nLev)
        {
            // The three bits are set at construction, before any data is loaded.
            _commanderFilter |= (int)ECommanderFilterDefine.eTeleport;
            _commanderFilter |= (int)ECommanderFilterDefine.eMove;
            _commanderFilter |= (int)ECommanderFilterDefine.ePatrol;
        }

        public override float effectiveTime()
        {
            return _fData1 / 1000.0f;
        }

        // 水平位移距离
        public float horizontalDistance()
        {
            return _fData2;
        }

        // 垂直位移距离 
        public float verticalDistance()
        {
            return _fData3;
        }

        public int idAnimation()
        {
            return (int)_fData4;
        }

        public MoveType eMoveType
        {
            get
            {
                // Slot 5 is matched approximately: 4 gives eCastVertical, 3 eCloseToCastArea, 2
                // eCloseToCastPlayer, and any other value eNormal.
                if (Mathf.Approximately(_fData5, 4))
                {
                    return MoveType.eCastVertical;
                }
                else if (Mathf.Approximately(_fData5, 3))
                {
                    return MoveType.eCloseToCastArea;
                }
                else if (Mathf.Approximately(_fData5, 2))
                {
                    return MoveType.eCloseToCastPlayer;
                }

                return MoveType.eNormal;
            }
        }

        public override void start()
        {
            battleServer.skill.SkillDynamicMagicEffectObject skill = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getDynMagicEffectObj(_uuidDynMagicEffect);
            // Without the effect object the caster is unknown, and no interrupt is sent.
            if (skill != null)
            {
                int casterID = skill.idPlayer;

                if (_Targets.Count > 0)
                {
                    // A unit moving itself does not interrupt its own casting.
                    if (casterID != _Targets[0])
                    {
                        BattleEventArgs CastingInterruptEvent = BattleEventArgs.GetOne();
                        CastingInterruptEvent.iData1 = _Targets[0];
                        battleBaseDefine.BattleEventsManager.CallEvent(battleBaseDefine.BattleEventID.INTERRUPT_PLAYER_CASTING, CastingInterruptEvent, false);
                    }
                }
            }
        }
    }
}
