using UnityEngine;
using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// Slash kill at a fixed HP line: a hit from the holder that would leave its target at or below
    /// data1 + (level - 1) * data2 HP takes all the target's HP. Lasts data3 ms.
    /// </summary>
    public class SkillFixedSlashKillState : SkillStateBase
    {
        public SkillFixedSlashKillState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eFixedSlashKill, nLev)
        {
        }

        public float hpThreshold()
        {
            return _fData1 + (_nLevel - 1) * _fData2;
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            if (!_Targets.Contains(idPlayer))
            {
                return nHurtValue;
            }

            PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idHurtTarget);
            if (target == null || target.isDead())
            {
                return nHurtValue;
            }

            float fHP = target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP);
            if (fHP - nHurtValue > hpThreshold())
            {
                return nHurtValue;
            }

            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = idHurtTarget;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_SLASH_KILL, args);
            return Mathf.CeilToInt(fHP);
        }
    }
}
