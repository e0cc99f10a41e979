/*
 * Plays a skill effect that follows the caster for the cast time and adds sector hit areas around
 * it. The start handler only requests the start stage. At cast start a random animation plays once
 * with a coroutine adding a hit area at each "10000" event when _bKeyFrameToHurt is set; otherwise
 * it loops and one hit area is added at once. The cast effect's AutoDestroy, lasting fCastTime,
 * calls OnDestroySkillEffect, which removes both effects and, while the caster lives, returns it
 * to standby and requests the cast stage; an interruption runs that cleanup earlier.
 */
using asset;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using player;
using Utils;

namespace battleClient.skillBehaviour
{
    public class WhirlwindSkillBehavior : SkillBehaviourBase
    {
        public string _castEffectName = "";
        public string _weaponEffectName = "";
        /// <summary>
        /// Holds one entry, 403, by default; a null or empty list falls back to 401 at cast time.
        /// </summary>
        public List<int> _animationList = new List<int>()
        {
            403
        };
        public string _castEffectBindPoint = "";
        public string _weaponEffectBindPoint = "";
        public Vector3 _v3Rotation = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Selects key-frame hit areas with a single play instead of an immediate hit area with a
        /// looping clip.
        /// </summary>
        public bool _bKeyFrameToHurt;
        protected GameObject _objEffectCast;
        protected GameObject _objEffectWeapon;
        protected int _idAnim = 401;
        public float _fColliderAreaDelay;
        protected GameObject _objSkillEffect;
        protected GameObject _objWeaponEffect;

        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            sendSkillNextStageReq(_objSkillDyna, ESkillStage.eStart);
        }

        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            _idAnim = 401;
            if (_animationList != null && _animationList.Count > 0)
            {
                int m = UnityEngine.Random.Range(0, _animationList.Count);
                _idAnim = _animationList[m];
            }

            Model modelData = _csPlayerCtrl.ModelData;
            // The caster is put in eSkillMoving for the whole cast.
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkillMoving;
            if (_bKeyFrameToHurt)
            {
                List<ModelAnimationEventData> events = modelData.getAnimEvents(_idAnim);
                if (events.Count == 0)
                {
                    events = modelData.getAnimEvents(301);
                }

                StartCoroutine("animationEventHandle", events);
                modelData.playAnimation(_idAnim, WrapMode.Once, 1f, 0.3f);
            }
            else
            {
                modelData.playAnimation(_idAnim, WrapMode.Loop, _objSkillDyna.CfgData.fSkillAnimTime * 1.2f, 0.3f);
                AddHitBox();
            }

            // 播放技能动作音效，如果行为脚本没有处理，则通用处理
            playerSoundEffect(gameObject,_strActionSoundList,skillInfo.UUID,_fActionSoundDelay);

            Transform castEffectBindTrfm = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
            _objSkillEffect = Instantiate<GameObject>(_objEffectCast, castEffectBindTrfm.position,
                _csPlayerCtrl.transform.rotation);
            if (_objSkillEffect != null)
            {
                // The cast effect lives for fCastTime and is parented to the caster. Its destroy
                // event is what ends the skill through OnDestroySkillEffect.
                AutoDestroy delayAutoDestroy = _objSkillEffect.AddComponent<AutoDestroy>();
                delayAutoDestroy.Duration = _objSkillDyna.CfgData.fCastTime;
                _objSkillEffect.transform.parent = _csPlayerCtrl.transform;
                delayAutoDestroy.onDestroyEvent += OnDestroySkillEffect;
            }

