/*
 * Runs a skill with no hit area or targeting. Start centers the skill on the caster. Cast start
 * rolls one index that chooses the animation, bind point and preloaded effect, plays the
 * animation, spawns a lasting effect and asks for the cast stage at once. The trajectory stage is
 * passed straight on. End returns the caster to idle, and an interrupt destroys the lasting
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using player;
using battleServer.skill;

using battleBaseDefine;
using Utils;

namespace battleClient.skillBehaviour
{
    public class SwitchSkillBehaviour : SkillBehaviourBase
    {
        // 释放特效名称
        public List<string> _castEffectNameList;
        // 动作列表
        public List<int> _animationList;
        // 特效绑定列表
        public List<string> _castEffectBindPoints;

        /// <summary>
        /// Filled by initSkillEffectObjects with empty names skipped, so its indices can fall out
        /// of line with _castEffectNameList.
        /// </summary>
        private List<GameObject> _preLoadEffects = new List<GameObject>();

        protected string _bindPoint = "";

        private GameObject _objEffectCast;

        /// <summary>
        /// The live effect instance, kept across casts so the next cast or an interrupt can destroy
        /// it.
        /// </summary>
        private GameObject _objEffect;

        protected int _idAnim;

        private int _nIdx;

        protected string _castEffectName = "";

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


            _preLoadEffects = new List<GameObject>();
            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                for (int i = 0; i < _castEffectNameList.Count; i++)
                {
                    string strEffectName = _castEffectNameList[i];
                    if (!string.IsNullOrEmpty(strEffectName))
                    {
                        GameObject objEffect = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(strEffectName);
                        _preLoadEffects.Add(objEffect);
                    }
                }
            }
        }

        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;

            skillInfo.EffectAreaCenter = _csPlayerCtrl.transform.position;

            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        private void testTimeScale()
        {
            Time.timeScale = 1f;
        }
        /// <summary>
        /// 施放技能聚气
        /// </summary>
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            // 0 means no animation is played this cast.
            _idAnim = 0;

            //施放特效指定动作和法术类型绑定。
            if(_castEffectBindPoints != null)
            {
                // The roll covers the bind-point count; the animation and effect are taken only
                // when their lists are long enough. Example: 3 bind points, 2 animations and 2
                // effects, roll 2: _idAnim stays 0, and the bind point and effect keep the
                // previous cast's values.
                _randomIndex = UnityEngine.Random.Range(0, _castEffectBindPoints.Count);
                if (_animationList.Count > _randomIndex)
                {
                    _idAnim = _animationList[_randomIndex];
                }
                if(_preLoadEffects.Count >_randomIndex)
                {
                    // The bind point changes only together with the effect, so the two stay
                    // paired.
                    _bindPoint = _castEffectBindPoints[_randomIndex];
                    _objEffectCast = _preLoadEffects[_randomIndex];
                }
            }

            player.Model csModelPlayer = _csPlayerCtrl.ModelData;

            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;

            // 服务器之前设计是back at the end of one skill, so they didn't
            // send the idle state. But now, we think play idle animation more reasonable, so we
            // put idle request at the begin of a new skill, and add this here.
            if (_idAnim != 0)
            {
                // The current animation is stopped before the new one starts.
                csModelPlayer.stopAnimation();
                csModelPlayer.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
            }

            playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
            Transform tfEffectStart=null;
            //绑定到指定挂点
            if(!_bindPoint.Equals(""))
            {
                // A non-empty _bindPoint places the effect at that model point; otherwise it uses
                // the caster's root.
                tfEffectStart = _csPlayerCtrl.ModelData.getBp(_bindPoint);
            }
            else
            {
                tfEffectStart = _csPlayerCtrl.transform;

            }
            // The effect is spawned only when animations are configured. It gets no AutoDestroy;
            // the next cast replaces it and an interrupt removes it.
            if (_animationList.Count > 0 && _objEffectCast != null)
            {
                if (_objEffect != null) Destroy(_objEffect);
                _objEffect = Instantiate(_objEffectCast, tfEffectStart.position, _csPlayerCtrl.transform.rotation) as GameObject;
                if (_objEffect != null)
                {
                    if (!string.IsNullOrEmpty(_bindPoint))
                    {
                        // Parented only when a bind point was used; at the root the effect stays
                        // where it spawned.
                        _objEffect.transform.parent = tfEffectStart;
                    }
                }
            }

            // Requested right away, with no wait on animation events.
            sendSkillNextStageReq(skillInfo, ESkillStage.eCast);
        }
       

        /// <summary>
        /// 添加12.碰撞区域
        /// </summary>
        /// <param name="skillInfo"></param>
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // Nothing happens at the trajectory stage; the request moves the skill on.
            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }

        public override void onSkillEndEventHandle(SkillDynamicObject skillInfo)
        {
            _eActionStage = ECastActionStage.eNone;
            // Ending the skill puts the caster back to idle but leaves _objEffect alive until the
            // next cast or an interrupt.
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
        }

        /// <summary>
        /// 技能被中断事件
        /// </summary>
        /// <param name="uuidSkill"></param>
        public override void onSkillInterruptedEventHandle(int uuidSkill)
        {
            base.onSkillInterruptedEventHandle(uuidSkill);
            // Nulling the field keeps the next cast from destroying an object that is already
            // gone.
            if (_objEffect != null) { Destroy(_objEffect); _objEffect = null; }
        }
    }

}
