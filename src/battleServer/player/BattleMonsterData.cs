/*
 * Holds monster-side player data: the linked hero ID, boss and guild boss flags, the guild boss
 * stage, and a staged attack scaling for world bosses. setWorldBossStage stores two parallel
 * arrays of time thresholds and attack percentages and subscribes to the battle time event. On
 * each time update the handler finds the last threshold the battle time has passed. When that
 * stage index changes, it rewrites the attack attribute from the attack recorded at the first
 * change.
 */
using System.Linq;
using UnityEngine;
using Utils;
using battleBaseDefine;
using battleServer.database;
using battleServer.skill;
using battleClient.maps;
using battleServer.stats;

namespace battleServer.player
{
	/// <summary>
	/// 怪物角色数据
	/// </summary>
	public class BattleMonsterData : PlayerDataBase
	{
		private bool _bBoss;
		private bool _bGuildBoss = false;
		private EGuildBossStage _eGuildBossStage = EGuildBossStage.eFirst;
		/// <summary>
		/// Holds the stage index as an enum and starts at its zero value, so a computed index of 0
		/// never counts as a change.
		/// </summary>
		private EWorldBossStage _eWorldBossStage;
		private int[] _WorldBossStageTimes;				// 30% 80% 100% -> [0,30,80,100]
		private int[] _WorldBossStageParams;			// 100% 110% 120% -> [0,100,110,120]
		/// <summary>
		/// Null until the first stage change, then fixed to the attack read at that moment.
		/// </summary>
		private float? _fWorldBossBaseAtk;
		private int _idHero;
		
		public				BattleMonsterData(int idPlayer):
			base(idPlayer, EBattlePlayerType.eMonster)
		{
		}
		
		/// <summary>
		/// 怪物对应的英雄ID
		/// </summary>
		public int idHero
		{
			get
			{
				return _idHero;
			}
			set
			{
				_idHero = value;
			}
		}
		
		public int TriggerIdx
		{
			get;
			set;
		}
		
		/// <summary>
		/// Read by SkillMagicEffectDataManager, which refuses stun effects on a monster flagged as
		/// boss.
		/// </summary>
		public bool isBoss
		{
			get
			{
				return _bBoss;
			}
			set
			{
				_bBoss = value;
			}
		}
	
		public bool GuildBoss
		{
			get 
			{
				return _bGuildBoss;
			}
			set
			{
				_bGuildBoss = value;
			}
		}
		
		public EGuildBossStage GuildBossStage
		{
			get
			{
				return _eGuildBossStage;
			}
			set
			{
				_eGuildBossStage = value;
			}
		}
		
		public void setWorldBossStage(int[] stageTimes, int[] stageParams)
		{
			_WorldBossStageTimes = stageTimes;
			_WorldBossStageParams = stageParams;
			// Both arrays are stored before the handler is subscribed, so the handler never reads
			// them unset.
			battleBaseDefine.BattleEventsDefine.onBattleTimeUpdateEvent += onBattleTimeUpdateEvent;
		}
		
		/// <summary>
		/// 战斗时间更新监听, 负责分阶段方式
		/// </summary>
		private void onBattleTimeUpdateEvent(float fBattleTime)
		{
			int nTimeCount = _WorldBossStageTimes.Length;
			int nParamCount = _WorldBossStageParams.Length;
			// Using the shorter length keeps the loop inside both arrays when their lengths
			// differ.
			int nCount = Mathf.Min(nTimeCount, nParamCount);
			
			int nIdxInTime = 0;
			int nParam = 0;
			
			// With times [0,30,80,100], params [0,100,110,120] and battle time 50, i=0 and i=1
			// pass and i=2 breaks, giving stage 1 and param 100; the test is strict, so at exactly
			// 30 the stage is still 0.
			for(int i = 0; i < nCount; i++)
			{
				if(fBattleTime > _WorldBossStageTimes[i])
				{
					nIdxInTime = i;
					nParam = _WorldBossStageParams[i];
					continue;
				}
				break;
			}
			
			if((int)_eWorldBossStage != nIdxInTime)
			{
				_eWorldBossStage = (EWorldBossStage)nIdxInTime;
				float fAtpk = this.getAttribute<float>(HeroData.HeroAttrType.HERO_ATTR_ATK);
				// Capturing the attack only once lets every later stage scale from the same value.
				if(!_fWorldBossBaseAtk.HasValue)
				{
					_fWorldBossBaseAtk = fAtpk;
				}
				// The param is a percentage applied to the attack held before the first stage change,
				// so stages do not compound: param 110 gives 1.1 times the start.
				fAtpk = _fWorldBossBaseAtk.Value * nParam / 100f;
				this.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATK, fAtpk);
			}
		}
	}
}
