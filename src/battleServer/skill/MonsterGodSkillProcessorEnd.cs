/*
 * End-stage processor for the monster god skill types; its effect on the skill comes from the
 * CommonProcessorEnd handling.
 */
using UnityEngine;
using Utils;
using battleBaseDefine;
using UI.Controller;
using battleServer.database;
using battleServer.player;

namespace battleServer.skill
{
	public class MonsterGodSkillProcessorEnd : CommonProcessorEnd
	{
		public MonsterGodSkillProcessorEnd() {
		}
		
		public override void onRequest(SkillDynamicObject data) {
			base.onRequest(data);
			
			int idPlayer = data.idPlayer;
			PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
		}
	}
}
