/*
 * Holds the live state of one skill owned by a caster: its level, cooldown, status, targets and
 * one stage processor per skill stage. The constructor builds the stage list from the enum range
 * eBefore to eGeneratePath and fetches a processor for each stage from the stage factory by skill
 * type. updateData counts the cooldown down by the frame delta and drives active processors while
 * the status is eRunning. evaluate checks whether the caster may cast at all, and nextStage steps
 * through the stage list with wrap-around. createStageDynMagicEffect picks targets for each
 * configured magic effect of a given stage and registers one effect per distinct target with the
 * magic effect manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using battleBaseDefine;
using battleServer.dataCalculate;
using battleServer.database;
using battleServer.player;
using UnityEngine;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// 动态技能.
    /// </summary>
    public class SkillDynamicObject
    {

        /// <summary>
        /// Id of this skill instance; passed as the owning skill when magic effects are added.
        /// </summary>
        private int   _uuid;
        private int   _nLev;
        /// <summary>
        /// Full cooldown from config, fixed at construction.
        /// </summary>
        private float _fCDTime;
        /// <summary>
        /// Remaining cooldown in seconds; updateData lowers it toward 0 and enterCoolingDown
        /// refills it.
        /// </summary>
        private float _fLeftCDTime;
        private int   _idPlayer;
        private SkillDataItem _cfgData;
        /// <summary>
        /// Only reset() writes this field.
        /// </summary>
        private int   _nIdx;
        private ESkillStatus  _eStatus;
        private List<int> _listTargets = new List<int>();
        /// <summary>
        /// Stages in ascending enum order; nextStage relies on this order.
        /// </summary>
        private List<ESkillStage> _listSkillStages = new List<ESkillStage>();
        /// <summary>
        /// Exposed through SettlementStage and not changed within this class.
        /// </summary>
        private ESkillStage _eSettlementStage = ESkillStage.eEnd;
        /// <summary> 全局属性技能释放触发百分率，100 【几率100%触发】 </summary>
        private int nProbability = 100;
        private bool _bOpenning;
        /// <summary>
        /// Same processors as _dictStageProcessor, in stage order; an entry may be null when the
        /// factory has none for that stage.
        /// </summary>
        private List<SkillStageProcessorBase> _listStageProcessors = new List<SkillStageProcessorBase>();
        private Dictionary<ESkillStage, SkillStageProcessorBase> _dictStageProcessor = new Dictionary<ESkillStage, SkillStageProcessorBase>();

        private float _fTime2LatestUse;

        public Quaternion CastRotation { get; set; }

        public Vector3 EffectAreaCenter { get; set; }

        public int UUID
        {
            get { return _uuid; }
        }

        public int idPlayer
        {
            get { return _idPlayer; }
        }

        /// <summary>
        /// Returns the list itself, so a caller that changes it changes this skill's targets.
        /// </summary>
        public List<int> TargetsList
        {
            get { return _listTargets; }
        }

        public ESkillStage SettlementStage
        {
            get { return _eSettlementStage; }
        }

        public ESkillStatus Status
        {
            get { return _eStatus; }
            set { _eStatus = value; }
        }

        public SkillDataItem CfgData
        {
            get { return _cfgData; }
        }

        /// <summary>
        /// 0 when the config is missing.
        /// </summary>
        public int idSkillType
        {
            get
            {
                if (_cfgData != null)
                {
                    return _cfgData.idSkillType;
                }

                return 0;
            }
        }

        public int Level
        {
            get { return _nLev; }
            set { _nLev = value; }
        }

        public float CDTime
        {
            get { return _fCDTime; }
        }

        public float LeftCDTime
        {
            get { return _fLeftCDTime; }
            set { _fLeftCDTime = value; }
        }

        /// <summary>
        /// 当前处于被释放状态.
        /// </summary>
        public bool Openning
        {
            get { return _bOpenning; }
            set { _bOpenning = value; }
        }

        /// <summary>
        /// 距离最后一次使用的时间，用于连击技能决定是否需要恢复到连击第1个的效果.
        /// </summary>
        public float Time2LastestUse
        {
            get { return _fTime2LatestUse; }
            set { _fTime2LatestUse = value; }
        }

        public bool Silence { get; set; }

        /// <summary>
        /// 构造一个技能实体.
        /// </summary>
        /// <param name="idPlayer">The id of the skill caster.</param>
        /// <param name="uuid">技能UUID.</param>
        /// <param name="cfgData">技能配置.</param>
        public SkillDynamicObject(int idPlayer, int uuid, SkillDataItem cfgData, int nLev)
        {
            _idPlayer = idPlayer;
            _uuid = uuid;
            _cfgData = cfgData;
            _nLev = nLev;

            // cfgData must not be null, because it is read here without a check.
            _fCDTime = _cfgData.fCDTime;
            setSkillStageInfo();

            SkillDynamicDataManager skillDynMgr = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr;
            foreach (ESkillStage stage in _listSkillStages)
            {
                // The lookup is by skill type and stage, so every instance of one skill type asks
                // the factory for the same keys.
                _dictStageProcessor[stage] = skillDynMgr.StageFactoryMgr.getStageProcessor(idSkillType, stage);
                _listStageProcessors.Add(_dictStageProcessor[stage]);
            }
        }

        /// <summary>
        /// 判断是否是普通Attack.
        /// </summary>
        /// <returns></returns>
        public bool isNormalAtkSkill()
        {
            if (_cfgData == null)
            {
                Debug.LogWarning("Dynamic skill config is NULL!!");
                return false;
            }

            // 普通攻击
            bool bNormalAtk = false;
            // A skill type counts as a normal attack when its last decimal digit is 0: 1020 is
            // one, 1021 is not.
            if (_cfgData.idSkillType % 10 == 0)
            {
                bNormalAtk = true;
            }
            else
            {
                bNormalAtk = false;
            }

            return bNormalAtk;
        }

        public bool isPassiveSkill()
        {
            if (_cfgData == null)
            {
                Debug.LogWarning("Dynamic skill config is NULL!!");
                return false;
            }

            // Only touch, manual area and continuous touch casts count as active; any other cast
            // type, eSelfDead included, is treated as passive.
            switch (_cfgData.eCastType)
            {
                case ESkillCastType.eTouch:
                case ESkillCastType.eManualSelectArea:
                case ESkillCastType.eTouchContinue:
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 进入CD.
        /// </summary>
        public float enterCoolingDown()
        {
            // Refills the remaining time to the full config value and returns that value to the
            // caller.
            _fLeftCDTime = _fCDTime;
            return _fCDTime;
        }

        public bool isCoolingDown()
        {
            // A negative value left by the setter is clamped to 0 before the comparison with 0
            // through LocalMathf.Approximately.
            if (_fLeftCDTime < 0)
            {
                _fLeftCDTime = 0;
            }
            return !LocalMathf.Approximately(_fLeftCDTime, 0);
        }

        /// <summary>
        /// Returns false when the config or caster is missing, when a dead caster uses a skill not
        /// cast on its own death, or when the caster's order state forbids this kind of skill.
        /// </summary>
        public virtual bool evaluate()
        {
            if (_cfgData == null)
            {
                return false;
            }

            PlayerDataBase pdb = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
            if (pdb == null)
            {
                return false;
            }

            // 释放者DEAD且当前技能不是在释放者自身DEAD时释放.
            if (_cfgData.eCastType != ESkillCastType.eSelfDead && pdb.isDead())
            {
                return false;
            }

            // 释放者被禁止施放当前类型技能
            int nOrderMode = (int)EPlayerOrderMode.eNorrmalAtkForbidden;
            // Normal attacks test eNorrmalAtkForbidden and all other skills test
            // eSkillCastForbidden, so a skill ban leaves normal attacks usable.
            if (isNormalAtkSkill())
            {
                nOrderMode = (int)EPlayerOrderMode.eNorrmalAtkForbidden;
            }
            else
            {
                nOrderMode = (int)EPlayerOrderMode.eSkillCastForbidden;
            }

            if (pdb.isOrderInvalid(nOrderMode))
            {
                return false;
            }

            return true;
        }

        public bool targetEvaluate()
        {
            return true;
        }

        /// <summary>
        /// 下一阶段.
        /// </summary>
        /// <returns></returns>
        public ESkillStage nextStage(ESkillStage eStage = ESkillStage.eNone)
        {
            // A stage not in the list gives IndexOf -1 and so index 0, and the last stage wraps to
            // the first. With stages A, B, C: nextStage(B) is C and nextStage(C) is A.
            int nIdx = _listSkillStages.IndexOf(eStage) + 1;
            if (nIdx < _listSkillStages.Count)
            {
                return _listSkillStages[nIdx];
            }

            return _listSkillStages[0];
        }

        public void updateData(float fDelta)
        {
            // The cooldown falls by the frame delta and stops at 0: 0.3 left with delta 0.5 gives
            // 0.
            if (_fLeftCDTime > 0)
            {
                _fLeftCDTime = Mathf.Max(0, (_fLeftCDTime - fDelta));
            }

            if (_eStatus == ESkillStatus.eRunning)
            {
                // Every stage processor from the dictionary is also in _listStageProcessors, so
                // each active one is updated here.
                foreach (SkillStageProcessorBase processor in _listStageProcessors)
                {
                    if (processor!=null && processor.Active)
                    {
                        processor.updateStage();
                    }
                }
            }
        }
                
        /// <summary>
        /// Clears only the run state and targets; cooldown, level and stage processors are kept.
        /// </summary>
        public void reset()
        {
            _nIdx = 0;
            _eStatus = ESkillStatus.eNone;
            _listTargets.Clear();
        }

        private void setSkillStageInfo()
        {
            // Adds every enum value from eBefore through eGeneratePath, inclusive, in numeric
            // order.
            for (int i = (int)ESkillStage.eBefore;  i <= (int)ESkillStage.eGeneratePath; ++i)
            {
                ESkillStage eStage = (ESkillStage)i;
                _listSkillStages.Add(eStage);
            }
        }

        /// <summary>
        /// Creates dynamic magic effects for the config entries tied to eStage. With idTarget 0,
        /// targets come from the effect's target type and the skill's scope. With a given id, that
        /// player is used only if its camp fits an enemy or friend effect, so an eSelf effect with
        /// an explicit target gets no targets.
        /// </summary>
        public void createStageDynMagicEffect(ESkillStage eStage, int idTarget = 0)
        {
            List<int> listTargets = new List<int>();
            SkillMagicEffectDataManager magicEffectMgr = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            PlayerDataManager playerMgr = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            PlayerDataBase sourcePlayer = playerMgr.getPlayerData(idPlayer);
            // A missing or dead caster creates no effects.
            if (sourcePlayer == null || sourcePlayer.isDead())
            {
                return;
            }

            foreach (int idMagicEffect in _cfgData.arrMagicEffect)
            {
                MagicEffectDataItem cfg = magicEffectMgr.getMagicEffectDataByTypeID(idMagicEffect);
                if (cfg == null)
                {
                    continue;
                }

                if (cfg.eEffectStage != eStage)
                {
                    continue;
                }

                // Reused across effects, so each effect starts with an empty target list.
                listTargets.Clear();
                bool bInfinite = false;
                ETargetSelectType eMgTargetType = cfg.eTargetType;
                if (idTarget == 0)
                {
                    int nMaxSelectPlayerCount = cfg.nMaxTargets;
                    ESKillTargetScopeType eTargetScopeType = _cfgData.eTargetScopeType;
                    bInfinite = _cfgData.objRange.isInfinite();

                    switch (eMgTargetType)
                    {
                        case ETargetSelectType.eSelf:
                        {
                            listTargets.Add(_idPlayer);
                        }
                        break;

                        case ETargetSelectType.eFriend:
                        {
                            // Friend effects pick same-camp players only for a multi-target scope;
                            // a single scope leaves the list empty, and nothing is added.
                            if (eTargetScopeType == ESKillTargetScopeType.eMulti)
                            {
                                playerMgr.getSameCampPlayerSet(sourcePlayer.UserCamp, nMaxSelectPlayerCount, 
                                                                EBattlePlayerType.eNone, ref listTargets, true);
                            }
                        }
                        break;

                        case ETargetSelectType.eEnemy:
                        default:
                        {
                            // Enemy effects, and any other target type, pick players only when the
                            // scope is multi and the range is infinite.
                            if (eTargetScopeType == ESKillTargetScopeType.eMulti && bInfinite)
                            {
                                playerMgr.getDifferentCampPlayerSet(sourcePlayer.UserCamp, nMaxSelectPlayerCount,
                                                                    EBattlePlayerType.eNone, ref listTargets, true);
                            }
                        }
                        break;
                    }
                }
                else
                {
                    PlayerDataBase targetPlayer = playerMgr.getPlayerData(idTarget);
                    if (targetPlayer != null)
                    {
                        if (eMgTargetType == ETargetSelectType.eEnemy)
                        {
                            if (targetPlayer.UserCamp != sourcePlayer.UserCamp)
                            {
                                listTargets.Add(idTarget);
                            }
                        }
                        else if (eMgTargetType == ETargetSelectType.eFriend)
                        {
                            if (targetPlayer.UserCamp == sourcePlayer.UserCamp)
                            {
                                listTargets.Add(idTarget);
                            }
                        }
                    }
                }

                // Skips repeated ids, so each player gets this effect at most once per call.
                List<int> actCounted = new List<int>();
                foreach (int id in listTargets)
                {
                    if (!actCounted.Contains(id))
                    {
                        actCounted.Add(id);
                        int dynObj = magicEffectMgr.addMagicEffect(_idPlayer, _uuid, id, idMagicEffect, _nLev);
                    }
                }
            }
        }

        /// <summary>
        /// Null for a stage that is not in the dictionary, and also for one the factory gave null
        /// for.
        /// </summary>
        public SkillStageProcessorBase getStageProcessor(ESkillStage eStage)
        {
            if (_dictStageProcessor.ContainsKey(eStage))
            {
                return _dictStageProcessor[eStage];
            }

            return null;
        }


        /// <summary>
        /// Passive skills use a fixed distance of 2.0; active ones read the fire distance from the
        /// range config.
        /// </summary>
        public float getSkillCastDistance()
        {
            float fCastDistance = 2.0f;
            if (!isPassiveSkill())
            {
                fCastDistance = _cfgData.objRange.getFireDistance();
            }
            return fCastDistance;
        }

        /// <summary>
        /// True only when the config exists and iGoalNeed is exactly 1.
        /// </summary>
        public bool isTargetNeededAtStart()
        {
            bool bRet = false;
            if (_cfgData != null && _cfgData.iGoalNeed == 1)
            {
                bRet = true;
            }
            return bRet;
        }

        private static readonly float SKILL_COMBO_MAX_INTERVAL = 1.5f; 
    }  //! class SkillDynamicObject
}
