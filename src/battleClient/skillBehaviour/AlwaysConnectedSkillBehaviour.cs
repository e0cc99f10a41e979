/*
 * Client behaviour for a channelled skill that keeps a beam effect stretched between the caster
 * and one enemy target for a set duration. Skill start validates or replaces the target and sends
 * the eStart request; cast start picks a random index that selects the animation, both bind points
 * and the preloaded effect, spawns the beam, registers the hit target and schedules
 * StopConnectSkill after _duration. While the beam exists, Update repositions, rotates and scales
 * it each frame and stops the skill once the target is gone or dead. Interruption stops the beam
 * and sends a remove-hit-target request.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.database;
using player;
using battleClient.playerControl;

namespace battleClient.skillBehaviour
{
	public class AlwaysConnectedSkillBehaviour : SkillBehaviourBase
	{
		/// <summary>
		/// World length the beam covers at z scale 1; Update divides the caster-target distance by
		/// it, so 9 units with the default 4.5 gives a z scale of 2.
		/// </summary>
		public float _effectLength = 4.5f;

		/// <summary>
		/// Filled in initSkillEffectObjects in the order of _castEffectNameList, so entry i belongs
		/// to animation i.
		/// </summary>
		private List<GameObject> _preLoadEffects = new List<GameObject>();

		protected string _bindPoint = "";
		protected string _targetBind = "";
		protected string _castEffectName = "";

		/// <summary>
		/// This list, _animationList and both bind point lists are read with the same random index,
		/// so the bind point lists must be at least as long as _animationList.
		/// </summary>
		public List<string> _castEffectNameList;
		public List<int> _animationList;
		public List<string> _castEffectBindPoints;
		public List<string> _targetBindPoints;

		/// <summary>
		/// Beam lifetime in seconds; replaced by the config's cast time whenever that is nonzero.
		/// </summary>
		public float _duration;

		private GameObject _objEffectCast;
		private GameObject _objEffect;
		private Transform _tfTarget;
		/// <summary>
		/// Set during cast; Update treats null, like a missing transform, as a lost target.
		/// </summary>
		private battleServer.player.PlayerDataBase _targetPlayerData;
        
		/// <summary>
		/// 播放施法动画的
		/// </summary>
		protected int _idAnim;

		private int _nIdx;

		public override void Start()
		{
			base.Start();
		}

		public override void Update()
		{
			// With no beam there is nothing to track, so the target checks below never run.
			if (_objEffect == null)
			{
				return;
			}
			// A missing transform or data, or a dead target, ends the beam before the scheduled
			// stop.
			if (_tfTarget == null || _targetPlayerData == null || _targetPlayerData.isDead())
			{
				StopConnectSkill();
				return;
			}

			Transform tf = _csPlayerCtrl.transform;

			if (!_bindPoint.Equals(""))
			{
				tf = _csPlayerCtrl.ModelData.getBp(_bindPoint);
			}
			
			// Assumes the target transform carries a BattlePlayerController to read its bind
			// points.
			Model targetModel = _tfTarget.GetComponent<BattlePlayerController>().ModelData;
			Transform targetBind = _tfTarget;
			if (!_targetBind.Equals(""))
			{
				targetBind = targetModel.getBp(_targetBind);
			}
          
//			线光效需要根据子弹这两个骨骼的位置进行动态的偏移
			_objEffect.transform.position = (tf.position + targetBind.position) / 2f;
			// Points the effect's forward axis from caster bind point to target bind point, so
			// scaling z stretches it along that line.
			_objEffect.transform.rotation = Quaternion.LookRotation(targetBind.position - tf.position);
			//计算出与目标的距离
			float distance =
				Vector3.Distance(_tfTarget.position, _csPlayerCtrl.transform.position) / _effectLength;
			_objEffect.transform.localScale = new Vector3(1f, 1f, distance);


		}

		public void StopConnectSkill()
		{
			if (_objEffect != null)
			{
				Destroy(_objEffect);
			}

			// State is reset only once a skill instance exists; the destroyed effect compares
			// equal to null afterwards, which stops Update.
			if (_objSkillDyna != null)
			{
				_eActionStage = ECastActionStage.eNone;
				_objSkillDyna.CastRotation = _csPlayerCtrl.transform.rotation;
				_csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eIdle;
			}
		}

		public override void onSkillStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
		{
			_objSkillDyna = skillInfo;
			var range = skillInfo.CfgData.objRange.getFireDistance();

			//技能指向施放，设置旋转方向为指向技能目标
			if (_idTarget != 0)
			{
				_targetPlayerData = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
				// A dead preselected target is swapped for the nearest enemy within fire distance.
				if (_targetPlayerData.isDead())
				{

					// Replacement always searches enemies, whatever target type the config names.
					_idTarget = _csPlayerCtrl.getNearestTargetPlayer(ETargetSelectType.eEnemy, EBattlePlayerType.eNone, range);
				}
				else
				{
					var tf = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
					if (tf == null)
					{
						_idTarget = _csPlayerCtrl.getNearestTargetPlayer(ETargetSelectType.eEnemy, EBattlePlayerType.eNone, range);
					}
					else
					{
						var targetPosition = tf.position;
						var distance = Vector3.Distance(_csPlayerCtrl.transform.position, targetPosition);
						if (distance > range)
						{
							_idTarget = _csPlayerCtrl.getNearestTargetPlayer(ETargetSelectType.eEnemy, EBattlePlayerType.eNone, range);
						}
					}
				}


			}
			else
			{
				_idTarget = _csPlayerCtrl.getNearestTargetPlayer(ETargetSelectType.eEnemy, EBattlePlayerType.eNone, range);
			}

			// With no target the skill is reset only when iGoalNeed is nonzero; otherwise it
			// proceeds, and the first Update after the beam spawns stops it because no transform
			// is found.
			if (_idTarget == 0 && skillInfo.CfgData.iGoalNeed != 0)
			{
				_objSkillDyna.reset();
				return;
			}
			sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
		}
        
        private void testTimeScale()
        {
	        Time.timeScale = 1f;
        }

		/// <summary>
		/// 施法
		/// </summary>
		/// <param name="skillInfo"></param>
		public override void onSkillCastStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
		{
			_idAnim = 401;
			if(_animationList != null && _animationList.Count > 0)
			{
				// _randomIndex picks the animation together with its caster bind point, target
				// bind point and preloaded effect.
				_randomIndex = UnityEngine.Random.Range(0, _animationList.Count);
				_idAnim = _animationList[_randomIndex];
				_bindPoint = _castEffectBindPoints[_randomIndex];
				_targetBind = _targetBindPoints[_randomIndex];
				// If fewer effects were preloaded than animations, _objEffectCast keeps whatever
				// an earlier cast left there.
				if (_preLoadEffects != null && _preLoadEffects.Count > _randomIndex)
				{
					_objEffectCast = _preLoadEffects[_randomIndex];
				}
	        }
			Battle3DManager man = Utils.Singleton<Battle3DManager>.getInstance();

			_tfTarget = man.BattlePlayerMgr.getPlayerTrfm(_idTarget);
			//施法后面向技能选择目标
			if (_tfTarget != null)
			{
				_csPlayerCtrl.LookAt(_tfTarget);
			}

			var model = _csPlayerCtrl.ModelData;

			_csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eSkilling;

        	 model.stopAnimation();
            // The chosen animation loops, so the beam timer, not the animation, decides when
            // channelling ends.
            model.playAnimation(_idAnim,WrapMode.Loop,1.0f,0.3f);
            StartCoroutine("animationEventHandle", model.getAnimEvents(_idAnim));
			
			//播放动作释放声音
			playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

			Transform tfParent = null;
			if (!_bindPoint.Equals(""))
			{
				tfParent = _csPlayerCtrl.ModelData.getBp(_bindPoint);
			}
			else
			{
				tfParent = _csPlayerCtrl.transform;
			}

			// The beam spawns only when an animation was chosen, since its bind points and effect
			// come from that index.
			if (_animationList != null && _animationList.Count > 0 && _objEffectCast != null)
			{
				_objEffect = Instantiate(_objEffectCast, tfParent.position, _csPlayerCtrl.transform.rotation);
				if (_objEffect != null)
				{
					if (!Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fCastTime, 0f))
					{
						_duration = _objSkillDyna.CfgData.fCastTime;
					}

					if (!string.IsNullOrEmpty(_bindPoint))
					{
						_objEffect.transform.parent = tfParent;
					}

					var autoDestroy = _objEffect.AddComponent<Utils.AutoDestroy>();
					// AutoDestroy and the scheduled StopConnectSkill use the same duration, so the
					// beam disappears as the skill state resets.
					autoDestroy.Duration = _duration;


                    _targetPlayerData = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
					// One immediate Update places the beam between the bind points in the spawn
					// frame and stops it at once if the target is already invalid.
					Update();
					// Cancelling first means a recast restarts the timer instead of being cut
					// short by the previous cast's pending stop.
					CancelInvoke("StopConnectSkill");
					Invoke("StopConnectSkill", _duration);

					// The hit target is registered as soon as the beam spawns and again at the
					// "10000" event.
					if (_idTarget != 0)
					{
						BattleEventArgs args = BattleEventArgs.GetOne();
						args.iData1 = _objSkillDyna.UUID;
						args.iData2 = _idTarget;
						args.skillStage = _eEffectiveStage;
						BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);

						if (_bCameraShake)
						{
							//抖动相机
							BattleEventArgs shakeArgs = BattleEventArgs.GetOne();
							shakeArgs.pos1 = _v3ShakeAmount;
							shakeArgs.fData1 = _fShakeTime;
							BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, shakeArgs);
						}
					}
				}

			}


		}

		/// <summary>
		/// 动画事件处理
		/// </summary>
		/// <param name="events"></param>
		/// <returns></returns>
		public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
		{
			if (events != null)
			{
				float fTimeSum = 0.0f;
				foreach (player.ModelAnimationEventData evtData in events)
				{
					// Mathf.Max keeps waits from going negative when an event's time is earlier
					// than the running sum, such as after the reset at "end".
					yield return new WaitForSeconds(Mathf.Max(0f, evtData.fTime - fTimeSum));
					fTimeSum = evtData.fTime;

					if (evtData.strEventName == "10000")
					{
						_eActionStage = ECastActionStage.eBackSwing;

						_objSkillDyna.CastRotation = _csPlayerCtrl.transform.rotation;
						sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);

						//用于作为范围选取的逻辑
						if (_idTarget != 0)
						{
							BattleEventArgs args = BattleEventArgs.GetOne();
							args.iData1 = _objSkillDyna.UUID;
							args.iData2 = _idTarget;
							args.skillStage = _eEffectiveStage;
							BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);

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
					}

					else if (evtData.strEventName == "end")
					{
						// Resetting the sum times any later event from zero again.
						fTimeSum = 0f;
						_csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eIdle;
						_eActionStage = ECastActionStage.eNone;
					}

					else if (evtData.strEventName == "start")
					{
						_eActionStage = ECastActionStage.eFrontSwing;
					}
				}
			}
		}

		public override void onSkillInterruptedEventHandle(int uuidSkill)
		{
			base.onSkillInterruptedEventHandle(uuidSkill);

			StopConnectSkill();

			BattleEventArgs args = BattleEventArgs.GetOne();
			args.iData1 = uuidSkill;
			args.iData2 = _idTarget;
			// Tells the hit system to drop this target for the interrupted skill UUID.
			BattleEventsManager.CallEvent(BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST, args);
		}

		/// <summary>
		/// 初始化特效ojbectS
		/// </summary>
		public override void initSkillEffectObjects()
		{
			base.initSkillEffectObjects();
			// Entries are added only when a preload manager exists; otherwise the list stays empty
			// and no beam is spawned at cast.
			for (int i = 0; i < _castEffectNameList.Count; i++)
			{
				if (Utils.Singleton<Battle3DManager>.getInstance().preloadMgr != null)
				{
					var effect =
						Utils.Singleton<Battle3DManager>.getInstance().preloadMgr
							.getPreloadedEffect(_castEffectNameList[i]);
					_preLoadEffects.Add(effect);
				}

			}
		}
	}
}
