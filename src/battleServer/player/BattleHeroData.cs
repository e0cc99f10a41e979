/*
 * Player data for the hero side; it only passes its player ID to PlayerDataBase with the hero
 * player type.
 */
using UnityEngine;
using Utils;
using battleBaseDefine;
using battleServer.database;
using battleServer.skill;
using battleClient.maps;


namespace battleServer.player
{
	/// <summary>
	/// 英雄角色数据
	/// </summary>
	public class BattleHeroData : PlayerDataBase
	{
		public				BattleHeroData(int idPlayer):
			base(idPlayer, EBattlePlayerType.eHero)
		{
		}
	}
}
