/*
 * Runs a blink skill that teleports the caster next to a target. At skill start it needs a target
 * within fire range, otherwise it resets the skill, and it remembers the caster's position. At
 * cast start it faces the target, spawns up to two cast effects, plays the animation and walks its
 * key events. _bBlinkRightNow and _isMutiKeyFrame decide whether the teleport happens at cast
 * start or on an event, and whether damage comes with the teleport or on "10000". dealHurt reports
 * the hit, optionally shakes the camera and advances to the cast stage. When the skill ends, the
 * caster can be returned to the remembered position.
 */
namespace battleClient.skillBehaviour
{
  using battleBaseDefine;
  using battleClient.playerControl;
  using battleServer.database;
  using battleServer.player;
  using battleServer.skill;
  using System.Collections.Generic;
  using player;
  using UnityEngine;
  using UnityEngine.AI;
  using Utils;
  using Random = UnityEngine.Random;
  using KeyCode = UnityEngine.KeyCode;
  using System.Collections;

  /// <summary>跳跃类型技能行为</summary>
  public class BlinkSkillBehaviour : SkillBehaviourBase
  {
    public List<string> _castEffectNames;
    /// <summary>
    /// Optional second effect set read at the same random index as the first.
    /// </summary>
    public List<string> _castEffectNames1 = new List<string>();
    List<GameObject> _preLoadEffects = new List<GameObject>();
    List<GameObject> _preLoadEffects1 = new List<GameObject>();
    public List<string> _castEffectBindPoints;
    public List<string> _castEffectBindPoints1 = new List<string>();
    public List<float> _effectsTime;
    public List<int> _animationList;
    public float _fMoveSpeedRatio = 1f;
    /// <summary>
    /// When true, onSkillEndEventHandle puts the caster back where the skill started.
    /// </summary>
    public bool _bNeedGoBack = true;
    /// <summary>
    /// When true, the teleport happens at cast start and damage waits for the "10000" event.
    /// </summary>
    public bool _bBlinkRightNow = false;
    //多个关键帧特效
    public bool _isMutiKeyFrame = false;
    /// <summary>
    /// True lands 2 units short of the target along the caster's facing; false lands 2 units past
    /// it and turns back toward it.
    /// </summary>
    public bool _isPositionFront = true;
    GameObject _objEffectCast;
    GameObject _objEffectCast1;
    private string _bindPoint = "";
    float _destroyEffectTime;
    int _idAnim;
    Vector3 _v3OldPosition = new Vector3(0f,0f,0f);

    public override void Start()
    {
      base.Start();

    }

