/*
 * Extends the template skill behaviour so each cast-animation key event first sends a hit request
 * for the current target at the effective stage, then runs the base key-event handling.
 */
using UnityEngine;

using battleBaseDefine;
using battleServer.database;
using battleServer.skill;
using Utils;

namespace battleClient.skillBehaviour
{
    //轨道3way攻击
    public class MutiAtkBehaviour : TemplateSkillBehaviour
    {
        protected override void onCastAnimationKeyEvent(SkillDynamicObject skillInfo, string key)
        {
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = skillInfo.UUID;
            args.iData2 = _idTarget;
            args.skillStage = _eEffectiveStage;
            uint nRequestID = BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST;         //目标命中事件,由动作事件触发
            BattleEventsManager.CallEvent(nRequestID, args);
            base.onCastAnimationKeyEvent(skillInfo, key);
        }
    }
}
