/*
 * Holds attribute data for a summoned unit bound to a master player ID, with the skill it came
 * from, inheritance and damage ratios, a count cap and a lifetime. setInheritedAttributeValues
 * copies the master's attributes into this unit, scaling part of the range by the inheritance
 * percentage. isSurvivalTimeRunOut compares Time.time against the start time plus the survival
 * time.
 */
using UnityEngine;
using battleBaseDefine;

namespace battleServer.player
{
	/// <summary>
	/// 召唤物品属性结构
	/// </summary>
	public class BattleSummonedUnitData : PlayerDataBase
	{
		/// <summary>
		/// Set only by the constructor; there is no setter.
		/// </summary>
		private int _idMaster;				// 主人ID
		private int _idRefSkill;			// 技能ID
		private int _nInheritedRatio;		// 继承比率
		private int _nDamageRatio = 100;	// 伤害比率
		private int _nMaxCount = 1;			// 最大召唤个数
		private float _fSurvivalTime;		// 召唤物生存时间
		private float _fStartTime;			// 召唤物起始时间
		private float _fMoveSpeed;			// 召唤物移动速度
		private bool _bMonsterGod;			// 是魔神标识
		
		public int idMaster {
			get {
				return this._idMaster;
			}
		}
		
		public int idRefSkill {
			get {
				return _idRefSkill;
			}
			set {
				_idRefSkill = value;
			}
		}
		
		public int InheritedRatio {
			get {
				return _nInheritedRatio;
			}
			set {
				_nInheritedRatio = value;
			}
		}
		
		public float SurvivalTime {
			get {
				return _fSurvivalTime;
			}
			set {
				_fSurvivalTime = value;
			}
		}
		
		public int DamageRatio {
			get {
				return _nDamageRatio;
			}
			set {
				this._nDamageRatio = value;
			}
		}
		
		public int MaxCount {
			get {
				return _nMaxCount;
			}
			set {
				this._nMaxCount = value;
			}
		}
		
		public float StartTime {
			get {
				return _fStartTime;
			}
			set {
				_fStartTime = value;
			}
		}
		
		[System.Obsolete("弃用的属性, 请使用 <HERO_ATTR_MOVE_SPEED> 来取移动速度")]
		public float MoveSpeed {
			get {
				return _fMoveSpeed;
			}
			set {
				_fMoveSpeed = value;
			}
		}
		
		public bool MonsterGod {
			get {
				return _bMonsterGod;
			}
			set {
				_bMonsterGod = value;
			}
		}
		
		public BattleSummonedUnitData(int idPlayer, int idMaster):
			base(idPlayer, EBattlePlayerType.eSummoned)
		{
			this._idMaster = idMaster;
		}
		
		/// <summary>
		/// 设置继承属性值, 当前属性值为此召唤物当前属性
		/// </summary>
		public void setInheritedAttributeValues()
		{
			// If the master is no longer found, the method returns and this unit's attributes stay
			// as they were.
			PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idMaster);
			if(playerData == null)
				return;
			
			// InheritedRatio is a percentage: 50 becomes 0.5.
			float fInheritedRatio = _nInheritedRatio / 100f;
			
			// Walks from HERO_ATTR_HP_MAX up to but not including HERO_ATTR_CAMP, and skips ids
			// the master does not hold.
			for (int i = (int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX; i < (int)HeroData.HeroAttrType.HERO_ATTR_CAMP; i++)
			{
				if (!playerData.checkAttribute(i))
					continue;
				
				float valueBase = playerData.getAttribute<float>(i);
				// The lower bound always holds given the loop start, so only ids up to
				// HERO_ATTR_POW are scaled; with ratio 50 a master HP max of 1000 gives 500, while
				// ids after POW are copied unchanged.
				if((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX <= i && 
					i <= (int)HeroData.HeroAttrType.HERO_ATTR_POW	)	// 103
					valueBase *= fInheritedRatio;
				
				this.setAttribute<float>(i, valueBase);
			}
			
			//基本属性全部继承
			float fSpeed = playerData.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED);
			// The master's move speed goes into MOVE_SPEED_2, and is not scaled.
			this.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED_2, fSpeed);
			
			float fAgility = 1f;
			float fAllSpeed = 1f;
			
			// Agility and all-speed are fixed at 1 rather than inherited.
			this.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_AGILITY, fAgility);
			this.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ALL_SPEED, fAllSpeed);
		}
	
		public bool isSurvivalTimeRunOut()
		{
			// A start time of 0 means the lifetime never runs out.
			if(Mathf.Approximately(this._fStartTime, 0f))
			{	// 起始时间未被设置, 生存时间无限
				return false;
			}
			// Start 10 and survival 5 give true at Time.time 15.2; at exactly 15 the strict test
			// still gives false.
			if(Time.time - this._fStartTime > this._fSurvivalTime)
			{
				return true;
			}
			return false;
		}
	}
}
