/*
 * Shared battle constants, held as static int fields. PLAYER_ATTRIBUTE numbers 21 attributes in a
 * row, from STRENGTH at 0 to HP at 20, so each value can serve as an index into a 21-slot
 * attribute array. ELocalBattleMessageType gives the battle message kinds the codes 1001 to 1008.
 * Because the fields are static rather than const, none of them can be used as a switch case
 * label.
 */
using UnityEngine;

namespace battleBaseDefine
{
	//战斗属性类型，顺序有严格要求！！！和服务器定义相同。
	public class PLAYER_ATTRIBUTE
	{
        // 力量
        public static int STRENGTH = 0;
        // 敏捷
        public static int AGILITY = 1;
        // 智力
        public static int INTELLIGENCE = 2;
        // 生命
        public static int MAX_HP = 3;
        // 物攻
        public static int PHYSICAL_ATTACK = 4;
        // 魔攻
        public static int MAGIC_ATTACK = 5;
        // 物防
        public static int PHYSICAL_ARMOR = 6;
        // 魔防
        public static int MAGIC_RESISTANCE = 7;
        // 物理暴击,物理伤害*物理暴击*暴击伤害
        public static int PHYSICAL_CRIT = 8;
        // 法术暴击,法术伤害*法术暴击*暴击伤害
        public static int MAGIC_CRIT = 9;
        // 闪避
        public static int EVADE = 10;
        // 吸血
        public static int BLOOD_SUCK = 11;
        // 物理穿透，增加到伤害计算公式中
        public static int ARMOR_PENETRATION = 12;
        // 魔法穿透，增加到伤害计算公式中
        public static int MAGIC_PENETRATION = 13;
        // 生命再生,每隔1s回复
        public static int HP_RECOVERY = 14;
        // 移动速度
        public static int MOVE_SPEED = 15;
        // 攻击速度
        public static int ATTACK_SPEED = 16;
        // 附加物理伤害	在这个基础上进行计算
        public static int PHYSICAL_DAMAGE_EX = 17;
        // 附加魔法伤害	在这个基础上进行计算
        public static int MAGIC_DAMAGE_EX = 18;
        // 附加暴击伤害	在暴击系数上加上这个值
        public static int CRIT_DAMAGE_EX = 19;
        // 当前血量	服务端并不存储，服务端计算时，取当前玩家血量，如果大于maxhp，取maxhp 
        public static int HP = 20;
	}

	//战斗系统消息划分
	public class ELocalBattleMessageType
	{
        /// <summary>
        /// Codes run from 1001 to 1008 with no gaps or repeats, so each value stands for exactly
        /// one message kind.
        /// </summary>
        public static int eLevelMonsterTriggerInfo = 1001;	//副本怪物时间轴信息
        public static int eSkillAction = 1002;           		// 主角主动释放技能是服务器通知自身及其他玩家的消息、及服务器通知技能buff产生的仇视、updateHp等
        public static int eSkillDamage = 1003;           		//怪物被动触发技能通知目标使用特殊技能（技能伤害、bufff、debuff下发消息）
        public static int eSkillBuffAndDebuff = 1004;			//技能buff debuff下发消息
        public static int ePlayerInfo = 1005;					//玩家信息
        public static int ePlayerInfoUpdate = 1006;				//玩家信息部分更新
        public static int eChangeMainHero = 1007;				//主角更换
        public static int ePathSync = 1008;						//同步路径
	}
}
