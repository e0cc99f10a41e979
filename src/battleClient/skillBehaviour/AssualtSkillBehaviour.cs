/*
 * Runs a dash skill on the client. At skill start it picks a destination: the nearest valid target
 * within fire range, or a point fireDistance ahead of the caster. At cast start it faces that
 * point and plays a looping animation. It then slides the caster there with iTween, either at once
 * or on the "10000" animation event, with a trigger box attached. Hits are reported through
 * SKILL_ADD_HIT_TARGET_REQUEST from OnTriggerEnter or from a timed arrival callback, and
 * _bCollideTarget keeps targeted mode from reporting twice. Footprint rows are spawned on a
 * repeating Invoke until arrival. With _bFolowTarget set, a hit player is pushed the rest of the
 * dash distance and put back to standby afterwards.
 */
namespace battleClient.skillBehaviour
{
  using battleBaseDefine;
  using battleClient.playerControl;
  using battleServer.database;
  using battleServer.player;
  using battleServer.skill;
  using player;
  using UnityEngine;
  using Utils;
  using Random = UnityEngine.Random;
  using KeyCode = UnityEngine.KeyCode;
  using System.Collections;
  using System.Collections.Generic;

  /// <summary>冲刺-技能行为</summary>
  public class AssualtSkillBehaviour : SkillBehaviourBase
  {
    /// <summary>
    /// Used as the iTween speed and as the divisor for the arrival estimate; a value of zero makes
    /// the estimated time infinite.
    /// </summary>
    public float _fMoveSpeedRatio = 1f;
    /// <summary>
    /// These four lists are read at one shared random index in onSkillCastStartEventHandle, so
    /// _castEffectBindPoints and _effectsTime need at least as many entries as _animationList; cast
    /// effects fall back to the last preloaded one when fewer were loaded.
    /// </summary>
    public List<string> _castEffectNames;
    public List<float> _effectsTime;
    public List<int> _animationList;
    public List<string> _castEffectBindPoints;
    /// <summary>
    /// When true, the dash waits for the "10000" animation event instead of starting as soon as the
    /// cast begins.
    /// </summary>
    public bool _bKeyFrameToRun = false;
    public string _footprintsEffect;
    /// <summary>
    /// Number of footprint effects per row; rows are centred on the root bind point and spaced one
    /// unit apart along the caster's right axis.
    /// </summary>
    public int _footprintsNum;
    public float _footprintsSpacing;
    /// <summary>
    /// Delay between footprint rows is this distance divided by the caster's MoveSpeed, e.g. 2 / 4
    /// = 0.5 s.
    /// </summary>
    public float _footprintsCreateDistance;
    /// <summary>
    /// When set, onSkillHitTarget drags the hit player along the rest of the dash.
    /// </summary>
    public bool _bFolowTarget;
    GameObject _objEffectCast;
    GameObject _objEffect;
    List<GameObject> _preLoadEffects = new List<GameObject>();
    private string _bindPoint = "";
    float _destroyEffectTime;
    int _idAnim;
    /// <summary>
    /// Refreshed from iGoalNeed on every skill start and selects targeted or free-direction mode
    /// for the whole cast.
    /// </summary>
    bool _bNeedTarget = true;
    /// <summary>
    /// Dash destination chosen in onSkillStartEventHandle and reused by cast start and the
    /// key-event coroutine.
    /// </summary>
    Vector3 _v3Position = new Vector3(0f, 0f, 0f);
    BoxCollider _boxCollider;
    /// <summary>
    /// Set once a hit has been reported for this dash; cleared at cast start; blocks the key-event
    /// dash and the timed callback from acting again.
    /// </summary>
    bool _bCollideTarget = false;
    GameObject _objFootprintEffect;

    public override void Start()
    {
      base.Start();
    }

    /// <summary>
    /// Stops createFootprint from rescheduling itself once the arrival callback has run.
    /// </summary>
    bool _isReachTarget = false;
    /// <summary>
    /// Arrival time and speed stored so onSkillHitTarget can compute how far the dash still had to
    /// go.
    /// </summary>
    float _fAssaultEndTime;
    float _fAssaultSpeed;

