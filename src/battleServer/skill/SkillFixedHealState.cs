using UnityEngine;
using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// Heals every living target a fixed data1 + (level - 1) * data2 HP, data3 times, one every
    /// data4 ms (the same timing as a DOT), through the heal path of PLAYER_HURT.
    /// </summary>
    public class SkillFixedHealState : SkillStateBase
    {
        public SkillFixedHealState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eHeal, nLev)
        {
        }

        public float healValue()
        {
            return _fData1 + (_nLevel - 1) * _fData2;
        }

        public float healTimeInterval()
        {
            return _fData4 / 1000.0f;
        }

        public override float effectiveTime()
        {
            return (_fData3 + 1) * healTimeInterval();
        }

        public override bool run(float fDelta)
        {
            // Like SkillDOTState, fDelta is the time since the last tick.
            if (fDelta <= healTimeInterval())
            {
                return false;
            }

            foreach (int idTarget in _Targets)
            {
                PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
                if (target != null && !target.isDead())
                {
                    BattleEventArgs args = BattleEventArgs.GetOne();
                    args.iData1 = _idPlayer;
                    args.iData2 = idTarget;
                    args.iData3 = -Mathf.CeilToInt(healValue());
                    args.iData4 = _idSkill;
                    args.bData1 = false;
                    args.bData2 = true;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, args, true);
                }
            }
            return true;
        }
    }
}
