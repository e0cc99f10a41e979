namespace battleBaseDefine
{
    /// <summary>
    /// Ids used as keys in BattleEventsManager. Fields are static and not readonly, so they can be
    /// reassigned; 47 is not used.
    /// </summary>
    public class BattleEventID
    {
        /// <summary>
        /// 技能开始
        /// </summary>
        public static uint SKILL_START = 1;
        /// <summary>
        /// 技能咏唱开始
        /// </summary>
        public static uint SKILL_SING_START = 2;
        /// <summary>
        /// 技能咏唱结束
        /// </summary>
        public static uint SKILL_SING_END = 3;
        /// <summary>
        /// 技能施法开始
        /// </summary>
        public static uint SKILL_CAST_START = 4;
        /// <summary>
        /// 技能施法结束
        /// </summary>
        public static uint SKILL_CAST_END = 5;
        /// <summary>
        /// 技能飞行开始
        /// </summary>
        public static uint SKILL_TRAJ_START = 6;
        /// <summary>
        /// 技能飞行结束
        /// </summary>
        public static uint SKILL_TRAJ_END = 7;
        /// <summary>
        /// 技能结束
        /// </summary>
        public static uint SKILL_END = 8;
        /// <summary>
        /// 技能被打断
        /// </summary>
        public static uint SKILL_INTERRUPT = 9;
        /// <summary>
        /// 技能打中目标
        /// </summary>
        public static uint SKILL_HIT_TARGET = 10;
        /// <summary>
        /// 手动选择技能目标
        /// </summary>
        public static uint MANUALLY_SELECT_TARGET = 11;
        /// <summary>
        /// 玩家受伤
        /// </summary>
        public static uint PLAYER_HURT = 12;
        /// <summary>
        /// 玩家实际被伤害
        /// </summary>
        public static uint PLAYER_REAL_HURT = 13;
        /// <summary>
        /// 玩家受伤时闪避
        /// </summary>
        public static uint PLAYER_DODGE_ATTACK = 14;
        /// <summary>
        /// 玩家生命值改变
        /// </summary>
        public static uint PLAYER_HP_UPDATE = 15;
        /// <summary>
        /// 玩家吸血
        /// </summary>
        public static uint PLAYER_BLOOD_SUCK = 16;
        /// <summary>
        ///玩家玩家死亡
        /// </summary>
        public static uint PLAYER_DEAD = 17;
        /// <summary>
        /// 金币掉落
        /// </summary>
        public static uint GOLD_DROP = 18;
        /// <summary>
        /// 宝箱掉落
        /// </summary>
        public static uint TREASURE_CHEST_DROP = 19;
        /// <summary>
        /// 自动战斗开关
        /// </summary>
        public static uint AUTO_BATTLE_SWITCH = 20;
        /// <summary>
        /// 攻速变化
        /// </summary>
        public static uint ATTACK_SPEED_UPDATE = 21;
        /// <summary>
        /// 移速变化
        /// </summary>
        public static uint MOVE_SPEED_UPDATE = 22;
        /// <summary>
        /// 最后一击
        /// </summary>
        public static uint LAST_HIT = 23;
        /// <summary>
        /// 打断施法
        /// </summary>
        public static uint INTERRUPT_PLAYER_CASTING = 24;
        /// <summary>
        /// 战斗结束
        /// </summary>
        public static uint BATTLE_END = 25;
        /// <summary>
        /// 预加载完成
        /// </summary>
        public static uint PRELOAD_COMPLETE = 26;
        /// <summary>
        /// 玩家复活
        /// </summary>
        public static uint PLAYER_RESURRECTION = 27;
        /// <summary>
        /// 玩家受攻击免疫
        /// </summary>
        public static uint PLAYER_HURT_IMMUNITY = 28;
        /// <summary>
        /// 自动释放技能开关
        /// </summary>
        public static uint AUTO_RELEASE_SKILL_SWITCH = 29;

        /// <summary>
        /// 请求技能开始
        /// </summary>
        public static uint SKILL_START_REQUEST = 30;

        /// <summary>
        /// 请求步骤-技能开始前摇
        /// </summary>
        public static uint SKILL_SING_REQUEST = 31;

        /// <summary>
        /// 请求步骤-技能进入播放
        /// </summary>
        public static uint SKILL_CAST_REQUEST = 32;
        /// <summary>
        /// 请求步骤-技能进入轨迹
        /// </summary>
        public static uint SKILL_TRAJECT_REQUEST = 33;

        /// <summary>
        /// 请求步骤-技能被目标释放结束
        /// </summary>
        public static uint SKILL_END_REQUEST = 34;

        /// <summary>
        /// 请求步骤-技能命中一个目标
        /// </summary>
        public static uint SKILL_ADD_HIT_TARGET_REQUEST = 35;

        /// <summary>
        /// 请求步骤-技能取消一个命中目标
        /// </summary>
        public static uint SKILL_REMOVE_HIT_TARGET_REQUEST = 36;

        /// <summary>
        /// 请求步骤-技能被沉默
        /// </summary>
        public static uint SKILL_SILENCED_REQUEST = 37;

        /// <summary>
        /// 玩家变身使用于自己的玩家,实际静态来自PlayerTransformDataSyn数据结构
        /// </summary>
        public static uint PLAYER_TRANSFORM_SYN = 38;
        /// <summary>
        /// 施法期使用技能栏允许拖动
        /// </summary>
        public static uint SKILL_TOUCH_OPEN = 39;
        /// <summary>
        /// 施法期使用技能栏禁止拖动
        /// </summary>
        public static uint SKILL_TOUCH_CLOSE = 40;
        /// <summary>
        /// CD计时开始
        /// </summary>
        public static uint SKILL_ENTER_CD = 41;
        /// <summary>
        /// 增加魔法效果
        /// </summary>
        public static uint ADD_MAGIC_EFFECT = 42;
        /// <summary>
        /// 删除魔法效果
        /// </summary>
        public static uint DEL_MAGIC_EFFECT = 43;

        /// <summary>
        /// 技能击杀
        /// </summary>
        public static uint PLAYER_SLASH_KILL = 44;

        /// <summary>
        /// 玩家血量小于某一百分比的时候的警告事件
        /// </summary>
        public static uint PLAYER_HP_WARNING = 45;

        /// <summary>
        /// 镜头震动事件
        /// </summary>
        public static uint CAMERA_SHAKE = 46;

        /// <summary>
        /// 全怪物都死亡了
        /// </summary>
        public static uint ALL_MONSTER_DEAD = 48;
        /// <summary>
        /// 仇恨链改变了
        /// </summary>
        public static uint THREAT_LINK = 49;

        /// <summary>
        /// 错误信息提示
        /// </summary>
        public static uint ERROR_MESSAGE = 50;
        /// <summary>
        /// 显示技能范围区域
        /// </summary>
        public static uint SHOW_SKILL_RANG_AREA = 51;

        /// <summary>
        /// 杀死全部
        /// </summary>
        public static uint BATTLE_KILL_ALL = 52;
    }
}