    public override void initSkillEffectObjects()
    {
      base.initSkillEffectObjects();
      if (Battle3DManager.getInstance().preloadMgr != null)
      {
        for (int i = 0; i < _castEffectNames.Count; i++)
        {
          GameObject obj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectNames[i]);
          _preLoadEffects.Add(obj);
        }

        // Blank names are skipped, so entries after a blank sit one index earlier in
        // _preLoadEffects1 than in _castEffectNames1.
        for(int i = 0 ;i < _castEffectNames1.Count;i ++)
        {
          if(string.IsNullOrEmpty(_castEffectNames1[i]))
            continue;

          GameObject obj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectNames1[i]);
          _preLoadEffects1.Add(obj);
        }
      }
    }

    public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
    {
      _objSkillDyna = skillInfo;

      SkillDataItem cfgData = skillInfo.CfgData;

      float fireDistance = cfgData.objRange.getFireDistance();
      ETargetSelectType eTargetType = cfgData.eStartTargetType;
      if (eTargetType == ETargetSelectType.eNull)
        eTargetType = ETargetSelectType.eEnemy;

      _idTarget = _csPlayerCtrl.getNearestTargetPlayer(eTargetType, EBattlePlayerType.eNone, fireDistance);
      // No target in range: the skill is reset and no start stage is requested, so it goes no
      // further.
      if (_idTarget == 0)
      {
        _objSkillDyna.reset();
        return;
      }


      _v3OldPosition = _csPlayerCtrl.transform.position;
      sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
    }



    void testTimeScale()
    {
      Time.timeScale = 1f;
    }

    public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
    {
      _idAnim = (int)EPlayerActionType.eSkillHit;
      _objEffectCast = null;
      GameObject objEffectCast1 = null;
      string bindPoint1 = "";
      if (_animationList != null && _animationList.Count > 0)
      {
        int idx = Random.Range(0, _animationList.Count);
        _idAnim = _animationList[idx];
        _bindPoint = _castEffectBindPoints[idx];
        _destroyEffectTime = _effectsTime[idx];
        if (_preLoadEffects.Count > 0 && idx < _preLoadEffects.Count)
          _objEffectCast = _preLoadEffects[idx];
        else if (_preLoadEffects.Count > 0 && idx >= _preLoadEffects.Count)
          _objEffectCast = _preLoadEffects[_preLoadEffects.Count - 1];

        // Without a matching bind point the second effect keeps the empty name and is not
        // parented.
        if(_castEffectBindPoints1.Count > idx)
        {
          bindPoint1 = _castEffectBindPoints1[idx];
        }
        if (_preLoadEffects1.Count > 0 && idx < _preLoadEffects1.Count)
          objEffectCast1 = _preLoadEffects1[idx];
        else if (_preLoadEffects1.Count > 0 && idx >= _preLoadEffects1.Count)
          objEffectCast1 = _preLoadEffects1[_preLoadEffects1.Count - 1];
      }


      Transform trfm = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
      if (trfm != null)
        _csPlayerCtrl.LookAt(trfm.position);
      if (_objEffectCast != null)
      {
        Transform tfPoint = _csPlayerCtrl.ModelData.getBp(_bindPoint);
        Quaternion quaCurCast = _csPlayerCtrl.transform.rotation;
        GameObject objEffectCast = (GameObject)Instantiate(_objEffectCast, tfPoint.position, quaCurCast);
        if (objEffectCast != null)
          objEffectCast.AddComponent<AutoDestroy>().Duration = _destroyEffectTime;
        if(_bindPoint != "")
          objEffectCast.transform.parent = tfPoint;
      }

      if (objEffectCast1 != null)
      {
        Transform tfPoint = _csPlayerCtrl.ModelData.getBp(bindPoint1);
        Quaternion quaCurCast = _csPlayerCtrl.transform.rotation;
        GameObject objEffectCast = (GameObject)Instantiate(objEffectCast1, tfPoint.position, quaCurCast);
        if (objEffectCast != null)
          objEffectCast.AddComponent<AutoDestroy>().Duration = _destroyEffectTime;
        if(bindPoint1 != "")
          objEffectCast.transform.parent = tfPoint;
      }

      Model model = _csPlayerCtrl.ModelData;
      _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;

      // Immediate mode teleports before the animation starts.
      if(_bBlinkRightNow)
      {
          BlinkToTarget(_idTarget);
      }
      
      model.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
      // Falls back to eSkill3's events when this animation defines none.
      List<ModelAnimationEventData> events = model.getAnimEvents(_idAnim );
      if(events.Count == 0)
      {
        events = model.getAnimEvents((int)EPlayerActionType.eSkill3);
      }
      this.StartCoroutine("animationEventHandle", events);

      SkillBehaviourBase.playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
    }

      
    /// <summary>
    /// Waits the gap between ascending event times. "10000" deals damage in immediate or
    /// multi-key-frame mode, so each such event hits again; otherwise it teleports, which then
    /// deals damage. "9999" always teleports.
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
                if(evtData.strEventName == "10000" )
                {
                  if(_bBlinkRightNow || _isMutiKeyFrame)//如果是dash之类的多个关键帧特效的技能需要处理
                  {
                    //瞬移之后造成伤害直接 cast
                    dealHurt(_idTarget);

                  }else
                  {
                    BlinkToTarget(_idTarget);
                  }
                    
                }else if(evtData.strEventName == "9999")
                {
                    BlinkToTarget(_idTarget);
                }
            }
        }

    
    }    

      private void BlinkToTarget(int idTarget)
      {
          
          bool targetIsValid = false;
          Vector3 newPos;
          if(idTarget != 0)
          {
              Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
              if (tfTarget != null)
              {
                  targetIsValid = true;
                  if(_isPositionFront)
                  {
                      // E.g. target at (0, 0, 10) with the caster facing +z lands the caster at
                      // (0, 0, 8); the other branch gives (0, 0, 12).
                      newPos = tfTarget.position - _csPlayerCtrl.transform.forward * 2f;
                      _csPlayerCtrl.transform.position = newPos;
                  }else
                  {
                      newPos = tfTarget.position + _csPlayerCtrl.transform.forward * 2f;
                      _csPlayerCtrl.transform.position = newPos;
                      _csPlayerCtrl.LookAt(tfTarget.position);
                  }
                  
                  //如果是NavMeshAgent那么需要设置一下Agent的位置
                  NavMeshAgent navMeshAgent = GetComponent<NavMeshAgent>();
                  if(navMeshAgent != null)
                  {
                    // Warp moves the agent itself so its internal position matches the teleport.
                    navMeshAgent.Warp(newPos);
                  }
              }
          }

          if(!targetIsValid)
          {
            // A missing target resets the skill, and the damage step below still runs.
            _objSkillDyna.reset();
          }

          // Damage comes with the teleport only when neither immediate nor multi-key-frame mode is
          // set.
          if(!_bBlinkRightNow && !_isMutiKeyFrame)
          {
            dealHurt(idTarget);
          }
      }

      private void dealHurt(int idTarget)
      {
            // dealHurt 之后马上将人物的状态切换到Idle模式; deal hurt之后动作要立马停止否则会影响chase模式; dash的技能来的时候改变动作状态会导致不连续
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
            // Reports the hit for the stored target at the configured effective stage.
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

            // Advances to the cast stage after every hit report, so each "10000" event in
            // multi-key-frame mode sends another stage request.
            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
      }

    public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
    {
      sendSkillNextStageReq(_objSkillDyna, ESkillStage.eTrajectory);
    }

    public override void onSkillEndEventHandle(SkillDynamicObject skillInfo)
    {
      base.onSkillEndEventHandle(skillInfo);
      // Restores the remembered start position by setting the transform directly after the base
      // end handling.
      if (_bNeedGoBack)
      {
        _csPlayerCtrl.transform.position = _v3OldPosition;
      }
    }
  }
}
