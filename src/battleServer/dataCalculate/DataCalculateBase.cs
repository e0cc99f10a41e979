/*
 * Computes combat numbers for one attacker and target pair from a skill hit. setParams must run
 * first: it fills the protected fields from both players' attributes and the hit data, then
 * applies the element counter bonus. The other methods read only those fields. hitChanceFactor
 * returns 0 on a miss and 1 on a hit, critFactor returns a damage multiplier, defFactor scales by
 * the armour-versus-attack gap and finalTouch adds the flat bonus and reduction. result multiplies
 * attack, a caller-supplied factor and the skill coefficient, while heal1 and heal2 return negated
 * integer amounts. hitChanceFactor and critFactor roll UnityEngine.Random, so repeated calls can
 * differ.
 */
using System;
using UnityEngine;
using battleServer.player;
using battleServer.skill;
using HeroData;

namespace battleServer.dataCalculate
{
    public class DataCalculateBase {
        //攻击方属性
        protected float AttackerDamage = 0;
        protected float AttackerDamageAddition = 0;
        protected float AttackerCrit = 0;
        protected float AttackerCritAddition = 0;
        protected float AttackerCritHurtAddition = 0;
        protected float AttackerHitChance = 0;//命中能力                        [分子]
        protected float AttackerHitChanceAddition = 0;//命中能力附加值                        [分子]
        protected float AttackerArmorPenetration = 0;                        //护甲穿透                             [分子]
        protected float AttackerHurtAddition = 0; //伤害加成

        protected float SkillCoefficient = 0;//伤害系数(其中fCoefficient是技能基础值)
        protected float SkillGrowupValue = 0;//成长值
        //被攻击方属性
        protected float DefenderArmor = 0;
        protected float DefenderArmorAddition = 0;
        protected float DefenderAntiCrit = 0;
        protected float DefenderAntiCritAddition = 0;
        protected float DefenderDodgeChance = 0;//闪避能力                     [分母]
        protected float DefenderDodgeChanceAddition = 0;//闪避能力额外值                     [分母]
        protected float DefenderHurtReduction = 0; //伤害减免

        protected float SkillLev = 1f;
        /// <summary>
        /// Filled from the target's maximum HP in setParams and scaled by heal2; it stays 1 until
        /// setParams loads it.
        /// </summary>
        protected float FriendMaxHp = 1f;

