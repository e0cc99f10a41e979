/*
 * Holds one parsed skill row, filled field by field by SkillBaseData.initialize; it has no
 * behaviour of its own.
 */
using UnityEngine;

namespace battleServer.database
{
    public class SkillDataItem
    {
        //------------------
        public int idSkillType;//技能ID
        //------------------
        public SkillAreaRule objRange;//释放区域
        //------------------
        public ETargetSelectType eStartTargetType; //首要目标类型
        /// <summary>
        /// Copied unchanged from the goal_need column.
        /// </summary>
        public int iGoalNeed;
        //------------------
        public ESKillTargetScopeType eTargetScopeType;//技能释放范围类型(length)
        //------------------
        public EColliderAreaAction eColliderAreaActionType;//范围攻击类型：突然触发，与施法同时
        /// <summary>
        /// Stored in seconds, converted from the configured milliseconds; fCDTime and fCastTime are
        /// converted the same way, while fSingTime and fSkillAnimTime are copied as configured.
        /// </summary>
        public float fColliderAreaActionTime; //技能作用范围(时间)
        //------------------
        public ESkillCastType eCastType;    //技能释放类型: 强制释放，主动释放，被动释放
        //------------------
        public float fCDTime;   //技能冷却时间
        public int nHPRequest;                  //消耗生命 (目前没有用到)
        //------------------
        public float fSingTime;                //单技读条时间(吟唱时间)
        //------------------
        public float fSkillAnimTime;            //技能动作时间(动作_持续时间)
        //------------------
        public ESkillIgnoreImmunityType eIgnoreMagicImmunityType;  //能否无视免疫:负面改变属性，负面状态变化，位移
        //------------------
        public bool bEffectOrder;               //效果顺序出现
        //------------------
        public int[] arrMagicEffect;        //指向效果数据表
        //------------------
        public bool bMoveInterruptCast;         //移动打断施法
        //------------------
        public int idSkillTypeExtra;            //附加技能
        public int nSkillExtraProbability;		//附加技能概率{1~100}[百分数]
        //------------------
        public SkillStageInfo objStageInfo;         //技能阶段
        //------------------
        public float fCastTime;      //引导时间
        //------------------
        public ESkillInterruptedType eInterruptedType;//打断敌方类型
        //------------------
    }
}
