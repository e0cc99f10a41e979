/*
 * Translates the numeric attribute IDs used in configuration into HeroAttrType values. The static
 * constructor fills the table once, before first use. toAttributeID looks an ID up and returns the
 * enum's integer value, or returns the input unchanged when the ID is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using HeroData;

namespace battleServer.database
{
    public class AttributeMap
    {
        public static Dictionary<int, HeroAttrType> _dictAttrs;

        static AttributeMap()
        {
            // IDs 14 to 19 are not listed, so toAttributeID returns them unchanged. Dictionary.Add
            // throws on a repeated key, so each ID may appear only once here.
            _dictAttrs = new Dictionary<int, HeroAttrType>();

            //基础属性
            _dictAttrs.Add(1, HeroAttrType.HERO_ATTR_HP_MAX);                  //生命值
            _dictAttrs.Add(2, HeroAttrType.HERO_ATTR_ATK);                      //攻击力
            _dictAttrs.Add(3, HeroAttrType.HERO_ATTR_DEF);                       //防御力
            _dictAttrs.Add(4, HeroAttrType.HERO_ATTR_CRIT);                       //暴击能力
            _dictAttrs.Add(5, HeroAttrType.HERO_ATTR_CRIT_RES);               //反暴能力
            _dictAttrs.Add(6, HeroAttrType.HERO_ATTR_RATING);                    //命中能力
            _dictAttrs.Add(7, HeroAttrType.HERO_ATTR_DODGE);                     //闪避能力

            //增加属性
            _dictAttrs.Add(8, HeroAttrType.HERO_ATTR_HP_MAX_ADDITION);      //生命值加成
            _dictAttrs.Add(9, HeroAttrType.HERO_ATTR_ATK_ADDITION);               //攻击力加成
            _dictAttrs.Add(10, HeroAttrType.HERO_ATTR_DEF_ADDITION);              //防御力加成
            _dictAttrs.Add(11, HeroAttrType.HERO_ATTR_CRIT_ADDITION);          //暴击能力加成
            _dictAttrs.Add(12, HeroAttrType.HERO_ATTR_CRIT_RES_ADDITION);           //反暴能力加成
            _dictAttrs.Add(13, HeroAttrType.HERO_ATTR_RATING_ADDITION);       //命中能力加成
            _dictAttrs.Add(20, HeroAttrType.HERO_ATTR_DODGE_ADDITION);           //闪避能力加成

            //乘算系数属性
            _dictAttrs.Add(21, HeroAttrType.HERO_ATTR_ARMOR_PENETRATION);      //护甲穿透
            _dictAttrs.Add(22, HeroAttrType.HERO_ATTR_CRIT_HURT_ADDITION);            //暴击伤害加成
            _dictAttrs.Add(23, HeroAttrType.HERO_ATTR_HURT_ADDITION);                       //伤害加成
            _dictAttrs.Add(24, HeroAttrType.HERO_ATTR_HURT_REDUCTION);                       //伤害减免

            //运行属性
            _dictAttrs.Add(25, HeroAttrType.HERO_ATTR_MOVE_SPEED);                            //移动速度
            _dictAttrs.Add(26, HeroAttrType.HERO_ATTR_ATTACK_SPEED);                     //攻击速度
        }

        /// <summary>
        /// For example, 2 returns (int)HERO_ATTR_ATK, while 15 returns 15. A caller cannot tell a
        /// passed-through ID from an enum value that happens to share the number.
        /// </summary>
        public static int toAttributeID(int nVal)
        {
            HeroAttrType eHeroAttrType = HeroAttrType.HERO_ATTR_BASE;
            if (_dictAttrs.TryGetValue(nVal, out eHeroAttrType))
            {
                return (int)eHeroAttrType;
            }
            else
            {
                return nVal;
            }
        }
    }
}
