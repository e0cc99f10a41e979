/*
 * Adds a leap to a template skill. At the cast animation's "9999" key event the caster is tweened
 * to a landing point near the target. At the "10000" event the skill lands: multi-target skills
 * spawn an area effect and create an area, and single-target skills request a hit on _idTarget.
 * Every key then falls through to the base handler.
 */
using UnityEngine;
using battleServer.database;
using battleServer.skill;
using battleClient.playerControl;
using battleClient.effect;
using Utils;
using battleBaseDefine;
using player;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// 跳跃冲杀技能行为
    /// </summary>
    public class JumpAtkSkillBehaviour: TemplateSkillBehaviour
    {
        /// <summary>
        /// Signed distance past the target along the approach line; a negative value stops short of
        /// it.
        /// </summary>
        public float _fModelOffset;
        private Vector3 _finalPos;
        protected override void onCastAnimationKeyEvent(SkillDynamicObject skillInfo,string key)
        {
            if (key == "9999")
            {
                float delay = 0f;
                float duration = 0f;

                // The tween lasts from the "9999" event to the first "10000" event; events at 0.2
                // and 0.6 give 0.4 seconds, and a missing "10000" leaves its time at 0.
                System.Collections.Generic.List<ModelAnimationEventData> animList = _csPlayerCtrl.ModelData.getAnimEvents(_idAnim);
                for (int i = 0; i < animList.Count; i++)
                {
                    ModelAnimationEventData eventData = animList[i];

                    if (eventData.strEventName == "9999")
                    {
                        delay = eventData.fTime;
                    }
                    else if (eventData.strEventName == "10000")
                    {
                        duration = eventData.fTime;
                        break;
                    }
                }

                /// 计算偏移大小
                float offset = _fModelOffset;
                float tarDist = Vector3.Distance(_csPlayerCtrl.transform.position, _v3TargetPosition);
                // A negative offset may not go past the caster; at distance 3, an offset of -5
                // becomes -3, which lands at the caster's own position.
                if (-tarDist > _fModelOffset)
                {
                    offset = -tarDist;
                }
                Vector3 movePos = _v3TargetPosition + (_v3TargetPosition - _csPlayerCtrl.transform.position).normalized * offset;
                // The computed point is corrected to a valid foothold before moving.
                _finalPos = _csPlayerCtrl.getValidFootholdPositionExpensive(movePos, offset);

                float time = duration - delay;

                /// 使角色移动到受击点
                iTween.MoveTo(_csPlayerCtrl.gameObject, iTween.Hash("time", time, "position", _finalPos,
                                                                    "easetype", iTween.EaseType.linear, "ignoretimescale", false));

            }
            else if (key == "10000")
            {
                if (_objSkillDyna.CfgData.eTargetScopeType == ESKillTargetScopeType.eMulti)
                {
                    // The area centre is moved back by _fModelOffset along the caster's facing; an
                    // offset of 1 puts it one unit behind the landing point.
                    Vector3 _tfFinalPosOffset = _finalPos + _csPlayerCtrl.transform.forward * -_fModelOffset;
                    GameObject effect = getPreLoadEffect(_areaEffectName);
                    if (effect != null)
                    {
                        effect = Instantiate(effect) as GameObject;
                        effect.AddComponent<AutoDestroy>().Duration = 4f;
                        effect.transform.position = _tfFinalPosOffset;
                        effect.transform.rotation = _csPlayerCtrl.transform.rotation;
                    }
                    /// 创建范围
                    createArea(_tfFinalPosOffset,false);
                }
                else
                {
                    // Without a target there is no hit request and no camera shake.
                    if (_idTarget != 0)
                    {
                        BattleEventArgs args = BattleEventArgs.GetOne();
                        args.iData1 = 	_objSkillDyna.UUID;
                        args.iData2 = _idTarget;
                        args.skillStage = _eEffectiveStage;
                        BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);
                        //镜头震动
                        if (_bCameraShake)
                        {
                            BattleEventArgs _args = BattleEventArgs.GetOne();
                            _args.pos1 = _v3ShakeAmount;
                            _args.fData1 = _fShakeTime;
                            BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, _args);
                        }
                    }
                }
            }
            
            base.onCastAnimationKeyEvent(skillInfo,key);
        }
    }
}
