/*
 * Spreads a share of each hit to other monsters near the attacker. hurtPostProcess gets the
 * attacker, the hit target and the damage. It records the hit target's camp and the attacker's
 * controller in fields, then asks the controller for units that pass splashTargetSelect: monsters
 * of the hit target's camp, inside a cone around the attacker's facing (slot 4 angle) and within
 * slot 3 radius. Every other selected unit takes splashRatio of the hit, reduced by its hurtSuck
 * and hurtImmunity, as a PLAYER_HURT event. The original damage is returned unchanged, and clear
 * drops the stored controller.
 */
using System.Collections.Generic;
using battleServer.skill;
using UnityEngine;
using battleBaseDefine;
using Utils;
using battleClient.playerControl;
using battleServer.player;
using battleServer.logicScript;

namespace battleServer.database
{
    public class SkillSplashDamageState : SkillStateBase
    {
        private Vector3 _vecCenter;
        /// <summary>
        /// Camp of the unit that took the original hit, filled in before target selection runs.
        /// </summary>
        private EUserCamp _eSelectCamp;

        /// <summary>
        /// The attacker's controller, read by splashTargetSelect, so it must be set before
        /// getTargetWithCustomerCondition.
        /// </summary>
        private BattlePlayerController _firstPlayerCtrl;

        public SkillSplashDamageState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eSplashDamage, nLev)
        {
        }

        public void setCenter(Vector3 vecCenter)
        {
            _vecCenter = vecCenter;
        }

        public float splashRatio()
        {
            // Slot 1 plus slot 2 per level above 1, as a fraction: (30 + 2 * 5) / 100 = 0.4 at
            // level 3.
            return (_fData1 + (_nLevel - 1) * _fData2) / 100.0f;
        }

        public float effectiveRadius()
        {
            return _fData3;
        }

        public float effectiveAngle()
        {
            // Full cone angle in degrees; the filter allows half of it on each side.
            return _fData4;
        }

        public override float effectiveTime()
        {
            // Slot 5 in milliseconds, converted to seconds.
            return _fData5 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            // Each early return hands back the hit unchanged, with no splash.
            if (Singleton<Battle3DManager>.getInstance().BattlePlayerMgr == null)
            {
                return nHurtValue;
            }

            Transform trfmCaster = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);
            if (trfmCaster == null)
            {
                return nHurtValue;
            }

            BattlePlayerController castCtrl = trfmCaster.gameObject.GetComponent<BattlePlayerController>();
            if (castCtrl == null)
            {
                return nHurtValue;
            }

            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idHurtTarget);
            if (target == null)
            {
                return nHurtValue;
            }

            // Both fields must be in place before the call below, because the selection callback
            // reads them.
            _eSelectCamp = target.UserCamp;
            _firstPlayerCtrl = castCtrl;

            int[] arrSelectPlayers = castCtrl.getTargetWithCustomerCondition(splashTargetSelect);
            foreach(int idSplashTarget in arrSelectPlayers)
            {
                // The unit that took the original hit is never splashed again.
                if (idSplashTarget == idHurtTarget)
                {
                    continue;
                }

                // Rounded up: 0.4 * 52 = 20.8 gives 21.
                int nSplashDamage = Mathf.CeilToInt(splashRatio() * nHurtValue);

                battleServer.player.PlayerDataBase splashPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idSplashTarget);
                // When a unit has no player data, the unreduced amount is still sent.
                if (splashPlayerData != null)
                {
                    nSplashDamage = (int)splashPlayerData.hurtSuck(ESkillDamageType.eState, nSplashDamage);
                    nSplashDamage = (int)splashPlayerData.hurtImmunity(ESkillDamageType.eState, nSplashDamage);
                }

                if (nSplashDamage > 0)
                {
                    BattleEventArgs eArgs = BattleEventArgs.GetOne();
                    eArgs.iData1 = idPlayer;
                    eArgs.iData2 = idSplashTarget;
                    eArgs.iData3 = nSplashDamage;
                    eArgs.iData4 = _idSkill;
                    eArgs.bData1 = false; 
                    eArgs.bData2 = false;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, eArgs, true);
                }
            }

            // Splash does not change the damage of the original hit.
            return nHurtValue;
        }

        private bool splashTargetSelect(int idTarget)
        {
            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if (target == null || Singleton<Battle3DManager>.getInstance().BattlePlayerMgr == null || _firstPlayerCtrl == null)
            {
                return false;
            }
            Transform trfmTarget = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
            if (trfmTarget == null)
            {
                return false;
            }
            Vector3 vecDiff = trfmTarget.position - _firstPlayerCtrl.transform.position;

            // Vector3.Angle is in degrees from 0 to 180, so an angle of 90 accepts up to 45 on
            // either side.
            if (Vector3.Angle(_firstPlayerCtrl.transform.forward, vecDiff) > (effectiveAngle()/2.0f))
            {
                return false;
            }

            float nDistance = Vector3.Distance(_firstPlayerCtrl.transform.position, trfmTarget.position);
            // The radius test is strict and uses full 3D distance.
            if ((target.UserCamp == _eSelectCamp) &&
                target.PlayerType == EBattlePlayerType.eMonster &&
                nDistance < effectiveRadius())
            {
                return true;
            }

            return false;
        }

        public override void clear()
        {
            base.clear();
            // Called after base.clear, so no reference to the controller outlives the state.
            _firstPlayerCtrl = null;
        }
    }
}
