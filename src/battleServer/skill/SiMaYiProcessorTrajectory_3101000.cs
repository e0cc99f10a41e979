/*
 * Trajectory processor that first applies the common on-hit effects. It then searches the caster's
 * skills for type 3101002 with a level above -1. For each match it adds magic effect 31010031 to
 * the hit target, using that skill's UUID as the reference skill.
 */
using UnityEngine;
using static EventManager.DelegateType;
using battleBaseDefine;

namespace battleServer.skill
{
	/*
	 * 司马懿，轨迹效果触击时即检查觉醒技能，若有，放置效果
	 */
	public class SiMaYiProcessorTrajectory_3101000 : CommonProcessorTrajectory
	{
		public override void onHitTargetRequest (SkillDynamicObject data, int idTarget)
		{
			if(data == null)
			{
				return;
			}
			base.onHitTargetRequest (data, idTarget);
			
			int idPlayer = data.idPlayer;
			
			battleServer.player.PlayerDataBase player = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
			if(player != null)
			{
				SkillDynamicDataManager dataMgr = Battle3DManager.getInstance().SkillDynDataMgr;
				SkillMagicEffectDataManager effMgr = Battle3DManager.getInstance().MagicEffectDataMgr;
				// SkillList entries are used as keys into the dynamic skill manager; ids it cannot
				// resolve give null and are skipped.
				foreach(int idSkill in player.SkillList)
				{
					SkillDynamicObject skill = dataMgr.getSkillDynObj(idSkill);
					if(skill != null && skill.Level > -1 && skill.idSkillType == 3101002)
					{	// 觉醒技能
						effMgr.addMagicEffect(data.idPlayer, skill.UUID, idTarget, 31010031, 1);		// 添加常驻减穿效果
					}
				}
			}
		}
				
	}
}
