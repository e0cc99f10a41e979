/*
 * End-stage processor for skill type 3300804 that moves its end-stage effects to resurrection
 * time. onRequest completes and resets the skill without creating effects. The PLAYER_RESURRECTION
 * handler registered in the constructor creates those effects when the event names a skill of this
 * type. Each new instance registers its own handler.
 */
using battleServer.skill;
using EventManager;
using static EventManager.DelegateType;
using battleBaseDefine;
using UnityEngine;

namespace battleServer.skill
{
	public class SkillProcessorEnd_3300804 : CommonProcessorEnd
	{
		private const int SKILL_TYPE = 3300804;		// 释放技能的类型
		
		public SkillProcessorEnd_3300804()
		{
			BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_RESURRECTION, OnResurrectionEventHandle);
		}
		
		private void OnResurrectionEventHandle(BattleEventArgs args)
		{
			var deadHero = args.playerData;		//死亡英雄
			var idSkill = args.iData1;		//buff 效果的 技能ID, 在player_data_base中有设定
			
			// iData1 carries the skill UUID; 0 means no skill was attached.
			if (idSkill == 0)		// 技能不存在
				return;

			SkillDynamicObject skillObj = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
			if (skillObj == null)		// 技能没有找到
				return;
			
			// Resurrections caused by any other skill type are ignored.
			if (skillObj.idSkillType != SKILL_TYPE)		// 是否是复活技能自身
				return;
			
			skillObj.createStageDynMagicEffect(ESkillStage.eEnd);		// 效果在main.Update.hurt 里创建

		}
		
		/// <summary>
		///	与CommonProcessorEnd相同, 但此阶段不创建魔法效果, 效果在复活时创建
		/// </summary>
		/// <param name="data"></param>
		override public void onRequest(SkillDynamicObject data)
		{	
			if(data == null)
			{
				return;
			}

			_bActive = true;
			data.Status = ESkillStatus.eComplete;
			data.reset();
			fireStageProcessCompleteEvent(data);
		}
	}
}
