/*
 * Owns the magic effect configuration table and the live effect objects, keyed by generated UUID.
 * addMagicEffect creates an object and replaces any effect of the same type on the first target.
 * It then applies control-immunity and boss-stun rules, rolls the probability, starts and
 * announces the effect, and queues hurt data for damage, heal, immobilize and repulse types.
 * updateData ticks every live object and deletes those that turn invalid. The other deletion
 * methods go through delDynMagicEffectObj, which detaches the effect from its targets and raises
 * DEL_MAGIC_EFFECT before dropping it.
 */
using System.Collections.Generic;
using UnityEngine;
using battleBaseDefine;
using Utils;
using battleServer.database;
using battleServer.player;

namespace battleServer.skill
{
	public class SkillMagicEffectDataManager
	{
		public MagicEffectData CfgData
		{
			get
			{
				return _cfgData;
			}
		}
		
		public void initialize()
		{
			if(_cfgData == null)
			{
				return;
			}
			
			_cfgData.initialize();
		}
		
		
		
		/// <summary>
		/// 创建动态数据
		/// </summary>
		public int createDynEffectDataObject(int idPlayer, int uuidRefSkill, int idMagicEffectType, int nLev=1)
		{
			// An unknown type returns 0, which callers treat as no effect created.
			MagicEffectDataItem dataItem = _cfgData.getMagicEffectDataByTypeID(idMagicEffectType);
	
			if(dataItem == null)
				return 0;
			
			//生成魔法效果ID
			int uuid = IDGenerator.UUIDMagicEffectGenerator();
			
			SkillDynamicMagicEffectObject dynamicObject = new SkillDynamicMagicEffectObject(idPlayer, uuidRefSkill, uuid, dataItem, nLev);
			if(dynamicObject!=null)
			{
				_dictData[uuid] = dynamicObject;
			}
			
			return uuid;
		}

		public MagicEffectDataItem getMagicEffectDataByTypeID(int idEffectType)
		{
			if(_cfgData == null)
				return null;
			
			return _cfgData.getMagicEffectDataByTypeID(idEffectType);
		}
		
		/// <summary>
		/// 获取动态数据对象
		/// </summary>
		public SkillDynamicMagicEffectObject getDynMagicEffectObj(int uuid)
		{
			// Returns null for an unknown UUID, so callers must check.
			if(_dictData.ContainsKey(uuid))
			{
				return _dictData[uuid];
			}
			
			return null;
		}
		
		/// <summary>
		/// 删除动态对象数据
		/// </summary>
		public void delDynMagicEffectObj(int uuidDynMagicEffect)
		{
			if(_dictData.ContainsKey(uuidDynMagicEffect))
			{	
				SkillDynamicMagicEffectObject obj = _dictData[uuidDynMagicEffect];
				
				obj.clear();
				
				System.Collections.IEnumerator ie = obj.TargetEnumerator;
				while(ie.MoveNext())
				{
					int idTarget = (int)ie.Current;
					PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idTarget);
					if(playerData!=null)
					{
						// When the effect had blocked this target, the command filter it added is
						// removed from the target as well.
						if(obj.State!=null && obj.releaseBlockedTarget(idTarget))
							playerData.delInvalidOrder(obj.State.CommanderFilter);
						
						playerData.delDynEffect(uuidDynMagicEffect);
					}
				}
				
				// The event fires while the entry is still in the dictionary, so handlers can
				// still look it up by UUID.
				BattleEventArgs eventArgs = BattleEventArgs.GetOne();
				eventArgs.magicDyn = obj;
				BattleEventsManager.CallEvent(BattleEventID.DEL_MAGIC_EFFECT, eventArgs);

				_dictData.Remove(uuidDynMagicEffect);
			}
		}
		
		/// <summary>
		/// 添加魔法效果
		/// 1,瞳击伤害
		/// 2,治疗
		/// 3,buff
		/// </summary>
		private int addMagicEffect(int idPlayer, int uuidRefSkill, int[] idTargetsArray, int idMagicType, int nLev)
		{
			// Only the first target is used for replacement and immunity checks, so the array
			// needs at least one element.
			PlayerDataBase playerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idTargetsArray[0]);
			if(playerData == null)
				return 0;
			
