/*
 * Places a ground area effect and a growing hit collider, centred either on the caster or on a
 * nearby target. onSkillStartEventHandle picks the centre, resets the spawn count and requests the
 * start stage. onSkillCastStartEventHandle plays the cast animation, and a coroutine requests the
 * cast stage at the animation point chosen by _eTrajEffectStartTime. onSkillTrajStartEventHandle
 * then schedules dealArea _times times. Each call places an AreaEffectWrap and a timer whose
 * callback creates a rectangle or sector collider, and the trajectory stage is requested once
 * every scheduled collider has been counted. _v3Position, _objSkillDyna and _curTimes are shared
 * across these calls.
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
using System;
using asset;

namespace battleClient.skillBehaviour
{
	public class DynamicAreaSkillBehaviour : SkillBehaviourBase
	{
		public List<int> _animationList = null;

		public string _castEffectName = "";
		public string _areaEffectName = "";
		public string _castEffectBindPoint = "";
		/// <summary>
		/// Handed to the collider behaviours as their expand speed.
		/// </summary>
		public float _fSpeed = 15.0f;
		/// <summary>
		/// Used twice: as the delay of the AutoDestroy timer event, and as the time the timer
		/// callback compares against, so only that event creates a collider.
		/// </summary>
		public float _fColliderAreaDelay = 0.0f;
		/// <summary>
		/// Radius of the visual AreaEffectWrap only; the collider size comes from the skill's range
		/// config.
		/// </summary>
		public float _fEffectRadius = 3;
		public AreaEffectWrap.EWrapMode _eWrapMode;
		public float _fEffectInterval;
		/// <summary>
		/// Spacing between scheduled dealArea calls; with _times 3 and _fInterval 0.5 they fire at
		/// 0, 0.5 and 1.0 seconds.
		/// </summary>
		public float _fInterval;
		public int _times = 1;
		public ETrajEffectStartTime _eTrajEffectStartTime = ETrajEffectStartTime.eAnimKeyFrame;

		/// <summary>
		/// Filled by initSkillEffectObjects and left null when no preload manager exists.
		/// </summary>
		protected GameObject _objEffectArea = null;
		protected GameObject _objEffectCast = null;
		protected int _idAnim;
		/// <summary>
		/// Counts colliders created in the current cast and is compared with _times.
		/// </summary>
		protected int _curTimes = 0;
		protected Vector3 _v3Position = new Vector3(0,0,0);

		/// <summary>
		/// Added to the configured collider action time to give the area object's lifetime.
		/// </summary>
		public float _showDelay = 0.0f;
		public bool _bSelfAsCenter = false;

		public override void onSkillStartEventHandle (SkillDynamicObject skillInfo)
		{
			_objSkillDyna = skillInfo;
			SkillDataItem dyna = skillInfo.CfgData;
            // A fire distance of zero means the skill is centred on the caster, whatever
            // _bSelfAsCenter says.
            if (dyna.objRange.getFireDistance() == 0)
            {
                _v3Position = _csPlayerCtrl.transform.position;
            }
            else if (_bSelfAsCenter)
			{
				_v3Position = _csPlayerCtrl.transform.position;
			}
			else
			{
				int idTarget = 0;

				ETargetSelectType targetType = dyna.eStartTargetType;
				// A start target type of eNull is searched as enemies.
				if(targetType == ETargetSelectType.eNull)
				{
					targetType = ETargetSelectType.eEnemy;
				}
				idTarget = _csPlayerCtrl.getNearestTargetPlayer(targetType, EBattlePlayerType.eNone, dyna.objRange.getFireDistance());

				// The caster position stays as the centre if the found target has no transform.
				_v3Position = _csPlayerCtrl.transform.position;
				if(idTarget != 0)
				{
					Transform trfm = Battle3DManager.Instance.BattlePlayerMgr.getPlayerTrfm(idTarget);
					if(trfm != null)
					{
						_v3Position = trfm.position;
					}
				}
				else
				{
					// With no target in range, the centre comes from the player manager's
					// nearest-position query instead.
					_v3Position = Battle3DManager.Instance.BattlePlayerMgr.getNearestPos (_csPlayerCtrl.idPlayer, targetType, EBattlePlayerType.eNone, dyna.objRange.getFireDistance());
				}
			}


			// send start
			_curTimes = 0;
			// The count is reset before the start request so each cast counts its colliders from
			// zero.
			sendSkillNextStageReq (skillInfo, ESkillStage.eStart);
		}

		public override void onSkillCastStartEventHandle (SkillDynamicObject skillInfo)
		{
			_idAnim = 401;
			if(_animationList != null && _animationList.Count > 0)
			{
				// An animation is picked at random from _animationList; 401 is used when no list
				// is set or it is empty.
				int idx = UnityEngine.Random.Range (0, _animationList.Count);
				_idAnim = _animationList [idx];
			}

			Model m = _csPlayerCtrl.ModelData;
			_csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
			m.playAnimationsAndReset (new int[1]{ _idAnim }, 0, 0.3f);

			// An animation with no events falls back to the events of animation 301, so the
			// coroutine still gets timings.
			List<ModelAnimationEventData> events = m.getAnimEvents (_idAnim);
			if(events.Count == 0)
			{
				events = m.getAnimEvents (301);
			}
			// The coroutine is started by name, so animationEventHandle must keep that name.
			StartCoroutine ("animationEventHandle", events);

			SkillBehaviourBase.playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

			// The bind point is looked up before the cast effect is checked and is only used when
			// that effect exists.
			Transform trfm = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
			if (_objEffectCast != null)
			{
				GameObject obj = GameObject.Instantiate(_objEffectCast, trfm.position, _csPlayerCtrl.transform.rotation);
				if(obj != null)
				{
					AutoDestroy ad = obj.AddComponent<AutoDestroy>();
					ad.Duration = 4.0f;
				}
			}
		}

		/// <summary>
		/// Waits the difference between consecutive event times, so events are expected in
		/// ascending fTime order; times 0.2 and 0.5 give waits of 0.2 and 0.3 seconds. Each of
		/// "start", "10000" and "end" requests the cast stage only when it matches
		/// _eTrajEffectStartTime.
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
						_eActionStage = ECastActionStage.eBackSwing;
						if(_eTrajEffectStartTime == ETrajEffectStartTime.eAnimKeyFrame)
						{
							sendSkillNextStageReq (_objSkillDyna, ESkillStage.eCast);
						}
					}
					else if(e.strEventName == "end")
					{
						_eActionStage = ECastActionStage.eNone;
						_csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;

						if(_eTrajEffectStartTime == ETrajEffectStartTime.eAnimEnd)
						{
							sendSkillNextStageReq (_objSkillDyna, ESkillStage.eCast);
						}
					}
					else if(e.strEventName == "start")
					{
						_eActionStage = ECastActionStage.eFrontSwing;

						if(_eTrajEffectStartTime == ETrajEffectStartTime.eAnimStart)
						{
							sendSkillNextStageReq (_objSkillDyna, ESkillStage.eCast);
						}
					}
				}
			}
		}

		public override void onSkillTrajStartEventHandle (SkillDynamicObject skillInfo)
		{
			for(int i=0; i < _times; i++)
			{
				// Invoke is name-based and each call reads the shared fields when it fires, not
				// when it is scheduled.
				Invoke("dealArea", _fInterval * i);
			}
		}

		private void dealArea()
		{
			SkillDynamicObject skillInfo = _objSkillDyna;

			GameObject areaBehaviourObject = new GameObject(skillInfo.UUID.ToString());
			if(areaBehaviourObject != null)
			{
				// Self-centred areas take the caster position again at each spawn, so a moving
				// caster moves later areas.
				if(skillInfo.CfgData.objRange.getFireDistance() == 0)
				{
					_v3Position = _csPlayerCtrl.transform.position;
				}
				else if(_bSelfAsCenter)
				{
					_v3Position = _csPlayerCtrl.transform.position;
				}

				_v3Position.y += 0.05f;
				// The raised centre is published on the skill object as its effect area centre.
				_objSkillDyna.EffectAreaCenter = _v3Position;

				AreaEffectWrap areaEffectWrap = areaBehaviourObject.AddComponent<AreaEffectWrap> ();
				areaEffectWrap.WrapMode = _eWrapMode;
				areaEffectWrap.EffectObject = _objEffectArea;
				areaEffectWrap.Position = _v3Position;
				areaEffectWrap.Forward = _csPlayerCtrl.objPlayerModel.transform.forward;
				areaEffectWrap.Length = skillInfo.CfgData.objRange.Length;
				areaEffectWrap.Width = skillInfo.CfgData.objRange.Width;
				areaEffectWrap.Radius = _fEffectRadius;
				areaEffectWrap.Interval = _fEffectInterval;

				AutoDestroy ad = areaBehaviourObject.AddComponent<AutoDestroy>();
				// The timer calls back after _fColliderAreaDelay; the collider is spawned there,
				// not here.
				ad.registerTimeEvent(_fColliderAreaDelay, onDynamicAreaEffectTimerEvent);

				// A zero action time gives the area a fixed 5 second life; otherwise, for example,
				// 1.5 plus a _showDelay of 0.2 gives 1.7 seconds.
				if (LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
				{
					ad.Duration = 5.0f;
				}
				else
				{
					ad.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime + _showDelay;
				}
			}
		}

		private void onDynamicAreaEffectTimerEvent(int nIdx, float fTime)
		{
			// Guards the delayed callback against a destroyed behaviour or a cleared skill object.
			if (this.gameObject == null || _objSkillDyna == null)
			{
				return;
			}

			if(_objSkillDyna.CfgData.objRange.getFireDistance() == 0)
			{
				_v3Position = _csPlayerCtrl.transform.position;
			}
			else if(_bSelfAsCenter)
			{
				_v3Position = _csPlayerCtrl.transform.position;
			}

			// Timer events at other times only refresh the centre and create nothing.
			if (LocalMathf.Approximately(_fColliderAreaDelay, fTime))
			{
                string areaEffectPath = "";
				// Area types other than rectangle and sector create no collider but still count
				// toward _times and the camera shake.
				if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eRectangle)
				{
                    areaEffectPath = "Prefabs/RectangeCollider";
                    GameObject objArea = GameObject.Instantiate(AssetManager.Instance.loadPrefab(areaEffectPath, true), _v3Position, _csPlayerCtrl.transform.rotation) as GameObject;
					RectangleAreaBehaviour areaBehavior = objArea.AddComponent<RectangleAreaBehaviour>();
					areaBehavior.eEffectiveStage = _eEffectiveStage;
					areaBehavior.DynSkillObj = _objSkillDyna;
					areaBehavior.TfPlayer = _csPlayerCtrl.transform;
					areaBehavior.Position = _v3Position;
					// The rectangle grows over time at ExpandSpeed instead of appearing at full
					// size.
					areaBehavior.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eDynExpandWithTime;
					areaBehavior.Width = _objSkillDyna.CfgData.objRange.Width;
					areaBehavior.Length = _objSkillDyna.CfgData.objRange.Length;
					areaBehavior.ExpandSpeed = _fSpeed;
					areaBehavior.areaDestoryCallBack = onAreaDestory;
				}
				else if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eSector)
				{
                    areaEffectPath = "Prefabs/CircleCollider";
                    GameObject objArea = GameObject.Instantiate(AssetManager.Instance.loadPrefab(areaEffectPath, true), _v3Position, _csPlayerCtrl.transform.rotation) as GameObject;
					SectorAreaBehaviour areaBehavior = objArea.AddComponent<SectorAreaBehaviour>();
					areaBehavior.eEffectiveStage = _eEffectiveStage;
					areaBehavior.DynSkillObj = _objSkillDyna;
					areaBehavior.TfPlayer = _csPlayerCtrl.transform;
					areaBehavior.Position = _v3Position;
					// The sector faces along the controller's forward, while the visual wrap uses
					// the model's forward.
					areaBehavior.Forward = _csPlayerCtrl.transform.forward;
					areaBehavior.BehaviourType = SectorAreaBehaviour.EBehaviourType.eDynExpandWithTime;
					areaBehavior.Angle = _objSkillDyna.CfgData.objRange.SectorAngle;
					areaBehavior.Radius = _objSkillDyna.CfgData.objRange.Radius;
					areaBehavior.ExpandSpeed = _fSpeed;
					areaBehavior.areaDestoryCallBack = onAreaDestory;
				}

				if(_bCameraShake)
				{
					BattleEventArgs evArgs = BattleEventArgs.GetOne();
					evArgs.pos1 = _v3ShakeAmount;
					evArgs.fData1 = _fShakeTime;
					battleBaseDefine.BattleEventsManager.CallEvent (battleBaseDefine.BattleEventID.CAMERA_SHAKE, evArgs,false);
				}

				// With _times 3, the trajectory stage is requested on the third collider.
				_curTimes++;
				if(_curTimes >= _times)
				{
					sendSkillNextStageReq (_objSkillDyna, ESkillStage.eTrajectory);
				}
			}
		}

		/// <summary>
		/// Registered as the destroy callback of both collider types and does nothing.
		/// </summary>
		private void onAreaDestory(SkillDynamicObject skillInfo)
		{

		}

		public override void Start ()
		{
			base.Start ();
		}

		public void OnDestroy()
		{	
		}

		/// <summary>
		/// Resolves the cast and area effect names to preloaded objects after the base setup.
		/// </summary>
		public override void initSkillEffectObjects ()
		{
			base.initSkillEffectObjects ();

			if(Battle3DManager.Instance.preloadMgr != null)
			{
				_objEffectCast = Battle3DManager.Instance.preloadMgr.getPreloadedEffect (_castEffectName);
				_objEffectArea = Battle3DManager.Instance.preloadMgr.getPreloadedEffect (_areaEffectName);
			}
		}
	}
}