    /// <summary>
    /// Chooses _v3Position for the cast and reports the start stage; it neither moves nor animates
    /// the caster.
    /// </summary>
    public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
    {
      _isReachTarget = false;
      _objSkillDyna = skillInfo;
      
      SkillDataItem cfgData = skillInfo.CfgData;

      // Only a value of 1 asks for a target; any other value dashes straight ahead.
      if(cfgData.iGoalNeed == 1)
      {
          _bNeedTarget = true;
      }else
      {
          _bNeedTarget = false;
      }

      float fireDistance = cfgData.objRange.getFireDistance();

      if(_bNeedTarget)
      {
          //eStartTargetType 是null的话跟 eEnemy一样
          ETargetSelectType eTargetType = cfgData.eStartTargetType;
          if(eTargetType == ETargetSelectType.eNull)
            eTargetType = ETargetSelectType.eEnemy;

          // Searches only within fire range; a result of 0 means nothing was found. _v3Position
          // starts as the caster's own position in case the target transform is missing.
          _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, fireDistance);
          _v3Position = _csPlayerCtrl.transform.position;
          if(_idTarget != 0)
          {
              Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
              if(tfTarget != null)
              {
                _v3Position = tfTarget.position;
              }
          }else
          {
              //朝最近的目标转身
              int nearestTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, 9999);
              // No target in range: turn toward the nearest one at any distance, so the forward
              // dash below heads its way.
              if (nearestTarget != 0)
              {
                  Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(nearestTarget);
                  _csPlayerCtrl.transform.LookAt(tfTarget);
              }

              // Point fireDistance along the current forward, e.g. caster at the origin facing +z
              // with fireDistance 6 gives (0, 0, 6).
              _v3Position = _csPlayerCtrl.transform.forward * fireDistance + _csPlayerCtrl.transform.position;
          }
      }else
      {
          _v3Position = _csPlayerCtrl.transform.forward * fireDistance + _csPlayerCtrl.transform.position;
      }

      sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
    }

    public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
    {
      _idAnim = (int)EPlayerActionType.eSkillHit;
      _objEffectCast = null;
      if (_animationList != null && _animationList.Count > 0)
      {
        // The integer Random.Range excludes its upper bound, so idx always indexes _animationList.
        int idx = Random.Range(0, _animationList.Count);
        _idAnim = _animationList[idx];
        _bindPoint = _castEffectBindPoints[idx];
        _destroyEffectTime = _effectsTime[idx];
        if (_preLoadEffects.Count > 0 && idx < _preLoadEffects.Count)
          _objEffectCast = _preLoadEffects[idx];
        else if (_preLoadEffects.Count > 0 && idx >= _preLoadEffects.Count)
          _objEffectCast = _preLoadEffects[_preLoadEffects.Count - 1];
      }

      // CastRotation is saved after turning; onSkillHitTarget reads its yaw to push a hit target
      // in the same direction.
      _csPlayerCtrl.LookAt(_v3Position);
      skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
      Model model = _csPlayerCtrl.ModelData;
      _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
      // Looped so the animation keeps playing until ResetPlayerData puts the caster on standby.
      model.playAnimation(_idAnim, WrapMode.Loop, 1.0f, 0.3f);
      if(_bKeyFrameToRun)
      {
          List<ModelAnimationEventData> events = model.getAnimEvents(_idAnim);
          // Falls back to eSkill3's events when this animation defines none.
          if(events.Count == 0)
          {
            events = model.getAnimEvents((int)EPlayerActionType.eSkill3);
          }
          
          this.StartCoroutine("animationEventHandle", events);
      }else
      {
          AssaultToTarget(_v3Position);
      }


      SkillBehaviourBase.playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
      // Cleared for the new cast so a hit from a previous dash cannot suppress this one's arrival
      // callback or key event.
      _bCollideTarget = false;

      if (_objEffectCast != null)
      {
        Transform tfPoint = _csPlayerCtrl.ModelData.getBp(_bindPoint);
        Quaternion quaCurCast = _csPlayerCtrl.transform.rotation;
        GameObject objEffectCast = (GameObject)Instantiate(_objEffectCast, tfPoint.position, quaCurCast);
        // The effect is parented only for a named bind point; otherwise it stays where it was
        // spawned while the caster moves away.
        if(_bindPoint != "")
          objEffectCast.transform.parent = tfPoint;
        objEffectCast.AddComponent<AutoDestroy>().Duration = _destroyEffectTime;
      }
    }
      
    /// <summary>
    /// Events are walked in list order, and each wait is the gap since the previous event, so the
    /// times must be ascending; e.g. times 0.2 and 0.5 wait 0.2 s and then 0.3 s.
    /// </summary>
    public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
    {
        if(events != null)
        {
            float preTime = 0f;
            foreach(ModelAnimationEventData evtData in events)
            {
                yield return new WaitForSeconds(evtData.fTime - preTime);
                preTime = evtData.fTime;
                if(evtData.strEventName == "10000" && !_bCollideTarget)
                {
                    AssaultToTarget(_v3Position);
                }
            }
        }
    }

    /// <summary>
    /// Adds a trigger box sized from the skill range (Width wide, 2 high, 1 deep, raised 1 so it
    /// sits above the feet) so OnTriggerEnter sees touched players. It moves the caster to a
    /// foothold clamped by the range Length. The arrival callback is timed from the straight
    /// distance to the unclamped target, e.g. 9 units at speed 3 fires after 3 s.
    /// </summary>
    void AssaultToTarget(Vector3 _targetPos)
    {
      _boxCollider = _csPlayerCtrl.gameObject.AddComponent<BoxCollider>() as BoxCollider;
      _boxCollider.size = new Vector3(_objSkillDyna.CfgData.objRange.Width, 2f, 1f);
      _boxCollider.center = new Vector3(0f, 1f, 0f);
      _boxCollider.isTrigger = true;

      Vector3 validFootholdPosition = _csPlayerCtrl.getValidFootholdPositionExpensive(_targetPos , _objSkillDyna.CfgData.objRange.Length);

      iTween.MoveTo(gameObject, iTween.Hash("speed", _fMoveSpeedRatio, "position", validFootholdPosition, "easetype", iTween.EaseType.linear
      , "ignoretimescale", false));

      float estimatedLength = Vector3.Distance(_csPlayerCtrl.transform.position,_targetPos) / _fMoveSpeedRatio;
      base.Invoke("AssaultToTargetCallback", estimatedLength);

      //创建地裂脚印
      Invoke("createFootprint", _footprintsCreateDistance / _csPlayerCtrl.MoveSpeed);

      _fAssaultSpeed = _fMoveSpeedRatio;
      // Records the estimated arrival time for the drag calculation in onSkillHitTarget.
      _fAssaultEndTime = Time.time + estimatedLength;
    }

    /// <summary>
    /// Drops one row of footprints and, until arrival, schedules the next row, so rows appear at a
    /// fixed time interval during the dash.
    /// </summary>
    void createFootprint()
    {
      if(_footprintsNum <= 0)
        return;

      if (_objFootprintEffect == null)
        return;
        

      Vector3 originPointPos = _csPlayerCtrl.ModelData.getBp("bp_root").position;

      // Centres the row on the root, e.g. 4 footprints give offsets -1.5, -0.5, 0.5 and 1.5.
      float startOffset = -1 * (float)(_footprintsNum - 1) / 2;
      for(int i = 0; i < _footprintsNum ;i ++)
      {
        Vector3 footprintPos = _csPlayerCtrl.transform.right * (startOffset + i) + originPointPos;
        GameObject objEffectCast = (GameObject)Instantiate(_objFootprintEffect, footprintPos, _csPlayerCtrl.transform.rotation);
        objEffectCast.AddComponent<AutoDestroy>().Duration = 4f;
      }

      if(!_isReachTarget)
        Invoke("createFootprint", _footprintsCreateDistance / _csPlayerCtrl.MoveSpeed);
    }

    /// <summary>
    /// Runs at the estimated arrival time. It places a final footprint row and marks arrival. In
    /// targeted mode, reaching the end still reports a hit on _idTarget unless a trigger already
    /// did. In free mode it only removes the box and finishes, since hits there come from triggers
    /// alone.
    /// </summary>
    void AssaultToTargetCallback()
    {
      createFootprint();
      _isReachTarget = true;

      if (_bNeedTarget)
      {
        if (_bCollideTarget == false)
        {
          _bCollideTarget = true;
          Destroy(_boxCollider);
          _objSkillDyna.EffectAreaCenter = _csPlayerCtrl.transform.position;
          BattleEventArgs args = BattleEventArgs.GetOne();
          args.iData1 = _objSkillDyna.UUID;
          args.iData2 = _idTarget;
          args.skillStage = _eEffectiveStage;
          BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);

          if (_bCameraShake)
          {
              BattleEventArgs bat_args = BattleEventArgs.GetOne();
              bat_args.pos1 = _v3ShakeAmount;
              bat_args.fData1 = _fShakeTime;
              BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, bat_args);
          }

          // Called only in this branch: when the trigger already hit, it has already reset the
          // player.
          ResetPlayerData();
        }
      }
      else
      {
        Destroy(_boxCollider);
        ResetPlayerData();
      }
    }

    /// <summary>
    /// Advances the skill to the cast stage and returns the caster to normal speed and standby; it
    /// runs once per dash through either the trigger or the callback.
    /// </summary>
    void ResetPlayerData()
    {
      sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
      _csPlayerCtrl.setMoveSpeedRatio(1f);
      _csPlayerCtrl.standby(true);
    }

    /// <summary>
    /// Player colliders are expected as children of the player object, so the parent carries the
    /// BattlePlayerController.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
      if (_objSkillDyna == null)
      {
          // 一旦子弹发出去，技能停止，人物仍会动
          return;
      }

      if (_csPlayerCtrl.idSkillLastCast != _objSkillDyna.UUID)
      {
          // 新发出去的技能击中了敌人，命中前个子弹技能
          return;
      }

      // Ignores the caster's own child colliders.
      if (other.transform.parent == _csPlayerCtrl.transform) {
          return;
      }

      if(_bNeedTarget)
      {
          if (other.transform.parent == null)
          {
              return;
          }

          // In targeted mode only the chosen target counts; the hit request is sent here, and the
          // timed callback skips it because _bCollideTarget is now set.
          BattlePlayerController csMonster = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
          // In target mode only the chosen target counts. The hit request is sent here, and the
          // timed callback skips it because _bCollideTarget is now set.
          if(csMonster != null && csMonster.idPlayer == _idTarget)
          {
            _bCollideTarget = true;
            _objSkillDyna.EffectAreaCenter = _csPlayerCtrl.transform.position;
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = _objSkillDyna.UUID;
            args.iData2 = _idTarget;
            args.skillStage = _eEffectiveStage;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);

            Destroy(_boxCollider);

            ResetPlayerData();
          }
      }else
      {

          // Free mode reports every enemy the box touches without removing the box or resetting,
          // so one dash can hit several players.
          Transform tfAttacker = other.transform.parent;
          if (tfAttacker == null)
          {
            return;
          }

          BattlePlayerController csAttacker = tfAttacker.gameObject.GetComponent<BattlePlayerController>();
          if(csAttacker == null)
          {
            return;
          }

          

          PlayerDataBase playerSource = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_objSkillDyna.idPlayer);
          PlayerDataBase playerTarget = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(csAttacker.idPlayer);

          //eStartTargetType 是null的话跟 eEnemy一样
          ETargetSelectType eTargetType = _objSkillDyna.CfgData.eStartTargetType;
          if(eTargetType == ETargetSelectType.eNull)
            eTargetType = ETargetSelectType.eEnemy;

          // Only enemy-type selection is handled here; other selection types report no hit.
          if(eTargetType == ETargetSelectType.eEnemy && playerTarget.UserCamp != playerSource.UserCamp)
          {
              _bCollideTarget = true;
              _objSkillDyna.EffectAreaCenter = _csPlayerCtrl.transform.position;
              BattleEventArgs args = BattleEventArgs.GetOne();
              args.iData1 = _objSkillDyna.UUID;
              args.iData2 = csAttacker.idPlayer;
              args.skillStage = _eEffectiveStage;
              BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);
          } 
        }
    }

    public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
    {
      // The trajectory stage only advances the skill; the dash has no separate projectile.
      sendSkillNextStageReq(_objSkillDyna, ESkillStage.eTrajectory);
    }

    /// <summary>击中目标的回调方法</summary>
    public override void onSkillHitTarget(int idTarget)
    {
      // Base handling runs first; the drag below is optional.
      base.onSkillHitTarget(idTarget);

      //拖拽移动目标
      if(!_bFolowTarget)
      {
        return;
      }

      Transform tfSrc = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
      if(tfSrc == null)
      {
        LogSys.Log("目标不存在");
        return;
      }

      BattlePlayerController csPlayerCtrl = tfSrc.GetComponent<BattlePlayerController>();
      if(csPlayerCtrl == null)
      {
        return;
      }
      

      //取得剩余移动的长度
      float leftTime = _fAssaultEndTime - Time.time;
      // Remaining distance is speed times remaining time, e.g. end 3.0 s, now 2.0 s and speed 5
      // give 5 units.
      float leftDist = _fAssaultSpeed * leftTime;
      // The yaw is converted to a direction vector: 90° gives sin 1 and cos 0, so the push goes
      // along +x, matching the cast facing.
      float angle = _objSkillDyna.CastRotation.eulerAngles.y * Mathf.PI / 180f;
      float deltaX = Mathf.Sin(angle) * leftDist;
      float deltaZ = Mathf.Cos(angle) * leftDist;
      Vector3 delta = new Vector3(deltaX, 0 , deltaZ);

      Vector3 tarPos = tfSrc.position + delta;


      // The pushed target is clamped to a valid foothold within range Length and moved at the dash
      // speed so it arrives as the dash ends.
      Vector3 validFootholdPosition = csPlayerCtrl.getValidFootholdPositionExpensive(tarPos , _objSkillDyna.CfgData.objRange.Length);
      iTween.MoveTo(tfSrc.gameObject, iTween.Hash("speed", _fAssaultSpeed, "position", validFootholdPosition, "easetype", iTween.EaseType.linear
      , "ignoretimescale", false));

      // Marks the target as busy until ResetHitTarget puts it on standby after the same remaining
      // time.
      csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
      StartCoroutine(ResetHitTarget(idTarget, leftTime));
    }

    /// <summary>
    /// Waits out the push, then puts the target on standby unless it has died or is no longer
    /// found.
    /// </summary>
    IEnumerator ResetHitTarget(int idTarget, float leftTime)
    {
       yield return new WaitForSeconds(leftTime);
       Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
       if(tfTarget == null)
       {
         LogSys.Log("目标不存在");
         yield break;
       }

       BattlePlayerController targetPlayerCtrl = tfTarget.GetComponent<BattlePlayerController>();
       if(targetPlayerCtrl == null)
       {
         yield break;
       }

       if(!targetPlayerCtrl.Dead)
        targetPlayerCtrl.standby(true);
    }
    
    /// <summary>初始化查找需要预加载的脚印</summary>
    public override void initSkillEffectObjects()
    {
      // Fills the footprint prefab and the cast-effect list in _castEffectNames order, which cast
      // start relies on for its index; without a preload manager both stay empty and no effects
      // spawn.
      base.initSkillEffectObjects();

        

      if (Battle3DManager.getInstance().preloadMgr != null)
      {
        if(!string.IsNullOrEmpty(_footprintsEffect))
        {
          _objFootprintEffect = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_footprintsEffect);
        }
        
        for (int i = 0; i < _castEffectNames.Count; i++)
        {
          GameObject obj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectNames[i]);
          _preLoadEffects.Add(obj);
        }
      }
    }
  }
}
