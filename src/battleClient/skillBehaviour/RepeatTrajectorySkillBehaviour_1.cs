/*
 * Plays the client side of a repeated-projectile skill built from three animations: a start action
 * played once, a looping repeat action during which shots fire, and an end action. The start
 * handler keeps the current target if it is alive and within fire distance, otherwise picks the
 * nearest one, and raises an error event when none exists. animationEventHandle reports the cast
 * stage at the start action's "end" event and the trajectory stage at the end action's "end"
 * event. The trajectory handler spaces shots by the repeat animation's length, schedules
 * dealTrajectory for each shot, and schedules trajectoryRepeadActionEnd after the last.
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
    public class RepeatTrajectorySkillBehaviour_1 : SkillBehaviourBase
    {
        /// <summary>
        /// Animation ids for the three phases. The first plays once at cast start, the second loops
        /// while shots are fired, and the third plays once to finish; its "end" event closes the
        /// skill.
        /// </summary>
        public int _startAction;
        public int _repeatAction;
        public int _endAction;

        #region 特效相关
        public string _castEffectName = "";
        /// <summary>
        /// The repeat effect is spawned at _repeatEffectBindPoint each time the repeat action
        /// starts. All three effect names are resolved by initSkillEffectObjects.
        /// </summary>
        public string _repeatEffectName = "";
        public string _trajEffectName = "";
        public string _castEffectBindPoint = "";
        public string _repeatEffectBindPoint = "";
        public string _hitEffectBindPoint = "";
        public float _trajSpeed = 15.0f; 						//弹道飞行速度
        /// <summary>
        /// Indexed by _nActionIdx, which this class only ever sets to 0, so only the first entry is
        /// read. An empty list falls back to the empty bind-point name.
        /// </summary>
        public List<string> _trajEffectStartBindPointList;          //弹道效果起始挂接点
        #endregion

        [Header(" 弹道类型:")]
        public ETrajTargetType _trajTargetType; //弹道目标类型（静态目标，动态目标）
        /// <summary>
        /// Overwritten on every cast by a random roll when IsRandom is true.
        /// </summary>
        [Header(" 弹道次数:")]
         public int _trajectoryTimes;			//弹道飞行次数
        /// <summary>
        /// Bounds for that roll. The upper bound is exclusive, so {3, 6} yields 3, 4 or 5.
        /// </summary>
        public int[] RandomRange = new int[2];
        public bool IsRandom;
        /// <summary>
        /// The inspector value is overwritten in dealRepeatAction by the repeat animation's last
        /// event time before any shot is scheduled.
        /// </summary>
        public float _trajectoryInteval = 0.2f;	//弹道飞行间隔

        public bool _isRepeatAction;				//施法动作是否要重复（在重复动作中会发射弹道）
        private readonly System.Random _rnd = new System.Random();

        protected GameObject _objEffectTraj;

        protected GameObject _objEffectCast;
        private GameObject _objEffectRepeatAction;

        protected int _idAnim;					//动画播放ID
        protected int _nActionIdx;				//动作序列ID


        protected int _curTrajectoryStartTimes;	//已经发射弹道数量
        protected int _curTrajectoryEndTimes;	//弹道已经结束数量订
        protected bool _isLastActionEvent;		//是否进行了最后一个动画事件（某些技能会中断施法读条）
        private bool _bTrajectoryStage;
        private GameObject _objCastEffect;
        /// <summary>
        /// Event list of the start action, or of its fallback animation. It is kept so
        /// animationEventHandle can recognise start-phase events even when the fallback list's
        /// idAnimation values differ from _startAction. It is cleared before the end action starts.
        /// </summary>
        private List<ModelAnimationEventData> _startEventList;

        #region 功能性函数
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem skillConfig = skillInfo.CfgData;
            ESKillTargetScopeType eScopeType = skillConfig.eTargetScopeType;
            float range = skillConfig.objRange.getFireDistance();
            if (eScopeType == ESKillTargetScopeType.eSingle)
            {
                ETargetSelectType eTargetType = skillConfig.eStartTargetType;
                // An existing target is kept only if its data exists, it is alive, its transform
                // is found and it lies within fire distance. Failing any check, the nearest valid
                // target within range replaces it. For example, with range 8, a living target 10
                // units away triggers reselection.
                if (_idTarget != 0)
                {
                    PlayerDataBase playerData = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                    if (playerData == null || playerData.isDead())
                    {
                        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, range);
                    }
                    else
                    {
                        Transform tfTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                        if (tfTarget == null)
                        {
                            _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, range);
                        }
                        else
                        {
                            Vector3 vpos = tfTarget.position;
                            float distance = Vector3.Distance(_csPlayerCtrl.transform.position, vpos);
                            if (distance > range)
                            {//没有选取到合适的目标
                                _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, range);
                            }
                        }
                    }
                }
                else
                {
                    _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, skillConfig.objRange.getFireDistance());

                }

                // When no target is found, an eNotTarget error event is raised and the skill
                // object is reset. The method returns without reporting the start stage.
                if (_idTarget == 0)
                {//没有选取到合适的目标
                    BattleEventArgs arg = BattleEventArgs.GetOne();
                    arg.iData1 = (int)battleBaseDefine.EBattleErrorMessage.eNotTarget;
                    BattleEventsManager.CallEvent(BattleEventID.ERROR_MESSAGE, arg);
                    _objSkillDyna.reset();
                    return;
                }
            }

            _objCastEffect = null;

            // Per-cast state is reset so counts from a previous cast do not carry over.
            _bTrajectoryStage = true;
            _curTrajectoryStartTimes = 0;
            _curTrajectoryEndTimes = 0;
            _isLastActionEvent = false;

            if (IsRandom)
            {
                // Rolled once per cast, before the start stage is reported.
                _trajectoryTimes = _rnd.Next(RandomRange[0], RandomRange[1]);
            }

            //发送技能阶段表现完成信息
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        /// <summary>
        /// Restores Unity's global time scale to normal speed.
        /// </summary>
        private void testTimeScale()
        {
            Time.timeScale = 1;
        }

        /// <summary>
        /// Runs the whole game at a tenth of normal speed through Unity's global time scale.
        /// </summary>
        private void testSlow()
        {
            Time.timeScale = 0.1f;
        }

        //施法起始阶段
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {

            // The start action is always used, and the bind-point index is fixed at 0.
            _idAnim = _startAction;
            _nActionIdx = 0;

            Transform transTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            // Rotates the transform directly toward the target's position, if there is a target.
            if (transTarget != null)
                _csPlayerCtrl.transform.LookAt(transTarget);//施法朝向

            Model model = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;

            //施法起始阶段播放动画
            model.playAnimation(_idAnim, WrapMode.Once, 1f, 0.3f);
            List<ModelAnimationEventData> eventList = model.getAnimEvents(_idAnim);
            if (eventList.Count == 0)
            {
                eventList = model.getAnimEvents(301);
            }
            _startEventList = eventList;
            StartCoroutine("animationEventHandle", eventList);

            //音效
            SkillBehaviourBase.playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            Transform tfStart = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
            //添加施法特效
            if (_objEffectCast != null)
            {
                // Spawned at the cast bind point with the caster's rotation and a fixed 4 s
                // lifetime, independent of the volley length. OnEffectDestoryEvent clears the
                // stored reference.
                GameObject objCastEffect = GameObject.Instantiate(_objEffectCast, tfStart.position, _csPlayerCtrl.transform.rotation) as GameObject; ;

                _objCastEffect = objCastEffect;
                if (objCastEffect != null)
                {
                    float fDuration = 4;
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
        /// Each wait is the gap between consecutive event times, so fTime values are cumulative
        /// offsets read in ascending order. Events are sorted into three cases. Start-phase events
        /// only react to "end", which reports the cast stage. Events from any animation other than
        /// the repeat action, in practice the end action, react to "end" by going idle and
        /// reporting the trajectory stage. Repeat-action events are ignored.
        /// </summary>
        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float fTime = 0;
                foreach (ModelAnimationEventData v in events)
                {
                    yield return new WaitForSeconds(v.fTime - fTime);
                    fTime = v.fTime;
                    // Matching on either the id or the list identity makes a fallback start list
                    // still count as the start phase.
                    if (v.idAnimation == _startAction || events == _startEventList)
                    {
                        if (v.strEventName == "end")
                        {//直接进入到下一阶段，因为重复动作不需要等待动画事件回调
                            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                        }
                        continue;
                    }
                    if (v.idAnimation != _repeatAction)
                    {
                        if (v.strEventName == "end")
                        {
                            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eTrajectory);
                            continue;
                        }
                    }

                }
            }

        }

        //弹道开始阶段
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // The trajectory stage is handed entirely to the repeat-action loop.
            dealRepeatAction(skillInfo);

        }
        //处理重复动作
        private void dealRepeatAction(SkillDynamicObject skillInfo)
        {
            Model model = _csPlayerCtrl.ModelData;
            // Starts the repeat action looping and spawns the repeat effect with a fixed 2 s life.
            // That instance is not stored, so nothing else destroys it early.
            model.playAnimation(_repeatAction, WrapMode.Loop, 1f, 0.3f);

            Transform tfStart = _csPlayerCtrl.ModelData.getBp(_repeatEffectBindPoint);
            //添加施法特效
            if (_objEffectRepeatAction != null)
            {
                GameObject objCastEffect = GameObject.Instantiate(_objEffectRepeatAction, tfStart.position, _csPlayerCtrl.transform.rotation) as GameObject; ;

                if (objCastEffect != null)
                {
                    float fDuration = 2;
                    AutoDestroy desComp = objCastEffect.AddComponent<AutoDestroy>();

                    desComp.Duration = fDuration;
                }
            }

            //计算动画播放总时间
            List<ModelAnimationEventData> eventList = model.getAnimEvents(_repeatAction);
            // The repeat animation must have at least one event; its last event time becomes the
            // gap between shots. With that time at 0.5 s and 4 shots, dealTrajectory runs at 0,
            // 0.5, 1.0 and 1.5 s, and trajectoryRepeadActionEnd at 2.0 s.
            _trajectoryInteval = eventList[eventList.Count - 1].fTime;

            //开始释放弹道
            for (int j = 0; j < _trajectoryTimes; j++)
            {
                //播放一个动作，就计算一次
                float time = _trajectoryInteval * j;
                Invoke("dealTrajectory", time);
            }
            //释放弹道完毕，播放结束动画
            Invoke("trajectoryRepeadActionEnd", _trajectoryInteval * _trajectoryTimes);
        }

        //弹道动作结束
        private void trajectoryRepeadActionEnd()
        {
            // Plays the end action once and runs the event coroutine on its events, whose "end"
            // reports the trajectory stage. Clearing _startEventList first keeps the list-identity
            // test in animationEventHandle from treating these events as start-phase events.
            Model model = _csPlayerCtrl.ModelData;
            model.playAnimationsAndReset(new int[] { _endAction }, 0, 0.3f);
            _startEventList = null;
            List<ModelAnimationEventData> eventList2 = model.getAnimEvents(_endAction);
            StartCoroutine("animationEventHandle", eventList2);
        }
        //处理弹道
        protected void dealTrajectory()
        {
            //释放弹道中途作业
            PlayerDataBase dataBase = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
            // The target can only count as dead for single-target skills; area skills never stop
            // here. Both operands of the non-short-circuit | are plain bools, so the result
            // matches ||.
            var isDead = _objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle && (dataBase == null || dataBase.isDead());
            // Once all shots are used or the target is dead, every pending shot and the scheduled
            // end call are cancelled, and the end action plays immediately.
            if ((_curTrajectoryStartTimes >= _trajectoryTimes) | isDead)
            {//迅速结束并进行下一阶段的表现
                CancelInvoke("trajectoryRepeadActionEnd");
                CancelInvoke("dealTrajectory");
                trajectoryRepeadActionEnd();
            }
            //弹道作业中，目标死亡情形的处理
            if ((_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle))
            {
                // A dead target counts as one finished projectile and stops further shots. The
                // method returns without spawning.
                if (isDead)
                {
                    Utils.LogSys.Log("目标死亡，重复弹道中断");
                    trajectoryEnd(_objSkillDyna);
                    trajectionAllEnd();
                    return;
                }
            }

            // Otherwise one projectile is spawned for this tick.
            trajectoryStart(_objSkillDyna);

        }
        //弹道创建流程
        protected void trajectoryStart(SkillDynamicObject skillInfo)
        {
            //目标挂接点索引
            string strTrajStartBindPoint = "";
            // Falls back to the empty bind-point name when the list has no entry at _nActionIdx.
            if (_nActionIdx < _trajEffectStartBindPointList.Count)
            {
                strTrajStartBindPoint = _trajEffectStartBindPointList[_nActionIdx];
            }

            Transform tfStart = _csPlayerCtrl.ModelData.getBp(strTrajStartBindPoint);

            // 创建弹道特效
            GameObject obj = GameObject.Instantiate(_objEffectTraj, tfStart.position, transform.rotation) as GameObject;
            if (obj != null)
            {
                // The kinematic, gravity-free Rigidbody lets the trigger collider report hits
                // while TrajectoryAreaBehaviour, not physics, moves the projectile.
                Rigidbody rigid = obj.AddComponent<Rigidbody>();
                rigid.useGravity = false;
                rigid.isKinematic = true;

                TrajectoryAreaBehaviour comp = obj.AddComponent<TrajectoryAreaBehaviour>();
                comp.TfPlayer = transform;
                comp.TfStart = tfStart;
                comp.DynSkillObj = _objSkillDyna;
                comp.fSpeed = _trajSpeed;
                comp.eEffectiveStage = _eEffectiveStage;

                // The += adds trajectoryEnd to the projectile's end-callback delegate rather than
                // replacing it.
                comp.trajectoryEndCallBack += new TrajectoryAreaBehaviour.trajectoryEndHandle(trajectoryEnd);

                BoxCollider box = obj.AddComponent<BoxCollider>();
                box.isTrigger = true;
                ESKillTargetScopeType eScopeType = _objSkillDyna.CfgData.eTargetScopeType;
                if (eScopeType == ESKillTargetScopeType.eSingle)
                {
                    // A unit box centred half a unit behind the pivot on local z, spanning z from
                    // -1 to 0.
                    box.size = new Vector3(1, 1, 1);
                    box.center = new Vector3(0, 0, -0.5f);

                    Transform transTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                    Model model = transTarget.GetComponent<BattlePlayerController>().ModelData;
                    // The projectile homes on the target's hit bind point, or on the target's own
                    // transform when the model or bind point is missing.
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
                    // Area skills use the configured range width for the box and fly in dynamic
                    // mode over the fire distance.
                    float fColliderWidth = _objSkillDyna.CfgData.objRange.Width;

                    box.size = new Vector3(fColliderWidth, 1, 1);
                    box.center = new Vector3(0, 0, -0.5f);

                    comp.eTargetType = ETrajTargetType.eDyn;
                    comp.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
                }
            }

            // After the last shot, only the remaining dealTrajectory calls are cancelled. The
            // scheduled trajectoryRepeadActionEnd stays, so the end action still plays on time.
            ++_curTrajectoryStartTimes;
            if (_curTrajectoryStartTimes >= _trajectoryTimes)
            {//发射弹道已经完成
                trajectionAllEnd();
            }
        }

        private void trajectionAllEnd()
        {
            // Cancels only scheduled shots; the end-action call is left in place.
            CancelInvoke("dealTrajectory");
        }

        //弹道结束回调，弹道结束回调可能会在全部弹道结束创建之前触发
        protected virtual void trajectoryEnd(SkillDynamicObject skillInfo)
        {
            // Called through each projectile's trajectoryEndCallBack and directly by
            // dealTrajectory when the target dies. Each call increments _curTrajectoryEndTimes by
            // one. The method is virtual, so a derived class can extend it.
            bool isDead = false;
            if (_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
            {
                // 目标已经死亡就结束技能表现
                PlayerDataBase dataBase = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                if (dataBase == null || dataBase.isDead())
                {
                    isDead = true;
                }
            }

            ++_curTrajectoryEndTimes;
        }
        #endregion

        public override void Start()
        {
            base.Start();
        }

        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            // Loads all three effect prefabs by name. Without a preload manager, the fields keep
            // their previous values.
            if (Utils.Singleton<Battle3DManager>.getInstance().preloadMgr != null)
            {
                _objEffectCast = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                _objEffectTraj = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_trajEffectName);
                _objEffectRepeatAction = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_repeatEffectName);
            }
        }
    }


}
