/*
 * Base class for per-stage skill processors. It stores the stage it serves and an active flag that
 * subclasses set. It logs an error when onRequest is not overridden. By default, a hit creates
 * this stage's effects for the hit target.
 */
using UI.Controller;
using Utils;
using battleBaseDefine;

namespace battleServer.skill
{
	/// <summary>
	/// 技能阶段处理器基类
	/// </summary>
	public class SkillStageProcessorBase
	{	
		/// <summary>
		/// Set to true by subclasses when they handle a request; never cleared in these classes.
		/// </summary>
		protected bool _bActive;
		protected ESkillStage _skillStage;
		
        public ESkillStage Stage
        {
            get { return _skillStage; }
        }
	    public bool 		Active 		{ get { return _bActive; } }
	    
		public				SkillStageProcessorBase(ESkillStage stage)
		{
			_skillStage = stage;
		}
		
		/// <summary>
		/// Reached only when a subclass does not override it, so the request is logged and
		/// otherwise dropped.
		/// </summary>
		virtual public void onRequest(SkillDynamicObject data)
		{
			LogSys.LogError("Your skill request maybe lost!");
		}

		/// <summary>
		/// UI通知
		/// </summary>
		virtual public void fireStageProcessInterrupteEvent(SkillDynamicObject data)
		{
		
		}

		virtual public void fireStageProcessCompleteEvent(SkillDynamicObject data)
		{
		}

		virtual public void updateStage()
		{	//可选实现
			
		}
		
		virtual public void onHitTargetRequest(SkillDynamicObject data, int idTarget)
		{	//可选实现
			if(data != null){
				data.createStageDynMagicEffect(_skillStage, idTarget);
			}
		}
        
    }
}