			// The object is created before the legality checks, so an effect that is ruled out
			// exists briefly and is removed at the end.
			int uuidDynMagicEffect = this.createDynEffectDataObject(idPlayer, uuidRefSkill, idMagicType, nLev);
			if(uuidDynMagicEffect != 0)
			{	
				if(playerData != null)
				{
					// An existing effect of the same type on the target is deleted, so effects of
					// one type replace rather than stack.
					int idRefBuffType = playerData.isAlreadyHaveMagicEffect(idMagicType);
					if(idRefBuffType != 0)
					{
						this.delDynMagicEffectObj(idRefBuffType);
					}
				}
				
				bool legal = true;
				MagicEffectDataItem effData = Battle3DManager.getInstance().MagicEffectDataMgr.getMagicEffectDataByTypeID(idMagicType);
				if(effData!=null)
				{
					int idSign = effData.idStateType;
					// A target with ImmuneCtrl rejects every listed control state, including
					// eCure.
					if(playerData.ImmuneCtrl)
					{
						if(idSign == (int)EStateType.eCavalry 	|| 
							idSign == (int)EStateType.eFreeze 	|| 
							idSign == (int)EStateType.eConfusion|| 
							idSign == (int)EStateType.eSilence	|| 
							idSign == (int)EStateType.eCure	 	||
							idSign == (int)EStateType.eFear	 	||
							idSign == (int)EStateType.eStun	  
						)
						legal = false;
					}
					else
					{
						// Without immunity, only a stun on a monster flagged as boss is rejected.
						if(idSign == (int)EStateType.eStun)
						{
							if(idTargetsArray.Length > 0)
							{
								BattleMonsterData monsterData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idTargetsArray[0]) as BattleMonsterData;
								if(monsterData != null)
								{
									if(monsterData.isBoss)
									{
										legal = false;
									}
								}
							}
						}
					}
				}
				SkillDynamicMagicEffectObject dynObj = this._dictData[uuidDynMagicEffect];
				// Random.Range with ints excludes the upper bound and yields 1..100, so
				// nProbablity 30 passes for rolls 1..30, a 30% chance; 100 or more always passes.
				if(legal && Random.Range(1,101) <= dynObj.CfgData.nProbablity)
				{
					dynObj.idPlayer = idPlayer;
					dynObj.setTarget(idTargetsArray);
					
					dynObj.start();
				
					// Only effects with a state type, or heals, are announced to listeners.
					if(dynObj.CfgData.idStateType != 0 || 
						dynObj.CfgData.eMagicType == EMagicEffectType.eCure)
					{
						BattleEventArgs eventArgs = BattleEventArgs.GetOne();
						eventArgs.magicDyn = dynObj;
						BattleEventsManager.CallEvent(BattleEventID.ADD_MAGIC_EFFECT, eventArgs);
					}
					
				}
				
