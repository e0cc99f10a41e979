/*
 * Runs the client side of an area skill. When the skill starts, onSkillStartEventHandle fixes the
 * area center in _v3Position and asks the server for the start stage. When casting starts, one
 * random index picks the animation and, after _fCastEffectDelay, the cast effect, bind point and
 * lifetime used by castEffectProcess. A coroutine then walks the animation's timed events. The
 * "10000" event spawns the rectangle or sector collider at _v3Position and asks for the cast
 * stage. The shared fields _objSkillDyna, _v3Position and _nIdx are set by the start and
 * cast-start handlers, so those must run before the delayed effect and the animation events read
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using player;
using battleServer.skill;
using battleServer.database;
using Utils;

using battleBaseDefine;

namespace battleClient.skillBehaviour
{

    /// <summary>
    /// 简单区域技能行为类
    /// </summary>
    public class SimpleAreaSkillBehaviour : SkillBehaviourBase
    {
        // 释放的效果列表
        public List<string> _castEffectNames;

        // 效果持续的时间
        public List<float> _effectsTime;

        // 是否播放所有的释放效果
        public bool _bPlayAllEffects = false;

        // 动作id列表
        public List<int> _animationList;
        /// <summary>
        /// Indexed in step with _effectsTime: by the rolled animation index in single mode, or by
        /// position in _castEffectNames in play-all mode. An empty entry spawns the effect at the
        /// caster's root without parenting it.
        /// </summary>
        public List<string> _castEffectBindPoints;

        // 区域是否旋转变化
        public bool _bRotateArea = false;
        /// <summary>
        /// Used only when _bRotateArea is set and the area type is a sector; it is handed to
        /// SectorAreaBehaviour with _fRotateAreaTime as the rotation duration.
        /// </summary>
        public float _fStartAngle;
        public float _fRotateAreaTime;

        // 特效放出延迟时间
        public float _fCastEffectDelay;
        // 旋转初始方向
        public Vector3 _v3Rotation = new Vector3(0, 0, 0);

        /// <summary>
        /// 当前释放特效
        /// </summary>
        protected GameObject _objEffectCast = null;
        /// <summary>
        /// Holds the last lifetime read from _effectsTime; in play-all mode it ends up holding the
        /// final entry's value.
        /// </summary>
        protected float _destroyEffectTime; 
        /// <summary>
        /// 预先记载的效果。
        /// </summary>
        protected List<GameObject> _preLoadEffects = new List<GameObject>();

        /// <summary>
        /// 绑定点
        /// </summary>
        protected string _bindPoint = "";

        /// <summary>
        /// 当前随机的序号
        /// </summary>
        private int _nIdx;

        /// <summary>
        /// 固定发生位置方式，是以自己为原点的情况，还是目标为原点情况。
        /// </summary>
        protected Vector3 _v3Position = new Vector3(0, 0, 0);

        /// <summary>
        /// 当前的技能动作id
        /// </summary>
        protected int _idAnim;

        // Use this for initialization
        public override void Start()
        {
            base.Start();
        }


        /// <summary>
        /// 初始化技能相关的效果对象。
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            // A new list on each init, so repeated calls do not append duplicates. Empty names are
            // skipped, which shifts later preloaded effects down one slot relative to
            // _castEffectNames. Without a preload manager the list stays empty and no cast effect
            // is ever spawned.
            _preLoadEffects = new List<GameObject>();
            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                for (int i = 0; i < _castEffectNames.Count; i++)
                {
                    string strEffectName = _castEffectNames[i];
                    if (!string.IsNullOrEmpty(strEffectName))
                    {
                        GameObject objEffect = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(strEffectName);
                        _preLoadEffects.Add(objEffect);
                    }
                }
            }
        }

        /// <summary>
        /// Example: fire distance 5 with no target within 5. The caster turns toward the nearest
        /// target found within radius 9999, if there is one, and the center becomes position +
        /// forward * 5. A fire distance of 0 always uses the caster's own position.
        /// </summary>
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem stCfgData = skillInfo.CfgData;

            if (stCfgData.objRange.getFireDistance() == 0)
            {
                _v3Position = _csPlayerCtrl.transform.position;
            }
            else
            {
                int nTargetPlayerUUID = 0;

                ETargetSelectType targetType = stCfgData.eStartTargetType;
                if (stCfgData.eStartTargetType == ETargetSelectType.eNull)
                {
                    targetType = ETargetSelectType.eEnemy;
                }

                // 选取离自己最近的角色。
                nTargetPlayerUUID = _csPlayerCtrl.getNearestTargetPlayer(targetType, EBattlePlayerType.eNone, stCfgData.objRange.getFireDistance());
                // Default center; it is kept if the target's transform lookup returns null.
                _v3Position = _csPlayerCtrl.transform.position;
                if (nTargetPlayerUUID != 0)
                {
                    Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(nTargetPlayerUUID);
                    if (tfTarget != null)
                    {
                        _v3Position = tfTarget.position;
                    }
                }
                else
                {
                    int idTargetPlayer1 = _csPlayerCtrl.getNearestTargetPlayer(targetType, EBattlePlayerType.eNone, 9999);
                    if (idTargetPlayer1 != 0)
                    {
                        Transform tfT = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTargetPlayer1);
                        // LookAt turns the caster so the forward vector used next points at that
                        // target; with no target at all, the current facing is used.
                        _csPlayerCtrl.transform.LookAt(tfT);
                    }
                    _v3Position = _csPlayerCtrl.transform.forward * stCfgData.objRange.getFireDistance() + _csPlayerCtrl.transform.position;
                }
            }
            // Sent on every branch, after _v3Position is final, because the collider area later
            // reads it.
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        /// <summary>
        /// Invoked by name after _fCastEffectDelay. In single mode, an _nIdx past the preloaded
        /// count falls back to the last preloaded effect. Example: 3 animations, 2 preloaded
        /// effects, _nIdx 2 gives bind point and lifetime from index 2 and the effect from index 1.
        /// </summary>
        private void castEffectProcess()
        {
            if (_bPlayAllEffects)
            {
                // Play-all mode walks _castEffectNames, so _effectsTime and _castEffectBindPoints
                // must each have at least as many entries; names past _preLoadEffects spawn nothing.
                for (int i = 0; i < _castEffectNames.Count; i++)
                {
                    GameObject objEffectCast = i < _preLoadEffects.Count ? _preLoadEffects[i] : null;
                    _destroyEffectTime = _effectsTime[i];
                    addCastEffect(objEffectCast, _castEffectBindPoints[i], _effectsTime[i]);
                }
                return;
            }
            // _castEffectBindPoints and _effectsTime need an entry at _nIdx, so each must be at
            // least as long as _animationList.
            _bindPoint = _castEffectBindPoints[_nIdx];
            _destroyEffectTime = _effectsTime[_nIdx];
            if (_preLoadEffects.Count > 0 && _nIdx < _preLoadEffects.Count)
            {
                _objEffectCast = _preLoadEffects[_nIdx];
            }
            else if (_preLoadEffects.Count > 0 && _nIdx >= _preLoadEffects.Count)
            {
                _objEffectCast = _preLoadEffects[_preLoadEffects.Count - 1];
            }

            // With nothing preloaded, _objEffectCast is still the null set at cast start, and
            // addCastEffect returns without spawning.
            addCastEffect(_objEffectCast, _bindPoint, _destroyEffectTime);
        }

        /// <summary>
        /// 施放技能聚气
        /// </summary>
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            // Fallback animation id used when _animationList is null or empty; _nIdx then keeps
            // its previous value.
            _idAnim = 401;
            // Cleared on each cast so a previous cast's effect is not reused when nothing
            // preloaded matches.
            _objEffectCast = null;
            if (_animationList != null && _animationList.Count > 0)
            {
                // The rolled index also picks the cast effect, bind point and lifetime in
                // castEffectProcess. An empty list keeps the fallback animation id.
                _nIdx = Random.Range(0, _animationList.Count);
                _idAnim = _animationList[_nIdx];
            }
          
            // 施法时候不改变施功方向
            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
            // 计算技能效果中心点
            skillInfo.EffectAreaCenter = _csPlayerCtrl.transform.position;

            player.Model csModelPlayer = _csPlayerCtrl.ModelData;

            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            // The action state is set to skilling before the animation starts; the coroutine's
            // "end" event puts it back to idle.
            csModelPlayer.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);

            List<ModelAnimationEventData> events = csModelPlayer.getAnimEvents(_idAnim);
            // If the chosen animation has no events, the events of animation 301 are used instead.
            // If that list is also empty, this class's coroutine never spawns the collider or asks
            // for the cast stage.
            if (events.Count == 0)
            {
                events = csModelPlayer.getAnimEvents(301);
            }

            // Started by method name, so renaming animationEventHandle breaks it; the events list
            // is passed as the single argument.
            StartCoroutine("animationEventHandle", events);

            playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            // Runs on its own timer, independent of the animation events, so the effect and the
            // collider can appear in either order.
            Invoke("castEffectProcess", _fCastEffectDelay);
        }

        /// <summary>
        /// Does nothing for a null prefab. With a bind point, the effect spawns at that point and
        /// is parented to it. Without one, it spawns at the caster's root, unparented. Either way
        /// it takes the caster's rotation and an AutoDestroy with the given lifetime.
        /// </summary>
        protected void addCastEffect(GameObject objEffectCast, string bindPoint, float destroyEffectTime)
        {
            if(objEffectCast == null)
            {
                return;
            }
            Transform tfEffectStart;
            //绑定到指定点
            if (!string.IsNullOrEmpty(bindPoint))
            {
                tfEffectStart = _csPlayerCtrl.ModelData.getBp(bindPoint);
            }
            else
            {
                tfEffectStart = _csPlayerCtrl.transform;
            }
            GameObject objEffect = Instantiate(objEffectCast, tfEffectStart.position, _csPlayerCtrl.transform.rotation) as GameObject;
            if (objEffect != null)
            {
                //绑定到指定点
                if (!string.IsNullOrEmpty(bindPoint))
                {
                    objEffect.transform.parent = tfEffectStart;
                    // Reset after parenting so the effect takes the bind point's scale instead of
                    // keeping its world scale.
                    objEffect.transform.localScale = Vector3.one;
                }
                AutoDestroy ad = objEffect.AddComponent<AutoDestroy>();
                ad.Duration = destroyEffectTime;
            }
        }


        /// <summary>
        /// 保证放出技能后给角色发送新的状态
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float lastTime = 0f;
                foreach (ModelAnimationEventData eventData in events)
                {
                    // fTime values are absolute from the animation start, so each wait is the gap
                    // since the previous event; the list is expected in ascending fTime order.
                    yield return new WaitForSeconds(eventData.fTime - lastTime);
                    lastTime = eventData.fTime;
                    if (eventData.strEventName == "10000")
                    {
                        // The back-swing stage and the collider are set up before the cast-stage
                        // request goes out.
                        _eActionStage = ECastActionStage.eBackSwing;
                        addSkillColliderArea();
                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                    }
                    else if (eventData.strEventName == "end")
                    {
                        _eActionStage = ECastActionStage.eNone;
                        _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                    }
                    else if (eventData.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;
                    }
                }
            }
        }

        protected void addSkillColliderArea()
        {
            // Only multi-target skills get a collider area, but the camera shake below runs for
            // every skill.
            if (_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eMulti)
            {
                string strModelName = "";
                if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eRectangle)
                {
                    strModelName = "Prefabs/RectangeCollider";
                    GameObject objColliderArea = Instantiate(Utils.Singleton<asset.AssetManager>.getInstance().loadPrefab(strModelName, true), _v3Position, Quaternion.identity) as GameObject;
                    RectangleAreaBehaviour csRectArea = objColliderArea.AddComponent<RectangleAreaBehaviour>();

                    // 区域的伤害执行阶段。
                    csRectArea.eEffectiveStage = _eEffectiveStage;

                    csRectArea.DynSkillObj = _objSkillDyna;
                    csRectArea.TfPlayer = _csPlayerCtrl.transform;
                    csRectArea.Position = _v3Position;

                    csRectArea.areaDestoryCallBack = colliderAreaDestroyCallBack;

                    // A zero action time gives an area with no timed behaviour; any other value
                    // makes it timed for that many seconds.
                    if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
                    {
                        csRectArea.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eNone;
                    }
                    else
                    {
                        csRectArea.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eTime;
                        csRectArea.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                    }

                    csRectArea.Width = _objSkillDyna.CfgData.objRange.Width;
                    csRectArea.Length = _objSkillDyna.CfgData.objRange.Length;
                }
                else if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eSector)
                {
                    strModelName = "Prefabs/CircleCollider";
                    GameObject objColliderArea = Instantiate(Utils.Singleton<asset.AssetManager>.getInstance().loadPrefab(strModelName, true), _v3Position, Quaternion.identity) as GameObject;
                    SectorAreaBehaviour csSectorArea = objColliderArea.AddComponent<SectorAreaBehaviour>();

                    // 区域的伤害执行阶段。
                    csSectorArea.eEffectiveStage = _eEffectiveStage;

                    csSectorArea.DynSkillObj = _objSkillDyna;
                    csSectorArea.TfPlayer = _csPlayerCtrl.transform;
                    csSectorArea.Position = _v3Position;
                    csSectorArea.Forward = _csPlayerCtrl.transform.forward;
                    csSectorArea.Angle = _objSkillDyna.CfgData.objRange.SectorAngle;
                    csSectorArea.Radius = _objSkillDyna.CfgData.objRange.Radius;
                    csSectorArea.areaDestoryCallBack = colliderAreaDestroyCallBack;
                    // Rotation takes priority, so fColliderAreaActionTime is ignored for rotating
                    // sectors.
                    if (_bRotateArea)
                    {
                        csSectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eDynRotationWithTime;
                        csSectorArea.Duration = _fRotateAreaTime;
                        csSectorArea._fStartAngle = _fStartAngle;
                    }
                    else if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
                    {
                        csSectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eNone;
                    }
                    else
                    {
                        csSectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eTime;
                        csSectorArea.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                    }
                }
            }

            // Raised once per "10000" event, after any collider is spawned.
            if (_bCameraShake)
            {
                BattleEventArgs args = BattleEventArgs.GetOne();
                args.pos1 = _v3ShakeAmount;
                args.fData1 = _fShakeTime;
                BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, args, false);
            }
        }
       
        /// <summary>
        /// Assigned to each spawned area as its destroy callback; it does nothing.
        /// </summary>
        private void colliderAreaDestroyCallBack(battleServer.skill.SkillDynamicObject skillInfo)
        {
        }

    }
}
