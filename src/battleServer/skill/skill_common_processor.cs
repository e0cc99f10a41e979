/*
 * Default processors for each skill stage, used when a skill type has no override. Each onRequest
 * creates the stage's magic effects and fires a stage event. Cast also records the caster's last
 * skill and target and starts the cooldown. End marks the skill complete and resets it. Start
 * either evaluates and starts the skill or closes an open touch-continue skill. Touch-continue
 * skills toggle: End opens them, and the next Start closes them, deletes their effects and enters
 * the cooldown that Cast skipped.
 */
using Utils;
using UnityEngine;
using UI.Controller;
using static EventManager.DelegateType;
using battleServer.player;
using battleBaseDefine;
using battleClient.skillBehaviour;
using battleServer.database;

namespace battleServer.skill
{
	public class CommonProcessorCast : SkillStageProcessorBase
	{
		public 		CommonProcessorCast():base(ESkillStage.eCast)
		{	
		}
		
		override public void onRequest(SkillDynamicObject data)
		{	
			if(data == null)
			{
				return;
			}
			
			int idPlayer = data.idPlayer;
			PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
			if(playerData != null)
			{
				playerData.idSkillLastCast = data.UUID;
			}
			
			SkillBehaviourBase skillBehaviour = Battle3DManager.getInstance().SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(data.UUID);
			if(skillBehaviour != null) {
				// The caster's target is overwritten only when the behaviour has a non-zero
				// target.
				if(skillBehaviour.idTarget != 0) {
					if(playerData != null) {
						playerData.idTarget = skillBehaviour.idTarget;
					}
				}
			}
			
			_bActive = true;
			data.createStageDynMagicEffect(_skillStage);
			fireStageProcessCompleteEvent(data);
		}
		
		override public void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{	
			
			//通知
			BattleEventArgs eventArgs = BattleEventArgs.GetOne();
			eventArgs.skillDyn = data;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_CAST_START, eventArgs);
		
			//CD
			data.Time2LastestUse = Time.time;
			if(data.CfgData.eCastType != ESkillCastType.eTouchContinue)
			{
				float cd = data.enterCoolingDown();
				
				BattleEventArgs eventArgsCDEnter = BattleEventArgs.GetOne();
				eventArgsCDEnter.skillDyn = data;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_ENTER_CD, eventArgsCDEnter);
			
				// The cooldown goes to the Lua UI as a string, together with the skill UUID.
				UIManager.CallLuaFuncParam("Battle3DWin:SkillEnterCD", cd.ToString(), data.UUID);
			}
		}
		
	}
}

namespace battleServer.skill
{
	public class CommonProcessorEnd : SkillStageProcessorBase
	{
		public 		CommonProcessorEnd():base(ESkillStage.eEnd)
		{	
		}
		
		override public void onRequest(SkillDynamicObject data)
		{	
			if(data == null)
			{
				return;
			}
			
			// Opens a touch-continue skill only once; if it is already open, the open event is not
			// sent again.
			if(data.CfgData.eCastType == ESkillCastType.eTouchContinue && !data.Openning)
			{
				data.Openning = true;
			
				//通知
				BattleEventArgs eventArgs = BattleEventArgs.GetOne();
				eventArgs.skillDyn = data;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_TOUCH_OPEN, eventArgs);			
			}

			_bActive = true;
			data.createStageDynMagicEffect(_skillStage);
			data.Status = ESkillStatus.eComplete;
			// Reset runs after the end-stage effects are created and the status is set.
			data.reset();
			fireStageProcessCompleteEvent(data);
		}
		
		override public void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{	
			//通知
			BattleEventArgs eventArgs = BattleEventArgs.GetOne();
			eventArgs.skillDyn = data;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_END, eventArgs);			
			
		}

	}
}

namespace battleServer.skill
{
	public class CommonProcessorSing : SkillStageProcessorBase
	{
		public 		CommonProcessorSing():base(ESkillStage.eSinging)
		{	
		}
		
		/// <summary>
		/// Unlike Start, Cast and End, there is no null check here.
		/// </summary>
		override public void onRequest(SkillDynamicObject data)
		{
			_bActive = true;
			data.createStageDynMagicEffect(_skillStage);
			fireStageProcessCompleteEvent(data);
		}
		
		override public void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{	
			//通知
			BattleEventArgs eventArgs = BattleEventArgs.GetOne();
			eventArgs.skillDyn = data;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_SING_START, eventArgs);			
		}

	}
}

namespace battleServer.skill
{
	public class CommonProcessorStart : SkillStageProcessorBase
	{	
		public 		CommonProcessorStart():base(ESkillStage.eStart)
		{	
		}
		
		override public void onRequest(SkillDynamicObject data)
		{
			if(data == null)
			{
				return;
			}
			
			//如果是持续触发技能，那么就切换了状态
			if(data.CfgData.eCastType == ESkillCastType.eTouchContinue && data.Openning)
			{	
				data.Openning = false;
				
				//通知
				BattleEventArgs eventArgs = BattleEventArgs.GetOne();
				eventArgs.skillDyn = data;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_TOUCH_CLOSE, eventArgs);
				
				// Deletes every live effect whose reference skill is this skill's UUID.
				Battle3DManager.getInstance().MagicEffectDataMgr.delDynMagicEffectObjBySkillID(data.UUID);
				
				//CD
				float fCoolDown = data.enterCoolingDown();
				
				BattleEventArgs eventArgsCDEnter = BattleEventArgs.GetOne();
				eventArgsCDEnter.skillDyn = data;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_ENTER_CD, eventArgsCDEnter);
			
				UIManager.CallLuaFuncParam("Battle3DWin:SkillEnterCD", fCoolDown.ToString(), data.UUID);
				
				// Closing ends the request, so evaluation and SKILL_START are skipped.
				return;
			}
			
			// A failed evaluation leaves the status unchanged and fires no event.
			if(!data.evaluate())
			{
				return;
			}
			
			data.createStageDynMagicEffect(_skillStage);
			data.Status = ESkillStatus.eRunning;
			fireStageProcessCompleteEvent(data);
		}
		
		override public void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{	
			//通知
			BattleEventArgs eventArgs = BattleEventArgs.GetOne();
			eventArgs.skillDyn = data;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_START, eventArgs);			
		}
	}
}

namespace battleServer.skill
{
	public class CommonProcessorTrajectory : SkillStageProcessorBase
	{	
		public CommonProcessorTrajectory():base(ESkillStage.eTrajectory)
		{
		}
		
		public override void onRequest(SkillDynamicObject data)
		{
			data.createStageDynMagicEffect(_skillStage);
			fireStageProcessCompleteEvent(data);
		}

		public override void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{	
			BattleEventArgs eventArgs = BattleEventArgs.GetOne();
			eventArgs.skillDyn = data;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_TRAJ_START, eventArgs);			
		}
	}
}
