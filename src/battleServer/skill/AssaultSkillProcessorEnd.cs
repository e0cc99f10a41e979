/*
 * End-stage processor for assault skills. It runs the common end handling first, then scans the
 * caster's magic effects and deletes those whose configured state type is eCavalry or eDizzy,
 * through the magic effect manager.
 */
using UnityEngine;
using Utils;
using battleBaseDefine;
using UI.Controller;
using battleServer.database;
using battleServer.player;

namespace battleServer.skill
{
	public class AssaultSkillProcessorEnd : CommonProcessorEnd
	{	
		public AssaultSkillProcessorEnd(){}
		
		public override void onRequest (SkillDynamicObject data)
		{
			base.onRequest(data);
			
			int idPlayer = data.idPlayer;
			PlayerDataBase playerData		= Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
			if(playerData != null)
			{
				SkillMagicEffectDataManager mgr = Battle3DManager.getInstance().MagicEffectDataMgr;
				// Entries are effect UUIDs; an id the manager no longer holds returns null and is
				// skipped.
				foreach(int uuidDynMagicEffect in playerData.MagicEffectsArray)
				{
					SkillDynamicMagicEffectObject obj = mgr.getDynMagicEffectObj(uuidDynMagicEffect);
					if(obj != null)
					{	// 删除所有使目标定屈和眩晕的效果.
						if(obj.CfgData.idStateType == (int)EStateType.eCavalry || obj.CfgData.idStateType == (int)EStateType.eDizzy)
						{
							mgr.delDynMagicEffectObj(uuidDynMagicEffect);
						}
					}
				}
			}
		}

	}
}
