/*
 * Runs a bouncing single-target skill that hits one target and then jumps to further targets up to
 * _nEjectionTimes hits. The start handler checks that the skill is single-scope, finds or re-finds
 * a valid target, and cancels with an error event when none exists. The cast handler plays a
 * random action, and its coroutine requests the cast stage at the "10000" animation event. The
 * trajectory handler either schedules a delayed hit or fires a projectile whose hit callback
 * reaches trajEnd. trajEnd reports the hit, chooses the next target through targetCondition, and
 * either fires again from _lastPos or requests the trajectory stage. One random index,
 * _nActionIdx, links _actionList, _castEffectList and _trajectoryBindList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battleClient.playerControl;
using player;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using battleBaseDefine;
using Utils;


namespace battleClient.skillBehaviour
{
	public class EjectionSkillBehaviour : SkillBehaviourBase
	{
		/// <summary>
		/// Indexed by _nActionIdx, which also indexes _castEffectList and _trajectoryBindList, so
		/// those lists need at least as many entries.
		/// </summary>
		public List<int> _actionList;
		public List<string> _castEffectList;
		/// <summary>
		/// Holds the preloaded effects for the non-empty names in _castEffectList only, in their
		/// order.
		/// </summary>
		private List<GameObject> _castEffectObjList = new List<GameObject>();
		public string _trajectoryEffect;
		public List<string> _trajectoryBindList;
		public float _trajSpeed = 15.0f;
		public string _trajectoryHitBind;
		/// <summary>
		/// Total hits in one cast, the first one included; 3 means the first target plus two
		/// bounces.
		/// </summary>
		public int _nEjectionTimes;
		public EjectionType _eEjectionType;
		/// <summary>
		/// Used before the first hit when no trajectory effect is set; later hits wait
		/// _fHurtInterval instead.
		/// </summary>
		public float _fDelayHurt = 0.0f;
		public float _fHurtInterval;

		private int _nActionIdx = 0;
		private int _idAnim;
		private GameObject _trajectoryEffectObj = null;
		/// <summary>
		/// Zero means no hit has happened yet, so the projectile starts from the caster's bind
		/// point instead of _lastPos.
		/// </summary>
		private int _idLastTarget = 0;
		private int _curTimes = 0;
		private Vector3 _lastPos;
		/// <summary>
		/// Targets already hit this cast; only the non-shortest-distance rule in targetCondition
		/// excludes them.
		/// </summary>
		private List<int> _historyTargetList = new List<int>();
		private bool _bFirtHurt = false;

		public override void onSkillStartEventHandle (SkillDynamicObject skillInfo)
		{
			_curTimes = 0;

			_objSkillDyna = skillInfo;
			SkillDataItem dyna = skillInfo.CfgData;

			// Any other scope type cancels the skill before a target is chosen.
			if(dyna.eTargetScopeType != ESKillTargetScopeType.eSingle)
			{
				LogSys.LogError ("模板匹配错误， 目标错误");
				skillInfo.reset ();
				return;
			}
                
			_historyTargetList.Clear ();

			ESKillTargetScopeType scopeType = dyna.eTargetScopeType;

			// 目标的单体索敌
			float fireDistance = dyna.objRange.getFireDistance();
			if(scopeType == ESKillTargetScopeType.eSingle)
			{
				// A target kept from earlier is re-chosen as the nearest one when it is dead, has
				// no transform or is beyond fire distance.
				if (_idTarget != 0)
				{
					ETargetSelectType targetType = dyna.eStartTargetType;

					//目标已死，或者距离超了最大范围
					if (Battle3DManager.Instance.PlayerDataMgr.getPlayerData (_idTarget).isDead ())
						_idTarget = _csPlayerCtrl.getNearestTargetPlayer (targetType, EBattlePlayerType.eNone, fireDistance);
					else
					{
						Transform trfm = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm (_idTarget);
	
						if (trfm == null)
							_idTarget = _csPlayerCtrl.getNearestTargetPlayer (targetType, EBattlePlayerType.eNone, fireDistance);
						else
						{
							Vector3 endPos = trfm.position;

							//距离超了
							if (Vector3.Distance (_csPlayerCtrl.transform.position, endPos) > fireDistance)
								_idTarget = _csPlayerCtrl.getNearestTargetPlayer (targetType, EBattlePlayerType.eNone, fireDistance);
						}
					}
				}
				else
					_idTarget = SkillBehaviourBase.getSingleTarget (_csPlayerCtrl, dyna, dyna.eStartTargetType);
			}

			// Chain state is reset so the first shot starts from the caster and uses _fDelayHurt.
			_idLastTarget = 0;
			_bFirtHurt = true;
			//没有目标，发个txt飘一下。。。
			if(_idTarget == 0)
			{
				BattleEventArgs evArgs = BattleEventArgs.GetOne();
				evArgs.iData1 = 4;
				battleBaseDefine.BattleEventsManager.CallEvent (battleBaseDefine.BattleEventID.ERROR_MESSAGE, evArgs,false);

				// Resetting without a start request cancels the cast.
				skillInfo.reset ();
				return ;
			}
                
			sendSkillNextStageReq (skillInfo, ESkillStage.eStart);
		}

		public override void onSkillSingEndEventHandle (SkillDynamicObject skillInfo)
		{
		}
			                      

		public override void onSkillCastStartEventHandle (SkillDynamicObject skillInfo)
		{
			_idAnim = 401;
			// The chosen index is reused for the cast effect and the trajectory bind point.
			_nActionIdx = 0;
			if(_actionList != null && _actionList.Count > 0)
			{
				_nActionIdx = UnityEngine.Random.Range (0, _actionList.Count);
				_idAnim = _actionList [_nActionIdx];
			}

			// face to the target
			Transform target = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(_idTarget);
			_csPlayerCtrl.LookAt (target);

			Model m = _csPlayerCtrl.ModelData;
			_csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
			m.playAnimationsAndReset (new int[1]{ _idAnim }, 0, 0.3f);

			List<ModelAnimationEventData> events = m.getAnimEvents (_idAnim);
			if(events.Count == 0)
			{
				events = m.getAnimEvents (301);
			}
			StartCoroutine ("animationEventHandle", events);

			SkillBehaviourBase.playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

			// _castEffectList is read at the action index without a length check; the object list
			// is checked before use.
			string str = _castEffectList [_nActionIdx];
			if(!string.IsNullOrEmpty(str))
			{
				if (_castEffectObjList.Count > _nActionIdx && _castEffectObjList[_nActionIdx] != null)
				{
                    Transform trfm = _csPlayerCtrl.ModelData.getBp("");
					GameObject obj = GameObject.Instantiate(_castEffectObjList[_nActionIdx], trfm.position, _csPlayerCtrl.transform.rotation);
					if(obj != null)
					{
						AutoDestroy ad = obj.AddComponent<AutoDestroy>();
						ad.Duration = 2.0f;
					}
				}
				else
				{
					LogSys.LogError ("施法光效配置出错 " + str);
				}
			}
		}

		/// <summary>
		/// Only "10000" advances the skill; "end" only returns the caster to idle.
		/// </summary>
		public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
		{
			if(events != null)
			{
				float lastTime = 0.0f;
				foreach(ModelAnimationEventData e in events)
				{
					yield return new WaitForSeconds(e.fTime - lastTime);
					lastTime = e.fTime;

					if(e.strEventName == "10000")
					{
						// 施法
						sendSkillNextStageReq (_objSkillDyna, ESkillStage.eCast);
					}
					else if(e.strEventName == "end")
					{
						_csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
					}
				}
			}
		}

		public override void onSkillCastEndEventHandle (SkillDynamicObject skillInfo)
		{
		}

		/// <summary>
		/// Called for the first hit and again from trajEnd for each bounce, so it starts from
		/// either the caster or the last hit point.
		/// </summary>
		public override void onSkillTrajStartEventHandle (SkillDynamicObject skillInfo)
		{
			// create the effect
			if (string.IsNullOrEmpty(_trajectoryEffect))
			{
				log ("无弹道弹射");

				// With _fDelayHurt 0.3 and _fHurtInterval 0.5, hits land at 0.3 seconds and then
				// every 0.5 seconds after each hit.
				if (_bFirtHurt)
				{
					_bFirtHurt = false;
					Invoke ("delayHurt", _fDelayHurt);
				}
				else
				{
					Invoke ("delayHurt", _fHurtInterval);
				}
				return;
			}

			// A trajectory name that did not resolve in initSkillEffectObjects cancels the skill.
			if (_trajectoryEffectObj == null)
			{
				LogSys.LogError ("弹道特效未找到 " + _trajectoryEffect);
				skillInfo.reset ();
				return;
			}

			Transform start = null;
			Vector3 startPos = _lastPos;
			// Only the first shot resolves a start transform; later shots pass a null TfStart and
			// start at _lastPos.
			if(_idLastTarget == 0)
			{
				string path = _trajectoryBindList [_nActionIdx];
				start = _csPlayerCtrl.ModelData.getBp (path);
				startPos = start.position;
			}
			GameObject obj = GameObject.Instantiate (_trajectoryEffectObj, startPos, this.transform.rotation);
			if (obj != null)
			{
				Rigidbody rg = obj.AddComponent<Rigidbody> ();
				rg.useGravity = false;
				rg.isKinematic = true;

				TrajectoryAreaBehaviour area = obj.AddComponent<TrajectoryAreaBehaviour> ();
				area.TfPlayer = this.transform;
				UtilTools.SetLayerRecursive (area.gameObject, 18);
				area.TfStart = start;
				area.DynSkillObj = _objSkillDyna;
				area.fSpeed = _trajSpeed;
				area.eEffectiveStage = ESkillStage.eTrajectory;
				// The projectile reports its hit through this callback into trajEnd.
				area.onColliderHitTarget = onColliderHitTarget;

				// 弹射只针对 单体目标
				if (_objSkillDyna.CfgData.eTargetScopeType != ESKillTargetScopeType.eSingle)
				{
					LogSys.LogError ("目标不为单体，请检查配置 " + skillInfo.idSkillType);
					skillInfo.reset ();
					return;
				}

				BoxCollider boxCollider = obj.AddComponent<BoxCollider> ();
				boxCollider.isTrigger = true;
				// A 1 by 1 by 1 trigger box shifted half a unit along local minus Z.
				boxCollider.size = new Vector3 (1.0f, 1.0f, 1.0f);
				boxCollider.center = new Vector3 (0, 0, -0.5f);

				// 弹射点
				string hitPath = _trajectoryBindList [_nActionIdx];
				BattlePlayerController p = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm (_idTarget).GetComponent<BattlePlayerController> ();

				Transform hitTransform = p.transform;
				// Aims at the target's hit bind point when it has model data, otherwise at its
				// root transform.
				if(p.ModelData != null)
				{
					hitTransform = p.ModelData.getBp (_trajectoryHitBind);
				}

				area.eTargetType = ETrajTargetType.eFixed;
				area.TfTarget = hitTransform;
				area.idTarget = _idTarget;
			}
		}

		void onColliderHitTarget(int idTarget)
		{
			trajEnd (_objSkillDyna, idTarget);
		}

		void delayHurt()
		{
			trajEnd (_objSkillDyna, _idTarget);
		}

		/// <summary>
		/// Counts the hit first; a missing or dead target ends the chain without sending a hit
		/// report. Otherwise it records the hit point for the next shot and looks for another
		/// target while hits remain.
		/// </summary>
		void trajEnd(SkillDynamicObject skillInfo, int idTarget)
		{
			_curTimes++;

			int idNextTarget = 0;
			Transform trfm = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(idTarget);

			//立刻死了
			if(trfm == null)
			{
				ejectionEnd (skillInfo);
				return;
			}
			BattlePlayerController p = trfm.GetComponent<BattlePlayerController> ();
			if(p.Dead)
			{
				ejectionEnd (skillInfo);
				return;
			}

			Model m = trfm.GetComponent<BattlePlayerController> ().ModelData;
			_lastPos = m.getBp (_trajectoryHitBind).position;
			
			if(_curTimes < _nEjectionTimes)
			{
				// Candidates are gathered from the hit target's point of view and filtered by
				// targetCondition.
				int[] idTargets = p.getTargetWithCustomerCondition (targetCondition);
				if(idTargets.Length >= 2)
				{
					// Prefers the closest candidate while steering away from _idLastTarget: with A
					// as the last target at distance 2 and B at distance 5, A is taken first, then
					// B replaces it because the current pick is the last target.
					if(_eEjectionType == EjectionType.eShortestDistance)
					{
						float minDis = 9999;
						for(int i=0; i < idTargets.Length; i++)
						{
							int _id = idTargets [i];
							Transform currTrfm = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(_idTarget);
							Transform hitedTrfm = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(_id);

							float dis = Vector3.Distance(currTrfm.position, hitedTrfm.position);
							if(dis <= minDis)
							{
								if(idNextTarget == 0)
								{
									minDis = dis;
									idNextTarget = _id;
								}
								else
								{
									if(_id != _idLastTarget)
									{
										minDis = dis;
										idNextTarget = _id;
									}
								}
							}
							else
							{
								if(idNextTarget == _idLastTarget)
								{
									minDis = dis;
									idNextTarget = _id;
								}
							}
						}
					}
				}
				else if(idTargets.Length >= 1)
				{
					// A single candidate is taken without a distance check.
					idNextTarget = idTargets [0];
				}
			}

			// 添加目标
			BattleEventArgs arg = BattleEventArgs.GetOne();
			arg.iData1 = _objSkillDyna.UUID;
			arg.iData2 = idTarget;
			arg.skillStage = _eEffectiveStage;
			battleBaseDefine.BattleEventsManager.CallEvent (battleBaseDefine.BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, arg,false);

			if(_bCameraShake)
			{
				BattleEventArgs evArgs = BattleEventArgs.GetOne();
				evArgs.pos1 = _v3ShakeAmount;
				evArgs.fData1 = _fShakeTime;
				battleBaseDefine.BattleEventsManager.CallEvent (battleBaseDefine.BattleEventID.CAMERA_SHAKE, evArgs,false);
			}

			// The chain ends when the hit count is reached or no next target was found; otherwise
			// the hit target is recorded and the next shot starts.
			if(_curTimes >= _nEjectionTimes)
			{
				ejectionEnd (skillInfo);
			}
			else
			{
				if(idNextTarget == 0)
				{
					ejectionEnd (skillInfo);
				}
				else
				{
					_idLastTarget = idTarget;
					_historyTargetList.Add (_idLastTarget);

					_idTarget = idNextTarget;
					onSkillTrajStartEventHandle (skillInfo);
				}
			}
		}
		
		/// <summary>
		/// Accepts a candidate that is not the current target, is alive, is within fire distance of
		/// the current target and shares the current target's camp. An eEnemy start type is treated
		/// as eFriend, so bounces go to the current target's own teammates.
		/// </summary>
		bool targetCondition(int idTarget)
		{
			if (idTarget == _idTarget)
				return false;

			PlayerDataBase data1 = Battle3DManager.Instance.PlayerDataMgr.getPlayerData (_idTarget);
			PlayerDataBase data2 = Battle3DManager.Instance.PlayerDataMgr.getPlayerData (idTarget);

			if (data2 == null || data2.isDead())
				return false;

			ETargetSelectType targetType = ETargetSelectType.eNull;
			if(_eEjectionType == EjectionType.eShortestDistance)
			{
				targetType = _objSkillDyna.CfgData.eStartTargetType;
				if (targetType == ETargetSelectType.eEnemy) targetType = ETargetSelectType.eFriend;
			}
			else 
			{
				if (_historyTargetList.Contains (idTarget))
					return false;
				targetType = _objSkillDyna.CfgData.eStartTargetType;
				if (targetType == ETargetSelectType.eEnemy) targetType = ETargetSelectType.eFriend;
			}
			
			if(targetType == ETargetSelectType.eNull) return false;
			if(data2 != null)
			{
				float distance = _objSkillDyna.CfgData.objRange.getFireDistance();
				Transform trfm1 = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(_idTarget);
				Transform trfm2 = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(idTarget);
				if (trfm1 == null || trfm2 == null)
					return false;
				if (Vector3.Distance (trfm1.position, trfm2.position) > distance)
					return false;

				EUserCamp camp2 = data2.UserCamp;
				EUserCamp camp1 = data1.UserCamp;
				if (targetType == ETargetSelectType.eFriend && camp1 == camp2)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Ending the chain is reported by requesting the trajectory stage.
		/// </summary>
		void ejectionEnd(SkillDynamicObject skillInfo)
		{
			sendSkillNextStageReq (skillInfo, ESkillStage.eTrajectory);
		}

		public override void onSkillTrajEndEventHandle (SkillDynamicObject skillInfo)
		{
		}
			
		private void log(string text)
		{
		}

		public override void Start ()
		{
			base.Start ();
		}

		/// <summary>
		/// Resolves the trajectory effect and each non-empty cast effect name to preloaded objects.
		/// </summary>
		public override void initSkillEffectObjects ()
		{
			base.initSkillEffectObjects ();

			if(Battle3DManager.Instance.preloadMgr != null)
			{
				_trajectoryEffectObj = Battle3DManager.Instance.preloadMgr.getPreloadedEffect (_trajectoryEffect);

				for(int i=0; i < _castEffectList.Count; i++)
				{
					if(!string.IsNullOrEmpty(_castEffectList[i]))
					{
						GameObject _castEffectObj = Battle3DManager.Instance.preloadMgr.getPreloadedEffect (_castEffectList[i]);
						_castEffectObjList.Add (_castEffectObj);
					}
				}
			}
		}
	}
}
