/*
 * Implements a passive skill whose trigger is chosen by _eCastType. Start finds the owner's normal
 * attack, then either requests the skill at once or registers one battle-event handler; each
 * handler filters its event and, on a match, calls sendSkillNextStageReq with eNone, while
 * OnDestroy unregisters all of them. The start, cast-start and end handlers move the skill through
 * its stages with no animation, ending with a hit request for skills that are not multi-scope.
 * Handlers read _objSkillDyna, which is set only when the skill start handler runs, and ignore
 * events until then.
 */
using UnityEngine;
using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using Utils;
using asset;
using battleClient;

namespace battleClient.skillBehaviour
{
    //被动技能
    public class PassiveSkillBehaviour : SkillBehaviourBase
    {

        /// <summary>
        /// Selects which event triggers the skill; Start reads it once.
        /// </summary>
        public ESkillCastType _eCastType = ESkillCastType.eEnterSence;

        /// <summary>
        /// UUID of the owner's normal attack, found by saveNormalSkill; it stays 0 if none is
        /// found.
        /// </summary>
        private int _idNormalSkill;
        
        public override void onSkillStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;

            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eStart);
        }

        public override void onSkillCastStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
            // With no animation, the player is set idle at once and the cast stage is requested
            // immediately.
            _eActionStage = ECastActionStage.eNone;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;

            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);

        }

        public override void onSkillEndEventHandle(SkillDynamicObject skillInfo)
        {
            base.onSkillEndEventHandle(skillInfo);
            // Multi-scope skills send no hit request here; all others send one for _idTarget,
            // tagged with the eEnd stage.
            if (skillInfo != null && skillInfo.CfgData.eTargetScopeType != ESKillTargetScopeType.eMulti)
            {
                BattleEventArgs args = BattleEventArgs.GetOne();
                args.iData1 = this.UUIDSkill;
                args.iData2 = _idTarget;
                args.skillStage = ESkillStage.eEnd;
                uint nHitEventID = BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST;         //目标命中事件,由动作事件触发
                BattleEventsManager.CallEvent(nHitEventID, args);
            }
        }


        private void onEnemyPlayerDeadEventHandle(BattleEventArgs args)
        {
            int idDeadPlayer = args.iData1;
            if (_objSkillDyna == null)
                return;
            int idCastPlayer = _objSkillDyna.idPlayer;      //技能拥有者

            PlayerDataManager mgrPlayer = Battle3DManager.getInstance().PlayerDataMgr;
            PlayerDataBase deadPlayerData = mgrPlayer.getPlayerData(idDeadPlayer);
            PlayerDataBase castPlayerData = mgrPlayer.getPlayerData(idCastPlayer);
            // Triggers only when the dead player is in a different camp from the owner; if either
            // player is missing from PlayerDataMgr, nothing happens.
            if (deadPlayerData != null && castPlayerData != null && deadPlayerData.UserCamp != castPlayerData.UserCamp)
            {
                sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);
            }
        }

        private void onFriendPlayerDeadEventHandle(BattleEventArgs args)
        {

            int idDeadPlayer = args.iData1;               //死掉的人
            if (_objSkillDyna == null)
                return;
            int idCastPlayer = _objSkillDyna.idPlayer;      //技能拥有者

            // The owner's own death is excluded, so only the death of a same-camp ally triggers.
            if (idDeadPlayer == idCastPlayer)
                return;

            PlayerDataManager mgrPlayer = Battle3DManager.getInstance().PlayerDataMgr;
            PlayerDataBase deadPlayerData = mgrPlayer.getPlayerData(idDeadPlayer);
            PlayerDataBase castPlayerData = mgrPlayer.getPlayerData(idCastPlayer);
            if (deadPlayerData != null && castPlayerData != null && deadPlayerData.UserCamp == castPlayerData.UserCamp)
            {
                sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);

            }
        }

        private void onSelfPlayerDeadEventHandle(BattleEventArgs args)
        {
            int idDeadPlayer = args.iData1;               //死掉的人
            if (_objSkillDyna == null)
                return;

            int idCastPlayer = _objSkillDyna.idPlayer;      //技能拥有者

            // Only the owner's death counts, and only while the owner's data still exists.
            if (idDeadPlayer != idCastPlayer)
                return;

            PlayerDataManager mgrPlayer = Battle3DManager.getInstance().PlayerDataMgr;
            PlayerDataBase castPlayerData = mgrPlayer.getPlayerData(idCastPlayer);
            if (castPlayerData != null)
            {
                sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);
            }
        }


        private void onSkillHitTargetEventHandle(BattleEventArgs args)
        {
            int iSkillUUID = args.iData1;
            int idTarget = args.iData2;

            // Only hits whose skill UUID equals _idNormalSkill count.
            if (_idNormalSkill != iSkillUUID)
                return;


            // The hit player may become the new target before the hit request for this skill is
            // sent with stage eEnd.
            checkSkillTarget(idTarget);

            BattleEventArgs argHurt = BattleEventArgs.GetOne();
            argHurt.iData1 = this.UUIDSkill;
            argHurt.iData2 = _idTarget;
            argHurt.skillStage = ESkillStage.eEnd;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, argHurt);
        }

        private void onPlayerHurtEventHandle(BattleEventArgs args)
        {
            int idSkill = args.iData1;
            int idTargetPlayer = args.iData2;
            int iResult = args.iData3;

            ESkillStage stage = args.skillStage;
            bool bHitBack = args.bData1;               //是否反击
            bool bResultDead = args.bData2;              //伤害结果		

            // Fatal hurts and negative results never trigger the skill.
            if (bResultDead || iResult < 0)
            {
                return;
            }

            // Only damage taken by the skill owner triggers the passive.
            if (_objSkillDyna == null || idTargetPlayer != _objSkillDyna.idPlayer)
                return;

            // checkSkillTarget receives the hurt player's id, which is the owner's id here.
            checkSkillTarget(idTargetPlayer);

            sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);

        }

        private void onPlayerSkillCastEventHandle(BattleEventArgs args)
        {
            // Ignores passive skills and skills cast by other players; it triggers only when the
            // cast skill's UUID is in the skill list of the player controlled by _csPlayerCtrl.
            SkillDynamicObject dynSkill = args.skillDyn;
            //检验对象是否为空
            if (dynSkill == null || _objSkillDyna == null)
                return;

            //自己不被动
            if (dynSkill.isPassiveSkill())
                return;

            //Player人对象
            if (dynSkill.idPlayer != _objSkillDyna.idPlayer)
                return;

            //玩家是否存在（检验玩家是否已存在）
            PlayerDataBase _playerDb = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_csPlayerCtrl.idPlayer);
            if (_playerDb == null)
                return;

            //技能集合依据技能编号，判断被完成触发对象是否为玩家释放的技能中指定触发的技能
            if (_playerDb.SkillList.Contains(dynSkill.UUID))
            {
                sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);
            }

        }


        private void saveNormalSkill()
        {
            if (_csPlayerCtrl == null)
                return;
            var _playerDb = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_csPlayerCtrl.idPlayer);
            if (_playerDb == null)
                return;
            var skillDynDataMgr = Battle3DManager.getInstance().SkillDynDataMgr;
            // The first skill in list order whose dynamic object reports a normal attack wins:
            // with a list of [5, 9] where both are normal attacks, 5 is stored.
            foreach (int skillUUID in _playerDb.SkillList)
            {
                SkillDynamicObject skillDyn = skillDynDataMgr.getSkillDynObj(skillUUID);

                if (skillDyn.isNormalAtkSkill())
                {
                    _idNormalSkill = skillUUID;
                    return;
                }

            }
        }

        /// <summary>
        /// //检测技能目标,重新选择目标
        /// </summary>
        /// <param name="idTarget"></param>
        private void checkSkillTarget(int idTarget)
        {
            if (_objSkillDyna == null)
                return;

            SkillDataItem cfgData = _objSkillDyna.CfgData;

            ETargetSelectType eTarget = cfgData.eStartTargetType;
            ESKillTargetScopeType eScope = cfgData.eTargetScopeType;

            // eSelf clears the target to 0; eEnemy with eNone or eSingle scope takes the given id;
            // any other combination leaves _idTarget unchanged.
            if (eTarget == ETargetSelectType.eSelf)
            {
                //重新设置目标
                _idTarget = 0;
                return;
            }

            if (eTarget == ETargetSelectType.eEnemy)
            {
                if (eScope == ESKillTargetScopeType.eNone || eScope == ESKillTargetScopeType.eSingle)
                {
                    this._idTarget = idTarget;
                    return;
                }
            }
        }

        /// <summary>
        /// Only sector ranges produce an area; other area types do nothing.
        /// </summary>
        protected void addPermanentColliderArea()
        {
            string strPath = "";
            if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eSector)
            {
                strPath = "Prefabs/CircleCollider";

                GameObject prefab = AssetManager.getInstance().loadPrefab(strPath, true);

                // Needs the bp_root bind point on the model: its position becomes the sector
                // origin, while the object itself is parented under the player.
                Transform tansRoot = _csPlayerCtrl.ModelData.getBp("bp_root");

                GameObject objEffect = GameObject.Instantiate(prefab) as GameObject;
                objEffect.transform.parent = _csPlayerCtrl.transform;

                //Area类型（Sector扇形）
                SectorAreaBehaviour cobAreaBevh = objEffect.AddComponent<SectorAreaBehaviour>();
                cobAreaBevh.eEffectiveStage = ESkillStage.eEnd;
                cobAreaBevh.DynSkillObj = _objSkillDyna;
                cobAreaBevh.TfPlayer = _csPlayerCtrl.transform;
                cobAreaBevh.Forward = this._csPlayerCtrl.transform.forward;
                cobAreaBevh.Angle = this._objSkillDyna.CfgData.objRange.SectorAngle;
                cobAreaBevh.Position = tansRoot.position;
                cobAreaBevh.Radius = _objSkillDyna.CfgData.objRange.Radius;

                // A collider time of about zero keeps the area with no time limit; otherwise that
                // time becomes its Duration.
                if (LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
                {
                    //一直存在
                    cobAreaBevh.BehaviourType = SectorAreaBehaviour.EBehaviourType.eNone;
                }
                else
                {
                    cobAreaBevh.BehaviourType = SectorAreaBehaviour.EBehaviourType.eTime;
                    cobAreaBevh.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                }
            }

        }

        /// <summary>
        /// Awake runs before Start, so _eCastType is eEnterSence when Start reads it unless
        /// something assigns it in between.
        /// </summary>
        public void Awake()
        {
            _eCastType = ESkillCastType.eEnterSence;
        }



        // Use this for initialization
        public override void Start()
        {
            base.Start();

            // The normal attack must be known before the eNormalAttack handler can match hit
            // events.
            saveNormalSkill();

            // eEnterSence requests the skill at once; each other listed value registers exactly
            // one handler, and a value not listed registers none.
            if (_eCastType == ESkillCastType.eEnterSence)
            {
                sendSkillNextStageReq(this.UUIDSkill, ESkillStage.eNone);
            }
            else if (_eCastType == ESkillCastType.eEnemyDead)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, onEnemyPlayerDeadEventHandle);
            }
            else if (_eCastType == ESkillCastType.eFriendDead)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, onFriendPlayerDeadEventHandle);
            }
            else if (_eCastType == ESkillCastType.eSelfDead)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, onSelfPlayerDeadEventHandle);
            }
            else if (_eCastType == ESkillCastType.eNormalAttack)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.SKILL_HIT_TARGET, onSkillHitTargetEventHandle);
            }
            else if (_eCastType == ESkillCastType.eDamaged)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT, onPlayerHurtEventHandle);
            }
            else if (_eCastType == ESkillCastType.eSkill)
            {
                BattleEventsManager.RegisterEvent(BattleEventID.SKILL_CAST_START, onPlayerSkillCastEventHandle);               //技能释放开始
            }
        }

        public void OnDestroy()
        {
            // Every handler is removed, no matter which one Start registered.
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DEAD, onEnemyPlayerDeadEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DEAD, onFriendPlayerDeadEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DEAD, onSelfPlayerDeadEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_HIT_TARGET, onSkillHitTargetEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_HURT, onPlayerHurtEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_CAST_START, onPlayerSkillCastEventHandle);
            return;
        }
    }
}
