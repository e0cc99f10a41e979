/*
 * Creates the live skill objects and keeps them by uuid, ticks them every frame, and routes the
 * battle's skill stage and hit-target events to the processor that the addressed skill object
 * gives for the stage. initialize must run first: it loads the skill config, prepares the
 * processor factories and registers the event handlers that reach the other methods. A request
 * naming an unknown uuid, or a stage with no processor, is dropped with no effect.
 */
using System.Collections.Generic;
using UnityEngine;
using battleBaseDefine;
using battleServer.database;

namespace battleServer.skill
{
    /// <summary>
    /// Owns the live skill objects and the stage processor factory, and answers the stage and hit
    /// requests the skill behaviours send.
    /// </summary>
    public class SkillDynamicDataManager
    {
        private SkillBaseData _skillBaseData = new SkillBaseData();
        private ProcessorFactoryMananger _stageFactoryMgr = new ProcessorFactoryMananger();
        /// <summary>
        /// Keyed by the uuid that createSkillDynObject returns; the events' iData1 carries this
        /// uuid.
        /// </summary>
        private Dictionary<int, SkillDynamicObject> _dictSkillDynObj = new Dictionary<int, SkillDynamicObject>();

        public ProcessorFactoryMananger StageFactoryMgr
        {
            get { return _stageFactoryMgr; }
        }

        public void initialize()
        {
            _skillBaseData.initialize();
            _stageFactoryMgr.initialize();
            // The numbered processors serve the skill type in their names.
            _stageFactoryMgr.addFactory(1986, ESkillStage.eStart, new ProcessorFactory<PorcessorStart_1986>());
            _stageFactoryMgr.addFactory(3300804, ESkillStage.eEnd, new ProcessorFactory<SkillProcessorEnd_3300804>());
            _stageFactoryMgr.addFactory(3101000, ESkillStage.eTrajectory, new ProcessorFactory<SiMaYiProcessorTrajectory_3101000>());

            // The five stage events share one handler, and each lambda binds the stage that its
            // event asks for.
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_START_REQUEST, args => onStageRequest(args, ESkillStage.eStart));
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_SING_REQUEST, args => onStageRequest(args, ESkillStage.eSinging));
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_CAST_REQUEST, args => onStageRequest(args, ESkillStage.eCast));
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_TRAJECT_REQUEST, args => onStageRequest(args, ESkillStage.eTrajectory));
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_END_REQUEST, args => onStageRequest(args, ESkillStage.eEnd));
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, onHitTargetRequest);
        }

        private void onStageRequest(BattleEventArgs args, ESkillStage eStage)
        {
            // A null obj skips the processor lookup, so a missing skill and a stage without a
            // processor both end here silently.
            SkillDynamicObject obj = getSkillDynObj(args.iData1);
            SkillStageProcessorBase processor = obj == null ? null : obj.getStageProcessor(eStage);
            if (processor != null)
            {
                processor.onRequest(obj);
            }
        }

        private void onHitTargetRequest(BattleEventArgs args)
        {
            SkillDynamicObject obj = getSkillDynObj(args.iData1);
            // Unlike stage requests, the stage comes from the event itself, so the hit goes to the
            // processor of the stage that sent it; iData2 is passed on unchanged.
            SkillStageProcessorBase processor = obj == null ? null : obj.getStageProcessor(args.skillStage);
            if (processor != null)
            {
                processor.onHitTargetRequest(obj, args.iData2);
            }
        }

        /// <summary>Returns the new skill's uuid, or 0 for an unknown skill type.</summary>
        public int createSkillDynObject(int idPlayer, int idSkillType, int nLev)
        {
            SkillDataItem cfg = _skillBaseData.geSkillDataByTypeID(idSkillType);
            // An unknown type warns and returns 0 before any uuid is drawn, so nothing is stored.
            if (cfg == null)
            {
                Debug.LogWarning("Unknown skill type " + idSkillType);
                return 0;
            }
            int uuid = IDGenerator.UUIDSkillGenerator();
            // The indexer replaces any object already held under the same uuid.
            _dictSkillDynObj[uuid] = new SkillDynamicObject(idPlayer, uuid, cfg, nLev);
            return uuid;
        }

        public SkillDynamicObject getSkillDynObj(int uuid)
        {
            SkillDynamicObject obj;
            _dictSkillDynObj.TryGetValue(uuid, out obj);
            return obj;
        }

        /// <summary>The magic effect ids of a skill type, or null for an unknown type.</summary>
        public int[] GetSkillMagicList(int idSkillType)
        {
            SkillDataItem cfg = _skillBaseData.geSkillDataByTypeID(idSkillType);
            // Null marks an unknown type, which callers can tell apart from a type with an empty
            // effect list.
            return cfg == null ? null : cfg.arrMagicEffect;
        }

        public void updateData()
        {
            // Iterates a snapshot of the values, so a skill's update can add or remove entries
            // without breaking the enumeration; each skill gets the same frame delta.
            foreach (SkillDynamicObject obj in new List<SkillDynamicObject>(_dictSkillDynObj.Values))
            {
                obj.updateData(Time.deltaTime);
            }
        }

        public void clear()
        {
            // Only the live skill objects are dropped; the loaded config, the factories and the
            // registered event handlers stay in place.
            _dictSkillDynObj.Clear();
        }
    }
}