            castEffectBindTrfm = _csPlayerCtrl.ModelData.getBp(_weaponEffectBindPoint);
            // The weapon effect is optional and stays parented to its bind point until
            // OnDestroySkillEffect removes it.
            if (_objEffectWeapon != null)
            {
                _objWeaponEffect = Instantiate<GameObject>(_objEffectWeapon, castEffectBindTrfm.position,
                    _csPlayerCtrl.transform.rotation);
                if (_objWeaponEffect != null)
                {
                    _objWeaponEffect.transform.parent = castEffectBindTrfm;
                }
            }
        }

        /// <summary>
        /// Waits the gap between event times, clamped at 0, and adds a hit area at every "10000"
        /// event, so a clip with two such events adds two areas.
        /// </summary>
        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float preTime = 0.0f;
                foreach (ModelAnimationEventData eventData in events)
                {
                    yield return new WaitForSeconds(Mathf.Max(0f, eventData.fTime - preTime));
                    preTime = eventData.fTime;
                    if (eventData.strEventName == "10000")
                    {
                        AddHitBox();
                    }
                }
            }
        }

        /// <summary>
        /// References are cleared after destroying, so a repeated call does not destroy the same
        /// effect again.
        /// </summary>
        protected virtual void OnDestroySkillEffect()
        {
            if (_objSkillEffect != null)
            {
                Destroy(_objSkillEffect);
                _objSkillEffect = null;
            }

            if (_objWeaponEffect != null)
            {
                Destroy(_objWeaponEffect);
                _objWeaponEffect = null;
            }


            // A dead caster is left alone and no cast-stage request is sent.
            if (!_csPlayerCtrl.Dead)
            {
                _csPlayerCtrl.standby(true);
                sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
            }
        }

        /// <summary>
        /// Only sector ranges get a hit area: a CircleCollider prefab copy is parented to the
        /// caster and given a SectorAreaBehaviour with the caster's current forward, the cast bind
        /// point position, and the configured angle and radius.
        /// </summary>
        protected void AddHitBox()
        {
            if (_objSkillDyna.CfgData.objRange._eType == battleServer.database.SkillAreaRule.EAreaType.eSector)
            {
                string circleColliderPath = "Prefabs/CircleCollider";
                GameObject circleColliderPrefab = Singleton<AssetManager>.getInstance()
                    .loadPrefab(circleColliderPath, true);


                Transform castEffectBindTrfm = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
                GameObject circleCollider = Instantiate(circleColliderPrefab) as GameObject;
                circleCollider.transform.parent = _csPlayerCtrl.transform;
                SectorAreaBehaviour sectorArea = circleCollider.AddComponent<SectorAreaBehaviour>();
                sectorArea.eEffectiveStage = _eEffectiveStage;
                sectorArea.DynSkillObj = _objSkillDyna;
                sectorArea.TfPlayer = _csPlayerCtrl.transform;
                sectorArea.Forward = _csPlayerCtrl.transform.forward;
                sectorArea.Angle = _objSkillDyna.CfgData.objRange.SectorAngle;
                sectorArea.Position = castEffectBindTrfm.position;
                sectorArea.Radius = _objSkillDyna.CfgData.objRange.Radius;
                sectorArea.areaDestoryCallBack = areaCallBack;
                // A zero fColliderAreaActionTime selects eNone; any other value selects eTime with
                // that value as the duration.
                if (LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0f))
                {
                    sectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eNone;
                }
                else
                {
                    sectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eTime;
                    sectorArea.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                }
            }
        }

        private void areaCallBack(SkillDynamicObject skillInfo)
        {
        }


        /// <summary>
        /// Interruption runs the base handling and then the same cleanup and stage request as a
        /// finished cast.
        /// </summary>
        public override void onSkillInterruptedEventHandle(int uuidSkill)
        {
            base.onSkillInterruptedEventHandle(uuidSkill);
            OnDestroySkillEffect();
        }

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// The cast effect is looked up even for an empty name, the weapon effect only when named;
        /// both stay null without a preload manager.
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();
            if (Singleton<Battle3DManager>.getInstance().preloadMgr != null)
            {
                _objEffectCast = Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                if (!string.IsNullOrEmpty(_weaponEffectName))
                {
                    _objEffectWeapon = Singleton<Battle3DManager>.getInstance().preloadMgr.getPreloadedEffect(_weaponEffectName);
                }
            }
        }
    }
}
