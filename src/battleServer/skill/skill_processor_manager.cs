/*
 * Builds a fresh processor for a skill type and stage. ProcessorFactory<T> creates a new T on each
 * call. The manager keeps a default factory for each of the five stages plus per-stage
 * dictionaries of overrides keyed by skill type. initialize registers end-stage overrides for the
 * assault and monster god skill types. getStageProcessor uses the override if one exists,
 * otherwise the default.
 */
using System.Collections.Generic;
using Utils;
using battleBaseDefine;

namespace battleServer.skill
{
	/// <summary>
	/// 工厂类： 创建不同的处理器
	/// </summary>
	public class ProcessorFactory<T> : IProcessorFactoryBase
		where T : SkillStageProcessorBase, new()
	{
		public SkillStageProcessorBase createProcessor()
		{
			// Every call yields a new instance, so constructor work such as event registration
			// runs again each time.
			return new T();
		}
	}
	
	
	/// <summary>
	/// 工厂管理器
	/// </summary>
	public class ProcessorFactoryMananger 
	{
		
		/// <summary>
		/// Filled in the constructor with one common processor factory per stage.
		/// </summary>
		private Dictionary<ESkillStage, IProcessorFactoryBase> _dictDefaultProcessors = new Dictionary<ESkillStage, IProcessorFactoryBase>();
		
		// 特殊技能的处理工厂
		private Dictionary<int ,IProcessorFactoryBase> _dictFactoriesStart = new Dictionary<int, IProcessorFactoryBase>();
		private Dictionary<int ,IProcessorFactoryBase> _dictFactoriesSing = new Dictionary<int, IProcessorFactoryBase>();
		private Dictionary<int ,IProcessorFactoryBase> _dictFactoriesCast = new Dictionary<int, IProcessorFactoryBase>();
		private Dictionary<int ,IProcessorFactoryBase> _dictFactoriesTrajectory = new Dictionary<int, IProcessorFactoryBase>();
		private Dictionary<int ,IProcessorFactoryBase> _dictFactoriesEnd = new Dictionary<int, IProcessorFactoryBase>();
		
		public ProcessorFactoryMananger()
		{
			_dictDefaultProcessors[ESkillStage.eStart]				= new ProcessorFactory<CommonProcessorStart>			();
			_dictDefaultProcessors[ESkillStage.eSinging] 			= new ProcessorFactory<CommonProcessorSing>			();
			_dictDefaultProcessors[ESkillStage.eCast] 				= new ProcessorFactory<CommonProcessorCast>			();
			_dictDefaultProcessors[ESkillStage.eTrajectory] 		= new ProcessorFactory<CommonProcessorTrajectory>		();
			_dictDefaultProcessors[ESkillStage.eEnd] 				= new ProcessorFactory<CommonProcessorEnd>				();
		}
		
		public void initialize()
		{	// 冲刺
			// Assault skill types get AssaultSkillProcessorEnd at the end stage.
			addFactory(3100202,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	// 击中敌方友方均清除人物眩晕定屈特技
			addFactory(3100204,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());
			addFactory(3200201,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());
			addFactory(3100501,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	
			addFactory(3200504,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	
			addFactory(3300502,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	
			addFactory(3300504,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	
			addFactory(3300102,ESkillStage.eEnd,new ProcessorFactory<AssaultSkillProcessorEnd>());	
			
			
			// 魔神
			addFactory(3900101,ESkillStage.eEnd,	new ProcessorFactory<MonsterGodSkillProcessorEnd>());
			addFactory(3900201,ESkillStage.eEnd,	new ProcessorFactory<MonsterGodSkillProcessorEnd>());
			addFactory(3900301,ESkillStage.eEnd,	new ProcessorFactory<MonsterGodSkillProcessorEnd>());
			
		}
		
		/// <summary>
		///技能 缓存 
		/// </summary>
		public void addFactory(int idSkillType, ESkillStage eStage, IProcessorFactoryBase processor)
		{
			Dictionary<int , IProcessorFactoryBase> dict = null;
			switch(eStage)
			{
			case ESkillStage.eStart:
				dict = _dictFactoriesStart;
				break;
			case ESkillStage.eSinging:
				dict = _dictFactoriesSing;
				break;
			case ESkillStage.eCast:
				dict = _dictFactoriesCast;
				break;
			case ESkillStage.eTrajectory:
				dict = _dictFactoriesTrajectory;
				break;
			case ESkillStage.eEnd:
				dict = _dictFactoriesEnd;
				break;
			}
			
			// The first registration for a skill type wins, and later ones are ignored; a stage
			// outside the five leaves dict null and nothing is stored.
			if(dict != null && !dict.ContainsKey(idSkillType))
			{
				dict[idSkillType] = processor;
			}
		}
		
		/// <summary>
		/// 取得不同阶段的处理器
		/// </summary>
		public SkillStageProcessorBase getStageProcessor(int idSkillType, ESkillStage eStage)	
		{
			Dictionary<int , IProcessorFactoryBase> dict = null;
			switch(eStage)
			{
			case ESkillStage.eStart:
				dict = _dictFactoriesStart;
				break;
			case ESkillStage.eSinging:
				dict = _dictFactoriesSing;
				break;
			case ESkillStage.eCast:
				dict = _dictFactoriesCast;
				break;
			case ESkillStage.eTrajectory:
				dict = _dictFactoriesTrajectory;
				break;
			case ESkillStage.eEnd:
				dict = _dictFactoriesEnd;
				break;
			// An unknown stage is logged and falls through to the default lookup.
			default:
				LogSys.LogError(string.Format("技能【{0}】阶段【{1}】不存在！！！！", 
					idSkillType, (int)eStage));
                break;
			}
			
			if(dict != null && dict.ContainsKey(idSkillType))
			{
				return dict[idSkillType].createProcessor();
			}
			
			// With no override for this skill type, the stage's common processor is created.
			return _dictDefaultProcessors[eStage].createProcessor();
		}
	}
}
