/*
 * Drives a melee skill on the client: it keeps or picks a target within fire distance, requests
 * the start stage, and on cast start plays a randomly chosen attack animation with a matching
 * pooled cast effect. A coroutine walks the animation's timed events. The event named "10000"
 * records the cast rotation and area centre, schedules dealHurt after _fDelayHurt and requests the
 * cast stage, and "end" returns the player to idle. dealHurt either creates an area around the
 * player or sends a single-target hit request. _objSkillDyna, stored when the skill starts, is
 * shared by the coroutine and dealHurt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.database;
using Utils;
using player;
using battleClient;

namespace battleClient.skillBehaviour
{
    //近战技能, 播放一段动作，靠近攻击
    public class MeleeSkillBehaviour : SkillBehaviourBase
    {
        /// <summary>
        /// Effect names instantiated once each in initSkillEffectObjects; empty names are skipped,
        /// so an index into _castEffects matches this list only when no earlier name is empty.
        /// </summary>
        public List<string> _castEffectNameList;
        /// <summary>
        /// Animation ids picked at random on each cast; the same random index also selects the bind
        /// point and the cast effect.
        /// </summary>
        public List<int> _animationList;
        /// <summary>
        /// Bind points indexed like _animationList; an index past the end is clamped to the last
        /// entry.
        /// </summary>
        public List<string> _castEffectBindPoints;
        /// <summary>
        /// Delay between the "10000" animation event and the Invoke of dealHurt.
        /// </summary>
        public float _fDelayHurt;
        /// <summary>
        /// Inactive instances owned by this component, reused on every cast and destroyed in
        /// OnDestroy.
        /// </summary>
        private List<GameObject> _castEffects = new List<GameObject>();
        protected int _idAnim;
        protected string _bindPoint = "";
        protected string _castEffectName = "";
        /// <summary>
        /// Instance chosen for the current cast; it keeps its previous value when _animationList is
        /// empty.
        /// </summary>
        private GameObject _objEffectCast = null;

        public override void Start()
        {
            //step: base
            base.Start();
        }

        private void OnDestroy()
        {
            // Only instances this component created are destroyed; entries Unity has already
            // destroyed compare equal to null and are skipped.
            for (int i = 0; i < _castEffects.Count; ++i)
            {
                GameObject obj = _castEffects[i];
                if (obj != null)
                {
                    GameObject.Destroy(obj);
                }
            }
            _castEffects.Clear();
        }

        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();

            // Without a preload manager no cast effects are created, so _objEffectCast stays null
            // and casts play only the animation.
            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                for (int i = 0; i < _castEffectNameList.Count; ++i)
                {
                    string effectName = _castEffectNameList[i];
                    if (!string.IsNullOrEmpty(effectName))
                    {
                        GameObject objOneCastEffect = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(effectName);
                        // Each name gets its own copy, put on the Bullets layer and kept hidden
                        // until a cast shows it.
                        GameObject objOneCastEffectNew = GameObject.Instantiate(objOneCastEffect);
                        UtilTools.SetLayerRecursive(objOneCastEffectNew, LayerMask.NameToLayer("Bullets"));
                        objOneCastEffectNew.SetActive(false);
                        _castEffects.Add(objOneCastEffectNew);

                    }
                }
            }
        }

        /// <summary>
        ///  技能开始
        /// </summary>
        public override void onSkillStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;

            // The fire distance bounds both the check on the current target and the nearest-enemy
            // search.
            float dist = skillInfo.CfgData.objRange.getFireDistance();    //处理目标

            // The current target is kept only if it is alive, has a transform and lies within
            // dist; every other case, including no target at all, falls back to the nearest enemy
            // within dist, and a result of 0 is handled below.
            if (_idTarget != 0)
            {
                battleServer.player.PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                if (playerData != null && playerData.isDead())
                {
                    _idTarget = _csPlayerCtrl.getNearestTargetPlayer(battleServer.database.ETargetSelectType.eEnemy, EBattlePlayerType.eNone, dist); //获取最近的敌人
                }
                else
                {
                    Transform trans = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                    if (trans == null)
                    {
                        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(battleServer.database.ETargetSelectType.eEnemy, EBattlePlayerType.eNone, dist); //获取最近的敌人
                    }
                    else
                    {
                        Vector3 pos = trans.position;
                        if (Vector3.Distance(_csPlayerCtrl.transform.position, pos) > dist)
                        {
                            _idTarget = _csPlayerCtrl.getNearestTargetPlayer(battleServer.database.ETargetSelectType.eEnemy, EBattlePlayerType.eNone, dist); //获取最近的敌人
                        }
                    }
                }
            }
            else
            {
                _idTarget = _csPlayerCtrl.getNearestTargetPlayer(battleServer.database.ETargetSelectType.eEnemy, EBattlePlayerType.eNone, dist); //获取最近的敌人
            }

            //本地模拟.如果没有找到目标则不发送技能.
            if (_idTarget == 0 && skillInfo.CfgData.iGoalNeed != 0)
            {
                _objSkillDyna.reset();
                return;
            }

            //发送请求
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        public override void onSkillCastStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {
            // 301 is the animation used when _animationList is empty, and again below when the
            // chosen animation has no events.
            _idAnim = 301;
            Transform trans;

            if (_animationList != null && _animationList.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so with three
                // animations the index is 0, 1 or 2.
                _randomIndex = UnityEngine.Random.Range(0, _animationList.Count);
                Mathf.Clamp(_randomIndex, 0, _animationList.Count - 1);
                _idAnim = _animationList[_randomIndex];

                int nBind = Mathf.Clamp(_randomIndex, 0, _castEffectBindPoints.Count - 1);

                if (_castEffectBindPoints.Count > 0)
                {
                    _bindPoint = _castEffectBindPoints[nBind];
                }

                // The cast effect at the same index is used; if there are fewer effects than
                // animations, this cast shows no effect.
                if (_castEffects != null && _castEffects.Count > _randomIndex)
                {
                    _objEffectCast = _castEffects[_randomIndex];
                }
                else
                {
                    _objEffectCast = null;
                }
            }

            // The player turns toward the target only when the target has a transform; otherwise
            // its facing is left unchanged.
            trans = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            if (trans != null)
            {
                _csPlayerCtrl.LookAt(trans);
            }

            Model model = _csPlayerCtrl.ModelData;
            // ActionState stays eSkilling until the "end" animation event sets it back to eIdle.
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            model.playAnimation(_idAnim, WrapMode.Once, 1.0f, 0.3f);
            List<ModelAnimationEventData> listAnimEvents = model.getAnimEvents(_idAnim);
            if (listAnimEvents.Count == 0)
                listAnimEvents = model.getAnimEvents(301);
            // The coroutine is started by method name, with the event list as its single argument.
            StartCoroutine("animationEventHandle", listAnimEvents);

            SkillBehaviourBase.playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
            //播放特效
            Transform tfBind = null;

            // An empty bind point makes the player's own transform the anchor instead of a model
            // bind point.
            if (!_bindPoint.Equals(""))
            {
                tfBind = _csPlayerCtrl.ModelData.getBp(_bindPoint);
            }
            else
            {
                tfBind = _csPlayerCtrl.transform;
            }

            if (_animationList != null && _animationList.Count > 0 && _objEffectCast != null)
            {
                // With a bind point the effect is parented to it and zeroed so it moves with that
                // point; without one it is only placed at the player's position and given the
                // model's rotation.
                if (!string.IsNullOrEmpty(_bindPoint))
                {
                    _objEffectCast.transform.SetParent(tfBind);
                    _objEffectCast.transform.localPosition = Vector3.zero;
                    _objEffectCast.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    _objEffectCast.transform.position = tfBind.position;

                    if (null != PlayerCtrl)
                    {
                        _objEffectCast.transform.rotation = PlayerCtrl.objPlayerModel.transform.rotation;
                    }
                    else
                    {
                        _objEffectCast.transform.localRotation = Quaternion.identity;
                    }
                }
                // The component is added once per pooled instance and set to auto-hide, since the
                // instance stays in _castEffects and is reused.
                AutoHideOrDestroyEffect comAtuoHide = _objEffectCast.GetComponent<AutoHideOrDestroyEffect>();
                if (comAtuoHide == null)
                {
                    comAtuoHide = _objEffectCast.AddComponent<AutoHideOrDestroyEffect>();
                }
                comAtuoHide._eType = AutoHideOrDestroyEffect.EType.eAutoHide;

                UtilTools.ReplayEffect(_objEffectCast.transform);
            }
        }


        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                // Event times are absolute within the animation, so each wait is the gap from the
                // previous event: events at 0.2 s and 0.5 s wait 0.2 s, then 0.3 s, and Mathf.Max
                // turns a negative gap into zero.
                float fLastTime = 0f;
                for (int i = 0; i < events.Count; i++)
                {
                    ModelAnimationEventData oneEvent = events[i];
                    yield return new WaitForSeconds(Mathf.Max(0, oneEvent.fTime - fLastTime));
                    fLastTime = oneEvent.fTime;
                    // At the hit frame the rotation and position are captured so the hit area
                    // matches where the player stands at that moment; damage then follows after
                    // _fDelayHurt, and the cast stage is requested.
                    if (oneEvent.strEventName == "10000")
                    {
                        _eActionStage = ECastActionStage.eBackSwing;
                        _objSkillDyna.CastRotation = _csPlayerCtrl.transform.rotation;
                        _objSkillDyna.EffectAreaCenter = _csPlayerCtrl.transform.position;  //设置作用区

                        this.Invoke("dealHurt", _fDelayHurt);

                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                    }
                    else if (oneEvent.strEventName == "end")
                    {
                        // Resetting fLastTime means any event listed after "end" is timed from
                        // zero.
                        fLastTime = 0;

                        _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                        _eActionStage = ECastActionStage.eNone;
                        _csPlayerCtrl.standby(true);
                    }
                    else if (oneEvent.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;//前摇
                    }

                }
            }
        }

        /// <summary>
        /// Invoked by name after the hit event. Multi-target skills create an area centred on the
        /// player and shake when enabled; single-target skills send a hit request for _idTarget and
        /// shake only when a target exists.
        /// </summary>
        private void dealHurt()
        {
            if (_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eMulti)
            {
                createArea(_csPlayerCtrl.transform.position, false);

                if (_bCameraShake)
                {
                    BattleEventArgs args = BattleEventArgs.GetOne();
                    args.pos1 = _v3ShakeAmount;
                    args.fData1 = _fShakeTime;
                    BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, args);
                }
            }
            else
            {
                if (_idTarget != 0)
                {
                    BattleEventArgs args = BattleEventArgs.GetOne();
                    args.iData1 = _objSkillDyna.UUID;
                    args.iData2 = _idTarget;
                    args.skillStage = _eEffectiveStage;
                    uint nRequestID = BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST;         //目标命中事件,由动作事件触发
                    BattleEventsManager.CallEvent(nRequestID, args);
                    if (_bCameraShake)
                    {
                        BattleEventArgs args_cam = BattleEventArgs.GetOne();
                        args_cam.pos1 = _v3ShakeAmount;
                        args_cam.fData1 = _fShakeTime;
                        BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, args_cam);
                    }
                }
            }
        }
    }
}
