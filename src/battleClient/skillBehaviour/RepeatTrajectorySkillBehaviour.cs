/*
 * Plays the client side of a skill that fires a set number of projectiles at fixed intervals. The
 * start handler picks a target for single-target skills, resets the shot counters and may roll a
 * random shot count. The cast handler faces the target and plays the cast animation and effect,
 * then reports the cast stage: at once in looping-action mode, or at the animation's "10000" event
 * otherwise. The trajectory handler schedules createTrajectory through Invoke; each call spawns
 * and counts one projectile, and skillEnd runs when all are fired or the target dies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using player;
using battleClient.skillBehaviour;
using battleServer.database;
using battleServer.skill;
using battleClient.playerControl;
using battleBaseDefine;
using battleServer.player;
using battleServer;

namespace battleClient.skillBehaviour
{//重复弹道类型技能“啪虎，凌波微步”
    public class RepeatTrajectorySkillBehaviour : SkillBehaviourBase
    {//高射炮
        /// <summary>
        /// Names of preloaded effect prefabs, resolved into _objEffectCast and _objEffectTraj by
        /// initSkillEffectObjects. The cast bind point is looked up on the caster's model, the hit
        /// bind point on the target's model.
        /// </summary>
        public string _castEffectName = "";
        public string _trajEffectName = "";
        public string _castEffectBindPoint = "";
        public string _hitEffectBindPoint = "";
        /// <summary>
        /// Passed unchanged to each projectile's TrajectoryAreaBehaviour.fSpeed.
        /// </summary>
        public float _trajSpeed = 15.0f; 						//弹道飞行速度
        /// <summary>
        /// One animation is picked at random from this list for each cast. Its index, _nActionIdx,
        /// also selects the matching entry of _trajEffectStartBindPointList, so the two lists are
        /// read in parallel.
        /// </summary>
        public List<int> _animationList;            //同时动作列表
        public List<string> _trajEffectStartBindPointList;//弹道效果起始挂接点
        public ETrajTargetType _trajTargetType; 				//弹道目标类型（静态目标，动态目标）

        /// <summary>
        /// Used as set unless IsRandom is true, in which case onSkillStartEventHandle overwrites it
        /// on every cast.
        /// </summary>
        public int _trajectoryTimes;									//弹道飞行次数
        public float _trajectoryInteval = 0.2f;						//弹道飞行间隔

        public bool IsRandom;
        /// <summary>
        /// Lower and upper bounds for the random shot count, used when IsRandom is true. The upper
        /// bound is exclusive because System.Random.Next is used, so {3, 6} yields 3, 4 or 5. When
        /// IsRandom is set, the array needs at least two elements.
        /// </summary>
        public int[] RandomRange;
        /// <summary>
        /// When true, the cast animation loops for the whole volley. The cast stage is reported
        /// without waiting for animation events, every shot is scheduled at once, and the cast
        /// effect lives for the length of the volley.
        /// </summary>
        public bool _isRepeatAction;

        /// <summary>
        /// Prefabs fetched from the preload manager; each cast or shot clones one of them.
        /// </summary>
        protected GameObject _objEffectTraj;
        protected GameObject _objEffectCast;

        protected int _idAnim;
        protected int _nActionIdx;

        protected int _curTrajectoryStartTimes; //已经发射弹道数量
        protected int _curTrajectoryEndTimes; //弹道已经结束数量订
        protected bool _isLastActionEvent;  //是否进行了最后一个动画事件（某些技能会中断施法读条）
        private bool _bTrajectoryStage;
        private readonly System.Random _rnd = new System.Random();


        /// <summary>
        /// For single-target skills, the nearest valid target within fire distance is chosen. A
        /// result of 0 means none was found: the skill object is reset and the method returns
        /// without reporting the start stage. Area skills skip selection and keep the current
        /// _idTarget.
        /// </summary>
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem skillConfig = skillInfo.CfgData;

            if (skillConfig.eTargetScopeType == ESKillTargetScopeType.eSingle)
            {
                ETargetSelectType eTargetType = skillConfig.eStartTargetType;

                _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, skillConfig.objRange.getFireDistance());

                if (_idTarget == 0)
                {//没有选取到合适的目标
                    _objSkillDyna.reset();
                    return;
                }
            }

            _objCastEffect = null;

            // Per-cast state is reset here so that counts from a previous cast do not leak into
            // this one.
            _bTrajectoryStage = true;
            _curTrajectoryStartTimes = 0;
            _curTrajectoryEndTimes = 0;
            _isLastActionEvent = false;

            if (IsRandom)
            {
                // The roll happens once per cast. For example, RandomRange {2, 5} gives 2, 3 or 4
                // shots.
                _trajectoryTimes = _rnd.Next(RandomRange[0], RandomRange[1]);
            }

            // 发送技能阶段表现完成信息
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);

        }

        //施法起始阶段
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {

            // Default animation when _animationList is null or empty; _nActionIdx then stays 0
            // and picks the first start bind point.
            _idAnim = 401;
            _nActionIdx = 0;

            if (_animationList != null && _animationList.Count > 0)
            {
                // The integer overload of UnityEngine.Random.Range excludes its upper bound, so
                // the index always falls within 0..Count-1.
                _nActionIdx = UnityEngine.Random.Range(0, _animationList.Count);
                _idAnim = _animationList[_nActionIdx];
            }

            //施法朝向
            Transform transTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            _csPlayerCtrl.LookAt(transTarget);


            Model model = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            
            List<ModelAnimationEventData> eventList = null;

            if (_isRepeatAction)
            {
                model.playAnimation(_idAnim, WrapMode.Loop, 1f, 0.3f);

                //直接进入到下一阶段，因为重复动作不需要等待动画事件回调
                sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
            }
            else
            {
                // If the chosen animation has no events, the events of animation 301 are used
                // instead. animationEventHandle then walks them to decide when to report the cast
                // stage and when to go idle.
                model.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
                eventList = model.getAnimEvents(_idAnim);
                if (eventList.Count == 0)
                {
                    eventList = model.getAnimEvents(301);
                }
                StartCoroutine("animationEventHandle", eventList);
            }
            
            SkillBehaviourBase.playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            Transform tfStart = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
            //添加施法特效
            if (_objEffectCast != null)
            {
                // The cast effect spawns at the caster's cast bind point with the caster's
                // rotation.
                GameObject objCastEffect = GameObject.Instantiate(_objEffectCast, tfStart.position, _csPlayerCtrl.transform.rotation) as GameObject; ;

                _objCastEffect = objCastEffect;
                if (objCastEffect != null)
                {
                    // In one-shot mode the effect lives for 2 s. In looping mode it spans the
                    // volley: 5 shots at 0.2 s gives 1.0 s. The destroy callback clears
                    // _objCastEffect so later cleanup does not touch a destroyed object.
                    float fDuration = 2;
                    if (_isRepeatAction)
                    {
                        fDuration = _trajectoryTimes * _trajectoryInteval;
                    }
                    AutoDestroy desComp = objCastEffect.AddComponent<AutoDestroy>();
                    desComp.Duration = fDuration;
                    desComp.onDestroyEvent += OnEffectDestoryEvent;
                }
            }
        }

        void OnEffectDestoryEvent()
        {
            _objCastEffect = null;
        }

        /// <summary>
        /// Each wait is the gap between consecutive event times, so every fTime is an offset from
        /// the coroutine's start and the list is walked in ascending order. "10000" sets
        /// _isLastActionEvent and reports the cast stage. "end" returns the caster to idle only if
        /// "10000" was already seen.
        /// </summary>
        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            float fTime = 0;
            if (events != null)
            {
                foreach (ModelAnimationEventData v in events)
                {
                    yield return new WaitForSeconds(v.fTime - fTime);

                    fTime = v.fTime;

                    if (v.strEventName == "10000") //可以执行下一阶段
                    {
                        _isLastActionEvent = true;
                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                    }
                    else if (v.strEventName == "end")
                    {
                        //重复动作模式需单独处理动画结束事件
                        if(_isRepeatAction)
                        {
                            yield return null;
                        }

                        if (_isLastActionEvent)
                        {
                            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Puts Unity's global time scale back to normal speed.
        /// </summary>
        private void timeScaleTest()
        {
            Time.timeScale = 1;
        }

        //弹道开始阶段
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // With zero shots, the trajectory stage is reported straight away and nothing is
            // spawned.
            if (_trajectoryTimes == 0)
            {
                skillEnd();
                return;
            }

            if(_isRepeatAction)
            {
                // All shots are scheduled up front. With 5 shots at 0.2 s, createTrajectory runs
                // at 0, 0.2, 0.4, 0.6 and 0.8 s.
                for (int j = 0; j < _trajectoryTimes; j++)
                {
                    Invoke("createTrajectory", _trajectoryInteval * j);
                }
            }
            else
            {
                // If the "10000" event has been seen, only the remaining shots are scheduled: 5
                // total with 1 already fired gives 4 calls at 0, 0.2, 0.4 and 0.6 s. Otherwise a
                // single shot fires now.
                if(_isLastActionEvent)
                {
                    for (int j = 0; j < (_trajectoryTimes - _curTrajectoryStartTimes) ; j++)
                    {
                        Invoke("createTrajectory", _trajectoryInteval * j);
                    }
                }
                else
                {
                    createTrajectory();
                }
            }
        }

        protected void createTrajectory()
        {
            ESKillTargetScopeType eScopeType = _objSkillDyna.CfgData.eTargetScopeType;

            // If a single-target skill's target is gone or dead, skillEnd cancels the pending
            // shots and the skill ends without spawning.
            if (eScopeType == ESKillTargetScopeType.eSingle)
            {
                // 目标已经死亡就结束技能表现
                PlayerDataBase dataBase = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                if (dataBase == null || dataBase.isDead())
                {
                    skillEnd();
                    return;
                }
            }

            //目标挂接点索引
            string strTrajStartBindPoint = "";
            // Falls back to the empty bind-point name when the list has no entry for the chosen
            // animation index.
            if (_nActionIdx < _trajEffectStartBindPointList.Count)
            {
                strTrajStartBindPoint = _trajEffectStartBindPointList[_nActionIdx];
            }

            Transform tfStart = _csPlayerCtrl.ModelData.getBp(strTrajStartBindPoint);
            
            // 创建弹道特效
            GameObject obj = GameObject.Instantiate(_objEffectTraj, tfStart.position, transform.rotation) as GameObject;
            if (obj != null)
            {
                // Unity sends trigger messages only when a Rigidbody is involved. Making it
                // kinematic with no gravity keeps physics from moving the projectile, leaving
                // motion to TrajectoryAreaBehaviour.
                Rigidbody rigid = obj.AddComponent<Rigidbody>();
                rigid.useGravity = false;
                rigid.isKinematic = true;

                TrajectoryAreaBehaviour comp = obj.AddComponent<TrajectoryAreaBehaviour>();
                comp.TfPlayer = transform;
                comp.TfStart = tfStart;
                comp.DynSkillObj = _objSkillDyna;
                comp.fSpeed = _trajSpeed;
                comp.eEffectiveStage = _eEffectiveStage;

                // Assignment replaces any earlier handler, so trajectoryEnd is the projectile's
                // only end callback.
                comp.trajectoryEndCallBack = new TrajectoryAreaBehaviour.trajectoryEndHandle(trajectoryEnd);

                BoxCollider box = obj.AddComponent<BoxCollider>();
                box.isTrigger = true;

                if (eScopeType == ESKillTargetScopeType.eSingle)
                {
                    // A unit box centred half a unit behind the pivot on local z, so it spans z
                    // from -1 to 0.
                    box.size = new Vector3(1, 1, 1);
                    box.center = new Vector3(0, 0, -0.5f);

                    Transform transTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                    Model model = transTarget.GetComponent<BattlePlayerController>().ModelData;
                    Transform tfBindPint = transTarget;

                    if (model != null)
                        tfBindPint = model.getBp(_hitEffectBindPoint);
                    if (tfBindPint == null)
                        tfBindPint = transTarget; // 为了防止打不到目标，如果绑定点找不到，则绑在目标脚下

                    comp.eTargetType = ETrajTargetType.eFixed;
                    comp.TfTarget = tfBindPint;
                    comp.idTarget = _idTarget;
                }
                else
                {
                    // Area skills size the box's width from the configured range width. The
                    // projectile flies in dynamic mode over the fire distance instead of homing on
                    // a target.
                    float fColliderWidth = _objSkillDyna.CfgData.objRange.Width;

                    box.size = new Vector3(fColliderWidth, 1, 1);
                    box.center = new Vector3(0, 0, -0.5f);

                    comp.eTargetType = ETrajTargetType.eDyn;
                    comp.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
                }
            }

            // The counter advances even if Instantiate returned null, so a failed spawn still uses
            // up one shot.
            ++_curTrajectoryStartTimes;
            if (_curTrajectoryStartTimes >= _trajectoryTimes)
            {//发射弹道已经完成				
                skillEnd();
            }
        }

        /// <summary>
        /// Cancels any shots still scheduled and reports the trajectory stage. In looping mode it
        /// also returns the caster to standby and removes the cast effect early, since that
        /// effect's lifetime was sized for the whole volley.
        /// </summary>
        private void skillEnd()
        {
            CancelInvoke("createTrajectory");
            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eTrajectory);
            if (_isRepeatAction)
            {
                _csPlayerCtrl.standby(true);
                if (_objCastEffect != null)
                {
                    GameObject.Destroy(_objCastEffect);
                    _objCastEffect = null;
                }
            }
        }

        //弹道结束回调，弹道结束回调可能会在全部弹道结束创建之前触发
        protected virtual void trajectoryEnd(SkillDynamicObject skillInfo)
        {
        }

        /// <summary>
        /// The live cast-effect instance. It is cleared when AutoDestroy removes it, by skillEnd,
        /// and on interruption in looping mode.
        /// </summary>
        private GameObject _objCastEffect;

        //技能中断回调
        public override void onSkillInterruptedEventHandle(int uuidSkill)
        {

            base.onSkillInterruptedEventHandle(uuidSkill);
            // In looping mode the cast effect would otherwise outlive the interrupted skill, so it
            // is destroyed here after the base handling.
            if (_isRepeatAction)
            {
                if (_objCastEffect != null)
                {
                    GameObject.Destroy(_objCastEffect);
                    _objCastEffect = null;
                }
            }
        }

        public override void onSkillHitTarget(int idTarget)
        {
            base.onSkillHitTarget(idTarget);
            if (_bCameraShake)
            {
                // 广播事件，CameraController第一个监听到事件
                BattleEventArgs arg = BattleEventArgs.GetOne();
                arg.pos1 = _v3ShakeAmount;
                arg.fData1 = _fShakeTime;
                BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, arg);
            }
        }
        public override void Start()
        {
            base.Start();
        }

        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            
            // If there is no preload manager, both prefab fields keep their previous values.
            if (Utils.Singleton<Battle3DManager>.getInstance().preloadMgr != null)
            {
                _objEffectCast = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                _objEffectTraj = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_trajEffectName);
            }
        }
    }


}
