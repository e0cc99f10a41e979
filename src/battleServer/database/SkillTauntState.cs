/*
 * Forces every target's threat to point at the caster for the duration (slot 2 milliseconds) and
 * releases it on clear. start and clear both call the base first, then go through every target's
 * threat data, setting the forced target to _idPlayer or back to 0. The constructor adds the
 * patrol bit to _commanderFilter.
 */
using UnityEngine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.threat;
using battleServer.skill;
using Utils;
namespace battleServer.database
{
    public class SkillTauntState : SkillStateBase
    {
        public SkillTauntState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eTaunt, nLev)
        {
            _commanderFilter |= (int)ECommanderFilterDefine.ePatrol;
        }

        public float effectiveRadius()
        {
            // Radius read from slot 1.
            return _fData1;
        }

        public override float effectiveTime()
        {
            return _fData2 / 1000.0f;
        }

        public override void start()
        {
            base.start();
            if (_Targets.Count == 0)
            {
                return ;
            }

            battleServer.threat.ThreatDataManager threatDataManager = Singleton<Battle3DManager>.getInstance().ThreatDataMgr;
            for (int i = 0; i < _Targets.Count; i++)
            {
                // Targets without threat data are skipped.
                battleServer.threat.PlayerThreatData threat = threatDataManager.getThreatData(_Targets[i]);
                if (threat != null)
                {
                    threat.setForceTarget(_idPlayer);
                }
            }
        }

        public override void clear()
        {
            base.clear();
            if (_Targets.Count == 0)
            {
                return;
            }

            battleServer.threat.ThreatDataManager threatDataManager = Singleton<Battle3DManager>.getInstance().ThreatDataMgr;
            for (int i = 0; i < _Targets.Count; i++)
            {
                battleServer.threat.PlayerThreatData threat = threatDataManager.getThreatData(_Targets[i]);
                if (threat != null)
                {
                    // Set back to 0, even if the forced target was changed after start.
                    threat.setForceTarget(0);
                }
            }
        }
    }
}
