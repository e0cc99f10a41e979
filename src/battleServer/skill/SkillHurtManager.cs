/*
 * Queues hurt records for skills and turns each due record into heal, state or damage results,
 * which it publishes as battle events. updateData walks the queue every tick; once a record's
 * interval has passed, it runs the current formula for the record and counts down its hit count,
 * dropping the record at zero. There are two formula paths: one uses a DataCalculateBase chosen by
 * calculate type, the other the battle manager's shared SkillFormula. initialize selects the
 * second, and switchFormula can change it. initialize also registers a handler that disables a
 * skill's queued records and magic effects on a given target, and it must run before calculate,
 * because the formula delegate is null until then.
 */
using System;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.database;
using battleServer.dataCalculate;
using battleServer.player;
using UnityEngine;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// One queued hit sequence of a skill against one or more targets, consumed by
    /// SkillHurtManager.updateData.
    /// </summary>
    public class HurtData
    {
        public int idPlayer;
        /// <summary>
        /// Every target is processed on each hit; the remove-target handler compares only the first
        /// element.
        /// </summary>
        public int[] arrTargets;
        public int uuidSkill;
        public ESkillDamageType eHurtType;
        /// <summary>
        /// Selects heal, state or damage handling by comparison with ESkillDamageType values; any
        /// value above 0 also sets eHurtType to eHeal.
        /// </summary>
        public int nCalculateType;
        /// <summary>
        /// Seconds that must pass, strictly, since fTimeStamp before the next hit.
        /// </summary>
        public float fHurtInterval;
        public float fHurtBase;
        public float fLevGrowupValue;
        public float fCoefficient = 1f; // 攻击力系数
        /// <summary>
        /// Hits still to deliver; decremented after each hit, and the record is removed at 0.
        /// </summary>
        public int nHurtCount = 1; // 连击次数
        /// <summary>
        /// Divisor applied to each hit's damage, spreading the total over this many hits.
        /// </summary>
        public int nTotalHurtCount = 1; // 总伤害次数
        public int nLev = 1; // 技能等级
        /// <summary>
        /// Defaults to false, so the creator must set it true for the record to fire at all.
        /// </summary>
        public bool bValid;
        /// <summary>
        /// Time of the last hit, or of queuing; the first hit waits fHurtInterval from this value.
        /// </summary>
        public float fTimeStamp;
    }

    public class SkillHurtManager
    {
        /// <summary>
        /// After initialize, keys 0, eHeal and eState share one calculator instance; any other
        /// calculate type logs an error in the native path.
        /// </summary>
        private Dictionary<int, DataCalculateBase> _dictCalculator = new Dictionary<int, DataCalculateBase>();
        /// <summary>
        /// 动态技能流水数组.
        /// </summary>
        private List<HurtData> _listHurts = new List<HurtData>();
        /// <summary>
        /// Null until initialize runs; calculate invokes it directly.
        /// </summary>
        private Action<HurtData> _formula;

        public void initialize()
        {
            _dictCalculator[0] = _dictCalculator[(int)ESkillDamageType.eHeal] = _dictCalculator[(int)ESkillDamageType.eState] = new DataCalculateBase();
            // The path named Lua is the default.
            _formula = calculateImplLua;

            // 注册技能打击目标请求.
            BattleEventsManager.RegisterEvent(BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST,
                                                onSkillRemoveHitTargetRequestEventHandle);
        }

        /// <summary>
        /// 添加伤害.
        /// </summary>
        /// <param name="data"></param>
        public void addHurtData(HurtData data)
        {
            _listHurts.Add(data);
        }

        /// <summary>
        /// For each live target, sets the calculator's parameters and then heals, applies a state
        /// value, or runs the hit test and damage pipeline.
        /// </summary>
        private void calculateImplNative(HurtData hurt)
        {
            int nDamageType = hurt.nCalculateType;

            if (nDamageType > 0)
            {
                hurt.eHurtType = ESkillDamageType.eHeal;
            }

            Battle3DManager battleMgr = Singleton<Battle3DManager>.getInstance();
            SkillDynamicDataManager skillMgr = battleMgr.SkillDynDataMgr;

            SkillDynamicObject skill = skillMgr.getSkillDynObj(hurt.uuidSkill);
            if (skill == null)
            {
                LogSys.LogError(" 技能对象对空!!");
                return;
            }

            if (!_dictCalculator.ContainsKey(nDamageType))
            {
                LogSys.LogError(skill.idSkillType + ", 伤害类型: [" + nDamageType + "]不存在");
                return;
            }

            PlayerDataManager playerMgr = battleMgr.PlayerDataMgr;
            PlayerDataBase player = playerMgr.getPlayerData(hurt.idPlayer);
            // A missing or dead caster cancels the whole hit, even for live targets.
            if (player == null || player.isDead())
            {
                return;
            }

            DataCalculateBase calc = _dictCalculator[nDamageType];
            for (int i = 0; i < hurt.arrTargets.Length; ++i)
            {
                int id = hurt.arrTargets[i];

                PlayerDataBase targetPlayer = playerMgr.getPlayerData(id);
                // Missing or dead targets are skipped one at a time.
                if (targetPlayer == null || targetPlayer.isDead())
                {
                    continue;
                }

                // Parameters are set again for each target, so the factors below read this caster
                // and target pair.
                calc.setParams(hurt.idPlayer, id, hurt);

                // 治疗RecoverHP处理
                if (nDamageType == (int) ESkillDamageType.eHeal)
                {
                    // Heals skip the hit test; a crit factor above 1 flags the result as critical
                    // and is passed into heal1.
                    float fBaoji = 1.0f;
                    bool bRetBaoji = false;
                    /// 治疗类型的技能就算不能命中匹配也会进行治疗操作.
                    {
                        fBaoji = calc.critFactor();
                        bRetBaoji = (fBaoji > 1.0f);
                    }
                    int nValueRet = calc.heal1(fBaoji);
                    
                    BattleEventArgs arg = BattleEventArgs.GetOne();
                    arg.iData1 = hurt.idPlayer;
                    arg.iData2 = id;
                    arg.iData3 = nValueRet;
                    arg.iData4 = hurt.uuidSkill;
                    arg.bData1 = bRetBaoji;
                    arg.bData2 = false;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                }
                else if (nDamageType == (int) ESkillDamageType.eState)
                {
                    // State values get no crit and are reported through the same PLAYER_HURT event
                    // as damage.
                    int fValueRet = calc.heal2();
                    BattleEventArgs arg = BattleEventArgs.GetOne();
                    arg.iData1 = hurt.idPlayer;
                    arg.iData2 = id;
                    arg.iData3 = fValueRet;
                    arg.iData4 = hurt.uuidSkill;
                    arg.bData1 = false;
                    arg.bData2 = false;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                }
                else // Damage
                {
                    // 命中寄存器
                    float hitChance = calc.hitChanceFactor();
                    // 未命中
                    if (hitChance < 1.0f) // 命中失败 需要处理闪避类型:吸血、闪避类技能[闪避购买物品和0~1000/1000自动闪避]
                    {
                        // Any hit factor below 1 counts as a miss: the target gets a dodge event
                        // and no hit or damage event.
                        BattleEventArgs arg = BattleEventArgs.GetOne();
                        arg.iData1 = id;
                        BattleEventsManager.CallEvent(BattleEventID.PLAYER_DODGE_ATTACK, arg);
                        continue;
                    }

                    // 防御寄存器
                    float fDef = calc.defFactor();
                    // 暴击寄存器
                    float fBaoji = calc.critFactor();
                    // The damage factor is defence times crit times finalTouch, e.g. 0.8 * 1.5 *
                    // 1.0 = 1.2; it is passed to result and truncated to int.
                    bool bRetBaoji = (fBaoji > 1.0f);
                    // 回头刀.
                    float fTouch = calc.finalTouch();

                    // 伤害计算
                    float fValueRet = fDef * fBaoji * fTouch;

                    // 计算伤害
                    int nDmage = (int)calc.result(fValueRet);

                    // 命中目标成功
                    BattleEventArgs argSkill = BattleEventArgs.GetOne();
                    // SKILL_HIT_TARGET fires before the damage is final, so it fires even when
                    // later steps bring the damage to 0.
                    argSkill.iData1 = hurt.uuidSkill;
                    argSkill.iData2 = id;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_HIT_TARGET, argSkill);

                    // 处理连击
                    if (hurt.nTotalHurtCount > 1)
                    {
                        // Integer division spreads damage across the total hit count: 100 with 3
                        // hits gives 33 per hit.
                        nDmage /= hurt.nTotalHurtCount;
                    }

                    // 状态吸血包装
                    if (hurt.eHurtType != ESkillDamageType.eState)
                    {
                        // For records not of the eState type, the target's suck and then immunity
                        // states adjust the damage.
                        nDmage = (int)targetPlayer.hurtSuck(hurt.eHurtType, nDmage);
                        nDmage = (int)targetPlayer.hurtImmunity(hurt.eHurtType, nDmage);
                    }

                    // 修改伤害计算的结果
                    nDmage = player.stateHurtPostProcess(hurt.idPlayer, id, nDmage);
                    // The caster's states adjust the value first and the target's second, each
                    // given both caster and target ids.
                    nDmage = targetPlayer.stateHurtPostProcess(hurt.idPlayer, id, nDmage);

                    // 斩杀.
                    if (player.checkSlashKill())
                    {
                        bRetBaoji = true;
                        // A slash kill replaces the damage with the target's HP rounded up, e.g.
                        // 37.2 HP gives 38, and always flags a crit.
                        nDmage = Mathf.CeilToInt((float) targetPlayer.getAttribute<float>((int)EPlayerAttribute.eHP));
                        if (nDmage > 0)
                        {
                            BattleEventArgs arg = BattleEventArgs.GetOne();
                            arg.iData1 = id;
                            BattleEventsManager.CallEvent(BattleEventID.PLAYER_SLASH_KILL, arg);
                        }
                    }

                    // Zero or negative damage sends no PLAYER_HURT event.
                    if (nDmage > 0)
                    {
                        // 伤害
                        BattleEventArgs arg = BattleEventArgs.GetOne();
                        arg.iData1 = hurt.idPlayer;
                        arg.iData2 = id;
                        arg.iData3 = nDmage;
                        arg.iData4 = hurt.uuidSkill;
                        arg.bData1 = bRetBaoji;
                        arg.bData2 = false;
                        BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same pipeline as calculateImplNative, but every factor comes from the battle manager's
        /// shared SkillFormula, through defenceFactor and damage. No calculate-type lookup is done,
        /// so any type other than heal or state falls through to damage.
        /// </summary>
        private void calculateImplLua(HurtData hurt)
        {
            int nDamageType = hurt.nCalculateType;

            if (nDamageType > 0)
            {
                hurt.eHurtType = ESkillDamageType.eHeal;
            }

            Battle3DManager battleMgr = Singleton<Battle3DManager>.getInstance();
            SkillDynamicDataManager skillMgr = battleMgr.SkillDynDataMgr;

            SkillDynamicObject skill = skillMgr.getSkillDynObj(hurt.uuidSkill);
            if (skill == null)
            {
                LogSys.LogError(" 技能对象对空!!");
                return;
            }

            PlayerDataManager playerMgr = battleMgr.PlayerDataMgr;
            PlayerDataBase player = playerMgr.getPlayerData(hurt.idPlayer);
            if (player == null || player.isDead())
            {
                return;
            }

            for (int i = 0; i < hurt.arrTargets.Length; ++i)
            {
                int id = hurt.arrTargets[i];

                PlayerDataBase targetPlayer = playerMgr.getPlayerData(id);
                if (targetPlayer == null || targetPlayer.isDead())
                {
                    continue;
                }

                // SkillFormula is shared, so its parameters are set for each target before any
                // factor is read.
                battleMgr.SkillFormula.setParams(hurt.idPlayer, id, hurt);

                // 治疗RecoverHP处理
                if (nDamageType == (int)ESkillDamageType.eHeal)
                {
                    float fBaoji = 1.0f;
                    bool bRetBaoji = false;
                    /// 治疗类型的技能就算不能命中匹配也会进行治疗操作.
                    {
                        fBaoji = battleMgr.SkillFormula.critFactor();
                        bRetBaoji = (fBaoji > 1.0f);
                    }
                    int nValueRet = battleMgr.SkillFormula.heal1(fBaoji);

                    BattleEventArgs arg = BattleEventArgs.GetOne();
                    arg.iData1 = hurt.idPlayer;
                    arg.iData2 = id;
                    arg.iData3 = nValueRet;
                    arg.iData4 = hurt.uuidSkill;
                    arg.bData1 = bRetBaoji;
                    arg.bData2 = false;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                }
                else if (nDamageType == (int)ESkillDamageType.eState)
                {
                    int fValueRet = battleMgr.SkillFormula.heal2();
                    BattleEventArgs arg = BattleEventArgs.GetOne();
                    arg.iData1 = hurt.idPlayer;
                    arg.iData2 = id;
                    arg.iData3 = fValueRet;
                    arg.iData4 = hurt.uuidSkill;
                    arg.bData1 = false;
                    arg.bData2 = false;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                }
                else // Damage
                {
                     // 命中寄存器
                    float hitChance = battleMgr.SkillFormula.hitChanceFactor();

                    // 未命中
                    if (hitChance < 1.0f) // 命中失败 需要处理闪避类型:吸血、闪避类技能[闪避购买物品和0~1000/1000自动闪避]
                    {
                        BattleEventArgs arg = BattleEventArgs.GetOne();
                        arg.iData1 = id;
                        BattleEventsManager.CallEvent(BattleEventID.PLAYER_DODGE_ATTACK, arg);
                        continue;
                    }

                    // 防御寄存器
                    float fDef = battleMgr.SkillFormula.defenceFactor();
                    // 暴击寄存器
                    float fBaoji = battleMgr.SkillFormula.critFactor();
                    bool bRetBaoji = (fBaoji > 1.0f);
                    // 回头刀.
                    float fTouch = battleMgr.SkillFormula.finalTouch();

                    // 伤害计算
                    float fValueRet = fDef * fBaoji * fTouch;

                    // 计算伤害
                    int nDmage = (int)battleMgr.SkillFormula.damage(fValueRet);

                    // 命中目标成功
                    BattleEventArgs argSkill = BattleEventArgs.GetOne();
                    argSkill.iData1 = hurt.uuidSkill;
                    argSkill.iData2 = id;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_HIT_TARGET, argSkill);

                    // 处理连击
                    if (hurt.nTotalHurtCount > 1)
                    {
                        // Same per-hit split as the native path: 100 with 3 hits gives 33.
                        nDmage /= hurt.nTotalHurtCount;
                    }

                    // 状态吸血包装
                    if (hurt.eHurtType != ESkillDamageType.eState)
                    {
                        nDmage = (int)targetPlayer.hurtSuck(hurt.eHurtType, nDmage);
                        nDmage = (int)targetPlayer.hurtImmunity(hurt.eHurtType, nDmage);
                    }

                    // 修改伤害计算的结果
                    nDmage = player.stateHurtPostProcess(hurt.idPlayer, id, nDmage);
                    nDmage = targetPlayer.stateHurtPostProcess(hurt.idPlayer, id, nDmage);

                    // 斩杀.
                    if (player.checkSlashKill())
                    {
                        bRetBaoji = true;
                        // HP is rounded up so the value covers any fractional HP left on the
                        // target.
                        nDmage = Mathf.CeilToInt((float)targetPlayer.getAttribute<float>((int)EPlayerAttribute.eHP));
                        if (nDmage > 0)
                        {
                            BattleEventArgs arg = BattleEventArgs.GetOne();
                            arg.iData1 = id;
                            BattleEventsManager.CallEvent(BattleEventID.PLAYER_SLASH_KILL, arg);
                        }
                    }

                    if (nDmage > 0)
                    {
                        // 伤害
                        BattleEventArgs arg = BattleEventArgs.GetOne();
                        arg.iData1 = hurt.idPlayer;
                        arg.iData2 = id;
                        arg.iData3 = nDmage;
                        arg.iData4 = hurt.uuidSkill;
                        arg.bData1 = bRetBaoji;
                        arg.bData2 = false;
                        BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, arg, true);
                    }
                }
            }
        }

        /// <summary>
        /// 计算伤害.
        /// </summary>
        public void calculate(HurtData hurt)
        {
            // Runs the formula at once, whatever the record's interval, hit count or bValid.
            _formula(hurt);
        }

        /// <summary>
        /// iData1 carries the skill UUID and iData2 the target. Matching records are disabled, not
        /// removed, and the magic effect manager deletes that skill's effects on that target.
        /// </summary>
        private void onSkillRemoveHitTargetRequestEventHandle(BattleEventArgs args)
        {
            int idSkill = args.iData1;
            int idTarget = args.iData2;

            foreach (HurtData data in _listHurts)
            {
                // Only arrTargets[0] is compared, so a record that names the target later in its
                // array stays active.
                if (data.uuidSkill == idSkill && data.arrTargets[0] == idTarget)
                {
                    data.bValid = false;
                }
            }

            Battle3DManager battleMgr = Singleton<Battle3DManager>.getInstance();
            if (battleMgr != null)
            {
                SkillMagicEffectDataManager magicMgr = battleMgr.MagicEffectDataMgr;
                if (magicMgr != null)
                {
                    magicMgr.delDynMagicEffectObjBySkillAndPlayer(idSkill, idTarget);
                }
            }
        }

        public void updateData()
        {
            // Walks backward so that removing the current record does not shift the records still
            // to visit.
            for (int i = _listHurts.Count; i > 0; --i)
            {
                HurtData data = _listHurts[i - 1];

                float fInterval = Time.time - data.fTimeStamp;

                // Strict comparison: with interval 0.5 and stamp 10.0, a tick at exactly 10.5
                // waits for the next tick.
                if (data.bValid && fInterval > data.fHurtInterval)
                {
                    calculate(data);

                    // The stamp is reset after each hit, so nHurtCount 3 with interval 0.5 gives
                    // three hits at least 0.5 s apart.
                    data.fTimeStamp = Time.time;
                    // Records disabled by the remove handler are skipped here but stay in the list
                    // until clear().
                    if (--data.nHurtCount <= 0)
                    {
                        data.bValid = false;
                        _listHurts.Remove(data);
                    }
                }
            }
        }

        /// <summary>
        /// 切换伤害计算公式.
        /// </summary>
        /// <param name="formulaType"></param>
        public void switchFormula(int formulaType)
        {
            // 0 selects the native path and 1 the Lua path; any other value keeps the current
            // formula.
            if (formulaType == 0)
            {
                _formula = calculateImplNative;
            }
            else if (formulaType == 1)
            {
                _formula = calculateImplLua;
            }
        }

        public void clear()
        {
            // Drops every queued record without running it.
            _listHurts.Clear();
        }
    }
}
