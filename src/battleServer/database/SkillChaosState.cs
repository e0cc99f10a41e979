/*
 * Moves the first target into the caster's camp and flags its threat data as taunted, then puts
 * the camp back on clear. start interrupts the target's casting, saves its camp in _campBackup and
 * copies the caster's camp. clear writes the saved camp back and sets TauntStatus to false. The
 * nullable backup is how clear tells whether start changed the camp.
 */
using UnityEngine;
using battleServer.skill;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.threat;
using Utils;
using battleServer.logicScript;

namespace battleServer.database
{
    public class SkillChaosState : SkillStateBase
    {
        /// <summary>
        /// Null until start finds both the target and the caster.
        /// </summary>
        private EUserCamp? _campBackup;
        
        public SkillChaosState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eChaos, nLev)
        {
            
        }

        public override void start()
        {
            if (_Targets.Count == 0)
            {
                return ;
            }
            int idTarget = _Targets[0];

            if (_Targets.Count > 0)
            {
                // The interrupt is sent even when the target or caster data cannot be found.
                BattleEventArgs CastingInterruptEvent = BattleEventArgs.GetOne();
                CastingInterruptEvent.iData1 = idTarget;
                BattleEventsManager.CallEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, CastingInterruptEvent, false);
            }

            battleServer.player.PlayerDataManager PlayerDataMgr = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            PlayerDataBase target = PlayerDataMgr.getPlayerData(idTarget);
            // _idPlayer is the caster whose camp the target takes.
            PlayerDataBase caster = PlayerDataMgr.getPlayerData(_idPlayer);

            if (target != null && caster != null)
            {
                // The backup is taken only when both units exist. If they do not, clear() leaves
                // the camp as it is.
                _campBackup = target.UserCamp;
                target.UserCamp = caster.UserCamp;

                ThreatDataManager ThreatDataMgr = Singleton<Battle3DManager>.getInstance().ThreatDataMgr;
                PlayerThreatData targetThreat = ThreatDataMgr.getThreatData(idTarget);
                // TauntStatus is set only when the target has threat data.
                if (targetThreat != null)
                {
                    targetThreat.TauntStatus = true;
                }
            }
        }

        public override void clear()
        {
            if (_Targets.Count == 0)
            {
                return ;
            }
            int idTarget = _Targets[0];
            
            battleServer.player.PlayerDataManager PlayerDataMgr = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            PlayerDataBase target = PlayerDataMgr.getPlayerData(idTarget);

            if (target != null && _campBackup.HasValue)
            {
                target.UserCamp = _campBackup.Value;
            }

            // TauntStatus is reset whether or not start set it.
            ThreatDataManager ThreatDataMgr = Singleton<Battle3DManager>.getInstance().ThreatDataMgr;
            PlayerThreatData targetThreat = ThreatDataMgr.getThreatData(idTarget);
            if (targetThreat != null)
            {
                targetThreat.TauntStatus = false;
            }
        }
        
    }
}
