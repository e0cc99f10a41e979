/*
 * Routes battle skill-stage events to per-skill presentation objects, and holds the lookup tables
 * those objects need. initialize builds a behaviour config, subscribes eight handlers on
 * BattleEventsManager, and fills two tables keyed by skill type id: one holds a class name and one
 * holds a list of effect resource paths to preload. registerSkillBehaviour then binds a behaviour
 * object to a skill instance UUID. Each stage handler looks that UUID up and forwards the event,
 * and drops it with a warning when nothing is bound. A second path loads per-hero Lua files
 * through luaSvrManager, caches every skill table they hold by skill id string, and copies table
 * values into object fields by reflection. cleanUp removes the subscriptions and empties the
 * instance and preload tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using battlebase;
using UnityEngine.UI;
using battleBaseDefine;
using battleServer;
using battleServer.skill;
using Utils;
using SLua;
using sluaAux;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// 战斗技能表现层行为管理器
    /// </summary>
    public class SkillBehaviourManager_2
    {
        /// <summary>
        /// Must run before any skill behaviour is registered, because registerSkillBehaviour reads
        /// _behaviourConfig, which stays null until this point. The name and preload tables are
        /// filled with indexer writes. Calling this again therefore rewrites them key by key
        /// instead of failing on existing keys.
        /// </summary>
        public void initialize()
        {      
            // 初始化技能行为配置
            _behaviourConfig = new SkillBehaviourConfig();
            // The config is built and initialised before anything reads it. Events are subscribed
            // next. That is harmless before any registration, because every routing handler first
            // checks _dictSkillBehaviours, which is still empty here, and so only logs the
            // not-registered warning.
            _behaviourConfig.initialize();
			// 注册事件处理
			registerSkillStageEvent();
            // 注册技能行为类名
            registerSkillBehaviourClassNames();
        }
        
        /// <summary>
        /// Tears down what initialize set up, except the class name table and the Lua table cache,
        /// which keep their entries. Each RemoveEvent call below pairs with one RegisterEvent call
        /// in registerSkillStageEvent. After this call, late stage events for old skill instances
        /// are no longer routed by this object.
        /// </summary>
        public void cleanUp()
        {
            // The bindings from skill UUID to behaviour object are dropped first. Only the
            // references this manager held are removed; the behaviour objects themselves are not
            // touched here.
            _dictSkillBehaviours.Clear();

            // The preload lists are emptied, so getSkillPreloadEffects returns null for every type
            // id until initialize fills the table again.
            _dictSkillPreloadEffects.Clear();
            // 反注册事件
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_START, onSkillStartEventHandle);
            // Each removal names the same handler method as its RegisterEvent call. In C#, two
            // delegates built from the same instance method on the same object compare equal,
            // which is what lets these removals match. A handler added to registerSkillStageEvent
            // needs a matching line here.
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_SING_START, onSkillSingStartEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_CAST_START, onSkillCastStartEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_TRAJ_START, onSkillTrajStartEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_END, onSkillEndEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_INTERRUPT, onSkillInterruptedEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.SKILL_HIT_TARGET, onSkillHitTargetEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.MANUALLY_SELECT_TARGET, onManuallySelectTargetEventHandle);

        }

        /// <summary>
        /// Handles the first stage of a cast. It looks up the behaviour bound to the skill
        /// instance. It starts the behaviour only when the caster's controller exists, is not dead,
        /// and is not already in eSkilling or eSkillMoving. That last test keeps a second skill
        /// from starting while the caster is still busy with one. When the guard fails, the dynamic
        /// object is reset instead of forwarded.
        /// </summary>
        void onSkillStartEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            // Without a dynamic object there is no UUID to route by, so the event is dropped
            // without a log entry.
            if (objSkillDyn == null)
            {
                return;
            }          
            int UUIDSkill = objSkillDyn.UUID;
            // The type id is read only for the warning text below; routing uses the instance UUID
            // alone.
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            // A UUID that was never bound through registerSkillBehaviour is logged and ignored.
            // The later stage handlers for the same instance hit the same branch, so that instance
            // shows no behaviour at all.
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                // The warning prints the skill type id, not the UUID, so several instances of one
                // unregistered type produce identical messages.
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }

            // 执行技能行为
            SkillBehaviourBase skillBehaviour = _dictSkillBehaviours[UUIDSkill];
            // 如果施放技能的角色已经死亡则不执行技能行为
            if (skillBehaviour.PlayerCtrl != null && !skillBehaviour.PlayerCtrl.Dead && !(skillBehaviour.PlayerCtrl.ActionState == EBattlePlayerActionState.eSkilling || skillBehaviour.PlayerCtrl.ActionState == EBattlePlayerActionState.eSkillMoving))
            {
                //变更正在施放技能状态
                skillBehaviour.PlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
                // ActionState was switched to eSkilling just before this call, so the behaviour's
                // start handler already runs in the busy state. Any later SKILL_START for the same
                // caster then fails the guard above and resets its own dynamic object instead.
                skillBehaviour.onSkillStartEventHandle(objSkillDyn);
                // idTarget is read after the behaviour's start handler has run, so a target set
                // inside that handler is used here. Zero counts as no target, and no range area is
                // requested.
                if (skillBehaviour.idTarget != 0)
                {
                    // Builds the SHOW_SKILL_RANG_AREA request. iData1 holds the skill instance
                    // UUID, iData2 the casting player id and iData3 the target id. bData1 is set
                    // true, fData1 to 0.2 and color1 to white, and these values are passed on
                    // exactly as written.
                    BattleEventArgs skillRangeEvtArg = BattleEventArgs.GetOne();
                    skillRangeEvtArg.iData1 = objSkillDyn.UUID;
                    skillRangeEvtArg.iData2 = objSkillDyn.idPlayer; //攻击者
                    skillRangeEvtArg.iData3 = skillBehaviour.idTarget;// 优先以服务器目标ID为准
                    skillRangeEvtArg.bData1 = true;
                    skillRangeEvtArg.fData1 = 0.2f;
                    skillRangeEvtArg.color1 = Color.white;
                    // The third argument is passed as false; what it changes is decided inside
                    // BattleEventsManager.CallEvent.
                    BattleEventsManager.CallEvent(BattleEventID.SHOW_SKILL_RANG_AREA, skillRangeEvtArg, false);
                }
            }
            else
            {   // 如果角色已死亡或已在技能中
                // Reached when the controller is null, dead, or already skilling or skill-moving.
                // Resetting the dynamic object is the only action taken; the behaviour's start
                // handler is not called and ActionState is left as it was.
                objSkillDyn.reset();
            }
        }
		
		/// <summary>
		/// Sing-start handler. It does the same null and registration checks as the start handler
		/// but has no busy-state test: a non-null, living controller is enough. Before forwarding,
		/// it stores this UUID in the controller's idSkillLastCast, which the inline comment ties
		/// to interruption.
		/// </summary>
		void onSkillSingStartEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            // As with the other stage handlers, a missing dynamic object ends the handler before
            // any lookup.
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }
            // The behaviour is fetched before the controller test because the controller is only
            // reachable through it.
            SkillBehaviourBase skillBehaviour = _dictSkillBehaviours[UUIDSkill];
            // 执行技能行为
            if (skillBehaviour.PlayerCtrl != null && !skillBehaviour.PlayerCtrl.Dead)
            {
                //改变当前施放技能需打断的信息
                skillBehaviour.PlayerCtrl.idSkillLastCast = UUIDSkill;
                // The dictionary is looked up again with the same key, which returns the same
                // object already held in skillBehaviour.
                _dictSkillBehaviours[UUIDSkill].onSkillSingStartEventHandle(objSkillDyn);
            }
        }
		
		[Obsolete("Sing end event is discarded")]
        void onSkillSingEndEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }

            // 执行技能行为
            _dictSkillBehaviours[UUIDSkill].onSkillSingEndEventHandle(objSkillDyn);
        }

        /// <summary>
        /// Cast-start handler, built the same way as the sing-start one: it requires a living
        /// controller, stores the UUID in idSkillLastCast, then forwards. Because both stages write
        /// that field, a skill that reaches the cast stage without a sing stage still records
        /// itself there.
        /// </summary>
        void onSkillCastStartEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }
            SkillBehaviourBase skillBehaviour = _dictSkillBehaviours[UUIDSkill];
            // 执行技能行为
            if (skillBehaviour.PlayerCtrl != null && !skillBehaviour.PlayerCtrl.Dead)
            {
                //改变当前施放技能需打断的信息
                skillBehaviour.PlayerCtrl.idSkillLastCast = UUIDSkill;
                // idSkillLastCast was written just above, so the behaviour's cast-start handler
                // runs while the controller already points at this instance.
                _dictSkillBehaviours[UUIDSkill].onSkillCastStartEventHandle(objSkillDyn);
            }
        }

        [Obsolete("Cast end event is discarded")]
        void onSkillCastEndEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }

            // 执行技能行为
            _dictSkillBehaviours[UUIDSkill].onSkillCastEndEventHandle(objSkillDyn);
        }

        /// <summary>
        /// Trajectory-start handler. Like the sing and cast handlers it needs a non-null, living
        /// controller. It does not write idSkillLastCast, so that field keeps whatever the sing or
        /// cast stage stored.
        /// </summary>
        void onSkillTrajStartEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }
            // As in the handlers above, a dead or missing controller leaves the event unforwarded
            // without any log entry.
            SkillBehaviourBase skillBehaviour = _dictSkillBehaviours[UUIDSkill];
            // 执行技能行为
            if (skillBehaviour.PlayerCtrl != null && !skillBehaviour.PlayerCtrl.Dead)
            {
                _dictSkillBehaviours[UUIDSkill].onSkillTrajStartEventHandle(objSkillDyn);
            } 
        }

        [Obsolete("Trajectory end event is discarded")]
        void onSkillTrajEndEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }

            // 执行技能行为
            _dictSkillBehaviours[UUIDSkill].onSkillTrajEndEventHandle(objSkillDyn);
        }

        /// <summary>
        /// End handler. Unlike the sing, cast and trajectory handlers, it has no controller or
        /// death check, so any registered instance receives its end event even if its caster died
        /// during the skill. The binding stays in _dictSkillBehaviours afterwards; only cleanUp or
        /// clear remove it.
        /// </summary>
        void onSkillEndEventHandle(BattleEventArgs args)
        {
            SkillDynamicObject objSkillDyn = args.skillDyn;
            if (objSkillDyn == null)
            {
                return;
            }
            int UUIDSkill = objSkillDyn.UUID;
            int idSkillType = objSkillDyn.CfgData.idSkillType;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                UnityEngine.Debug.LogWarning("The skill has not been registered: " + idSkillType);
                return;
            }

            // 执行技能行为
            _dictSkillBehaviours[UUIDSkill].onSkillEndEventHandle(objSkillDyn);
        }

        /// <summary>
        /// Interrupt handler. The UUID arrives in args.iData1 instead of args.skillDyn, so the
        /// dynamic object is fetched by UUID from the skill data manager. An unknown UUID is logged
        /// through LogSys with the UUID itself, not the type id.
        /// </summary>
        void onSkillInterruptedEventHandle(BattleEventArgs args)
        {
            int UUIDSkill = args.iData1;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                // This branch runs before the dynamic object lookup, so an unregistered UUID
                // leaves its dynamic object unreset.
                LogSys.LogWarning("The skill has not been registered: " + UUIDSkill);
                return;
            }
			
			// The dynamic object is reset before the behaviour's interrupt handler runs. If no
			// dynamic object is found, only the reset is skipped; the behaviour is still told
			// about the interruption.
			var objSkillDyn = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDSkill);
            if (objSkillDyn != null)
                objSkillDyn.reset();
			
            // 执行技能行为: 技能被打断行为
            _dictSkillBehaviours[UUIDSkill].onSkillInterruptedEventHandle(UUIDSkill);
        }

        /// <summary>
        /// Hit handler. args.iData1 carries the skill instance UUID and args.iData2 the id of the
        /// target that was hit, and the behaviour receives only that target id. There is no
        /// controller or death check here.
        /// </summary>
        void onSkillHitTargetEventHandle(BattleEventArgs args)
        {
            int UUIDSkill = args.iData1;
            int idTarget = args.iData2;
            if (!_dictSkillBehaviours.ContainsKey(UUIDSkill))
            {
                LogSys.LogWarning("The skill has not been registered: " + UUIDSkill);
                return;
            }
            // 执行技能行为: 技能命中目标行为
            _dictSkillBehaviours[UUIDSkill].onSkillHitTarget(idTarget);
        }
		
		/// <summary>
		/// Stores the player's manual pick in two static fields of SkillBehaviourBase: iData1 as
		/// the target id and pos1 as the position. Because they are static, the values are shared
		/// by every behaviour object and overwritten by the next pick. No skill UUID is involved.
		/// </summary>
		void onManuallySelectTargetEventHandle(BattleEventArgs args)
		{      
           SkillBehaviourBase.s_idTargetManuallySelected = args.iData1;
           SkillBehaviourBase.s_v3PositionManuallySelected = args.pos1;
		}
		
		/// <summary>
		/// Subscribes the eight handlers that cleanUp removes, one RegisterEvent per event id.
		/// Every handler added here needs its twin RemoveEvent in cleanUp, or this object keeps
		/// receiving events after teardown.
		/// </summary>
		void registerSkillStageEvent()
        {
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_START, onSkillStartEventHandle);
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_SING_START, onSkillSingStartEventHandle);
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_CAST_START, onSkillCastStartEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_TRAJ_START, onSkillTrajStartEventHandle);
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_END, onSkillEndEventHandle);
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_INTERRUPT, onSkillInterruptedEventHandle);
         	BattleEventsManager.RegisterEvent(BattleEventID.SKILL_HIT_TARGET, onSkillHitTargetEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.MANUALLY_SELECT_TARGET, onManuallySelectTargetEventHandle);  
		}		
		 
		/// <summary>
		/// Fills both type-keyed tables with indexer writes, so a key written twice keeps its last
		/// value. Key 0 holds a list of shared effect paths. Most hero groups follow one pattern:
		/// five consecutive type ids ending in 00 to 04 each get a class name of "Skill_" plus the
		/// id. Those groups have preload lists for the ids ending in 00, 01, 02 and 04, but not 03.
		/// </summary>
		void registerSkillBehaviourClassNames()
        {
            //摇杆释放技能
            this._dictSkillPreloadEffects[0] = new List<string> {"Effects/xuanyun",
                                                                 "Effects/zhuoshao", 
                                                                 "Effects/zhongdu",
                                                                 "Effects/bingdong",
                                                                 "Effects/tongyongjinzhanshouji_red",
                                                                 "Effects/tongyongjinzhanshouji_green",
                                                                 "Effects/tongyongjinzhanshouji_blue",
                                                                 "Effects/tongyongjinzhanshouji_purple",
                                                                 "Effects/tongyongjinzhanshouji_Rose",
                                                                 "Effects/juesheguangxiao"};
         	// ---------------------------------------------------------------------------------------
	        // SIMAYI
	        // ---------------------------------------------------------------------------------------
			_dictSkillBehaviourNames[3101000] = "Skill_3101000";
	        _dictSkillBehaviourNames[3101001] = "Skill_3101001";
	        _dictSkillBehaviourNames[3101002] = "Skill_3101002";
	        _dictSkillBehaviourNames[3101003] = "Skill_3101003";
	        _dictSkillBehaviourNames[3101004] = "Skill_3101004";
            // Each list is a set of plain resource paths that getSkillPreloadEffects returns by
            // type id. An id with a class name but no list, such as the one ending in 03 above,
            // gets null from that lookup rather than an empty list.
            this._dictSkillPreloadEffects[3101000] = new List<string> { "Effects/simayi/pugong", "Effects/tongyongjinzhanshouji_purple" };
            this._dictSkillPreloadEffects[3101001] = new List<string> { "Effects/simayi/jineng1/shifa1", "Effects/simayi/jineng1/liuxinggongji1" };
            this._dictSkillPreloadEffects[3101002] = new List<string> { "Effects/simayi/jineng2/shifa2", "Effects/simayi/jineng2/jineng2" };
            this._dictSkillPreloadEffects[3101004] = new List<string> { "Effects/simayi/jineng3/shifa3", "Effects/simayi/jineng3/daliuxing" };
            // ---------------------------------------------------------------------------------------
            // ZHANGLIAO
            // ---------------------------------------------------------------------------------------
			_dictSkillBehaviourNames[3100100] = "Skill_3100100";
	        _dictSkillBehaviourNames[3100101] = "Skill_3100101";
	        _dictSkillBehaviourNames[3100102] = "Skill_3100102";
	        _dictSkillBehaviourNames[3100103] = "Skill_3100103";
	        _dictSkillBehaviourNames[3100104] = "Skill_3100104";
            this._dictSkillPreloadEffects[3100100] = new List<string> { "Effects/zhangliao/gongji/daoguang01", 
                                                                        "Effects/zhangliao/gongji/daoguang02", 
                                                                        "Effects/zhangliao/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3100101] = new List<string> { "Effects/zhangliao/zhendanghongji/zhendanghongji" };
            this._dictSkillPreloadEffects[3100102] = new List<string> { "Effects/zhangliao/daobingji/daobingji" };
            this._dictSkillPreloadEffects[3100104] = new List<string> { "Effects/zhangliao/guizhuangjia/guizhuangjia" };
            // ---------------------------------------------------------------------------------------
            // GUANYU
            // ---------------------------------------------------------------------------------------
			_dictSkillBehaviourNames[3200500] = "Skill_3200500";
	        _dictSkillBehaviourNames[3200501] = "Skill_3200501";
	        _dictSkillBehaviourNames[3200502] = "Skill_3200502";
	        _dictSkillBehaviourNames[3200503] = "Skill_3200503";
	        _dictSkillBehaviourNames[3200504] = "Skill_3200504";
            this._dictSkillPreloadEffects[3200500] = new List<string> { "Effects/guanyu/daoguang01", 
                                                                        "Effects/guanyu/daoguang02", 
                                                                        "Effects/guanyu/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3200501] = new List<string> { "Effects/guanyu/qinglongzhan" };
            this._dictSkillPreloadEffects[3200502] = new List<string> { "Effects/guanyu/shizizhan/shizhizhang", "Effects/guanyu/shizizhan/shizhizhangshouji" };
            this._dictSkillPreloadEffects[3200504] = new List<string> { "Effects/guanyu/qinglongluanwu/qinglongluanwu" };
            // ---------------------------------------------------------------------------------------
            // huangzhong
            // ---------------------------------------------------------------------------------------
	        _dictSkillBehaviourNames[3200900] = "Skill_3200900";
	        _dictSkillBehaviourNames[3200901] = "Skill_3200901";
	        _dictSkillBehaviourNames[3200902] = "Skill_3200902";
	        _dictSkillBehaviourNames[3200903] = "Skill_3200903";
	        _dictSkillBehaviourNames[3200904] = "Skill_3200904";
            this._dictSkillPreloadEffects[3200900] = new List<string> { "Effects/huangzhong/gongji1/gongjijian", "Effects/tongyongjinzhanshouji_red" };
            this._dictSkillPreloadEffects[3200901] = new List<string> { "Effects/huangzhong/huojian/huojianqishi", "Effects/huangzhong/huojian/huojian", "Effects/huangzhong/huojian/huojianhit" };
            this._dictSkillPreloadEffects[3200902] = new List<string> { "Effects/huangzhong/jianshu/jianshu" };
            this._dictSkillPreloadEffects[3200904] = new List<string> { "Effects/huangzhong/baibuchuangyang/baibuchuangyangqishou", "Effects/huangzhong/baibuchuangyang/baibuchuangyanghit" };
            // ---------------------------------------------------------------------------------------
            // GUOJIA
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100900] = "Skill_3100900";
            _dictSkillBehaviourNames[3100901] = "Skill_3100901";
            _dictSkillBehaviourNames[3100902] = "Skill_3100902";
            _dictSkillBehaviourNames[3100903] = "Skill_3100903";
            _dictSkillBehaviourNames[3200904] = "Skill_3200904";
            _dictSkillBehaviourNames[3100904] = "Skill_3100904";
            this._dictSkillPreloadEffects[3100900] = new List<string> { "Effects/guojia/pugong", "Effects/guojia/pugongshouji" };
            this._dictSkillPreloadEffects[3100901] = new List<string> { "Effects/guojia/hanbingbao/hanbingbaoqishi", "Effects/guojia/hanbingbao/bingbao" };
            this._dictSkillPreloadEffects[3100902] = new List<string> { "Effects/guojia/yaomufaguang/yaomufaguang" };
            this._dictSkillPreloadEffects[3100904] = new List<string> { "Effects/guojia/binghebaoliepo/shifa", "Effects/guojia/binghebaoliepo/beihebaoliepo" };
            // ---------------------------------------------------------------------------------------
            // DIANWEI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100300] = "Skill_3100300";
            _dictSkillBehaviourNames[3100301] = "Skill_3100301";
            _dictSkillBehaviourNames[3100302] = "Skill_3100302";
            _dictSkillBehaviourNames[3100303] = "Skill_3100303";
            _dictSkillBehaviourNames[3100304] = "Skill_3100304";
            this._dictSkillPreloadEffects[3100300] = new List<string> { "Effects/dianwei/daoguang01", 
                                                                        "Effects/dianwei/daoguang02", 
                                                                        "Effects/dianwei/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3100301] = new List<string> { "Effects/dianwei/dongdiduo" };
            this._dictSkillPreloadEffects[3100302] = new List<string> { "Effects/dianwei/yexingzhanhun" };
            this._dictSkillPreloadEffects[3100304] = new List<string> { "Effects/dianwei/yaohuo" };
            // ---------------------------------------------------------------------------------------
            // JIAXU
            // --------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3101200] = "Skill_3101200";
            _dictSkillBehaviourNames[3101201] = "Skill_3101201";
            _dictSkillBehaviourNames[3101202] = "Skill_3101202";
            _dictSkillBehaviourNames[3101203] = "Skill_3101203";
            _dictSkillBehaviourNames[3101204] = "Skill_3101204";
            this._dictSkillPreloadEffects[3101200] = new List<string> { "Effects/jiaxu/pugong", "Effects/tongyongjinzhanshouji_red" };
            this._dictSkillPreloadEffects[3101201] = new List<string> { "Effects/jiaxu/huoqiu/huoqiu", "Effects/jiaxu/huoqiu/huoqiuhit" };
            this._dictSkillPreloadEffects[3101202] = new List<string> { "Effects/jiaxu/shixuesu/shixuesu" };
            this._dictSkillPreloadEffects[3101204] = new List<string> { "Effects/jiaxu/shixuebaohong/shixuebaohong01", "Effects/jiaxu/shixuebaohong/shixuebaohong02" };
            // ---------------------------------------------------------------------------------------
            // ZHUGELIANG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3201400] = "Skill_3201400";
            _dictSkillBehaviourNames[3201401] = "Skill_3201401";
            _dictSkillBehaviourNames[3201402] = "Skill_3201402";
            _dictSkillBehaviourNames[3201403] = "Skill_3201403";
            _dictSkillBehaviourNames[3201404] = "Skill_3201404";
            this._dictSkillPreloadEffects[3201400] = new List<string> { "Effects/zhugeliang/gongji" };
            this._dictSkillPreloadEffects[3201401] = new List<string> { "Effects/zhugeliang/luolei"};
            this._dictSkillPreloadEffects[3201402] = new List<string> { "Effects/zhugeliang/jidongningjie" };
            this._dictSkillPreloadEffects[3201404] = new List<string> { "Effects/zhugeliang/wolongguangxian01", "Effects/zhugeliang/wolongguangxian02" };
            // ---------------------------------------------------------------------------------------
            // LVBU
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400100] = "Skill_3400100";
            _dictSkillBehaviourNames[3400101] = "Skill_3400101";
            _dictSkillBehaviourNames[3400102] = "Skill_3400102";
            _dictSkillBehaviourNames[3400103] = "Skill_3400103";
            _dictSkillBehaviourNames[3400104] = "Skill_3400104";
            this._dictSkillPreloadEffects[3400100] = new List<string> { "Effects/lvbu/daoguang1", 
                                                                        "Effects/lvbu/daoguang2", 
                                                                        "Effects/lvbu/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3400101] = new List<string> { "Effects/lvbu/baonuqishi/baonuqishi" };
            this._dictSkillPreloadEffects[3400102] = new List<string> { "Effects/lvbu/muxue/muxue" };
            this._dictSkillPreloadEffects[3400104] = new List<string> { "Effects/lvbu/zhansha/zhansha" };
            // ---------------------------------------------------------------------------------------
            // TAISHICI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300300] = "Skill_3300300";
            _dictSkillBehaviourNames[3300301] = "Skill_3300301";
            _dictSkillBehaviourNames[3300302] = "Skill_3300302";
            _dictSkillBehaviourNames[3300303] = "Skill_3300303";
            _dictSkillBehaviourNames[3300304] = "Skill_3300304";
            this._dictSkillPreloadEffects[3300300] = new List<string> { "Effects/taishici/daoguang01", "Effects/taishici/gongji2", 
                "Effects/taishici/baoji", "Effects/tongyongjinzhanshouji_red" };
            this._dictSkillPreloadEffects[3300301] = new List<string> { "Effects/taishici/jiaozheng" };
            this._dictSkillPreloadEffects[3300302] = new List<string> { "Effects/taishici/mingwanbianji" };
            // An empty list, unlike a missing key, makes getSkillPreloadEffects return a list with
            // no items instead of null. addSkillStatePreloadEffects would append to this same list
            // object.
            this._dictSkillPreloadEffects[3300304] = new List<string> {};
            // ---------------------------------------------------------------------------------------
            // YUANSHAO
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400900] = "Skill_3400900";
            _dictSkillBehaviourNames[3400901] = "Skill_3400901";
            _dictSkillBehaviourNames[3400902] = "Skill_3400902";
            _dictSkillBehaviourNames[3400903] = "Skill_3400903";
            _dictSkillBehaviourNames[3400904] = "Skill_3400904";
            this._dictSkillPreloadEffects[3400900] = new List<string> { "Effects/yuanshao/shuiqiu/shuiqiushouji", "Effects/yuanshao/shuiqiu/shuiqiu", "Effects/tongyongjinzhanshouji_red"};
            this._dictSkillPreloadEffects[3400901] = new List<string> { "Effects/yuanshao/bolan/shuizhushifa", "Effects/yuanshao/bolan/bolanshouji", "Effects/yuanshao/bolan/bolan" };
            this._dictSkillPreloadEffects[3400902] = new List<string> { "Effects/yuanshao/xuanwo/xuanwoqishi", "Effects/yuanshao/xuanwo/xuanwo" };
            this._dictSkillPreloadEffects[3400904] = new List<string> { "Effects/yuanshao/shuizhu/shuizhuqishi", "Effects/yuanshao/shuizhu/shuizhu", "Effects/yuanshao/shuiqiu/shuiqiu" };
            // ---------------------------------------------------------------------------------------
            // ZHAOYUN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3200100] = "Skill_3200100";
            _dictSkillBehaviourNames[3200101] = "Skill_3200101";
            _dictSkillBehaviourNames[3200102] = "Skill_3200102";
            _dictSkillBehaviourNames[3200103] = "Skill_3200103";
            _dictSkillBehaviourNames[3200104] = "Skill_3200104";
            this._dictSkillPreloadEffects[3200100] = new List<string> { "Effects/zhaoyun/gongji1/gongji1", 
                                                                        "Effects/zhaoyun/gongji2/gongji2", 
                                                                        "Effects/zhaoyun/baoji",
                                                                        "Effects/tongyongjinzhanshouji_blue"
                                                                        };
            this._dictSkillPreloadEffects[3200101] = new List<string> { "Effects/zhaoyun/changqiangtuci/changqiangtuci" };
            this._dictSkillPreloadEffects[3200102] = new List<string> { "Effects/zhaoyun/hengsaoqianjun" };
            this._dictSkillPreloadEffects[3200104] = new List<string> { "Effects/zhaoyun/wushuang/wushuang" };
            // ---------------------------------------------------------------------------------------
            // ZHANGFEI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3200600] = "Skill_3200600";
            _dictSkillBehaviourNames[3200601] = "Skill_3200601";
            _dictSkillBehaviourNames[3200602] = "Skill_3200602";
            _dictSkillBehaviourNames[3200603] = "Skill_3200603";
            _dictSkillBehaviourNames[3200604] = "Skill_3200604";
            this._dictSkillPreloadEffects[3200600] = new List<string> { "Effects/zhangfei/gongji/daoguang01", 
                                                                        "Effects/zhangfei/gongji/daoguang02", 
                                                                        "Effects/zhangfei/baoji"
                                                                      };
            this._dictSkillPreloadEffects[3200601] = new List<string> { "Effects/zhangfei/dongdiduo/dongdiduo" };
            this._dictSkillPreloadEffects[3200602] = new List<string> { "Effects/zhangfei/baonu/zhangfeibaonuqishi" };
            this._dictSkillPreloadEffects[3200604] = new List<string> { "Effects/zhangfei/wanfumodi/wanfumodi" };
            // ---------------------------------------------------------------------------------------
            // WEIYAN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3200400] = "Skill_3200400";
            _dictSkillBehaviourNames[3200401] = "Skill_3200401";
            _dictSkillBehaviourNames[3200402] = "Skill_3200402";
            _dictSkillBehaviourNames[3200403] = "Skill_3200403";
            _dictSkillBehaviourNames[3200404] = "Skill_3200404";
            this._dictSkillPreloadEffects[3200400] = new List<string> { "Effects/weiyan/gongji1", "Effects/weiyan/daoguang02", "Effects/weiyan/baoji"};
            this._dictSkillPreloadEffects[3200401] = new List<string> { "Effects/weiyan/daoqiguangchuang" }; 
            this._dictSkillPreloadEffects[3200402] = new List<string> { "Effects/weiyan/jianrupanshi" };
            this._dictSkillPreloadEffects[3200404] = new List<string> { "Effects/weiyan/renhuolun" };
            // ---------------------------------------------------------------------------------------
            // MAOCAO
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3200200] = "Skill_3200200";
            _dictSkillBehaviourNames[3200201] = "Skill_3200201";
            _dictSkillBehaviourNames[3200202] = "Skill_3200202";
            _dictSkillBehaviourNames[3200203] = "Skill_3200203";
            _dictSkillBehaviourNames[3200204] = "Skill_3200204";
            this._dictSkillPreloadEffects[3200200] = new List<string> { "Effects/maochao/gongji1", "Effects/maochao/daoguang2", "Effects/maochao/baoji" };
            this._dictSkillPreloadEffects[3200201] = new List<string> { "Effects/maochao/machaochongci" };
            this._dictSkillPreloadEffects[3200202] = new List<string> { "Effects/maochao/gelie" };
            this._dictSkillPreloadEffects[3200204] = new List<string> { "Effects/maochao/zhange" };
            // ---------------------------------------------------------------------------------------
            // PANGDE
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100200] = "Skill_3100200";
            _dictSkillBehaviourNames[3100201] = "Skill_3100201";
            _dictSkillBehaviourNames[3100202] = "Skill_3100202";
            _dictSkillBehaviourNames[3100203] = "Skill_3100203";
            _dictSkillBehaviourNames[3100204] = "Skill_3100204";
            this._dictSkillPreloadEffects[3100200] = new List<string> { "Effects/pangde/gongji01", "Effects/pangde/gongji02", "Effects/pangde/baoji" };
            this._dictSkillPreloadEffects[3100201] = new List<string> { "Effects/pangde/shuidizhongji" };
            this._dictSkillPreloadEffects[3100202] = new List<string> { "Effects/pangde/shizichousha" };
            this._dictSkillPreloadEffects[3100204] = new List<string> { "Effects/pangde/fengkuansaodan", "Effects/pangde/pangdecaijiao" };
            // ---------------------------------------------------------------------------------------
            // SUNSHANGXIANG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3201000] = "Skill_3201000";
            _dictSkillBehaviourNames[3201001] = "Skill_3201001";
            _dictSkillBehaviourNames[3201002] = "Skill_3201002";
            _dictSkillBehaviourNames[3201003] = "Skill_3201003";
            _dictSkillBehaviourNames[3201004] = "Skill_3201004";
            this._dictSkillPreloadEffects[3201000] = new List<string> { "Effects/sunshangxiang/gongji/pugong" };
            this._dictSkillPreloadEffects[3201001] = new List<string> { "Effects/sunshangxiang/lianshe/lianshe", "Effects/tongyongjinzhanshouji_red" };
            this._dictSkillPreloadEffects[3201002] = new List<string> { "Effects/sunshangxiang/320101_401", "Effects/sunshangxiang/320101_401hit" };
            this._dictSkillPreloadEffects[3201004] = new List<string> { "Effects/sunshangxiang/shilianshe/shilianshe", "Effects/sunshangxiang/lianshe/lianseshouji" };
            // ---------------------------------------------------------------------------------------
            // DIAOCHAN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400600] = "Skill_3400600";
            _dictSkillBehaviourNames[3400601] = "Skill_3400601";
            _dictSkillBehaviourNames[3400602] = "Skill_3400602";
            _dictSkillBehaviourNames[3400603] = "Skill_3400603";
            _dictSkillBehaviourNames[3400604] = "Skill_3400604";
            this._dictSkillPreloadEffects[3400600] = new List<string> { "Effects/diaochan/gongji/daoguang01", "Effects/diaochan/gongji/gongji2", "Effects/diaochan/baoji" };
            this._dictSkillPreloadEffects[3400601] = new List<string> { "Effects/diaochan/dubiao/dubiao" };
            this._dictSkillPreloadEffects[3400602] = new List<string> { "Effects/diaochan/shanxian/jineng2gongjidaoguang", "Effects/diaochan/shanxian/jineng2tiaoyue", "Effects/diaochan/shanxian/jineng2shouji" };
            this._dictSkillPreloadEffects[3400604] = new List<string> { "Effects/diaochan/shayizhiwu"};
            // ---------------------------------------------------------------------------------------
            // DAQIAO
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300500] = "Skill_3300500";
            _dictSkillBehaviourNames[3300501] = "Skill_3300501";
            _dictSkillBehaviourNames[3300502] = "Skill_3300502";
            _dictSkillBehaviourNames[3300503] = "Skill_3300503";
            _dictSkillBehaviourNames[3300504] = "Skill_3300504";
            this._dictSkillPreloadEffects[3300500] = new List<string> { "Effects/daqiao/gongji01", "Effects/daqiao/gongji02" };
            this._dictSkillPreloadEffects[3300501] = new List<string> { "Effects/daqiao/guangbo/guangbo", "Effects/daqiao/guangbo/guangboshouji" };
            this._dictSkillPreloadEffects[3300502] = new List<string> { "Effects/daqiao/lingdongzhiwu/lingdongzhiwu", 
                "Effects/daqiao/lingdongzhiwu/lingdongzhiwutuowei","Effects/daqiao/lingdongzhiwu/lingdongzhiwushouji" };
            this._dictSkillPreloadEffects[3300504] = new List<string> { "Effects/daqiao/yushangxianyu/yunshangxianyuqishou", "Effects/daqiao/yushangxianyu/yunshangxianyu" };
            // ---------------------------------------------------------------------------------------
            // XIAHOUDUN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100400] = "Skill_3100400";
            _dictSkillBehaviourNames[3100401] = "Skill_3100401";
            _dictSkillBehaviourNames[3100402] = "Skill_3100402";
            _dictSkillBehaviourNames[3100403] = "Skill_3100403";
            _dictSkillBehaviourNames[3100404] = "Skill_3100404";
            this._dictSkillPreloadEffects[3100400] = new List<string> { "Effects/xiahoudun/daoguang1", "Effects/xiahoudun/daoguang2","Effects/xiahoudun/baoji" };
            this._dictSkillPreloadEffects[3100401] = new List<string> { "Effects/xiahoudun/fenghuotengkong/fenghuotengkong" };
            this._dictSkillPreloadEffects[3100402] = new List<string> { "Effects/xiahoudun/yaosu/yaosushifa", "Effects/xiahoudun/yaosu/yaosushouji" };
            this._dictSkillPreloadEffects[3100404] = new List<string> { "Effects/xiahoudun/huoyudshenyong/huoyushenyong" };
            // These two keys have preload lists but no class name.
            // getSkillBehaviourClassNameByType returns an empty string for them, while
            // getSkillPreloadEffects still returns their lists.
            this._dictSkillPreloadEffects[310050] = new List<string> { "Effects/3D_Effects/31005/31005bp_root_pugong", "Effects/3D_Effects/31005/31005bp_root_hit" };
            this._dictSkillPreloadEffects[310051] = new List<string> { "Effects/3D_Effects/31005/31005bp_root_dazhao" };
            // ---------------------------------------------------------------------------------------
            // GANNING
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300200] = "Skill_3300200";
            _dictSkillBehaviourNames[3300201] = "Skill_3300201";
            _dictSkillBehaviourNames[3300202] = "Skill_3300202";
            _dictSkillBehaviourNames[3300203] = "Skill_3300203";
            _dictSkillBehaviourNames[3300204] = "Skill_3300204";
            this._dictSkillPreloadEffects[3300200] = new List<string> { "Effects/ganning/daoguang1", "Effects/ganning/gongji2", "Effects/ganning/baoji" };
            this._dictSkillPreloadEffects[3300201] = new List<string> { "Effects/ganning/gouzi" };
            this._dictSkillPreloadEffects[3300202] = new List<string> { "Effects/ganning/ezhao" };
            this._dictSkillPreloadEffects[3300204] = new List<string> { "Effects/ganning/jingfu/jingfuliangzi", "Effects/guanyu/shizizhan/shizhizhang" };
            // ---------------------------------------------------------------------------------------
            // PANGTONG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3201100] = "Skill_3201100";
            _dictSkillBehaviourNames[3201101] = "Skill_3201101";
            _dictSkillBehaviourNames[3201102] = "Skill_3201102";
            _dictSkillBehaviourNames[3201103] = "Skill_3201103";
            _dictSkillBehaviourNames[3201104] = "Skill_3201104";
            this._dictSkillPreloadEffects[3201100] = new List<string> { "Effects/pangtong/pugong", "Effects/pangtong/pugongshouji" };
            this._dictSkillPreloadEffects[3201101] = new List<string> { "Effects/pangtong/chihongzhidian/chihongzhidian", "Effects/pangtong/chihongzhidian/chihongzhidianshouji" };
            this._dictSkillPreloadEffects[3201102] = new List<string> { "Effects/pangtong/huoyanjiasuo/huoyanjiasuo" };
            this._dictSkillPreloadEffects[3201104] = new List<string> { "Effects/pangtong/fenghuangshouwei/huoqiu", "Effects/pangtong/fenghuangshouwei/fenghuang" };
            // ---------------------------------------------------------------------------------------
            // WENCHOU
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400400] = "Skill_3400400";
            _dictSkillBehaviourNames[3400401] = "Skill_3400401";
            _dictSkillBehaviourNames[3400402] = "Skill_3400402";
            _dictSkillBehaviourNames[3400403] = "Skill_3400403";
            _dictSkillBehaviourNames[3400404] = "Skill_3400404";
            this._dictSkillPreloadEffects[3400400] = new List<string> { "Effects/wenchou/daoguang1", "Effects/wenchou/daoguang2", "Effects/wenchou/baoji" };
            this._dictSkillPreloadEffects[3400401] = new List<string> { "Effects/wenchou/kunlunpo" };
            this._dictSkillPreloadEffects[3400402] = new List<string> { "Effects/wenchou/gongshoujianbeiqishi" };
            this._dictSkillPreloadEffects[3400404] = new List<string> { "Effects/wenchou/wangxiangtianzhengshifa", "Effects/wenchou/wangxiangtianzheng" };
            // ---------------------------------------------------------------------------------------
            // DONGZHUO
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400200] = "Skill_3400200";
            _dictSkillBehaviourNames[3400201] = "Skill_3400201";
            _dictSkillBehaviourNames[3400202] = "Skill_3400202";
            _dictSkillBehaviourNames[3400203] = "Skill_3400203";
            _dictSkillBehaviourNames[3400204] = "Skill_3400204";
            this._dictSkillPreloadEffects[3400200] = new List<string> { "Effects/dongzhuo/gongji1/daoguang", "Effects/dongzhuo/gongji2/daoguang02", "Effects/dongzhuo/baoji" };
            this._dictSkillPreloadEffects[3400201] = new List<string> { "Effects/dongzhuo/qidan/qidan", "Effects/dongzhuo/qidan/shouji" };
            this._dictSkillPreloadEffects[3400202] = new List<string> { "Effects/dongzhuo/liegu/liegu" };
            this._dictSkillPreloadEffects[3400204] = new List<string> { "Effects/dongzhuo/guishou/yuanyu" };
            // ---------------------------------------------------------------------------------------
            // ZHOUTAI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300100] = "Skill_3300100";
            _dictSkillBehaviourNames[3300101] = "Skill_3300101";
            _dictSkillBehaviourNames[3300102] = "Skill_3300102";
            _dictSkillBehaviourNames[3300103] = "Skill_3300103";
            _dictSkillBehaviourNames[3300104] = "Skill_3300104";
            this._dictSkillPreloadEffects[3300100] = new List<string> { "Effects/zhoutai/daoguang1", "Effects/zhoutai/daoguang2", "Effects/zhoutai/baoji" };
            this._dictSkillPreloadEffects[3300101] = new List<string> { "Effects/zhoutai/dabi/dabi" };
            this._dictSkillPreloadEffects[3300102] = new List<string> { "Effects/zhoutai/huxi/huxidaoguang" };
            this._dictSkillPreloadEffects[3300104] = new List<string> { "Effects/zhoutai/buqu/buquqishou" };
            // ---------------------------------------------------------------------------------------
            // FAZHENG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3201300] = "Skill_3201300";
			_dictSkillBehaviourNames[3201301] = "Skill_3201301";
			_dictSkillBehaviourNames[3201302] = "Skill_3201302";
			_dictSkillBehaviourNames[3201303] = "Skill_3201303";
			_dictSkillBehaviourNames[3201304] = "Skill_3201304";
            this._dictSkillPreloadEffects[3201300] = new List<string> { "Effects/fazheng/pugong" };
            this._dictSkillPreloadEffects[3201301] = new List<string> { "Effects/fazheng/chonggushifa", "Effects/fazheng/chonggu" };
            this._dictSkillPreloadEffects[3201302] = new List<string> { "Effects/fazheng/seguqishi", "Effects/fazheng/shegu" };
            this._dictSkillPreloadEffects[3201304] = new List<string> { "Effects/fazheng/wuduzuzhou" };
            // ---------------------------------------------------------------------------------------
            // ZHOUYU
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300400] = "Skill_3300400";
            _dictSkillBehaviourNames[3300401] = "Skill_3300401";
            _dictSkillBehaviourNames[3300402] = "Skill_3300402";
            _dictSkillBehaviourNames[3300403] = "Skill_3300403";
            _dictSkillBehaviourNames[3300404] = "Skill_3300404";
            this._dictSkillPreloadEffects[3300400] = new List<string> { "Effects/zhouyu/daoguang01", 
                                                                        "Effects/zhouyu/gongji2", 
                                                                        "Effects/zhouyu/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3300401] = new List<string> { "Effects/zhouyu/zhengkongren" };
            this._dictSkillPreloadEffects[3300402] = new List<string> { "Effects/zhouyu/jifengzheng" };
            this._dictSkillPreloadEffects[3300404] = new List<string> { "Effects/zhouyu/kunlongzheng" };
            // ---------------------------------------------------------------------------------------
            // XIAHOUYUAN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100600] = "Skill_3100600";
            _dictSkillBehaviourNames[3100601] = "Skill_3100601";
            _dictSkillBehaviourNames[3100602] = "Skill_3100602";
            _dictSkillBehaviourNames[3100603] = "Skill_3100603";
            _dictSkillBehaviourNames[3100604] = "Skill_3100604";
            this._dictSkillPreloadEffects[3100600] = new List<string> { "Effects/xiahouyuan/gongji01", "Effects/xiahouyuan/gongji02", "Effects/xiahouyuan/baoji" };
            this._dictSkillPreloadEffects[3100601] = new List<string> { "Effects/xiahouyuan/FenShengZhan" };
            this._dictSkillPreloadEffects[3100602] = new List<string> { "Effects/xiahouyuan/xunmeng" };
            this._dictSkillPreloadEffects[3100604] = new List<string> { "Effects/xiahouyuan/shengwaifengshen" };
            // ---------------------------------------------------------------------------------------
            // MENGHUO
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3200300] = "Skill_3200300";
            _dictSkillBehaviourNames[3200301] = "Skill_3200301";
            _dictSkillBehaviourNames[3200302] = "Skill_3200302";
            _dictSkillBehaviourNames[3200303] = "Skill_3200303";
            _dictSkillBehaviourNames[3200304] = "Skill_3200304";
            this._dictSkillPreloadEffects[3200300] = new List<string> { "Effects/menghuo/daoguang1", "Effects/menghuo/daoguang2", "Effects/menghuo/baoji" };
            this._dictSkillPreloadEffects[3200301] = new List<string> { "Effects/menghuo/gutou" };
            this._dictSkillPreloadEffects[3200302] = new List<string> { "Effects/menghuo/menghuqin" };
            this._dictSkillPreloadEffects[3200304] = new List<string> { "Effects/menghuo/fensheng" };
            // ---------------------------------------------------------------------------------------
            // ZHANGHE
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100700] = "Skill_3100700";
			_dictSkillBehaviourNames[3100701] = "Skill_3100701";
			_dictSkillBehaviourNames[3100702] = "Skill_3100702";
			_dictSkillBehaviourNames[3100703] = "Skill_3100703";
			_dictSkillBehaviourNames[3100704] = "Skill_3100704";
            this._dictSkillPreloadEffects[3100700] = new List<string> { "Effects/zhanghe/pugong" };
            this._dictSkillPreloadEffects[3100701] = new List<string> { "Effects/zhanghe/juduci/juducishifa", "Effects/zhanghe/juduci/juducishifa02" };
            this._dictSkillPreloadEffects[3100702] = new List<string> { "Effects/zhanghe/mabidusu/mabidusu", "Effects/zhanghe/mabidusu/mabidusu02" };
            this._dictSkillPreloadEffects[3100704] = new List<string> { "Effects/zhanghe/wangjianduji/wangjiandujishifa", "Effects/zhanghe/wangjianduji/wangjiandujishifa02", "Effects/zhanghe/wangjianduji/wangjiandujishouji" };
			// ---------------------------------------------------------------------------------------
			// XIAOQIAO
			// ---------------------------------------------------------------------------------------
			_dictSkillBehaviourNames[3300700] = "Skill_3300700";
			_dictSkillBehaviourNames[3300701] = "Skill_3300701";
			_dictSkillBehaviourNames[3300702] = "Skill_3300702";
			_dictSkillBehaviourNames[3300703] = "Skill_3300703";
			_dictSkillBehaviourNames[3300704] = "Skill_3300704";
            this._dictSkillPreloadEffects[3300700] = new List<string> { "Effects/xiaoqiao/pugong" };
            this._dictSkillPreloadEffects[3300701] = new List<string> { "Effects/xiaoqiao/shanren" };
            this._dictSkillPreloadEffects[3300702] = new List<string> { "Effects/xiaoqiao/longjuanfeng" };
            this._dictSkillPreloadEffects[3300704] = new List<string> { "Effects/xiaoqiao/shanren" };
			// ---------------------------------------------------------------------------------------
            // YANLIANG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3400300] = "Skill_3400300";
            _dictSkillBehaviourNames[3400301] = "Skill_3400301";
            _dictSkillBehaviourNames[3400302] = "Skill_3400302";
            _dictSkillBehaviourNames[3400303] = "Skill_3400303";
            _dictSkillBehaviourNames[3400304] = "Skill_3400304";
            this._dictSkillPreloadEffects[3400300] = new List<string> { "Effects/yanliang/daoguang01", 
                                                                        "Effects/yanliang/daoguang02", 
                                                                        "Effects/yanliang/baoji"
                                                                        };
            this._dictSkillPreloadEffects[3400301] = new List<string> { "Effects/yanliang/zhendiji" };
            this._dictSkillPreloadEffects[3400302] = new List<string> { "Effects/yanliang/kuangregongji" };
            this._dictSkillPreloadEffects[3400304] = new List<string> { "Effects/yanliang/xuligongji" };
            // ---------------------------------------------------------------------------------------
            // JIGUANSHOU
            // ---------------------------------------------------------------------------------------
            
            _dictSkillBehaviourNames[3600100] = "Skill_3600100";
            // This group has seven ids, ending in 00 through 06, and each one gets a class name.
            _dictSkillBehaviourNames[3600101] = "Skill_3600101";
            _dictSkillBehaviourNames[3600102] = "Skill_3600102";
            _dictSkillBehaviourNames[3600103] = "Skill_3600103";
            _dictSkillBehaviourNames[3600104] = "Skill_3600104";
            _dictSkillBehaviourNames[3600105] = "Skill_3600105";
            _dictSkillBehaviourNames[3600106] = "Skill_3600106";
            // Preload lists here start at the id ending in 01; the id ending in 00 has a name but
            // no list. Lists with identical paths, such as those for the ids ending in 01 and 04,
            // are still separate List objects, so appending to one leaves the other unchanged.
            this._dictSkillPreloadEffects[3600101] = new List<string> { "Effects/jiguanshou/jiguanshouhuotexiao" };
            this._dictSkillPreloadEffects[3600102] = new List<string> { "Effects/jiguanshou/xuanzhuan/jiguanshouxuanzhuantexiao", 
                                                                        "Effects/jiguanshou/xuanzhuan/daoguangyou", 
                                                                        "Effects/jiguanshou/xuanzhuan/daoguangzuo"
                                                                        };
            this._dictSkillPreloadEffects[3600103] = new List<string> { "Effects/jiguanshou/jiguanshouzhaditexiao" };
            this._dictSkillPreloadEffects[3600104] = new List<string> { "Effects/jiguanshou/jiguanshouhuotexiao" };
            this._dictSkillPreloadEffects[3600105] = new List<string> { "Effects/jiguanshou/xuanzhuan/jiguanshouxuanzhuantexiao", 
                                                                        "Effects/jiguanshou/xuanzhuan/daoguangyou", 
                                                                        "Effects/jiguanshou/xuanzhuan/daoguangzuo" 
                                                                        };
            this._dictSkillPreloadEffects[3600106] = new List<string> { "Effects/jiguanshou/jiguanshouzhaditexiao" };
            // ---------------------------------------------------------------------------------------
            // LV QILING
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3401200] = "Skill_3401200";
            _dictSkillBehaviourNames[3401201] = "Skill_3401201";
            _dictSkillBehaviourNames[3401202] = "Skill_3401202";
            _dictSkillBehaviourNames[3401203] = "Skill_3401203";
            _dictSkillBehaviourNames[3401204] = "Skill_3401204";
            this._dictSkillPreloadEffects[3401200] = new List<string> { "Effects/lvqiling/gongji01", "Effects/lvqiling/gongji02", "Effects/lvqiling/baoji" };
            this._dictSkillPreloadEffects[3401201] = new List<string> { "Effects/lvqiling/lengyanju", "Effects/lvqiling/lvqiling_feibiao_prefab" };
            this._dictSkillPreloadEffects[3401202] = new List<string> { "Effects/lvqiling/baolv" , "Effects/lvqiling/baolvzhuangtai"};
            this._dictSkillPreloadEffects[3401204] = new List<string> { "Effects/lvqiling/jianlongyujia", "Effects/dianwei/yaohuozhuangtai"};
            // ---------------------------------------------------------------------------------------
            // LIU BEI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3201500] = "Skill_3201500";
            _dictSkillBehaviourNames[3201501] = "Skill_3201501";
            _dictSkillBehaviourNames[3201502] = "Skill_3201502";
            _dictSkillBehaviourNames[3201503] = "Skill_3201503";
            _dictSkillBehaviourNames[3201504] = "Skill_3201504";
            this._dictSkillPreloadEffects[3201500] = new List<string> { "Effects/liubei/daoguang01", "Effects/liubei/gongji2", "Effects/liubei/baoji" };
            this._dictSkillPreloadEffects[3201501] = new List<string> { "Effects/liubei/zhanjing"};
            this._dictSkillPreloadEffects[3201502] = new List<string> { "Effects/liubei/renxinyidan" };
            this._dictSkillPreloadEffects[3201504] = new List<string> { "Effects/liubei/yulongzaitian" };
            // ---------------------------------------------------------------------------------------
            // HUAXIONG
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3401800] = "Skill_3401800";
            _dictSkillBehaviourNames[3401801] = "Skill_3401801";
            _dictSkillBehaviourNames[3401802] = "Skill_3401802";
            _dictSkillBehaviourNames[3401803] = "Skill_3401803";
            _dictSkillBehaviourNames[3401804] = "Skill_3401804";
            this._dictSkillPreloadEffects[3401800] = new List<string> { "Effects/huaxiong/daoguang01", "Effects/huaxiong/daoguang02", "Effects/huaxiong/baoji" };
            this._dictSkillPreloadEffects[3401801] = new List<string> { "Effects/huaxiong/shishashifa" };
            this._dictSkillPreloadEffects[3401802] = new List<string> { "Effects/huaxiong/hanxiongshifa" };
            this._dictSkillPreloadEffects[3401804] = new List<string> { "Effects/huaxiong/tianbengdilie" };
            // ---------------------------------------------------------------------------------------
            // ZHOUTAI
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3300800] = "Skill_3300800";
            _dictSkillBehaviourNames[3300801] = "Skill_3300801";
            _dictSkillBehaviourNames[3300802] = "Skill_3300802";
            _dictSkillBehaviourNames[3300803] = "Skill_3300803";
            _dictSkillBehaviourNames[3300804] = "Skill_3300804";
            this._dictSkillPreloadEffects[3300800] = new List<string> { "Effects/330081/330081_301", 
                                                                        "Effects/330081/330081_302", 
                                                                        "Effects/330081/330081_410"
                                                                        };
            // The empty list makes a preload lookup for this id yield zero paths, not null.
            this._dictSkillPreloadEffects[3300801] = new List<string> { };
            this._dictSkillPreloadEffects[3300802] = new List<string> { "Effects/330081/330081_402_01" };
            this._dictSkillPreloadEffects[3300804] = new List<string> { "Effects/330081/330081_403_02" };
            // ---------------------------------------------------------------------------------------
            // JIAXU
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3101300] = "Skill_3101300";
            _dictSkillBehaviourNames[3101301] = "Skill_3101301";
            _dictSkillBehaviourNames[3101302] = "Skill_3101302";
            _dictSkillBehaviourNames[3101303] = "Skill_3101303";
            _dictSkillBehaviourNames[3101304] = "Skill_3101304";
            this._dictSkillPreloadEffects[3101300] = new List<string> { "Effects/310131/310131_301", 
                                                                        "Effects/310131/310131_302", 
                                                                        "Effects/310131/310131_410"
                                                                        };
            this._dictSkillPreloadEffects[3101301] = new List<string> { "Effects/310131/310131_401_01", "Effects/310131/310131_401_02" };
            this._dictSkillPreloadEffects[3101302] = new List<string> { "Effects/310131/310131_402_01" };
            this._dictSkillPreloadEffects[3101304] = new List<string> { "Effects/310131/310131_403" };
            // ---------------------------------------------------------------------------------------
            // PANGQIN
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3100800] = "Skill_3100800";
            _dictSkillBehaviourNames[3100801] = "Skill_3100801";
            _dictSkillBehaviourNames[3100802] = "Skill_3100802";
            _dictSkillBehaviourNames[3100803] = "Skill_3100803";
            _dictSkillBehaviourNames[3100804] = "Skill_3100804";
            this._dictSkillPreloadEffects[3100800] = new List<string> { "Effects/310081/31008100_301", "Effects/310081/31008100_302", "Effects/310081/310081" };
            this._dictSkillPreloadEffects[3100801] = new List<string> { "Effects/310081/310081_401_01", "Effects/310081/310081_401_02"};
            this._dictSkillPreloadEffects[3100802] = new List<string> { "Effects/310081/310081_402" };
            this._dictSkillPreloadEffects[3100804] = new List<string> { "Effects/310081/310081_403_01"};
            // ---------------------------------------------------------------------------------------
            // LEADER
            // ---------------------------------------------------------------------------------------
            //Hero id 88888
            _dictSkillBehaviourNames[8888888] = "Skill_Leader";
            // ---------------------------------------------------------------------------------------
            // SLS HERO 3D
            // ---------------------------------------------------------------------------------------
            _dictSkillBehaviourNames[3500100] = "Skill_3500100";
            this._dictSkillPreloadEffects[3500100] = new List<string> {};
            //Hero id 29999 跳跃动作
            _dictSkillBehaviourNames[3500100] = "Skill_3500100";
            this._dictSkillPreloadEffects[3500100] = new List<string> {};
            //Hero id 29998
            _dictSkillBehaviourNames[3500200] = "Skill_3500200";
            this._dictSkillPreloadEffects[3500200] = new List<string> {};
            //Hero id 30003
            _dictSkillBehaviourNames[3500300] = "Skill_3500300";
            this._dictSkillPreloadEffects[3500300] = new List<string> {"Effects/huangzhong/gongji1/gongjijian"};
            //Hero id 30004
            _dictSkillBehaviourNames[3500400] = "Skill_3500400";
            this._dictSkillPreloadEffects[3500400] = new List<string> {};
            //Hero id 30005
            _dictSkillBehaviourNames[3500500] = "Skill_3200900";
            // This list repeats paths used by another type, but it is its own List object, so
            // changes through addSkillStatePreloadEffects stay local to this id.
            this._dictSkillPreloadEffects[3500500] = new List<string> { "Effects/huangzhong/gongji1/gongjijian", "Effects/tongyongjinzhanshouji_red" };
            //Hero id 30006
            _dictSkillBehaviourNames[3500600] = "Skill_3500600";
            this._dictSkillPreloadEffects[3500600] = new List<string> {};
            //Hero id 30007
            _dictSkillBehaviourNames[3500700] = "Skill_3500700";
            this._dictSkillPreloadEffects[3500700] = new List<string> {};
            //Hero id 30008
            _dictSkillBehaviourNames[3500800] = "Skill_3500800";
            this._dictSkillPreloadEffects[3500800] = new List<string> {};
            //Hero id 30009
            _dictSkillBehaviourNames[3500900] = "Skill_3500900";
            this._dictSkillPreloadEffects[3500900] = new List<string> {};
            //Hero id 40010
            _dictSkillBehaviourNames[3510000] = "Skill_3510000";
            this._dictSkillPreloadEffects[3510000] = new List<string> {"Effects/tongyongjinzhanshouji_red", "Effects/pangtong/fenghuangshouwei/huoqiu"};
            //Hero id 30014
            _dictSkillBehaviourNames[3401300] = "Skill_3401300";
            this._dictSkillPreloadEffects[3401300] = new List<string> {"Effects/simayi/pugong", "Effects/tongyongjinzhanshouji_red"};
            //Hero id 30021
            _dictSkillBehaviourNames[3401400] = "Skill_3401400";
            this._dictSkillPreloadEffects[3401400] = new List<string> {"Effects/zhoutai/daoguang1", "Effects/zhoutai/daoguang2", "Effects/tongyongjinzhanshouji_red"};
            //Hero id 30035
            _dictSkillBehaviourNames[3401500] = "Skill_3401500";
            this._dictSkillPreloadEffects[3401500] = new List<string> { "Effects/zhaoyun/gongji1/gongji1", 
                                                                        "Effects/zhaoyun/gongji2/daoguang02", 
                                                                        "Effects/tongyongjinzhanshouji_red"
                                                                        };
            //Hero id 30037
            _dictSkillBehaviourNames[3401600] = "Skill_3401600";
            this._dictSkillPreloadEffects[3401600] = new List<string> {"Effects/huangzhong/gongji1/gongjijian", "Effects/tongyongjinzhanshouji_red"};
            
            //Hero id 39010
			_dictSkillBehaviourNames[3900101] = "Skill_3900101";
            // This id and the two below each get a class name and a two-path preload list. None of
            // the ids in this last block follow the 00-to-04 grouping used above.
            this._dictSkillPreloadEffects[3900101] = new List<string> {"Effects/360051/360051_401", "Effects/360051/360051_401_1"};
            //Hero id 39020
			_dictSkillBehaviourNames[3900201] = "Skill_3900201";
            this._dictSkillPreloadEffects[3900201] = new List<string> {"Effects/390021/390021", "Effects/390021/390021_1"};
            //Hero id 39030
			_dictSkillBehaviourNames[3900301] = "Skill_3900301";
            this._dictSkillPreloadEffects[3900301] = new List<string> {"Effects/390031/390031_1", "Effects/390031/390031_2"};
            
        }
		
        /// <summary>
        /// Binds a behaviour object to one skill instance UUID and gives it the config record for
        /// its skill type. A null object, or a UUID that is already bound, leaves the table
        /// unchanged. The first registration for a UUID therefore wins, and later objects for it
        /// are neither attached nor configured. Stage events for a UUID reach no behaviour until
        /// this has run.
        /// </summary>
        public void registerSkillBehaviour(int uuidSkill, int idSkillType, SkillBehaviourBase objSkillBehaviour)
        {
            if (objSkillBehaviour == null)
            {
                return;
            }
            // The existing binding is checked before the config is read, so a duplicate
            // registration does not touch the config or the new object.
            if (this._dictSkillBehaviours.ContainsKey(uuidSkill))
            {
                return;
            }
            // Reads _behaviourConfig, so initialize must have run first. CfgData is assigned
            // before the object is put in the table, so the routing handlers only ever reach
            // objects that have already had their config set.
            SkillBehaviourData skillBehaviourData = this._behaviourConfig[idSkillType];
            objSkillBehaviour.CfgData = skillBehaviourData;
            this._dictSkillBehaviours[uuidSkill] = objSkillBehaviour;
        }

        /// <summary>
        /// Returns the class name stored by registerSkillBehaviourClassNames, or an empty string
        /// for an unknown type id. For example, 3101001 yields "Skill_3101001", and 310050 yields
        /// "" because it has only a preload list.
        /// </summary>
        public string getSkillBehaviourClassNameByType(int idSkillType)
        {
            if (this._dictSkillBehaviourNames.ContainsKey(idSkillType))
            {
                return this._dictSkillBehaviourNames[idSkillType];
            }
            return "";
        }

        /// <summary>
        /// Looks up the bound behaviour by instance UUID. It returns null when nothing was
        /// registered for that UUID, or after cleanUp or clear have emptied the table.
        /// </summary>
        public SkillBehaviourBase getSkillBehaviourObjectByUUID(int uuidSkill)
        {
            if (this._dictSkillBehaviours.ContainsKey(uuidSkill))
            {
                return this._dictSkillBehaviours[uuidSkill];
            }
            return null;
        }

        /// <summary>
        /// Returns the stored List itself, not a copy, so a caller that changes it changes what
        /// later lookups for the same type see. An unknown type id gives null, which differs from
        /// the empty lists some types hold.
        /// </summary>
        public List<string> getSkillPreloadEffects(int idSkillType)
        {
            if (this._dictSkillPreloadEffects.ContainsKey(idSkillType))
            {
                return this._dictSkillPreloadEffects[idSkillType];
            }
            return null;
        }

        /// <summary>
        /// Appends effect paths to a type's preload list, creating the list when the type has none.
        /// Nothing is deduplicated: a path already present, or a second call with the same array,
        /// is stored again. A null array throws at its Length access before the table changes.
        /// </summary>
        public void addSkillStatePreloadEffects(int idSkillType, string[] arrEffectsName)
        {
            List<string> lstEffectsName;
            if (this._dictSkillPreloadEffects.ContainsKey(idSkillType))
            {
                // The existing list is extended in place. Any reference a caller already got from
                // getSkillPreloadEffects sees the new paths as well.
                lstEffectsName = this._dictSkillPreloadEffects[idSkillType];
            }
            else
            {
                // A type with no entry, including every type after cleanUp, starts from a new
                // empty list.
                lstEffectsName = new List<string>();
            }
            // The paths are appended in array order, after any paths already in the list.
            for (int i = 0; i < arrEffectsName.Length; ++i)
            {
                lstEffectsName.Add(arrEffectsName[i]);
            }
            // For an existing key, this writes back the same reference and changes nothing. It is
            // needed for the new-list case, where the list would otherwise never enter the table.
            this._dictSkillPreloadEffects[idSkillType] = lstEffectsName;
        }

        /// <summary>
        /// Drops only the UUID-to-behaviour bindings. Unlike cleanUp, it leaves the event
        /// subscriptions and the preload and class name tables in place, so the handlers keep
        /// running and log incoming UUIDs as not registered.
        /// </summary>
        public void clear()
        {
            this._dictSkillBehaviours.Clear();
        }

        /// <summary>
        /// Returns the Lua table for one skill id and loads the hero's Lua file on a cache miss.
        /// The cache is keyed by skill id string only, not by hero id, so two hero files that use
        /// the same skill key share whichever table was cached last. If the load fails and the
        /// skill id is not "0", it retries with the default hero and skill ids below.
        /// </summary>
        public LuaTable GetSkillLuaTable(string heroTypeID, string skillTypeID)
        {
            // The cache is checked with the caller's skill id before any loading. Once any hero
            // file has supplied this key, this method does not load a file for it again.
            if (_dictSkillLuaTable.ContainsKey(skillTypeID))
                return _dictSkillLuaTable[skillTypeID];
            string keyName;
            // heroTypeID is substituted into the path as given; for example, "30003" gives
            // "mono/Battle3DSkill/hero3d_30003.lua". The second argument is an empty string.
            bool bLoaded = luaSvrManager.getInstance().loadSkillLuaFile(String.Format("mono/Battle3DSkill/hero3d_{0}.lua", heroTypeID), "");
            // A failed load with skill id "0" skips the fallback and returns null, because bLoaded
            // stays false.
            if (!bLoaded && !skillTypeID.Equals("0"))
            {
                //Use default skill
                heroTypeID = "30000"; //default to Gouji hero(CLS Version)
                // From here on the lookup uses the default skill id, so the caller gets the
                // default table even though it asked for another id. The caller's own id is not
                // added to the cache on this path.
                skillTypeID = "300000";  //default to Main skill Equip this skill after select on map
                // If an earlier load already cached the default skill's table, it is returned
                // without loading the default file.
                if (_dictSkillLuaTable.ContainsKey(skillTypeID))
                    return _dictSkillLuaTable[skillTypeID];
                // If the default file also fails to load, bLoaded stays false and the method
                // returns null.
                bLoaded = luaSvrManager.getInstance().loadSkillLuaFile(String.Format("mono/Battle3DSkill/hero3d_{0}.lua", heroTypeID), "");
            }
            //读取skill data表
            if (bLoaded)
            {
                // The module name uses heroTypeID. On the fallback path this is already the
                // default hero, so it matches the file just loaded.
                LuaTable skillLuaTable = luaSvrManager.getInstance().getLuaModuleData(String.Format("hero3d_{0}", heroTypeID));
                if (skillLuaTable != null)
                {
                    // Every pair of the module is visited, not just the requested one. A single
                    // load therefore fills the cache for every skill table in that hero file.
                    foreach (LuaTable.TablePair kv in skillLuaTable)
                    {
                        // Non-string keys are converted with ToString, so a numeric key 3500300
                        // becomes "3500300". That is how a caller's string id matches a numeric
                        // Lua key.
                        if (kv.key.GetType() == typeof(string))
                            keyName = (string)kv.key;
                        else
                            keyName = kv.key.ToString();
                        // Only table values are cached; scalar entries of the module are skipped.
                        // A cache entry with the same key is replaced by the table from this file.
                        if (kv.value.GetType() == typeof(LuaTable))
                            _dictSkillLuaTable[keyName] = (LuaTable)kv.value;
                    }
                    // If the file loaded but has no table under the requested key, the method
                    // returns null, though the other tables from the file stay cached.
                    if (_dictSkillLuaTable.ContainsKey(skillTypeID))
                        return _dictSkillLuaTable[skillTypeID];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the string in the skill table's TemplateClass field. It returns an empty string
        /// when the table is missing, or when that field is absent or not a string.
        /// </summary>
        public string GetTemplateClass(string heroTypeID, string skillID)
        {
            LuaTable skillLuaTable = GetSkillLuaTable(heroTypeID, skillID);
            // GetSkillLuaTable returns either null or a LuaTable, so the type test only excludes
            // the null case here.
            if (skillLuaTable != null && skillLuaTable.GetType() == typeof(LuaTable))
            {
                object templateClass = skillLuaTable["TemplateClass"];
                if (templateClass != null && templateClass.GetType() == typeof(string))
                {
                    return (string)templateClass;
                }
            }
            return "";
        }

        /// <summary>
        /// Builds a fresh list from the skill table's PreloadEffectList, converting each value with
        /// ToString in the order the table iterates. Null means there is no skill table or no list
        /// field; an empty Lua table gives an empty list. Every call builds a new list, so callers
        /// can change it without affecting the cached table.
        /// </summary>
        public List<string> GetPreloadEffects(string heroTypeID, string skillID)
        {
            LuaTable skillLuaTable = GetSkillLuaTable(heroTypeID, skillID);
            if (skillLuaTable != null && skillLuaTable.GetType() == typeof(LuaTable))
            {
                // The field name must match exactly; a value that is present but not a table is
                // treated the same as a missing one and gives null.
                object preloadEffects = skillLuaTable["PreloadEffectList"];
                if (preloadEffects != null && preloadEffects.GetType() == typeof(LuaTable))
                {
                    List<string> curPreloadEffects = new List<string>();
                    // Only the values are used; the keys are ignored, whether they are array
                    // indices or names.
                    foreach (LuaTable.TablePair kv in (LuaTable)preloadEffects)
                    {
                        curPreloadEffects.Add(kv.value.ToString());
                    }
                    return curPreloadEffects;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies values from a Lua table into same-named fields of an object by reflection. Each
        /// key is turned into a string and looked up with Type.GetField, which finds only public
        /// fields, so keys with no matching public field are skipped. The field's type selects the
        /// conversion. Parse errors are not caught: they leave any fields already set before the
        /// failure in place.
        /// </summary>
        private void InitDataFromLuaTable(object skillBase, LuaTable skillTbl)
        {
            string strValName;
            // The type objects are fetched once before the loop, so each field comparison below is
            // a plain reference test.
            Type skillDataType = skillBase.GetType();
            Type lstStrType = typeof(List<string>);
            Type lstIntType = typeof(List<int>);
            Type lstFloatType = typeof(List<float>);
            Type typeVector3 = typeof(UnityEngine.Vector3);
            System.Reflection.FieldInfo skillFldInfo = null;
            foreach (LuaTable.TablePair set in skillTbl)
            {
                // The key is turned into a string whatever its Lua type, so a numeric key would
                // look for a field named by its digits.
                strValName = set.key.ToString();
                // GetField(string) matches the name case-sensitively, so a Lua key "range" does
                // not fill a field named Range.
                skillFldInfo = skillDataType.GetField(strValName);
                if (skillFldInfo != null)
                {
                    // List fields are replaced with new lists, not appended to. A value that is
                    // not a Lua table leaves the field untouched.
                    if (skillFldInfo.FieldType == lstStrType)
                    {
                        if (set.value.GetType() == typeof(LuaTable))
                        {
                            List<string> listVal = new List<string>();
                            foreach (LuaTable.TablePair strKv in (LuaTable)set.value)
                            {
                                listVal.Add(strKv.value.ToString());
                            }
                            skillFldInfo.SetValue(skillBase, listVal);
                        }
                    }
                    else if (skillFldInfo.FieldType == lstIntType)
                    {
                        if (set.value.GetType() == typeof(LuaTable))
                        {
                            List<int> listIntVal = new List<int>();
                            foreach (LuaTable.TablePair strKv in (LuaTable)set.value)
                            {
                                // Each element goes through ToString and then int.Parse, so it
                                // must print as an integer. A value 3.0 prints as "3" and parses,
                                // while 2.5 throws a FormatException.
                                listIntVal.Add(int.Parse(strKv.value.ToString()));
                            }
                            skillFldInfo.SetValue(skillBase, listIntVal);
                        }
                    }
                    else if (skillFldInfo.FieldType == lstFloatType)
                    {
                        if (set.value.GetType() == typeof(LuaTable))
                        {
                            List<float> listFloatVal = new List<float>();
                            foreach (LuaTable.TablePair strKv in (LuaTable)set.value)
                            {
                                // Elements are parsed from their string form, so 0.25 becomes
                                // "0.25" and then 0.25f.
                                listFloatVal.Add(float.Parse(strKv.value.ToString()));
                            }
                            skillFldInfo.SetValue(skillBase, listFloatVal);
                        }
                    }
                    else if (skillFldInfo.FieldType == typeVector3)
                    {
                        if (set.value.GetType() == typeof(LuaTable))
                        {
                            UnityEngine.Vector3 vVal;
                            vVal = new UnityEngine.Vector3();
                            LuaTable vector3Tbl = (LuaTable)set.value;
                            // Vector3 components come from Lua indices 1, 2 and 3, so the table
                            // {4, 0, 2} gives (4, 0, 2). Any further entries in the table are
                            // ignored.
                            vVal.x = float.Parse(vector3Tbl[1].ToString());
                            vVal.y = float.Parse(vector3Tbl[2].ToString());
                            vVal.z = float.Parse(vector3Tbl[3].ToString());
                            skillFldInfo.SetValue(skillBase, vVal);
                        }
                    }
                    else if (skillFldInfo.FieldType.BaseType.FullName.Equals("System.Enum"))
                    {
                        //枚举类型
                        object enumVal = Enum.Parse(skillFldInfo.FieldType, set.value.ToString());
                        // Enum.Parse accepts a member name or a numeric string and is
                        // case-sensitive in this overload. An unknown name throws an
                        // ArgumentException.
                        skillFldInfo.SetValue(skillBase, enumVal);
                    }
                    else
                    {
                        //一般类型
                        object val = Convert.ChangeType(set.value, skillFldInfo.FieldType);
                        // Handles scalar fields such as int, float, bool and string. A Lua number
                        // that arrives as a double is rounded to even when the field is an int, so
                        // 2.5 becomes 2 and 3.5 becomes 4.
                        skillFldInfo.SetValue(skillBase, val);
                    }
                }
            }
        }

        /// <summary>
        /// Fills an object's public fields from the Lua skill table for the given hero and skill
        /// ids. When no table is found, the object is left unchanged. On the fallback path
        /// GetSkillLuaTable returns the default skill's table, so the object can end up filled with
        /// default data.
        /// </summary>
        public void InitObjectData(object skillBase, string heroTypeID, string skillID)
        {
            LuaTable skillLuaTable = GetSkillLuaTable(heroTypeID, skillID);
            if (skillLuaTable != null)
                InitDataFromLuaTable(skillBase, skillLuaTable);
        }

        /// <summary>
        /// Derives the hero id from the magic id by dropping its first and last characters, then
        /// fills the object the same way InitObjectData does. An id shorter than three characters
        /// keeps the empty hero id, so the file path becomes "hero3d_.lua".
        /// </summary>
        public void InitMagicData(object magicBase, string magicTypeID)
        {
            string heroTypeID = "";
            if (magicTypeID.Length >= 3)
            {
                // For example, "1234567" has length 7, so Substring(1, 5) gives "23456".
                heroTypeID = magicTypeID.Substring(1, magicTypeID.Length - 2);
            }
            // The whole magic id is used as the skill key, so the table found is the one stored
            // under the magic id in that hero's file.
            LuaTable skillLuaTable = GetSkillLuaTable(heroTypeID, magicTypeID);
            if (skillLuaTable != null)
                InitDataFromLuaTable(magicBase, skillLuaTable);
        }

        /// <summary>
		/// 技能行为对象，以技能动态对象UUID为键
		/// </summary>
        private Dictionary<int, SkillBehaviourBase> _dictSkillBehaviours = new Dictionary<int, SkillBehaviourBase>();

        /// <summary>
		/// 技能行为类对象名称，以技能类型为键
		/// </summary>
        private Dictionary<int, string> _dictSkillBehaviourNames = new Dictionary<int, string>();

        /// <summary>
        /// 技能预读特效，以技能类型为键
        /// </summary>
        private Dictionary<int, List<string>> _dictSkillPreloadEffects = new Dictionary<int, List<string>>();

        /// <summary>
        /// 技能行为配置
        /// </summary>
        private SkillBehaviourConfig _behaviourConfig;

        /// <summary>
        /// Cache of Lua skill tables keyed by skill id string and filled only by GetSkillLuaTable.
        /// cleanUp and clear leave it as it is, so the tables survive those calls.
        /// </summary>
        private Dictionary<string, LuaTable> _dictSkillLuaTable = new Dictionary<string, LuaTable>();

    }
}
