/*
 * Sets the first target's eKillHpRatio attribute to a level-scaled threshold at start and resets
 * it to 0 at clear; the duration is slot 3 milliseconds. Both steps skip a missing or dead target.
 */
using UnityEngine;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillSlashKillState : SkillStateBase
    {
        public SkillSlashKillState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eSlashKill, nLev)
        {
            
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override void start()
        {
            if(_Targets.Count == 0)
            {
                return ;
            }

            int idTarget = _Targets[0];
            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if(target == null || target.isDead())
            {
                return ;
            }

            // Slot 1 plus slot 2 per level above 1: 10 + 2 * 5 = 20 at level 3. It overwrites the
            // attribute rather than adding to it.
            float fHPThreshold = _fData1 + (_nLevel - 1) * _fData2;
            target.setAttribute<float>((int)AttributeDefine.eKillHpRatio, fHPThreshold);
        }

        public override void clear()
        {
            if (_Targets.Count == 0)
            {
                return;
            }

            int idTarget = _Targets[0];
            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if (target == null || target.isDead())
            {
                return;
            }

            // Reset to 0, not to the value held before start.
            target.setAttribute<float>((int)AttributeDefine.eKillHpRatio, 0);
        }
    }
}
