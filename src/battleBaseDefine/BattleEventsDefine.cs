/*
 * Static hub of named battle events covering scene loading, unit creation, main-hero switching,
 * joystick input and battle timing. Each event has a delegate type, a static member holding the
 * subscribers and a fire method. Listeners subscribe to the static member, and the fire method
 * calls all of them synchronously in subscription order, passing its arguments through unchanged.
 * Nothing is queued here, unlike the id-based BattleEventsManager. If one listener throws, later
 * listeners are skipped and the exception reaches whoever called the fire method.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;
using EventManager;
using static EventManager.DelegateType;

namespace battleBaseDefine
{
    public class BattleEventsDefine
    {
        /// <summary>
        /// 服务器下发的默认随机种子
        /// </summary>
        public delegate void golableRandomseedDelegate(int nRandomseed);
        /// <summary>
        /// Listeners receive IDGenerator.sRandomSeed, not a value passed to the fire method.
        /// </summary>
        public static event golableRandomseedDelegate onBattleRandomSeedEvent;
        public static void fireBattleRandomseedEvent()
        {
            // The null test makes firing with no subscribers a no-op, since invoking a null
            // delegate throws NullReferenceException; every fire method in this class repeats it.
            if (null != onBattleRandomSeedEvent)
                onBattleRandomSeedEvent(IDGenerator.sRandomSeed);
        }

        /// <summary>
        /// 战斗场景加载完成
        /// </summary>
        public delegate void onBattleSceneLoadedComplete();
        /// <summary>
        /// A public delegate field rather than an event, so any code can invoke it directly or
        /// replace all subscribers with one assignment; += and -= work as they do for events.
        /// </summary>
        public static onBattleSceneLoadedComplete onBattleSceneLoadedCompleteEvent;
        public static void fireSceneLoadCompleteEvent()
        {
            if (null != onBattleSceneLoadedCompleteEvent)
                onBattleSceneLoadedCompleteEvent();
        }
        /// <summary>
        /// 封面战斗界面创建完毕
        /// </summary>
        public delegate void onBattleMainWinCreateDelegate();
        /// <summary>
        /// Static events keep strong references to their subscribers, so an object that subscribes
        /// stays reachable until it unsubscribes with -=.
        /// </summary>
        public static event onBattleMainWinCreateDelegate onBattleMainWinCreateDelegateEvent;
        public static void fireBattleMainWinCreateEvent()
        {
            if (null != onBattleMainWinCreateDelegateEvent)
                onBattleMainWinCreateDelegateEvent();
        }

        /// <summary>
        /// 创建玩家英雄战完毕
        /// </summary>
        public delegate void createHerosCompleteDelegate();
        public static event createHerosCompleteDelegate onHerosCreateComplete;
        public static void fireCreateHerosCompleteEvent()
        {
            if (null != onHerosCreateComplete)
                onHerosCreateComplete();
        }

        /// <summary>
        /// 战斗场景播放开场动画开始或显示
        /// </summary>
        public delegate void battleSceneStartAnimationPlay(EBattleSceneAnimationEvent eAnimationEvent);
        public static event battleSceneStartAnimationPlay onBattleSceneStartAnimationPlayEvent;
        /// <summary>
        /// One event carries every animation phase, and listeners tell the phases apart by the
        /// EBattleSceneAnimationEvent value.
        /// </summary>
        public static void firebattleSceneStartAnimationPlayEvent(EBattleSceneAnimationEvent eAnimationEvent)
        {
            if (null != onBattleSceneStartAnimationPlayEvent)
                onBattleSceneStartAnimationPlayEvent(eAnimationEvent);
        }

        /// <summary>
        /// 将玩家的模型及对应的武器特效，进行预加载
        /// </summary>
        public delegate void delegatePreloadBattlePlayerModel(int idPlayer, int idShape, int nWeaponLev);
        public static event delegatePreloadBattlePlayerModel onPreloadBattlePlayerModelEvent;
        /// <summary>
        /// Forwards the player id, shape id and weapon level; no loading happens in this method,
        /// only in subscribers.
        /// </summary>
        public static void firePreloadBattlePlayerModelEvent(int idPlayer, int idShape, int nWeaponLev)
        {
            if (null != onPreloadBattlePlayerModelEvent)
                onPreloadBattlePlayerModelEvent(idPlayer, idShape, nWeaponLev );

        }

        /// <summary>
        /// 将玩家战斗技能的相关资源进行预加载
        /// </summary>
        public delegate void delegatePreloadBattleSkillsEffect();
        public static event delegatePreloadBattleSkillsEffect onPreloadBattleSkillsEffectEvent;
        public static void firePreloadBattleSkillsEffectEvent()
        {
            if (null != onPreloadBattleSkillsEffectEvent)
                onPreloadBattleSkillsEffectEvent();

        }
        /// <summary>
        /// 战斗开始
        /// </summary>
        public delegate void battleStart();
        /// <summary>
        /// Declared as an event, so outside classes can only add or remove handlers, and only this
        /// class invokes it, through fireBattleStartEvent.
        /// </summary>
        public static event battleStart onBattleStartEvent;
        public static void fireBattleStartEvent()
        {
            if (null != onBattleStartEvent)
                onBattleStartEvent();
        }

        /// <summary>
        /// 战斗超时
        /// </summary>
        public delegate void battleTimeoutEndDelegate();
        public static event battleTimeoutEndDelegate onBattleTimeoutEvent;
        public static void fireBattleTimeoutEvent()
        {
            if (null != onBattleTimeoutEvent)
                onBattleTimeoutEvent();
        }
        /// <summary>
        /// 在对英雄进行创建时
        /// </summary>
        public delegate void createPlayerGameObjectDelegate(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount);
        /// <summary>
        /// createPlayerGameObjectDelegate is shared by eight creation events, for heroes, copy
        /// monsters, destructables, arena opponents, tower monsters, summoned units, monster gods
        /// and test monsters; each keeps its own subscriber list and fire method.
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateHerosEvent;
        /// <summary>
        /// nCurCount and nMaxCount are forwarded without range checks, so listeners see whatever
        /// progress numbers the caller supplies.
        /// </summary>
        public static void fireCreateHerosEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateHerosEvent)
                onCreateHerosEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对副本怪物进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateCopyMonstersEvent;
        /// <summary>
        /// Subscribers to the hero creation event are not called here; each unit kind fires only
        /// its own list.
        /// </summary>
        public static void fireCreateCopyMonstersEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateCopyMonstersEvent)
                onCreateCopyMonstersEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对可破坏物进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateDetructableEvent;
        public static void fireCreateDetructableEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateDetructableEvent)
                onCreateDetructableEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对竞技场对手英雄进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateArenaOpponentHerosEvent;
        public static void fireCreateArenaOpponentHerosEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateArenaOpponentHerosEvent)
                onCreateArenaOpponentHerosEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对塔防怪物进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateTowerMonstersEvent;
        public static void fireCreateTowerMonstersEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateTowerMonstersEvent)
                onCreateTowerMonstersEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对召唤单位进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateSummonedUnitEvent;
        public static void fireCreateSummonedUnitEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateSummonedUnitEvent)
                onCreateSummonedUnitEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对召唤怪神单位进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateMonsterGodUnitEvent;
        public static void fireCreateMonsterGodUnitEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateMonsterGodUnitEvent)
                onCreateMonsterGodUnitEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 在对测试怪物进行创建时
        /// </summary>
        public static event createPlayerGameObjectDelegate onCreateTestMonstersEvent;
        public static void fireCreateTestMonstersEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount)
        {
            if (null != onCreateTestMonstersEvent)
                onCreateTestMonstersEvent(data, nCurCount, nMaxCount);
        }

        /// <summary>
        /// 插入战斗英雄时
        /// </summary>
        public delegate void insertHeroDelegate(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount, Transform tfDefault);
        public static event insertHeroDelegate onInsertHeroEvent;
        /// <summary>
        /// Takes the same arguments as the creation events plus a default Transform, all forwarded
        /// unchecked.
        /// </summary>
        public static void fireInsertHeroEvent(battleServer.player.PlayerDataBase data, int nCurCount, int nMaxCount, Transform tfDefault)
        {
            if (null != onInsertHeroEvent)
                onInsertHeroEvent(data, nCurCount, nMaxCount, tfDefault);
        }

        /// <summary>
        /// 切换主角
        /// </summary>
        public delegate void switchMainHero(int idOldMainHero, int idNewMainHero);
        public static event switchMainHero onSwitchMainHeroEvent;
        /// <summary>
        /// Listeners receive the old main-hero id first and the new one second.
        /// </summary>
        public static void fireSwitchMainHeroEvent(int idOldMainHero, int idNewMainHero)
        {
            if (null != onSwitchMainHeroEvent)
                onSwitchMainHeroEvent(idOldMainHero, idNewMainHero);
        }

        /// <summary>
        /// 摇杆控制主角移动
        /// </summary>
        public delegate void mainHeroMoveDelegate(Transform tf);
        public static event mainHeroMoveDelegate onMainHeroMoveEvent;
        /// <summary>
        /// tf defaults to null, so a call with no argument still raises the event and listeners get
        /// a null Transform.
        /// </summary>
        public static void fireMainHeroMoveEvent( Transform tf = null)
        {
            if (null != onMainHeroMoveEvent)
                onMainHeroMoveEvent(tf);
        }

        /// <summary>
        /// 怪神技能动画播放结束
        /// </summary>
        public delegate void monsterGodSkillAnimationEnd(int UUIDSkill, int idPlayer);
        public static event monsterGodSkillAnimationEnd onMonsterGodSkillAnimationEndEvent;
        /// <summary>
        /// Arguments are passed in the order skill UUID, then player id.
        /// </summary>
        public static void fireMonsterGodSkillAnimationEndEvent(int UUIDSkill, int idPlayer)
        {
            if (null != onMonsterGodSkillAnimationEndEvent)
                onMonsterGodSkillAnimationEndEvent(UUIDSkill, idPlayer);
        }

        /// <summary>
        /// 队长技能
        /// </summary>
        public delegate void delegateLeaderSkill();
        public static event delegateLeaderSkill onLeaderSkillEvent;
        public static void fireLeaderSkillEvent()
        {
            if (null != onLeaderSkillEvent)
                onLeaderSkillEvent();
        }

        /// <summary>
        /// 计时器
        /// </summary>
        public delegate void delegateBattleTimeUpdate(float fBattleTime);
        public static event delegateBattleTimeUpdate onBattleTimeUpdateEvent;
        /// <summary>
        /// Subscribers get the time value exactly as given; clearTimeUpdateEvent below can drop
        /// them all at once.
        /// </summary>
        public static void fireBattleTimeUpdateEvent(float fBattleTime)
        {
            if (null != onBattleTimeUpdateEvent)
                onBattleTimeUpdateEvent(fBattleTime);
        }

        /// <summary>
        /// The event can be set to null only inside the declaring class; doing so removes every
        /// time-update listener at once, which outside code cannot do through += and -=.
        /// </summary>
        public static void clearTimeUpdateEvent()
        {
            onBattleTimeUpdateEvent = null;
        }

        /// <summary>
        /// 摇杆摸到按钮-隐藏
        /// </summary>
        public delegate void delegateJoyStick();
        /// <summary>
        /// delegateJoyStick is shared by the touch-start and touch-up events, which keep separate
        /// subscriber lists.
        /// </summary>
        public static event delegateJoyStick onJoyStickTouchStartEvent;
        public static void fireJoyStickTouchStartEvent()
        {
            if (null != onJoyStickTouchStartEvent)
                onJoyStickTouchStartEvent();
        }

        /// <summary>
        /// 摇杆脱手-显示
        /// </summary>
        public static event delegateJoyStick onJoyStickTouchUpEvent;
        public static void fireJoyStickTouchUpEvent()
        {
            if (null != onJoyStickTouchUpEvent)
                onJoyStickTouchUpEvent();
        }

        /// <summary>
        /// 摇杆显隐控制
        /// </summary>
        public delegate void delegateJoyStickVisualCtrl(bool bVisual);
        public static event delegateJoyStickVisualCtrl onJoyStickVisualCtrl;
        /// <summary>
        /// Both true and false go to the same subscribers, which must branch on bVisual.
        /// </summary>
        public static void fireJoyStickVisualCtrlEvent(bool bVisual)
        {
            if (null != onJoyStickVisualCtrl)
                onJoyStickVisualCtrl(bVisual);
        }

        #region List
        /// <summary>
        /// 技能按钮组合列表技能被选择
        /// </summary>
        public delegate void delegateSkillButtonComboClick(int idSkill);
        public static event delegateSkillButtonComboClick onSkillButtonComboClickEvent;
        /// <summary>
        /// Forwards the chosen skill id as given.
        /// </summary>
        public static void fireSkillButtonComboClickEvent(int idSkill)
        {
            if (null != onSkillButtonComboClickEvent)
                onSkillButtonComboClickEvent(idSkill);
        }
        #endregion


        #region 动态技能触发之脱手技能
        public delegate void dynamicMagicEffectDelegate(battleServer.skill.SkillDynamicMagicEffectObject effectInfo);
        #endregion

        #region 经验掉落数额
        public delegate void battleExpDropoutDelegate(int idPlayer, uint nExp);
        /// <summary>
        /// Also a plain public field rather than an event, like the scene-loaded callback.
        /// </summary>
        public static battleExpDropoutDelegate onBattleExpDropoutEvent;
        /// <summary>
        /// nAmount is passed on as the delegate's nExp parameter.
        /// </summary>
        public static void fireBattleExpDropoutEvent(int idPlayer, uint nAmount)
        {
            if (null != onBattleExpDropoutEvent)
                onBattleExpDropoutEvent(idPlayer, nAmount);

        }
        #endregion
    }
}
