/*
 * Start-stage processor that evaluates the skill and, only if evaluation passes, creates
 * start-stage effects, marks the skill running and raises SKILL_START. Unlike
 * CommonProcessorStart, it has no touch-continue close branch.
 */
using Utils;
using battleBaseDefine;

namespace battleServer.skill
{
	public class PorcessorStart_1986:SkillStageProcessorBase
	{
		public PorcessorStart_1986():base(ESkillStage.eStart)
		{	
		}
		
		override public void onRequest(SkillDynamicObject data)
		{
			if(data == null)
			{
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
