/*
 * Computes skill damage and healing from snapshots of caster and target attributes, combined with
 * pluggable expression-node trees. Nodes are built by name through create, which attaches this
 * instance to each node it builds. The set…Factor methods then install those nodes into factor
 * slots. setParams fills the snapshots, the skill coefficient and the element-counter flags, then
 * runs the counter and extra trees; afterwards damage, heal1, heal2 and the factor getters read
 * the results. The debug methods replace setParams with hand-fed values, called in the order
 * START_DEBUG_DATA, the debugSet methods, then END_DEBUG_DATA.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using battleServer.player;
using battleServer.skill;

namespace SkillFormula
{
    [SLua.CustomLuaClassAttribute]
    public class Formula
    {
        /// <summary>
        /// 吞噬等其他技能系统的增减
        /// </summary>
        private FormulaNodeBase _extraFactor0 = null;
        /// <summary>
        /// A second extra tree. Both extra trees run in setParams and multiply into damage only
        /// when they hold calculation nodes.
        /// </summary>
        private FormulaNodeBase _extraFactor1 = null;
        /// <summary>
        /// 属性克制系数
        /// </summary>
        private FormulaNodeBase _counterFactor = null;
        /// <summary>
        /// 命中系数
        /// </summary>
        private FormulaNodeBase _hitChanceFactor = null;
        /// <summary>
        /// 闪避系数
        /// </summary>
        private FormulaNodeBase _defenceFactor = null;
        /// <summary>
        /// 暴击系数
        /// </summary>
        private FormulaNodeBase _critFactor = null;
        /// <summary>
        /// 最终修正系数，最大最小修正值
        /// </summary>
        private FormulaNodeBase _finalTouchFactor = null;
        /// <summary>
        /// 订阅的属性变量列表
        /// </summary>
        private List<int> _subscribedAttrTypes = new List<int>();
        /// <summary>
        /// 技能调用者各个属性类型的取值列表
        /// </summary>
        private Dictionary<int, float> _attakcerAttrs = new Dictionary<int, float>();
        /// <summary>
        /// 技能目标各个属性类型的取值列表
        /// </summary>
        private Dictionary<int, float> _defenderAttrs = new Dictionary<int, float>();
        /// <summary>
        /// Base coefficient plus level growth. It is set by setParams or debugSetSkillCofficent and
        /// multiplied into damage, heal1 and heal2.
        /// </summary>
        protected float SkillCoefficient;
        /// <summary>
        /// 技能技能等级提供的技能技能系数
        /// </summary>
        protected float SkillGrowupValue;
        /// <summary>
        /// Stays 1 until setParams or debugSetSkillCofficent assigns the level.
        /// </summary>
        protected float SkillLev = 1;
        /// <summary>
        /// 攻击克制被攻击
        /// </summary>
        private bool _atkCounterDef;

        /// <summary>
        /// 被攻击克制攻击
        /// </summary>
        private bool _defCounterAtk;

        /// <summary>
        /// Registers the sixteen attribute types that setParams copies from both combatants. Only
        /// these keys exist in the snapshots, so a node reading any other type gets 0 and an update
        /// to it returns false.
        /// </summary>
        public Formula()
        {
            subscribeAttr(101);
            subscribeAttr(102);
            subscribeAttr(103);
            subscribeAttr(104);
            subscribeAttr(105);
            subscribeAttr(106);
            subscribeAttr(107);
            subscribeAttr(110);
            subscribeAttr(111);
            subscribeAttr(112);
            subscribeAttr(113);
            subscribeAttr(120);
            subscribeAttr(121);
            subscribeAttr(122);
            subscribeAttr(123);
            subscribeAttr(124);
        }

        /// <summary>
        /// Maps a node type name to a new node by exact, case-sensitive match. An unrecognised name
        /// returns null.
        /// </summary>
        public FormulaNodeBase create(string name)
        {
            FormulaNodeBase formulaNode = null;
            switch (name)
            {
                case "RootNode":
                    formulaNode = new RootNode();
                    break;
                case "Add":
                    formulaNode = new Add();
                    break;
                case "Subtract":
                    formulaNode = new Subtract();
                    break;
                case "Multiply":
                    formulaNode = new Multiply();
                    break;
                case "Divide":
                    formulaNode = new Divide();
                    break;
                case "If":
                    formulaNode = new If();
                    break;
                case "Abs":
                    formulaNode = new Abs();
                    break;
                case "Floor":
                    formulaNode = new Floor();
                    break;
                case "Ceil":
                    formulaNode = new Ceil();
                    break;
                case "Random01":
                    formulaNode = new Random01();
                    break;
                case "RandomInt":
                    formulaNode = new RandomInt();
                    break;
                case "Clamp":
                    formulaNode = new Clamp();
                    break;
                case "Value":
                    formulaNode = new Value();
                    break;
                case "Lookup":
                    formulaNode = new Lookup();
                    break;
                case "GetProperty":
                    formulaNode = new GetProperty();
                    break;
                case "Sequence":
                    formulaNode = new Sequence();
                    break;
                    case "AtkCounterDef":
                        formulaNode = new AtkCounterDef();
                        break;
                     case "DefCounterAtk":
                        formulaNode = new DefCounterAtk();
                        break;
                default:
                    formulaNode = null;
                    break;
            }

            // 公式类型的节点，将实例化的公式类型作为属性，挂在节点上
            if (formulaNode != null)
            {
                // Skipped for an unknown name, where formulaNode is still null, so null is
                // returned without any attachment.
                formulaNode.setFormula(this);
            }
            return formulaNode;
        }

        /// <summary>
        /// Prepares one hit: looks up the caster, the target and the skill from data.uuidSkill, and
        /// refreshes snapshots, coefficient and counter flags only when all three exist. If any
        /// lookup fails, the snapshots stay empty after the clear, so attribute reads return 0,
        /// while SkillCoefficient and the counter flags keep what the previous call left.
        /// </summary>
        public void setParams(int idPlayer, int idTarget, HurtData data)
        {
            // 重置参数列表
            _attakcerAttrs.Clear();
            // Clearing first matters because the loop below uses Add, which throws on a key that
            // is already present.
            _defenderAttrs.Clear();

            Battle3DManager mgr = Singleton<Battle3DManager>.getInstance();
            PlayerDataBase objPlayer = mgr.PlayerDataMgr.getPlayerData(idPlayer);
            PlayerDataBase objTarget = mgr.PlayerDataMgr.getPlayerData(idTarget);
            SkillDynamicObject objSkill = mgr.SkillDynDataMgr.getSkillDynObj(data.uuidSkill);

            // 释放者和目标存在
            if (objPlayer != null && objTarget != null && objSkill != null)
            {
                // 取出参与公式计算属性值
                for (int i = 0; i < _subscribedAttrTypes.Count; ++i)
                {
                    // 属性类型
                    int attrType = _subscribedAttrTypes[i];
                    // 从释放者和调用者身上取属性值
                    float atkAttrValue = objPlayer.getAttribute<float>(attrType);
                    // The caster and the target are read with the same type key, so both snapshots
                    // end up with identical key sets.
                    float defAttrValue = objTarget.getAttribute<float>(attrType);

                    // 将属性值存到经过公式后的释放者和目标身上
                    _attakcerAttrs.Add(attrType, atkAttrValue);
                    _defenderAttrs.Add(attrType, defAttrValue);
                }

                // 技能系数
                SkillGrowupValue = data.fLevGrowupValue;
                SkillLev = data.nLev;
                // Linear growth from level 1. With fCoefficient 1, fLevGrowupValue 0.25 and nLev 3
                // the result is 1 + 0.25 × 2 = 1.5; at level 1 the growth term is 0.
                SkillCoefficient = data.fCoefficient + data.fLevGrowupValue * (data.nLev - 1f);

                // 属性克制关系
                propertyCounter(objPlayer, objTarget);

                // 计算属性克制系数
                execNode(_counterFactor);
                // 吞噬等其他技能系统的增减
                execNode(_extraFactor0);
                // The trees run only after the snapshots, coefficient and counter flags are in
                // place, so anything they read reflects this hit; the counter tree runs before
                // both extra trees.
                execNode(_extraFactor1);
            }

        }

        /// <summary>
        /// 判段技能属性克制
        /// </summary>
        private void propertyCounter(PlayerDataBase objPlayer, PlayerDataBase objTarget)
        {
            // Both flags reset first, so same-element pairs and any element outside fire, water
            // and wind leave neither flag set. The cycle is fire over wind, wind over water, water
            // over fire. For example, a water caster sets _atkCounterDef against a fire target and
            // _defCounterAtk against a wind target.
            _atkCounterDef = _defCounterAtk = false;
            if (objPlayer.ElementType == EHeroElementType.eFire)
            {
                if (objTarget.ElementType == EHeroElementType.eWind)
                {
                    _atkCounterDef = true;
                }
                else if (objTarget.ElementType == EHeroElementType.eWater)
                {
                    _defCounterAtk = true;
                }
            }
            else if (objPlayer.ElementType == EHeroElementType.eWater)
            {
                if (objTarget.ElementType == EHeroElementType.eFire)
                {
                    _atkCounterDef = true;
                }
                else if (objTarget.ElementType == EHeroElementType.eWind)
                {
                    _defCounterAtk = true;
                }
            }
            else if (objPlayer.ElementType == EHeroElementType.eWind)
            {
                if (objTarget.ElementType == EHeroElementType.eWater)
                {
                    _atkCounterDef = true;
                }
                else if (objTarget.ElementType == EHeroElementType.eFire)
                {
                    _defCounterAtk = true;
                }
            }
        }


        // 递归执行计算
        private void execNode(FormulaNodeBase node)
        {
            // A missing tree, or one without executable nodes, is skipped, so setParams and
            // END_DEBUG_DATA work with any slot left unset.
            if (node != null && node.haveExecNodes())
            {
                node.execute();
            }
        }

        /// <summary>
        /// 订阅需要取的属性值
        /// </summary>
        /// <param name="attrType">属性类型</param>
        public void subscribeAttr(int attrType)
        {
            // A type added after construction is collected from the next setParams onward.
            _subscribedAttrTypes.Add(attrType);
        }

        /// <summary>
        /// 设置属性克制
        /// </summary>
        /// <param name="node"></param>
        public void setCounterFactor(FormulaNodeBase node)
        {
            // Slots hold plain references. A replacement takes effect on the next setParams or
            // factor read, and null restores the neutral behaviour.
            _counterFactor = node;
        }
        /// <summary>
        /// 设置命中
        /// </summary>
        public void setHitChanceFactor(FormulaNodeBase node)
        {
            _hitChanceFactor = node;
        }

        /// <summary>
        /// 设置闪避
        /// </summary>
        public void setDefenceFactor(FormulaNodeBase node)
        {
            _defenceFactor = node;
        }
        /// <summary>
        /// 设置暴击率
        /// </summary>
        public void setCritFactor(FormulaNodeBase node)
        {
            _critFactor = node;
        }

        /// <summary>
        /// 设置最终修正
        /// </summary>
        public void setFinalTouchFactor(FormulaNodeBase node)
        {
            _finalTouchFactor = node;
        }
        /// <summary>
        /// 设置带到伤害计算的额外因子
        /// </summary>
        /// <param name="extra0"></param>
        /// <param name="extra1"></param>
        public void setExtraFactor(FormulaNodeBase extra0 = null, FormulaNodeBase extra1 = null)
        {
            // Both parameters default to null, so calling with no arguments removes both extra
            // trees from damage.
            _extraFactor0 = extra0;
            _extraFactor1 = extra1;
        }

        /// <summary>
        /// 提供获取释放者属性的方法，根据属性类型
        /// </summary>
        /// <param name="attrType"></param>
        /// <returns></returns>
        public float getAttackerAttr(int attrType)
        {
            float val = 0f;
            // TryGetValue leaves val at 0 for an unsubscribed type or after a failed setParams, so
            // a missing attribute acts as 0.
            _attakcerAttrs.TryGetValue(attrType, out val);
            return val;
        }

        /// <summary>
        /// 提供更新释放者属性的方法，如果没有持有这个属性的话返回false
        /// </summary>
        /// <param name="attrType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool updateAttackerAttr(int attrType, float value)
        {
            // Only keys already created by setParams or the debug setters can change, so the
            // snapshot never grows here. The new value lasts until the next clear.
            if (_attakcerAttrs.ContainsKey(attrType))
            {
                _attakcerAttrs[attrType] = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提供获取目标属性的方法，根据属性类型
        /// </summary>
        /// <param name="attrType"></param>
        /// <returns></returns>
        public float getDefenderAttr(int attrType)
        {
            float val = 0f;
            _defenderAttrs.TryGetValue(attrType, out val);
            return val;
        }

        /// <summary>
        /// 提供更新目标属性的方法，如果没有持有这个属性的话返回false
        /// </summary>
        /// <param name="attrType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool updateDefenderAttr(int attrType, float value)
        {
            // Follows the same rule as updateAttackerAttr, applied to the target snapshot.
            if (_defenderAttrs.ContainsKey(attrType))
            {
                _defenderAttrs[attrType] = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 攻击克制目标
        /// </summary>
        public bool isAtkCounterDef()
        {
            return _atkCounterDef;
        }

        /// <summary>
        /// 目标克制攻击
        /// </summary>
        public bool isDefCounterAtk()
        {
            return _defCounterAtk;
        }

        // 命中系数
        public float hitChanceFactor()
        {
            if (_hitChanceFactor != null)
            {
                return _hitChanceFactor.value();
            }
            // Returns 1, a neutral multiplier, when no tree is installed; the defence, crit and
            // final-touch getters share this default.
            return 1f;
        }
        /// <summary>
        /// 目标闪避系数
        /// </summary>
        public float defenceFactor()
        {
            if (_defenceFactor != null)
            {
                return _defenceFactor.value();
            }
            return 1f;
        }

        /// <summary>
        /// 暴击率
        /// </summary>
        public float critFactor()
        {
            if (_critFactor != null)
            {
                return _critFactor.value();
            }
            return 1f;
        }

        /// <summary>
        /// 最终修正系数
        /// </summary>
        public float finalTouch()
        {
            if (_finalTouchFactor != null)
            {
                return _finalTouchFactor.value();
            }
            return 1f;
        }

        /// <summary>
        /// 技能伤害
        /// </summary>
        public int damage(float factor)
        {
            // 技能攻击看伤害的公式（基础攻击力*暴击系数*克制系数*技能系数*技能等级提供的系数）
            double damage = ((double)getAttackerAttr(102) *
                                    factor * SkillCoefficient);
            // Each extra tree applies only when it holds calculation nodes; otherwise damage is
            // unchanged. Example: attribute 102 at 100, factor 2 and SkillCoefficient 1.5 give
            // 300, and an extra tree valued 0.5 brings it to 150.
            if (_extraFactor0 != null && _extraFactor0.haveCalcNodes())
            {
                damage *= _extraFactor0.value();
            }
            if (_extraFactor1 != null && _extraFactor1.haveCalcNodes())
            {
                damage *= _extraFactor1.value();
            }
            // The cast truncates toward zero, so 150.9 becomes 150.
            return (int)damage;
        }

        /// <summary>
        /// 技能治疗伤害
        /// </summary>
        public int heal1(float factor)
        {
            // Truncated toward zero and then negated. With attribute 102 at 100, SkillCoefficient
            // 1.5 and factor 2 it returns -300.
            return -(int)((double)getAttackerAttr(102) * SkillCoefficient * factor);
        }

        /// <summary>
        /// 吸血伤害
        /// </summary>
        public int heal2()
        {
            // Reads the target's attribute 101 rather than the caster's, and takes no factor.
            // Attribute 101 at 1000 with SkillCoefficient 1.5 returns -1500.
            return -(int)((double)getDefenderAttr(101) * SkillCoefficient);
        }

        /// <summary>
        /// 开始调试公式
        /// </summary>
        public void START_DEBUG_DATA()
        {
            // Empties both snapshots so the debug setters, which use Add, can refill them; call
            // this before them.
            _attakcerAttrs.Clear();
            _defenderAttrs.Clear();
        }

        /// <summary>
        /// 结束调试公式
        /// </summary>
        public void END_DEBUG_DATA()
        {
            // Runs the same trees as the end of setParams, once the debug values are supplied.
            execNode(_counterFactor);
            execNode(_extraFactor0);
            execNode(_extraFactor1);
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="attrType">属性枚举</param>
        /// <param name="value">属性值</param>
        public void debugSetAttackerParams(int attrType, float value)
        {
            // Types outside the subscribed list are ignored, matching what setParams would
            // collect.
            if (_subscribedAttrTypes.Contains(attrType))
            {
                _attakcerAttrs.Add(attrType, value);
            }
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="attrType">属性枚举</param>
        /// <param name="value">属性值</param>
        public void debugSetDefenderParams(int attrType, float value)
        {
            if (_subscribedAttrTypes.Contains(attrType))
            {
                _defenderAttrs.Add(attrType, value);
            }
        }

        /// <summary>
        /// Uses the same coefficient formula as setParams: fCoefficient 1, fLevGrowupValue 0.25 and
        /// nLev 3 give 1.5.
        /// </summary>
        public void debugSetSkillCofficent(float fCoefficient, float fLevGrowupValue, int nLev)
        {
            // 技能系数
            SkillGrowupValue = fLevGrowupValue;
            SkillLev = nLev;
            SkillCoefficient = fCoefficient + fLevGrowupValue * (nLev - 1f);
        }

        /// <summary>
        /// 0 clears both flags and 1 sets only the attacker-counters-defender flag. Any other
        /// value, including a negative one, sets only the defender-counters-attacker flag.
        /// </summary>
        public void debugSetCounterType(int counterType)
        {
            if (0 == counterType)
            {
                _atkCounterDef = _defCounterAtk = false;
            }
            else if (1 == counterType)
            {
                _atkCounterDef = true;
                _defCounterAtk = false;
            }
            else
            {
                _atkCounterDef = false;
                _defCounterAtk = true;
            }
        }
    }

}
