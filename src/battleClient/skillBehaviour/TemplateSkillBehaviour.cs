/*
 * Plays a client skill's animation and cast effects and requests each next skill stage in turn.
 * onSkillStartEventHandle picks a target from the skill config, stores the cast rotation and
 * effect center, and requests the start stage. onSkillCastStartEventHandle then calls dealAnimate.
 * dealAnimate turns the caster toward the target, plays one random animation, starts a coroutine
 * that replays that clip's timed events as stage hooks, and schedules castEffectProcess after
 * _fCastEffectDelay. The animation index kept in _randomIndex also picks the effect in
 * single-effect mode. initSkillEffectObjects must fill _preLoadEffects before a cast, or
 * castEffectProcess finds nothing to spawn.
 */
using asset;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using battleServer.status;
using battleServer.target;
using DG.Tweening;
using player;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// Subclasses extend it through initData and the three onCastAnimation hooks; the base key hook
    /// reacts only to the event named "10000".
    /// </summary>
    public class TemplateSkillBehaviour : SkillBehaviourBase
    {
        /// <summary>
        /// 需要播放的特效的名称
        /// </summary>
        public List<string> _castEffectNames = new List<string>();
        /// <summary>
        /// 需要播放的特效的时间
        /// </summary>
        public List<float> _effectsTime;
        /// <summary>
        /// 预加载的特效，<名称，实例化后的对象>
        /// </summary>
        protected Dictionary<string, GameObject> _preLoadEffects = new Dictionary<string, GameObject>();
        /// <summary>
        /// 播放的动画的列表
        /// </summary>
        public List<int> _animationList;
        /// <summary>
        /// Read at the same index as _castEffectNames and _effectsTime, so the three lists are used
        /// as parallel entries.
        /// </summary>
        public List<string> _castEffectBindPoints;
        protected string _bindPoint = "";
        /// <summary>
        /// 是否播放所有特效
        /// </summary>
        public bool _bPlayAllEffects = false;
        protected string _castEffectName = "";
        /// <summary>
        /// 技能范围特效
        /// </summary>
        public string _areaEffectName = "";
        /// <summary>
        /// Seconds between starting the animation and castEffectProcess, passed to Invoke in
        /// dealAnimate.
        /// </summary>
        public float _fCastEffectDelay;
        private GameObject _objEffectCast;
        private GameObject _ObjEffectArea;
        protected int _idAnim;
        private int _nIdx;
        /// <summary>
        /// Runs first in onSkillStartEventHandle so subclasses can prepare per-cast data; empty
        /// here.
        /// </summary>
        protected virtual void initData()
        {
        }

        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            initData();
            _objSkillDyna = skillInfo;
            SkillDataItem cfgItem = skillInfo.CfgData;

            float maxDis = cfgItem.objRange.getFireDistance();
            // Only skills whose iGoalNeed is not eNone search for a target, and the id is cleared
            // first so an earlier cast's target is not reused.
            if (cfgItem.iGoalNeed != (int) battleBaseDefine.ETargetGoalType.eNone)
            {
                _idTarget = 0;
                switch (cfgItem.eStartTargetType)
                {
                    case ETargetSelectType.eDefault:
                        LogSys.LogError("目标配置错误，请联系策划");
                        break;
                    case ETargetSelectType.eEnemy:
                    case ETargetSelectType.eFriend:
                        // Nearest player of the configured side within fire distance; the code
                        // treats 0 as no target found.
                        _idTarget = _csPlayerCtrl.getNearestTargetPlayer(cfgItem.eStartTargetType, EBattlePlayerType.eNone,
                            maxDis);
                        break;
                    case ETargetSelectType.eSelf:
                        _idTarget = _csPlayerCtrl.idPlayer;
                        break;
                    case ETargetSelectType.eNull:
                        LogSys.LogError("目标配置错误，请联系策划");
                        break;
                    default:
                        LogSys.LogError("目标配置错误，请联系策划");
                        break;
                }
                
                // Without a target an ERROR_MESSAGE event is raised, the skill object is reset and
                // no stage request is sent.
                if (_idTarget == 0)
                {
                    BattleEventArgs param = BattleEventArgs.GetOne();
                    param.iData1 = 4;
                    BattleEventsManager.CallEvent(BattleEventID.ERROR_MESSAGE, param);
                    _objSkillDyna.reset();
                    return;
                }
            }
            if (_idTarget != 0)
            {
                Transform trfmTarget = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                if (trfmTarget != null)
                {
                    _v3TargetPosition = trfmTarget.position;
                }
            }
            else
            {
                // Without a target the aim point lies fire distance straight ahead, e.g. distance
                // 5 with the caster at (0,0,0) facing +z gives (0,0,5).
                _v3TargetPosition = cfgItem.objRange.getFireDistance() * _csPlayerCtrl.transform.forward +
                                    _csPlayerCtrl.transform.position;
            }

            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
            skillInfo.EffectAreaCenter = _v3TargetPosition;
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        /// <summary>
        /// Called by name through Invoke, so renaming it stops cast effects silently. Play-all mode
        /// spawns every preloaded name with the bind point and lifetime at its own index. Otherwise
        /// only the entry at _randomIndex, the animation index drawn in dealAnimate, is used. Names
        /// absent from _preLoadEffects are skipped.
        /// </summary>
        void castEffectProcess()
        {
            if (_bPlayAllEffects)
            {
                for (int i = 0; i < _castEffectNames.Count; i++)
                {
                    string name = _castEffectNames[i];
                    if (_preLoadEffects.ContainsKey(name))
                    {
                        GameObject obj = _preLoadEffects[name];
                        addCastEffect(obj, _castEffectBindPoints[i], _effectsTime[i]);
                    }
                }
            }
            else
            {
                // An animation index past the end of the effect list plays no cast effect.
                if (_randomIndex >= _castEffectNames.Count)
                    return;
                string bindPoint = _castEffectBindPoints[_randomIndex];
                float destoryTime = _effectsTime[_randomIndex];
                string name = _castEffectNames[_randomIndex];
                if (_preLoadEffects.ContainsKey(name))
                {
                    GameObject obj = _preLoadEffects[name];
                    addCastEffect(obj, bindPoint, destoryTime);
                }
            }
        }

        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="skillInfo"></param>
        protected void dealAnimate(SkillDynamicObject skillInfo)
        {
            _idAnim = 0;
            // Redrawn only when a list exists; Random.Range with int bounds excludes the top, so 3
            // animations give index 0, 1 or 2.
            _randomIndex = 0;
            if (_animationList != null)
            {
                _randomIndex = Random.Range(0, _animationList.Count);
            }

            Transform targetPosTrfm = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            if (targetPosTrfm != null)
            {
                // Turning happens before CastRotation is read so the stored rotation faces the
                // target.
                _csPlayerCtrl.LookAt(targetPosTrfm);
            }
            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
            // At this stage the effect center becomes the caster's own position, replacing the aim
            // point stored at skill start.
            skillInfo.EffectAreaCenter = _csPlayerCtrl.transform.position;
            Model modelData = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            modelData.stopAnimation();
            _idAnim = _animationList[_randomIndex];
            modelData.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
            List<ModelAnimationEventData> events = modelData.getAnimEvents(_idAnim);
            // A clip with no events of its own borrows the event list of animation 301 so the
            // stage coroutine still has events.
            if (events.Count == 0)
            {
                events = modelData.getAnimEvents(301);
            }

            // Started by method name, so animationEventHandle must keep its name and single
            // parameter.
            StartCoroutine("animationEventHandle", events);
            // 播放技能动作音效，如果行为脚本没有处理，则通用处理
            playerSoundEffect(gameObject,_strActionSoundList,skillInfo.UUID,_fActionSoundDelay);
            Invoke("castEffectProcess",_fCastEffectDelay);
        }

        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            dealAnimate(skillInfo);
        }

        /// <summary>
        /// Spawns a copy of a preloaded effect at the bind point and attaches AutoDestroy with the
        /// given lifetime. With a non-empty bind point the copy is parented to that transform and
        /// its local position, rotation and scale are reset, so it follows the bind point.
        /// </summary>
        private void addCastEffect(GameObject objEffectCast, string bindPoint, float destroyEffectTime)
        {
            if (objEffectCast != null)
            {
                Transform startTrfm = _csPlayerCtrl.ModelData.getBp(bindPoint);
                GameObject objEffectInstance = Object.Instantiate<GameObject>(objEffectCast, startTrfm.position,
                    _csPlayerCtrl.transform.rotation);
                if (objEffectInstance != null)
                {
                    if (!string.IsNullOrEmpty(bindPoint))
                    {
                        objEffectInstance.transform.parent = startTrfm;
                        objEffectInstance.transform.localPosition = Vector3.zero;
                        objEffectInstance.transform.localRotation = Quaternion.identity;
                        objEffectInstance.transform.localScale = Vector3.one;
                    }

                    AutoDestroy delayAutoDestroy = objEffectInstance.AddComponent<AutoDestroy>();
                    delayAutoDestroy.Duration = destroyEffectTime;
                }

                if(bindPoint != "")
                {
                    objEffectInstance.transform.parent = startTrfm;
                }
            }
            else
            {
                // A null prefab is logged with the skill type and nothing is spawned.
                LogSys.LogError("obj is null!!!!!!" + _idSkillType);
            }
        }

        /// <summary>
        /// Waits the gap between consecutive event times, clamped at 0, e.g. events at 0.2 and 0.5
        /// wait 0.2 then 0.3 seconds. "start" sets front swing, "10000" sets back swing and calls
        /// the key hook, "end" calls the end hook, and any other name goes to the key hook.
        /// </summary>
        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float preTime = 0.0f;
                foreach (ModelAnimationEventData eventData in events)
                {
                    yield return new WaitForSeconds(Mathf.Max(0f,eventData.fTime - preTime));
                    preTime = eventData.fTime;
                    if (eventData.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;
                        onCastAnimationStartEvent(_objSkillDyna);
                    }
                    else if (eventData.strEventName == "10000")
                    {
                        _eActionStage = ECastActionStage.eBackSwing;
                        onCastAnimationKeyEvent(_objSkillDyna, eventData.strEventName);
                    }
                    else if (eventData.strEventName == "end")
                    {
                        // Resetting preTime at "end" measures any later event's time from zero
                        // again.
                        preTime = 0f;
                        onCastAnimationEndEvent(_objSkillDyna);
                    }
                    else
                    {
                        onCastAnimationKeyEvent(_objSkillDyna, eventData.strEventName);
                    }
                }
            }
        }


        protected virtual void onCastAnimationStartEvent(SkillDynamicObject skillInfo)
        {
        }

        /// <summary>
        /// The base version requests the cast stage only for "10000"; an override that skips the
        /// base call loses that request.
        /// </summary>
        protected virtual void onCastAnimationKeyEvent(SkillDynamicObject skillInfo, string key)
        {
            if (key == "10000")
            {
                sendSkillNextStageReq(skillInfo, ESkillStage.eCast);
            }
        }

        /// <summary>
        /// Returns the caster to idle and clears the swing stage when the clip ends.
        /// </summary>
        protected virtual void onCastAnimationEndEvent(SkillDynamicObject skillInfo)
        {
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
            _eActionStage = battleBaseDefine.ECastActionStage.eNone;
        }

        /// <summary>
        /// The trajectory stage has no visuals here and only forwards the stage request.
        /// </summary>
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }


        public override void Start()
        {
            base.Start();
        }
        /// <summary>
        /// 添加预加载的特效
        /// </summary>
        /// <param name="name"></param>
        private void addPreLoadEffect(string name)
        {
            if (string.IsNullOrEmpty(name)) return;
            if (Singleton<Battle3DManager>.getInstance().preloadMgr != null)
            {
                // Dictionary.Add throws on a repeated key, so a name listed twice, or equal to
                // _areaEffectName, stops the preload loop at that point.
                _preLoadEffects.Add(name, Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(name));
            }
        }
        /// <summary>
        /// 获得预加载的特效
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected GameObject getPreLoadEffect(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // The indexer throws KeyNotFoundException for a name that was never preloaded; null or
            // empty names return null instead.
            return _preLoadEffects[name];
        }

        /// <summary>
        /// Preloads every cast effect name and then the area effect name; this must run before a
        /// cast, and only once, since a repeat would re-add existing keys.
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            for (int i = 0; i < _castEffectNames.Count; i++)
            {
                addPreLoadEffect(_castEffectNames[i]);
            }

            addPreLoadEffect(_areaEffectName);
        }
    }
}
