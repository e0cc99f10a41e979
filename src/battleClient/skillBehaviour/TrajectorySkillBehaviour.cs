/*
 * Drives a client skill that fires one reusable projectile object from the caster.
 * onSkillStartEventHandle checks or replaces the target of single-target skills and requests the
 * start stage. onSkillCastStartEventHandle plays a random animation, spawns the matching cast
 * effect and starts a coroutine that requests the cast stage at the animation event chosen by
 * _eTrajEffectStartTime. onSkillTrajStartEventHandle then rearms the trajectory object built in
 * initSkillEffectObjects, configures its movement behaviour, trigger collider and target, and
 * requests the trajectory stage; trajectoryEnd hides it again. _nActionIdx ties the chosen
 * animation to its cast effect and launch bind point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using asset;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using battleServer.target;
using DG.Tweening;
using player;
using UnityEngine;
using Object = UnityEngine.Object;
using Utils;

namespace battleClient.skillBehaviour
{
    public class TrajectorySkillBehaviour : SkillBehaviourBase
    {
        public List<int> _animationList;
        protected GameObject _objEffectTraj;
        public string _castEffectName = "";
        public string _castEffectName2 = "";
        public string _trajEffectName = "";
        /// <summary>
        /// Chooses which animation event ("10000", "end" or "start") sends the cast-stage request
        /// in animationEventHandle.
        /// </summary>
        public ETrajEffectStartTime _eTrajEffectStartTime = ETrajEffectStartTime.eAnimKeyFrame;
        /// <summary>
        /// Launch bind point for each animation, picked by _nActionIdx; an index past the end falls
        /// back to an empty bind point name.
        /// </summary>
        public List<string> _trajEffectStartBindPointList;
        public string _castEffectBindPoint = "";
        public string _hitEffectBindPoint = "";
        public ETrajTargetType _trajTargetType;
        protected int _idAnim;
        /// <summary>
        /// Copied into the trajectory behaviour's fSpeed on every launch.
        /// </summary>
        public float _trajSpeed = 15f;
        protected GameObject _objEffectCast;
        protected GameObject _objEffectCast2;
        /// <summary>
        /// Index of the animation drawn at cast start, reused to pick the cast effect and the
        /// launch bind point.
        /// </summary>
        protected int _nActionIdx;
        /// <summary>
        /// Preloaded cast effects, in the order _castEffectName then _castEffectName2, filled by
        /// initSkillEffectObjects.
        /// </summary>
        protected List<GameObject> _castEffects = new List<GameObject>();

        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem cfgItem = skillInfo.CfgData;
            ESKillTargetScopeType targetScopeType = cfgItem.eTargetScopeType;
            float maxDis = cfgItem.objRange.getFireDistance();
            // Only single-target skills check their target; area skills go straight to the start
            // request.
            if (targetScopeType == ESKillTargetScopeType.eSingle)
            {
                // A kept target is replaced by the nearest valid one when it is dead, has no
                // transform, or is beyond fire distance, e.g. fire distance 8 and a target 9 units
                // away triggers a new search.
                if (_idTarget != 0)
                {
                    ETargetSelectType selectType = cfgItem.eStartTargetType;
                    PlayerDataBase playerData =
                        Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                    if (playerData != null && playerData.isDead())
                    {
                        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(selectType, EBattlePlayerType.eNone, maxDis);
                    }
                    else
                    {
                        Transform trfm = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                        if (trfm == null)
                        {
                            _idTarget = _csPlayerCtrl.getNearestTargetPlayer(selectType, EBattlePlayerType.eNone, maxDis);
                        }
                        else
                        {
                            Vector3 trfmPosition = trfm.position;
                            if (Vector3.Distance(_csPlayerCtrl.transform.position, trfmPosition) > maxDis)
                            {
                                _idTarget = _csPlayerCtrl.getNearestTargetPlayer(selectType, EBattlePlayerType.eNone,
                                    maxDis);
                            }
                        }
                    }
                }
                else
                {
                    ETargetSelectType startTargetType = cfgItem.eStartTargetType;
                    _idTarget = _csPlayerCtrl.getNearestTargetPlayer(startTargetType, EBattlePlayerType.eNone, maxDis);
                }

                // The cast is dropped only when no target was found, the skill is not a normal
                // attack and the config forces a goal; otherwise it proceeds without a target.
                if (_idTarget == 0 && !_objSkillDyna.isNormalAtkSkill() && cfgItem.iGoalNeed == (int) ETargetGoalType.eForce)
                {
                    _objSkillDyna.reset();
                    return;
                }
            }


            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            // 401 is used when no list is set; otherwise a random entry replaces it and its index
            // is kept in _nActionIdx.
            _idAnim = 401;
            _nActionIdx = 0;
            if (_animationList != null && _animationList.Count > 0)
            {
                _nActionIdx = UnityEngine.Random.Range(0, _animationList.Count);
                _idAnim = _animationList[_nActionIdx];
            }

            // Only positive target ids make the caster turn.
            if (_idTarget > 0)
            {
                Transform trfm = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                _csPlayerCtrl.LookAt(trfm);
            }

            Model modelData = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            modelData.playAnimationsAndReset(new[] { _idAnim }, 0, 0.3f);
            List<ModelAnimationEventData> events = modelData.getAnimEvents(_idAnim);
            // A clip with no events borrows the event list of animation 301 so the stage requests
            // still fire.
            if (events.Count == 0)
            {
                events = modelData.getAnimEvents(301);
            }

            // Started by method name, so animationEventHandle must keep its name and signature.
            StartCoroutine("animationEventHandle", events);

            // 播放技能动作音效，如果行为脚本没有处理，则通用处理
            playerSoundEffect(gameObject,_strActionSoundList,skillInfo.UUID,_fActionSoundDelay);

            Transform castTrfm = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
            // The cast effect at the animation's index is used when one exists, else the first
            // one, e.g. three animations and one effect always use entry 0. Each copy is left
            // unparented at the bind point and destroys itself after 2 seconds.
            if (_castEffects.Count > 0)
            {
                int m = 0;
                if (_nActionIdx < _castEffects.Count)
                {
                    m = _nActionIdx;
                }

                GameObject obj = _castEffects[m];
                if (obj != null)
                {
                    GameObject objInstance = Object.Instantiate<GameObject>(obj, castTrfm.position,
                        _csPlayerCtrl.transform.rotation);
                    if (objInstance != null)
                    {
                        AutoDestroy delayAutoDestroy = objInstance.AddComponent<AutoDestroy>();
                        delayAutoDestroy.Duration = 2f;
                    }
                }
            }

            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
        }

        /// <summary>
        /// Waits the gap between consecutive event times, which is not clamped at 0 here, then sets
        /// the swing stage for "start", "10000" and "end". The cast-stage request is sent only at
        /// the event matching _eTrajEffectStartTime, and "end" also returns the caster to idle.
        /// </summary>
        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float preTime = 0.0f;
                foreach (ModelAnimationEventData eventData in events)
                {
                    yield return new WaitForSeconds(eventData.fTime - preTime);
                    preTime = eventData.fTime;
                    if (eventData.strEventName == "10000")
                    {
                        _eActionStage = ECastActionStage.eBackSwing;
                        if (_eTrajEffectStartTime == ETrajEffectStartTime.eAnimKeyFrame)
                        {
                            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                        }
                    }
                    else if (eventData.strEventName == "end")
                    {
                        _eActionStage = ECastActionStage.eNone;
                        _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                        if (_eTrajEffectStartTime == ETrajEffectStartTime.eAnimEnd)
                        {
                            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                        }
                    }
                    else if (eventData.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;
                        if (_eTrajEffectStartTime == ETrajEffectStartTime.eSkillStart)
                        {
                            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reuses one trajectory object instead of spawning a new one: it is placed at the launch
        /// bind point, its effect is replayed, and a kinematic, gravity-free Rigidbody, a trigger
        /// BoxCollider and a TrajectoryAreaBehaviour are added only when missing.
        /// </summary>
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            string bindPoint = "";
            if (_nActionIdx < _trajEffectStartBindPointList.Count)
            {
                bindPoint = _trajEffectStartBindPointList[_nActionIdx];
            }

            Transform startTrfm = _csPlayerCtrl.ModelData.getBp(bindPoint);
            GameObject objTrajectory = _objEffectTraj;
            // Without a trajectory object the launch is skipped and no trajectory-stage request is
            // sent.
            if (objTrajectory == null)
                return;
            objTrajectory.transform.position = startTrfm.position;
            objTrajectory.transform.rotation = startTrfm.rotation;
            UtilTools.ReplayEffect(objTrajectory.transform);
            Rigidbody line = objTrajectory.GetComponent<Rigidbody>();
            if (line == null)
            {
                line = objTrajectory.AddComponent<Rigidbody>();
            }

            line.useGravity = false;
            line.isKinematic = true;
            // newTrajectory becomes true only when the behaviour is already on the object from an
            // earlier launch, and then ReStart runs after all fields are set.
            bool newTrajectory = false;
            TrajectoryAreaBehaviour trajectoryAreaBehaviour = objTrajectory.GetComponent<TrajectoryAreaBehaviour>();
            if (trajectoryAreaBehaviour == null)
            {
                trajectoryAreaBehaviour = objTrajectory.AddComponent<TrajectoryAreaBehaviour>();
            }
            else
            {
                newTrajectory = true;
            }

            trajectoryAreaBehaviour.TfPlayer = transform;
            trajectoryAreaBehaviour.TfStart = startTrfm;
            trajectoryAreaBehaviour.DynSkillObj = _objSkillDyna;
            trajectoryAreaBehaviour.fSpeed = _trajSpeed;
            trajectoryAreaBehaviour.eEffectiveStage = _eEffectiveStage;
            trajectoryAreaBehaviour.trajectoryEndCallBack += trajectoryEnd;
            // The object must survive hits because it is hidden and reused rather than rebuilt.
            trajectoryAreaBehaviour.bDestroySelfWhenHitTarget = false;
            BoxCollider boxCollider = objTrajectory.GetComponent<BoxCollider>();
            if (boxCollider == null)
            {
                boxCollider = objTrajectory.AddComponent<BoxCollider>();
            }

            boxCollider.isTrigger = true;
            // Single-target launches use a 1x1x1 trigger shifted half a unit back. With a live
            // target it flies in eFixed mode to the target's hit bind point, or to the target's
            // root when getBp returns null; otherwise it flies fire distance in eOneDyn mode.
            if (_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
            {
                boxCollider.size = new Vector3(1f, 1f, 1f);
                boxCollider.center = new Vector3(0f, 0f, -0.5f);
                Transform trfm = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                BattlePlayerController playerCtrl =
                    Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getBattlePlayerController(_idTarget);
                if (trfm != null && playerCtrl != null)
                {
                    Model targetPlayerModel = playerCtrl.ModelData;
                    Transform tfTarget = trfm;
                    if (targetPlayerModel != null)
                    {
                        tfTarget = targetPlayerModel.getBp(_hitEffectBindPoint) ?? trfm;
                    }

                    trajectoryAreaBehaviour.eTargetType = ETrajTargetType.eFixed;
                    trajectoryAreaBehaviour.TfTarget = tfTarget;
                    trajectoryAreaBehaviour.idTarget = _idTarget;
                }
                else
                {
                    trajectoryAreaBehaviour.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
                    trajectoryAreaBehaviour.eTargetType = ETrajTargetType.eOneDyn;
                }
            }
            else
            {
                // Area launches widen the box to the configured width, e.g. width 3 gives a 3x1x1
                // trigger, and fly fire distance in eDyn mode.
                float width = _objSkillDyna.CfgData.objRange.Width;
                boxCollider.size = new Vector3(width, 1f, 1f);
                boxCollider.center = new Vector3(0f, 0f, -0.5f);
                trajectoryAreaBehaviour.eTargetType = ETrajTargetType.eDyn;
                trajectoryAreaBehaviour.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
                _dynTrajectionRotation = _csPlayerCtrl.transform.rotation;
            }

            if (newTrajectory)
            {
                trajectoryAreaBehaviour.ReStart();
            }

            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }

        /// <summary>
        /// On each hit, after the base handling, a CAMERA_SHAKE event carries the configured amount
        /// and time when _bCameraShake is set.
        /// </summary>
        public override void onSkillHitTarget(int idTarget)
        {
            base.onSkillHitTarget(idTarget);
            if (_bCameraShake)
            {
                BattleEventArgs param = BattleEventArgs.GetOne();
                param.pos1 = _v3ShakeAmount;
                param.fData1 = _fShakeTime;
                BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, param);
            }
        }

        /// <summary>
        /// Runs through trajectoryEndCallBack and only deactivates the object, so the next launch
        /// can reuse it.
        /// </summary>
        protected virtual void trajectoryEnd(SkillDynamicObject skillInfo)
        {
            if (_objEffectTraj != null)
            {
                _objEffectTraj.SetActive(false);
            }
        }

        /// <summary>
        /// Overridden with an empty body, so the base end handling does not run for this skill.
        /// </summary>
        public override void onSkillEndEventHandle(SkillDynamicObject skillInfo)
        {
        }
        private Quaternion _dynTrajectionRotation;

        public override void Start()
        {
            base.Start();
        }
        
        /// <summary>
        /// The trajectory object is created unparented, so it is not destroyed with this component
        /// unless done here.
        /// </summary>
        public void OnDestroy()
        {
            if (_objEffectTraj != null)
            {
                Destroy(_objEffectTraj);
            }
        }

        /// <summary>
        /// Cast effects are added only for non-empty names. The trajectory prefab is copied once,
        /// moved to the Bullets layer and kept inactive until launch. Without a preload manager, an
        /// empty GameObject named from the effect name and skill type is created so launches still
        /// have an object to place.
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            if (Singleton<Battle3DManager>.getInstance().preloadMgr != null)
            {
                if (!_castEffectName.Equals(""))
                {
                    _objEffectCast = Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                    if (_objEffectCast != null)
                    {
                        _castEffects.Add(_objEffectCast);
                    }
                }

                if (!_castEffectName2.Equals(""))
                {
                    _objEffectCast2 = Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName2);
                    if (_castEffectName2 != null)
                    {
                        _castEffects.Add(_objEffectCast2);
                    }
                }

                GameObject preObjTrajectory =
                    Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_trajEffectName);
                _objEffectTraj = Instantiate(preObjTrajectory);
                UtilTools.SetLayerRecursive(_objEffectTraj,LayerMask.NameToLayer("Bullets"));
                _objEffectTraj.SetActive(false);
            }

            if (_objEffectTraj == null)
            {
                _objEffectTraj = new GameObject(_trajEffectName + ", " + _idSkillType);
            }
        }
    }
}