        /// <summary>
        /// Looks up both players and the skill object through the Battle3DManager singleton, copies
        /// the attributes each formula reads, derives SkillCoefficient from the hit data and then
        /// runs propertyCounter.
        /// </summary>
        public void setParams(int idPlayer, int idTarget, HurtData data)
        {
            Battle3DManager objBattle = Utils.Singleton<Battle3DManager>.getInstance();

            PlayerDataBase objPlayer = objBattle.PlayerDataMgr.getPlayerData(idPlayer);
            PlayerDataBase objTarget = objBattle.PlayerDataMgr.getPlayerData(idTarget);
            SkillDynamicObject objDynSkill = (Utils.Singleton<Battle3DManager>.getInstance()).SkillDynDataMgr.getSkillDynObj(data.uuidSkill);

            // The skill object is only checked for existence. If any lookup fails, the method
            // returns before writing any field, so values from an earlier call or the field
            // defaults stay in place.
            if (objPlayer == null || objTarget == null || objDynSkill == null) return;

            //主动加载双方的战斗属性
            //攻击方战斗属性
            this.AttackerDamage = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_ATK);
            this.AttackerCrit = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_CRIT);
            this.AttackerCritAddition = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_CRIT_ADDITION);
            this.AttackerCritHurtAddition = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_CRIT_HURT_ADDITION);
        	this.AttackerHitChance = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_RATING);
        	this.AttackerArmorPenetration = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_ARMOR_PENETRATION);
        	this.AttackerHitChanceAddition = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_RATING_ADDITION);
            this.AttackerHurtAddition = objPlayer.getAttribute<float>(HeroAttrType.HERO_ATTR_HURT_ADDITION);
            //被攻击方战斗属性
        	this.DefenderArmor = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_DEF);
            this.DefenderArmorAddition = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_DEF_ADDITION);
            this.DefenderAntiCrit = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_CRIT_RES);
            this.DefenderAntiCritAddition = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_CRIT_RES_ADDITION);
        	this.DefenderDodgeChance = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_DODGE);
        	this.DefenderDodgeChanceAddition = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_DODGE_ADDITION);
        	this.DefenderHurtReduction = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_HURT_REDUCTION);

            // Read from the target, not the attacker, so heal2 scales with the target's own
            // maximum HP.
            this.FriendMaxHp = objTarget.getAttribute<float>(HeroAttrType.HERO_ATTR_HP_MAX);


            this.SkillGrowupValue = data.fLevGrowupValue;
            this.SkillLev = data.nLev;
            // The coefficient grows linearly from level 1. A base of 1.2, growth of 0.1 and level
            // 3 give 1.2 + 0.1 × 2 = 1.4; at level 1 it is just the base.
            this.SkillCoefficient = data.fCoefficient + data.fLevGrowupValue * (data.nLev - 1f);

            // Must come after the attribute loads, because propertyCounter adds its bonuses to the
            // values just loaded; running it earlier would let those loads overwrite the bonuses.
            this.propertyCounter(objPlayer, objTarget);
        }

        /// <summary>
        /// 属性克制判定
        /// 属性克制关系：火克风；风克水；水克火
		///
		/// 克制方攻击：伤害提高15%，暴击额外系数提升50%
		/// 被克制方攻击：目标伤害减免15%
        /// </summary>
        private void propertyCounter(PlayerDataBase objPlayer, PlayerDataBase objTarget) {
            // bAtkCounter marks the attacker as the countering side and bHitCounter marks it as
            // the countered side. Equal elements, or any element outside fire, water and wind,
            // leave both false.
            bool bAtkCounter = false;
            bool bHitCounter = false;
            //属性克制判定
            if (objPlayer.ElementType == EHeroElementType.eFire)
            {
                if (objTarget.ElementType == EHeroElementType.eWind) {
                    bAtkCounter = true;
                } else if (objTarget.ElementType == EHeroElementType.eWater)
                {
                    bHitCounter = true;
                }
            }
            else if (objPlayer.ElementType == EHeroElementType.eWater)
            {
                if (objTarget.ElementType == EHeroElementType.eFire) {
                    bAtkCounter = true;
                } else if (objTarget.ElementType == EHeroElementType.eWind)
                {
                    bHitCounter = true;
                }
            }
            else if (objPlayer.ElementType == EHeroElementType.eWind) {
                if (objTarget.ElementType == EHeroElementType.eWater)
                {
                    bAtkCounter = true;
                }
                else if (objTarget.ElementType == EHeroElementType.eFire)
                {
                    bHitCounter = true;
                }
            }

            // Only one branch applies. Countering adds 0.5 to the crit multiplier and 0.15 to
            // finalTouch; being countered adds 0.15 to the target's reduction, so finalTouch falls
            // from 1.0 to 0.85 when there are no other modifiers.
            if (bAtkCounter) {
                AttackerCritHurtAddition += 0.5f;
                AttackerHurtAddition += 0.15f;
            } else if (bHitCounter) {
                DefenderHurtReduction += 0.15f;
            }
        }

        //命中系数判定
        public float hitChanceFactor() {
            // d is the target's dodge surplus over the attacker's hit rating, and p is the miss
            // chance; when d is 0 or less the miss chance stays at the 2% floor.
            float d = DefenderDodgeChance - AttackerHitChance;
            float p = 0.02f;
            if (d > 0) {
                float temp = 0;

                // The bands are continuous: each branch adds the full value of the lower bands
                // (0.03 at 100, 0.11 at 500, 0.16 at 1000, 0.61 at 10000) plus its own slope. For
                // d = 300 this gives 0.03 + 200 × 0.0002 = 0.07, plus 0.02, which is a 9% miss
                // chance.
                if (d <= 100) {
                    temp += d * 0.0003f;
                } else if (d <= 500) {
                    temp += 0.03f; //base on 100
                    temp += (d-100) * 0.0002f;//recalib

                } else if (d <= 1000) {
                    temp += 0.03f; //base on 100
                    temp += 0.08f; //base on 500     big value
                    temp += (d - 500) * 0.0001f;//recalib

                } else if (d <= 10000) {
                    temp += 0.03f; //base on 100
                    temp += 0.08f; //base on 500     big value
                    temp += 0.05f; //base on 1000
                    temp += (d - 1000) * 0.00005f;//recalib

                } else{
                    temp += 0.03f; //base on 100
                    temp += 0.08f; //base on 500     big value
                    temp += 0.05f; //base on 1000
                    temp += 0.45f; //base on 10000
                    temp += (d - 10000) * 0.00004f;//recalib
                }

                p = temp + 0.02f;
            }
            // Caps the miss chance at 80% and expresses it as a percent; the cap is reached at d =
            // 14250.
            p = Mathf.Min(p, 0.8f) * 100;

            // Random.Range with int arguments yields 0 to 99; a roll at or below p counts as a
            // miss and returns 0, otherwise the method returns 1.
            return (UnityEngine.Random.Range(0, 100) <= p ? 0.0f : 1f);
        }
        //护甲附加伤害系数(自己的防御攻击力减去敌人的攻击力作为变量，差值非常小，递增系数也变小然后，差值越大递减系数越大)
        public float defFactor() {
            // v is the target's armour left after the attacker's penetration fraction, minus the
            // attacker's attack. For example, armour 1000, penetration 0.2 and attack 500 give v =
            // 300.
            float v = DefenderArmor * (1.0f - AttackerArmorPenetration) - AttackerDamage;
            float result = 0f;
            float val = Mathf.Abs(v);
            // The same continuous banding is applied to |v|: 0.05 at 100, 0.08 at 200, 0.14 at
            // 500, 0.19 at 1000 and 0.35 at 5000. For v = 300 the result is 0.08 + 100 × 0.0002 =
            // 0.10.
            if (val <= 100)
            {
                result += val * 0.0005f;
            }
            else if (val <= 200)
            {
                result += 0.05f;
                result += (val - 100) * 0.0003f;
            }
            else if (val <= 500)
            {
                result += 0.05f;
                result += 0.03f;
                result += (val - 200) * 0.0002f;
            }
            else if (val <= 1000)
            {
                result += 0.05f;
                result += 0.03f;
                result += 0.06f;
                result += (val - 500) * 0.0001f;
            }
            else if (val <= 5000)
            {
                result += 0.05f;
                result += 0.03f;
                result += 0.06f;
                result += 0.05f;
                result += (val - 1000) * 0.00004f;
            }
            else
            {
                result += 0.05f;
                result += 0.03f;
                result += 0.06f;
                result += 0.05f;
                result += 0.16f;
                result += (val - 5000) * 0.00001f;
            }
            
            // A positive v (armour ahead) lowers the factor and a negative v raises it, clamped to
            // 0.3–1.5. v = 300 gives 0.9 and v = −300 gives 1.1; the 1.5 cap is reached at |v| =
            // 20000.
            return Mathf.Min(Mathf.Max(v>0 ? 1-result : 1+result, 0.3f), 1.5f);

        }
		
		
        /// <summary>
        /// Rolls a crit. d is crit minus the target's crit resistance. The chance is 2% when d is 0
        /// or less; it rises 0.03% per point up to 0.15 at d = 500, then 0.01% per point, capped at
        /// 85%. For d = 1000: 0.15 + 0.05 + 0.02 = 22%.
        /// </summary>
        public float critFactor() {
            float d = AttackerCrit - DefenderAntiCrit;
            float p = 0.02f;
            if (d > 0) {
                float temp = 0;

                if (d <= 500) {
                    temp += d * 0.0003f;
                } else {
                    temp += 0.15f; //base on 500
                    temp += (d - 500) * 0.0001f;//recalib
                }
                
                p = temp + 0.02f;
            }

            p = Mathf.Min(p, 0.85f)*100;
            // A crit returns 1.5 plus AttackerCritHurtAddition, so a countering attacker with no
            // other crit bonus gets 2.0; a non-crit returns 1.0.
            return (UnityEngine.Random.Range(0, 100) <= p ? 1.5f + AttackerCritHurtAddition : 1.0f);
        }
		
		
        /// <summary>
        /// 最终伤害需要额外提升或减免的计算
        /// 比如克制关系的计算这边算
        /// </summary>
        public float finalTouch() {
            // A countering attacker with no other modifiers gets 1.15. Nothing clamps the value,
            // so a large reduction can bring it to zero or below.
            return 1.0f + AttackerHurtAddition - DefenderHurtReduction;
        }

		//治疗系数判定
		public int heal1(float critFactor) {  //技能跳字
		    // The heal is attack × coefficient × the given crit multiplier, truncated toward zero
		    // and negated: attack 200, coefficient 1.5 and crit 1.5 give −450.
		    int r = -(int)(AttackerDamage * SkillCoefficient * critFactor);
		    return r;
		}

        public int heal2() {  //Buff跳字
            // The heal is a fraction of the target's maximum HP: max HP 3000 and coefficient 0.05
            // give −150.
            int r = -(int)(FriendMaxHp * SkillCoefficient);
            return r;
		}

		//计算伤害公式
		public float result(float factor) {
			//计算公式：最后伤害=（攻击方攻击*计算伤害系数）*防御系数*技能系数
			return AttackerDamage * factor * SkillCoefficient;
		}

    }
}