				//只创建伤害数据 血量扣除在主循环的hurt manager
				if(dynObj.CfgData.eMagicType == EMagicEffectType.eHurt || 
					dynObj.CfgData.eMagicType == EMagicEffectType.eCure ||
					dynObj.CfgData.idStateType == (int)EStateType.eImmobilize ||
					dynObj.CfgData.idStateType == (int)EStateType.eRepulse
				)
				{
					PlayerDataBase casterPlayerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
					HurtData hurtData = new HurtData();
					hurtData.idPlayer = idPlayer;
					hurtData.arrTargets = idTargetsArray;
					hurtData.uuidSkill = uuidRefSkill;
					hurtData.fCoefficient = dynObj.CfgData.fHurtCoefficient;
					hurtData.nHurtCount = dynObj.CfgData.nHurtCount;
					hurtData.nTotalHurtCount = dynObj.CfgData.nHurtCount;
					hurtData.fHurtInterval = 0;
					// With one hit the interval stays 0; with fColliderAreaActionTime 1.0 and 4
					// hits it is 1.0/4 - 0.1 = 0.15.
					if(hurtData.nHurtCount > 1) {
						SkillDynamicObject dynSkill = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(uuidRefSkill);
						if(dynSkill != null) {
							float fParticleDestroyTime = dynSkill.CfgData.fColliderAreaActionTime;
							hurtData.fHurtInterval = (fParticleDestroyTime / hurtData.nHurtCount) - 0.1f;	// 减去一点点误差
						}
					}
					hurtData.fHurtBase = dynObj.CfgData.fBaseHurt;
					hurtData.fLevGrowupValue = dynObj.CfgData.fHurtAdd;
					hurtData.nCalculateType = dynObj.CfgData.nHurtCalculateType;
					hurtData.nLev = nLev;
					hurtData.bValid = true;
					Battle3DManager.getInstance().SkillHurtMgr.addHurtData(hurtData);

				}
				// Returning 0 tells the caller the effect was not kept.
				if(!legal)
				{
					this.delDynMagicEffectObj(uuidDynMagicEffect);
					uuidDynMagicEffect = 0;
				}
			}
			return uuidDynMagicEffect;
		}
		/// <summary>
		/// 添加魔法效果 对于单个目标的添加
		/// </summary>
		public int addMagicEffect(int idPlayer, int uuidRefSkill, int idTarget, int idMagicType, int nLev)
		{
			// Wraps one target in an array for the multi-target overload.
			int[] idTargets = new int[]{idTarget};
			return this.addMagicEffect(idPlayer, uuidRefSkill, idTargets, idMagicType, nLev);
		}
		
		
		public void updateData()
		{
			
			// Ticks run over a snapshot of the keys, because a tick can remove entries; the
			// ContainsKey check skips any entry removed before it is reached.
			_listDicIndex.AddRange(_dictData.Keys);
			for(int i = _listDicIndex.Count, j = 0; j < i; j++)
			{
				int uuid = _listDicIndex[j];
				if(_dictData.ContainsKey(uuid))
				{
					SkillDynamicMagicEffectObject obj = _dictData[uuid];
					if(obj != null)
					{
						obj.updateData();
						
						if(!obj.Valid)
						{
							_listDelBuffer.Add(uuid);
						}
					}
				}
			}
			
			// Invalid effects are deleted only after the pass, so the snapshot loop never sees a
			// half-removed entry.
			for(int i = 0; i < _listDelBuffer.Count; i++)
			{
				this.delDynMagicEffectObj(_listDelBuffer[i]);
			}
			
			_listDelBuffer.Clear();
			_listDicIndex.Clear();
		}
		
		/// <summary>
		/// Unlike delDynMagicEffectObj, this drops entries without clearing them, touching their
		/// targets or raising DEL_MAGIC_EFFECT.
		/// </summary>
		public void clear()
		{
			this._dictData.Clear();
		}

		/// <summary>
		/// 通知一技能ID相关的魔法效果删除
		/// </summary>
		/// <param name="idSkill">技能id</param>
		public void delDynMagicEffectObjBySkillID(int idSkill)
		{
			// Iterates over a copy of the keys because each delete removes from the dictionary;
			// this replaces the shared scratch list with a new one.
			_listDicIndex = new List<int>(_dictData.Keys);
			foreach(int i in _listDicIndex)
			{
				if(_dictData.ContainsKey(i))
				{
					SkillDynamicMagicEffectObject obj = _dictData[i];
					if(obj != null)
					{
						if(obj.UUIDRefSkll == idSkill)
						{
							this.delDynMagicEffectObj(obj.UUID);
						}
					}
				}
			}
			_listDicIndex.Clear();
		}

		/// <summary>
		/// 技能ID和目标相关的魔法效果删除
		/// </summary>
		/// <param name="idSkill">技能id</param>
		public void delDynMagicEffectObjBySkillAndPlayer(int idSkill, int idTarget)
		{
			_listDicIndex = new List<int>(_dictData.Keys);
			foreach(int i in _listDicIndex)
			{
				if(_dictData.ContainsKey(i))
				{
					SkillDynamicMagicEffectObject obj = _dictData[i];
					// Deletes only effects that came from this skill UUID and include the given
					// target.
					if(obj != null && obj.UUIDRefSkll == idSkill && obj.containTarget(idTarget))
					{
						this.delDynMagicEffectObj(obj.UUID);
					}
				}
			}
			_listDicIndex.Clear();
		}


		/// <summary>
		/// Readonly and created here, so it is never null.
		/// </summary>
		private readonly MagicEffectData _cfgData = new MagicEffectData();

		/// <summary>
		/// 动态数据
		/// </summary>
		private Dictionary<int , SkillDynamicMagicEffectObject> _dictData = new Dictionary<int, SkillDynamicMagicEffectObject>();

		/// <summary>
		/// Scratch lists reused across calls and cleared at the end of each one.
		/// </summary>
		private List<int> _listDelBuffer = new List<int>();
		private List<int> _listDicIndex = new List<int>();
	}
}
