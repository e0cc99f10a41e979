/*
 * Client-side behaviour for a skill that resolves a target, plays a cast animation and effect, and
 * drives skill stage requests from animation event timing. At skill start it reads from the config
 * whether a target is needed, keeps or replaces the current target by validity and range, and then
 * either reports an error and resets or sends the eStart stage request. At cast start it picks an
 * animation, faces the target, plays the animation and starts animationEventHandle, which walks
 * the event list in time order and on the "10000" event sends the eCast stage request and a
 * hit-target request. The cast effect prefab is fetched in initSkillEffectObjects and reused for
 * every cast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.database;

namespace battleClient.skillBehaviour
{

	public class ActiveBuffSkillBehaviour : SkillBehaviourBase
	{
		/// <summary>
		/// Looked up by name in the preload manager in initSkillEffectObjects; the result is cached
		/// in _objEffectCast.
		/// </summary>
		public string _castEffectName = "";
		/// <summary>
		/// Empty means the effect spawns at the player's root transform and stays unparented;
		/// otherwise it spawns at that model bind point and is parented to it.
		/// </summary>
		public string _castEffectBindPoint = "";
		
		/// <summary>
		/// Overwritten from the config's iGoalNeed at each skill start and read later by the cast
		/// handler and the event coroutine, so both follow the decision made at start.
		/// </summary>
		protected bool _bNeedTarget = true;
		
		/// <summary>
		/// Animation ids to choose from at random for each cast; null or empty falls back to 401.
		/// </summary>
		public  List<int> _animationList;

		private GameObject _objEffectCast;

		protected int _idAnim;
		
        public override void onSkillStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
	        _objSkillDyna = skillInfo;
        	var info = skillInfo.CfgData;
	        battleServer.database.ETargetSelectType targetRange = info.eStartTargetType;
	        var range = info.objRange.getFireDistance();

	        // Only iGoalNeed == 1 requires a target; any other value, including 0, skips target
	        // resolution and the no-target error entirely.
	        if (info.iGoalNeed == 1)
	        {
		        _bNeedTarget = true;
	        }
	        else
	        {
		        _bNeedTarget = false;
	        }

	        if (_bNeedTarget)
	        {
		        // A nonzero _idTarget is a preselected target, kept unless its transform is
		        // missing, it is dead, or it is beyond fire distance.
		        if (_idTarget != 0)
		        {
			        // For selection types other than friend or enemy, a preselected target is kept
			        // without any checks.
			        if (targetRange == ETargetSelectType.eFriend || targetRange == ETargetSelectType.eEnemy)
			        {
				        var tfTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
				        // Distance falls back to 0 when the transform is missing; the null test in
				        // the next condition catches that case before distance matters.
				        float distance = tfTarget != null ? Vector3.Distance(_csPlayerCtrl.transform.position, tfTarget.position) : 0f;
				        if (tfTarget == null ||
				            Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget).isDead() ||
				            distance > range)
				        {
					        // Example: with fire distance 10 and the target 12 away, the nearest
					        // player of the selection type within 10 replaces it; this can yield 0
					        // when none exists.
					        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(targetRange, EBattlePlayerType.eNone, range);
				        }
			        }
		        }
		        else
		        {
			        if (targetRange == ETargetSelectType.eFriend || targetRange == ETargetSelectType.eEnemy)
			        {
				        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(targetRange, EBattlePlayerType.eNone, range);
			        }
			        else if (targetRange == ETargetSelectType.eSelf)
			        {
				        // Self-targeting uses the casting player's id from the skill instance.
				        _idTarget = _objSkillDyna.idPlayer;
			        }

		        }

		        //如果最近的玩家还为空，就报错；
		        if (_idTarget == 0)
		        {
			        // The failure is reported on the battle event bus with the target-selection
			        // reason, then the skill instance is reset so no stage request is sent.
			        BattleEventArgs args = BattleEventArgs.GetOne();
			        args.iData1 = (int)EFailGetTargetSelectType.eGetTarget;
			        BattleEventsManager.CallEvent(BattleEventID.ERROR_MESSAGE, args);
			        
			        _objSkillDyna.reset();
			        
			        return;
		        }
	        }

            // Stores the caster's facing on the skill instance before the start stage is
            // requested.
            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
	        
	       
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        /// <summary>
        /// 技能施放，玩家播放技能施放动画
        /// </summary>
        /// <param name="skillInfo"></param>
        public override void onSkillCastStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
	        // 401 is the fallback animation when no list is configured or it is empty.
	        _idAnim = 401;
	        
	        if(_animationList != null && _animationList.Count > 0)
	        {
		        // Integer Random.Range excludes the upper bound, so with 3 animations the index is
		        // 0, 1 or 2.
		        var rnd = Random.Range(0, _animationList.Count);
		        _idAnim = _animationList[rnd];	        	
	        }
	        if (_bNeedTarget)
	        {
		        var tfTarget = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
		        // Uses the target resolved at skill start; no target lookup is repeated here.
		        _csPlayerCtrl.LookAt(tfTarget);	        	
	        }

            var model = _csPlayerCtrl.ModelData;

            // The skilling state set here is cleared only when the coroutine reaches an "end"
            // event.
            _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eSkilling;

            model.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
            var events = model.getAnimEvents(_idAnim);

	        //这里文件配置的施法动画没有事件片段，如果找不到事件片段，就用消失的动画片段））
	        if (events.Count == 0)
	        {
		        // Without any events the coroutine would never send the eCast request nor return
		        // the player to idle.
		        events = model.getAnimEvents(301);
	        }
	        
            // Started by method name with the event list as its single argument; it runs on this
            // component.
            this.StartCoroutine("animationEventHandle", events);

	        //播放动作发起音效
	        playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
	        
	        Transform tfParent = null;
	        if (!_castEffectBindPoint.Equals(""))
	        {
		        tfParent = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
	        }
	        else
	        {
		        tfParent = _csPlayerCtrl.transform;
	        }
	        
	        // Stays null when no preload manager existed at init, in which case no cast effect is
	        // spawned.
	        if (_objEffectCast != null)
	        {
            var objCastEffect = Instantiate(_objEffectCast, tfParent.position, _csPlayerCtrl.transform.rotation);
		        if (objCastEffect != null)
		        {
			        if (!_castEffectBindPoint.Equals(""))
			        {
				        // Only parented when a bind point is set; at the root it stays in world
				        // space at the spawn position.
				        objCastEffect.transform.parent = tfParent;
			        }

			        var autoDestroy = objCastEffect.AddComponent<Utils.AutoDestroy>();
			        // The effect is removed after a fixed 2 seconds, independent of the animation
			        // length.
			        autoDestroy.Duration = 2f;			        
		        }
	        }

           
        }

        /// <summary>
        /// 动画事件处理
        /// </summary>
        /// <param name="events"></param>
        /// <returns></returns>
        public  IEnumerator animationEventHandle(List<player.ModelAnimationEventData> events)
        {
            // A null list ends the coroutine at once, leaving the player in the skilling state.
            if (events != null)
            {
                float fTimeSum = 0.0f;
                foreach (player.ModelAnimationEventData evtData in events)
                {
                    // Event times are measured from animation start, so each wait is the gap since
                    // the previous event; events at 0.2 and 0.5 wait 0.2 then 0.3 seconds.
                    yield return new WaitForSeconds(evtData.fTime - fTimeSum);
                    fTimeSum = evtData.fTime;
                    
                    // This event is the moment the skill takes effect: the stage moves to back
                    // swing and the eCast request goes out.
                    if (evtData.strEventName == "10000")
                    {
                        _eActionStage = ECastActionStage.eBackSwing;
                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
	                    
			            //用于作为范围选取的逻辑
			            if (_bNeedTarget)
			            {
				            BattleEventArgs args = BattleEventArgs.GetOne();
				            args.iData1 = _objSkillDyna.UUID;
				            args.iData2 = _idTarget;
				            // Carries skill UUID, target id and the effective stage so the hit
				            // system can register the target.
				            args.skillStage = _eEffectiveStage;
				            BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);
			            }
	                    
	                    //抖动相机
	                    if (_bCameraShake)
	                    {
		                    //抖动相机
		                    BattleEventArgs shakeArgs = BattleEventArgs.GetOne();
		                    shakeArgs.pos1 = _v3ShakeAmount;
		                    shakeArgs.fData1 = _fShakeTime;
		                    BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, shakeArgs);
	                    }
                    }
                    else if (evtData.strEventName == "end")
                    {
                        _eActionStage = ECastActionStage.eNone;
                        // Returns the player to idle, ending the state set in the cast handler.
                        _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eIdle;
                    }
                    else if(evtData.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;
                    }
                }
            }
        }
		
		/// <summary>
        /// 技能弹道开始处理回调
        /// </summary>
        /// <param name="skillInfo"></param>
        public override void onSkillTrajStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
            // Forwards the trajectory stage straight to a next-stage request.
            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }

        public override void Start()
        {
	        base.Start();
        }
        
		
		/// <summary>
        /// 初始化特效ojbectS
        /// </summary>
        public override void initSkillEffectObjects()
        {
			base.initSkillEffectObjects();
	        // Without a preload manager _objEffectCast stays null and casts run without a cast
	        // effect.
	        if (Utils.Singleton<Battle3DManager>.getInstance().preloadMgr != null)
	        {
		        _objEffectCast = Utils.Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);    
	        }
        }
		
	}
}
