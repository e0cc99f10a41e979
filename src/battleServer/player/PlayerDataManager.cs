/*
 * Keeps the battle's fighters (heroes and summons) keyed by player id, builds them from spawn hash
 * tables or summon parameters, and applies HP changes that arrive as battle events. initialize
 * must run first so the hurt, blood-suck and casting-interrupt handlers are subscribed to
 * BattleEventsManager. A dictionary stores the data while a parallel id list gives insertion-order
 * iteration; addPlayerData, removePlayerData and clear keep the two in step. Death by damage,
 * manual kill or expired summon lifetime each sets HP to zero, marks the fighter dead, deletes its
 * magic effects and raises PLAYER_DEAD. Camp scans then decide whether a single camp remains.
 */
using battleBaseDefine;
using battleServer.database;
using battleServer.skill;
using LitJson;
using System;
using System.Collections.Generic;
using UI.Controller;
using UnityEngine;

namespace battleServer.player
{
    /// <summary>
    /// 玩家数据管理器
    /// </summary>
    public class PlayerDataManager
    {
        /// <summary>
        /// Compared with Time.time differences in updateData, so the unit is seconds.
        /// </summary>
        private readonly float PLAYER_DATA_UPDATE_INTERVAL = 2.0f;    // 定时更新数据，检测英雄数据两秒刷新一次
        /// <summary>
        /// Time.time of the last full pass in updateData; because it starts at 0, no pass runs
        /// until game time reaches two seconds.
        /// </summary>
        private float _fPreviousUpdateTime = 0.0f;
        /// <summary>
        /// Primary store; addPlayerData keeps the first entry for an id and ignores later ones with
        /// the same id.
        /// </summary>
        private Dictionary<int, PlayerDataBase> _dictPlayersData = new Dictionary<int, PlayerDataBase>();
        /// <summary>
        /// Every loop indexes this list and then reads the dictionary with the indexer, so every id
        /// here must also be a dictionary key or the lookup throws KeyNotFoundException.
        /// </summary>
        private List<int> _listQuickTraversalAux = new List<int>();                                   // 用于快速遍历自身的辅助助手，其中保存玩家id
        /// <summary>
        /// Scratch list shared by isOnlyOneCampAliveLeft and getVictoryCamp, each of which clears
        /// it before scanning, so its contents are valid only until the next such call.
        /// </summary>
        private List<EUserCamp> _listCamp = new List<EUserCamp>(64);


        public List<PlayerDataBase> PlayerDatas
        {
            get
            {
                // A new list is built on each access. Adding to it or removing from it does not
                // change the manager, but the elements are the same objects. Order follows
                // dictionary enumeration, not the traversal id list.
                return new List<PlayerDataBase>(_dictPlayersData.Values);
            }
        }


        /// <summary>
        /// Must run before those events are raised; until then, damage, blood-suck and interrupt
        /// events do not reach this manager.
        /// </summary>
        public void initialize()
        {
            BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT, onPlayerHurtEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_BLOOD_SUCK, onPlayerBloodSuckEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, onInterruptPlayerCastingEventHandle);      // 打断玩家正在吟唱
        }

        public void setPlayerDamageType(int nElementsProp, PlayerDataBase objData)
        {
            // The int is cast directly, so it should match one of EHeroElementType's values; C#
            // stores any other int unchanged.
            objData.ElementType = (EHeroElementType)nElementsProp;
        }

        private void setPlayerDataAttribute(BattleHeroData objData, HeroData.DataHero data, HeroData.HeroAttrType eAttribute)
        {
            // Copies one attribute value from the config hero into the battle hero under the same
            // enum index.
            objData.setAttribute<float>((int)eAttribute, data.GetAttr(eAttribute));
        }

        public int GenerateHeroID()
        {
            return IDGenerator.idHeroGenerator();
        }

        /// <summary>
        /// Returns null when either hash table is absent. Otherwise it fills a BattleHeroData,
        /// creates its skills, registers it through addPlayerData and returns it. A missing key
        /// makes the Hashtable indexer return null, and the following ToString throws
        /// NullReferenceException; a non-numeric value makes Parse throw FormatException.
        /// </summary>
        public PlayerDataBase createHeroDataFromHashAttributes(PlayerSpawnInfo info, int idHero)
        {
            if (info.hashAttr == null || info.hashSkills == null)
            {
                return null;
            }

            // 实际的英雄数据
            BattleHeroData objHeroData = new BattleHeroData(idHero);
            // The spawn info's camp number is cast straight to EUserCamp.
            objHeroData.UserCamp = (EUserCamp)info.camp;
            objHeroData.idShape = info.idModel;
            objHeroData.heroType = info.heroType;

            // The level is fixed at 1 whatever the spawn info holds.
            objHeroData.Level = 1;

            // 英雄属性数据
            System.Collections.Hashtable tableAttributes = info.hashAttr;
            // Table keys are numeric strings, plus "cur_hp" for current HP. Each value goes
            // through ToString and float.Parse, which uses the current culture's number format.
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX, float.Parse(tableAttributes["1"].ToString()));              // 最大生命
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, float.Parse(tableAttributes["cur_hp"].ToString()));     // 当前生命
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATK, float.Parse(tableAttributes["2"].ToString()));                // 攻击力
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_DEF, float.Parse(tableAttributes["3"].ToString()));                // 防御力
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CRIT, float.Parse(tableAttributes["4"].ToString()));               // 暴击
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CRIT_RES, float.Parse(tableAttributes["5"].ToString()));           // 韧性
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_RATING, float.Parse(tableAttributes["6"].ToString()));             // 格挡
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_DODGE, float.Parse(tableAttributes["7"].ToString()));              // 闪避
            // Addition values are stored as fractions: for example, a table value of "15" becomes
            // 0.15.
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX_ADDITION, float.Parse(tableAttributes["8"].ToString()) / 100f);       // 生命加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATK_ADDITION, float.Parse(tableAttributes["9"].ToString()) / 100f);         // 攻击力加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_DEF_ADDITION, float.Parse(tableAttributes["10"].ToString()) / 100f);        // 防御力加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CRIT_ADDITION, float.Parse(tableAttributes["11"].ToString()) / 100f);       // 暴击加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CRIT_RES_ADDITION, float.Parse(tableAttributes["12"].ToString()) / 100f);   // 韧性加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_RATING_ADDITION, float.Parse(tableAttributes["13"].ToString()) / 100f);     // 格挡加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_DODGE_ADDITION, float.Parse(tableAttributes["20"].ToString()) / 100f);       // 闪避加成
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ARMOR_PENETRATION, float.Parse(tableAttributes["21"].ToString()) / 100f);        // 护甲穿透(%)
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CRIT_HURT_ADDITION, float.Parse(tableAttributes["22"].ToString()) / 100f);        // 暴击伤害
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HURT_ADDITION, float.Parse(tableAttributes["23"].ToString()) / 100f);         // 伤害增加(%)
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HURT_REDUCTION, float.Parse(tableAttributes["24"].ToString()) / 100f);        // 伤害减免(%)

            // Movement and attack speed are not read from the table; both always start at 1.0.
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_MOVE_SPEED, 1.0f);      // 移动速度
            objHeroData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_ATTACK_SPEED, 1.0f);    // 攻击速度

            setPlayerDamageType(int.Parse(tableAttributes["hero_prop"].ToString()), objHeroData);  // 设置攻击属性

            // 技能数据
            System.Collections.Hashtable tableSkills = info.hashSkills;

            // Slots 0 to 3 are read in order, and a skill id of 0 means an empty slot whose level
            // key is never read. Slot 0 is not passed to RegisterSkillDebuffType, slot 1 is passed
            // with true, and slots 2 and 3 are passed with false.
            int idSkill0 = int.Parse(tableSkills["skill0"].ToString());   // 技能ID，主动技能
            if (idSkill0 != 0)
            {
                int lvSkill0 = int.Parse(tableSkills["skillLv0"].ToString()); // 技能等级
                // The dynamic skill object is created with idHero as its owner, and its returned
                // id is stored on the hero.
                objHeroData.addSkill(Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.createSkillDynObject(idHero, idSkill0, lvSkill0));
            }

            int idSkill1 = int.Parse(tableSkills["skill1"].ToString());   // 技能ID，
            if (idSkill1 != 0)
            {
                int lvSkill = int.Parse(tableSkills["skillLv1"].ToString());  // 技能等级
                objHeroData.addSkill(Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.createSkillDynObject(idHero, idSkill1, lvSkill));

                // 英雄类型和技能类型绑定
                RegisterSkillDebuffType(info.heroType, idSkill1, true);
            }


            int idSkill2 = int.Parse(tableSkills["skill2"].ToString());   // 技能ID，
            if (idSkill2 != 0)
            {
                int lvSkill = int.Parse(tableSkills["skillLv2"].ToString());  // 技能等级
                objHeroData.addSkill(Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.createSkillDynObject(idHero, idSkill2, lvSkill));

                // 英雄类型和技能类型绑定
                RegisterSkillDebuffType(info.heroType, idSkill2, false);
            }
            int idSkill3 = int.Parse(tableSkills["skill3"].ToString());   // 技能ID，
            if (idSkill3 != 0)
            {
                int lvSkill = int.Parse(tableSkills["skillLv3"].ToString());  // 技能等级
                objHeroData.addSkill(Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.createSkillDynObject(idHero, idSkill3, lvSkill));

                // 英雄类型和技能类型绑定
                RegisterSkillDebuffType(info.heroType, idSkill3, false);
            }

            // The hero is registered only after every attribute and skill is set, so an exception
            // partway through leaves no entry in this manager, although skill objects already
            // created are not rolled back.
            objHeroData.setPseudoRandom();      // 设置伪随机函数
            addPlayerData(objHeroData);

            return objHeroData;
        }

        /// <summary>
        /// 英雄类型在客户端显示行为和技能类型客户端显示行为绑定的
        /// 使用反射对象的方式进行绑定, 客户端显示类型,依赖于具体一个表的存在,客户端效果表的存在
        /// 服务器模型显示类型,不依赖于表的存在, 但依赖目前已经定义好的模型显示行为类
        /// </summary>
        /// <param name="idHeroType"></param>
        /// <param name="skillType"></param>
        /// <param name="skillOrMagic"></param>
        private void RegisterSkillDebuffType(int idHeroType, int skillType, bool skillOrMagic)
        {
            // For each nonzero magic type of the skill, the effect config is looked up. Only
            // entries with a nonzero state type, or of cure type, get a behaviour class. That
            // class name comes from SkillBehaviourMgr2, keyed by the hero type and magic type as
            // strings.
            int[] magicArray = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.GetSkillMagicList(skillType);

            if (magicArray != null)
            {
                for (int i = 0; i < magicArray.Length; ++i)
                {
                    if (magicArray[i] != 0)
                    {
                        // 法术类型
                        int magicType = magicArray[i];
                        // 通过magicType 可以获得状态类型
                        MagicEffectDataItem item = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getMagicEffectDataByTypeID(magicType);

                        if (item != null)
                        {
                            if (item.idStateType != 0 || item.eMagicType == EMagicEffectType.eCure)
                            {
                                string templateClassName = Utils.Singleton<Battle3DManager>.getInstance().SkillBehaviourMgr2.GetTemplateClass(idHeroType.ToString(), magicArray[i].ToString());

                                if (!string.IsNullOrEmpty(templateClassName))
                                {
                                    // With throwOnError true, Type.GetType throws
                                    // TypeLoadException when no type of that name exists in the
                                    // calling assembly or mscorlib. An unmatched template name
                                    // therefore aborts hero creation rather than being skipped.
                                    Type classType = Type.GetType("battleClient.magicEffect." + templateClassName, true);

                                    // The binding is keyed by magic type id alone, not by hero
                                    // type.
                                    Utils.Singleton<Battle3DManager>.getInstance().MagicEffectMgr.registerMagicEffectBehaviourInterface(magicArray[i], classType);
                                }
                            }
                        }


                    }
                }
            }

        }

        // 召唤物体数据
        public BattleSummonedUnitData createSummonedUnitData(int idSummonedType, int idMaster, int nLev, int nWeaponLev,
                                                           int nAttrRatio, float fSurvivalTime, int nDamageRatio, int nMaxCount)
        {
            int idSummonedUUID = IDGenerator.idSummonedGenerator();
            BattleSummonedUnitData objSummonedData = new BattleSummonedUnitData(idSummonedUUID, idMaster);
            objSummonedData.Level = nLev;
            // If the master is not registered here, the summon keeps BattleSummonedUnitData's
            // default camp.
            if (_dictPlayersData.ContainsKey(idMaster))
            {
                objSummonedData.UserCamp = _dictPlayersData[idMaster].UserCamp;
            }
            objSummonedData.InheritedRatio = nAttrRatio;
            objSummonedData.SurvivalTime = fSurvivalTime;
            objSummonedData.DamageRatio = nDamageRatio;
            objSummonedData.MaxCount = nMaxCount;
            // Runs after InheritedRatio, SurvivalTime, DamageRatio and MaxCount are assigned, so
            // it sees the final values.
            objSummonedData.setInheritedAttributeValues();
            objSummonedData.setPseudoRandom();      // 设置伪随机函数

            addPlayerData(objSummonedData);
            // 添加召唤物技能
            HeroBaseConfig cfgHero = Utils.Singleton<ConfigDataMgr>.getInstance().HeroCfg;
            if (cfgHero != null)
            {
                // Integer division drops the last digit of the summon type to form the config key:
                // for example, 10023 / 10 = 1002.
                HeroBaseConfigItem cfgHeroItem = cfgHero.GetDataByKey(idSummonedType / 10);
                if (cfgHeroItem != null)
                {
                    // The bound of 1 means only "skill_0" is read.
                    for (int idSkill = 0; idSkill < 1; idSkill++)
                    {
                        int nSkillType = (int)cfgHeroItem["skill_" + idSkill];
                        // The summon's level doubles as the skill level, so a level of 0 creates
                        // no skill; a returned skill id of 0 is treated as a failed creation and
                        // is not added.
                        if (nSkillType != 0 && nLev != 0)
                        {
                            int nSkillUUID = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.createSkillDynObject(idSummonedUUID, nSkillType, nLev);
                            if (nSkillUUID != 0)
                            {
                                objSummonedData.addSkill(nSkillUUID);
                            }
                        }
                    }
                }
            }

            return objSummonedData;
        }

        /// <summary>
        /// A second add with the same idPlayer is silently ignored and the first data object is
        /// kept.
        /// </summary>
        public void addPlayerData(PlayerDataBase data)
        {
            if (!_dictPlayersData.ContainsKey(data.idPlayer))
            {
                _dictPlayersData[data.idPlayer] = data;
                _listQuickTraversalAux.Add(data.idPlayer);
            }
        }

        /// <summary>
        /// Returns the removed data, or null when the id is unknown. List.Remove scans linearly, so
        /// the cost grows with the number of players.
        /// </summary>
        public PlayerDataBase removePlayerData(int idPlayer)
        {
            PlayerDataBase retData = null;
            if (_dictPlayersData.ContainsKey(idPlayer))
            {
                retData = _dictPlayersData[idPlayer];
                _dictPlayersData.Remove(idPlayer);
                _listQuickTraversalAux.Remove(idPlayer);
            }
            return retData;
        }

        /// <summary>
        /// Only empties the two collections; the event handlers registered in initialize stay
        /// subscribed.
        /// </summary>
        public void clear()
        {
            _dictPlayersData.Clear();
            _listQuickTraversalAux.Clear();
        }

        public PlayerDataBase getPlayerData(int idPlayer)
        {
            PlayerDataBase retData = null;
            if (_dictPlayersData.TryGetValue(idPlayer, out retData))
            {
                return retData;
            }
            return null;
        }

        /// <summary>
        /// Appends matching ids in insertion order to refList without clearing it first, so ids the
        /// caller already put there stay. count counts only this call's additions, so nMax of 0 or
        /// less adds nothing; with nMax 2 and three matches, only the first two are added. Players
        /// whose canBeSelected is false are skipped before any other test, and a player type of
        /// eNone matches every type.
        /// </summary>
        public void getSameCampPlayerSet(EUserCamp eCamp, int nMax, EBattlePlayerType ePlayerType, ref List<int> refList,
                                         bool bExcludeDead = true)
        {
            int count = 0;
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];
                if (!data.canBeSelected())
                {
                    continue;
                }

                if ((data.UserCamp == eCamp) &&
                    (ePlayerType == EBattlePlayerType.eNone || data.PlayerType == ePlayerType) &&
                    (!bExcludeDead || !data.isDead()))
                {
                    if (count >= nMax)
                    {
                        break;
                    }
                    ++count;
                    refList.Add(idPlayer);
                }
            }
        }

        /// <summary>
        /// 获取不同阵营的玩家列表
        /// </summary>
        /// <param name="eCamp">EUserCamp.</param>
        /// <param name="nMax">Max.</param>
        /// <param name="ePlayerType">EBattlePlayerType.</param>
        /// <param name="refList">Reference list.</param>
        /// <param name="bExcludeDead">If set to <c>true</c> b exclude dead.</param>
        public void getDifferentCampPlayerSet(EUserCamp eCamp, int nMax, EBattlePlayerType ePlayerType, ref List<int> refList,
                                              bool bExcludeDead = true)
        {
            int count = 0;
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];
                if (!data.canBeSelected())
                {
                    continue;
                }

                if ((data.UserCamp != eCamp) &&
                    (ePlayerType == EBattlePlayerType.eNone || data.PlayerType == ePlayerType) &&
                    (!bExcludeDead || !data.isDead()))
                {
                    if (count >= nMax)
                    {
                        break;
                    }
                    ++count;
                    refList.Add(idPlayer);
                }
            }
        }

        /// <summary>
        /// Counts camp-1 heroes whether dead or alive and whether or not they can be selected.
        /// </summary>
        public int getHeroCount()
        {
            int nCount = 0;
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];
                if (data.UserCamp == EUserCamp.eCamp1 && data.PlayerType == EBattlePlayerType.eHero)
                {
                    ++nCount;
                }
            }
            return nCount;
        }
        /// <summary>
        /// Reads the owner from iData1, the target from iData2 and the damage from iData3. The
        /// result is clamped to the range 0 to max HP: for example, HP 50 with damage 80 gives
        /// Max(0, -30) = 0, and a damage of -20 on HP 90 gives 110, clamped to 100. Unknown or
        /// already-dead targets are ignored.
        /// </summary>
        public void onPlayerHurtEventHandle(BattleEventArgs args)
        {
            int idOwner = args.iData1;
            int idPlayer = args.iData2;
            int nHurtValue = args.iData3;
            int nHurtIconStyle = args.iData4;
            bool bShowComboValue = args.bData1;
            bool bShowWhiteText = args.bData2;

            if (_dictPlayersData.ContainsKey(idPlayer))
            {
                PlayerDataBase data = _dictPlayersData[idPlayer];
                if (data.isDead())
                {
                    return;
                }

                float fCurrHP = data.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP);
                float fHPMax = data.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX);

                fCurrHP = Mathf.Max(0, fCurrHP - nHurtValue);
                fCurrHP = Mathf.Min(fCurrHP, fHPMax);

                if (fCurrHP <= 0)
                {
                    // A true result cancels the death: HP is set to 1, so the death block below is
                    // skipped.
                    if (data.stateDeadPostProcess(idOwner, idPlayer))
                    {
                        // 如果死亡被打断,则还原HP
                        fCurrHP = 1.0f;
                    }
                }

                // HP is written and PLAYER_HP_UPDATE is raised before the death steps, so
                // listeners see the zero HP before PLAYER_DEAD.
                data.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, fCurrHP);

                // 通知UI更新玩家生命
                BattleEventArgs args1 = BattleEventArgs.GetOne();
                args1.iData1 = idPlayer;
                args1.fData1 = fCurrHP;
                args1.fData2 = fHPMax;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, args1);

                if (fCurrHP <= 0)
                {
                    data.setDead(true);
                    data.idSkillLastCast = 0;   // 玩家被杀死时打断技能吟唱

                    // 杀死玩家引用的法术效果都清空
                    SkillMagicEffectDataManager magicMgr = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
                    int[] nArrayMagicIDs = data.MagicEffectsArray;
                    for (int i = 0; i < nArrayMagicIDs.Length; ++i)
                    {
                        magicMgr.delDynMagicEffectObj(nArrayMagicIDs[i]);
                    }

                    // 除了游戏结束,通知玩家死亡切换摄像机
                    BattleEventArgs argsDead = BattleEventArgs.GetOne();
                    argsDead.iData1 = idPlayer;
                    BattleEventsManager.CallEvent(BattleEventID.PLAYER_DEAD, argsDead);

                    // Runs after setDead, so this player's death already counts; LAST_HIT fires
                    // only when exactly one camp is left afterwards.
                    if (isOnlyOneCampAliveLeft())
                    {
                        // 处理玩家播放被击到死的动作胜利动作
                        BattleEventArgs argsLastDead = BattleEventArgs.GetOne();
                        argsLastDead.iData1 = idPlayer;
                        BattleEventsManager.CallEvent(BattleEventID.LAST_HIT, argsLastDead);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a JSON object mapping each player id in the camp to its current HP, with both
        /// written as strings and HP in current-culture float format. The loop runs Count times and
        /// advances the dictionary enumerator by hand.
        /// </summary>
        public string getPlayersBlood(EUserCamp camp)
        {
            Dictionary<int, PlayerDataBase>.Enumerator it = _dictPlayersData.GetEnumerator();
            JSONObject jo = new JSONObject();
            for (int i = 0; i < _dictPlayersData.Count; ++i)
            {
                if (it.MoveNext())
                {
                    int id = it.Current.Key;
                    PlayerDataBase value = it.Current.Value;

                    if (value.UserCamp == camp)
                    {
                        float curHp = value.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP);
                        jo.AddField(id.ToString(), curHp.ToString());
                    }
                }
            }
            return jo.ToString();
        }

        /// <summary>
        /// Applies the same death steps as the hurt handler, but sets HP to 0 directly. It skips
        /// stateDeadPostProcess, so the death cannot be cancelled, and it skips the LAST_HIT check.
        /// Unknown or already-dead players are ignored.
        /// </summary>
        public void manualKillPlayer(int idPlayer)
        {
            if (_dictPlayersData.ContainsKey(idPlayer))
            {
                PlayerDataBase data = _dictPlayersData[idPlayer];
                if (data.isDead())
                {
                    return;
                }

                float fHPMax = data.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX);

                data.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, 0);

                // 通知UI更新玩家生命
                BattleEventArgs args1 = BattleEventArgs.GetOne();
                args1.iData1 = idPlayer;
                args1.fData1 = 0;
                args1.fData2 = fHPMax;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, args1);

                data.setDead(true);
                data.idSkillLastCast = 0;   // 玩家被杀死时打断技能吟唱

                // 杀死玩家引用的法术效果都清空
                SkillMagicEffectDataManager magicMgr = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
                int[] nArrayMagicIDs = data.MagicEffectsArray;
                for (int i = 0; i < nArrayMagicIDs.Length; ++i)
                {
                    magicMgr.delDynMagicEffectObj(nArrayMagicIDs[i]);
                }

                // 除了游戏结束,通知玩家死亡切换摄像机
                BattleEventArgs args = BattleEventArgs.GetOne();
                args.iData1 = idPlayer;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_DEAD, args);
            }
        }

        /// <summary>
        /// Adds iData2 to current HP, capped at max HP. Only the upper bound is applied, and the
        /// hurt handler's death steps are not run here.
        /// </summary>
        private void onPlayerBloodSuckEventHandle(BattleEventArgs args)
        {
            int idPlayer = args.iData1;
            int nSuckValue = args.iData2;
            if (_dictPlayersData.ContainsKey(idPlayer))
            {
                PlayerDataBase data = _dictPlayersData[idPlayer];
                if (data.isDead())
                {
                    return;
                }

                float fCurrHP = data.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP);
                float fHPMax = data.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX);
                fCurrHP = Mathf.Min(fCurrHP + nSuckValue, fHPMax);
                data.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, fCurrHP);

                // 通知UI更新玩家生命
                BattleEventArgs args1 = BattleEventArgs.GetOne();
                args1.iData1 = idPlayer;
                args1.fData1 = fCurrHP;
                args1.fData2 = fHPMax;

                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, args1);
            }
        }

        /// <summary>
        /// iData1 is the caster, and an idSkillLastCast of 0 means nothing is being cast. Magic
        /// effects are deleted by skill id only when that skill's config has a positive cast time.
        /// idSkillLastCast itself is left unchanged.
        /// </summary>
        private void onInterruptPlayerCastingEventHandle(BattleEventArgs args)
        {
            int nOwner = args.iData1;

            PlayerDataBase playerData = getPlayerData(nOwner);
            if (playerData != null)
            {
                int nSkillLastCast = playerData.idSkillLastCast;
                if (nSkillLastCast == 0)
                {
                    return;
                }
                SkillDynamicObject skillDynObj = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(nSkillLastCast);
                if (skillDynObj != null && skillDynObj.CfgData.fCastTime > 0)
                {
                    Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.delDynMagicEffectObjBySkillID(nSkillLastCast);
                }
            }
        }

        /// <summary>
        /// Summons and destructible units are skipped. A dead player still counts for its camp
        /// while it waits to revive. The result is true only for exactly one camp: for example, a
        /// living camp-1 hero and a dead camp-2 hero that is not waiting give [eCamp1], so true. No
        /// players, or all of them dead, gives zero camps, so false.
        /// </summary>
        public bool isOnlyOneCampAliveLeft()
        {
            _listCamp.Clear();                                          // 重用对象内存
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];
                // 召唤物及可摧毁物认为时leader的一部分
                if (data.PlayerType == EBattlePlayerType.eSummoned || data.PlayerType == EBattlePlayerType.eDestructable)
                {
                    continue;
                }

                EUserCamp eCamp = data.UserCamp;

                // 死亡并且不在重生等待中,死亡的玩家将被忽略
                if (!data.isWaitingResurgence() && data.isDead())
                {
                    continue;
                }

                if (!_listCamp.Contains(eCamp))
                {
                    _listCamp.Add(eCamp);
                }
            }
            // 只剩一个阵营存活
            if (_listCamp.Count == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same scan as isOnlyOneCampAliveLeft, but returns the remaining camp itself, or
        /// eNone when zero or several camps remain.
        /// </summary>
        public EUserCamp getVictoryCamp()
        {
            _listCamp.Clear();                                          // 重用对象内存
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];
                // 召唤物及可摧毁物认为时leader的一部分
                if (data.PlayerType == EBattlePlayerType.eSummoned || data.PlayerType == EBattlePlayerType.eDestructable)
                {
                    continue;
                }

                EUserCamp eCamp = data.UserCamp;

                // 死亡并且不在重生等待中,死亡的玩家将被忽略
                if (!data.isWaitingResurgence() && data.isDead())
                {
                    continue;
                }

                if (!_listCamp.Contains(eCamp))
                {
                    _listCamp.Add(eCamp);
                }
            }
            // 只剩一个阵营存活,则该阵营胜利
            if (_listCamp.Count == 1)
            {
                return _listCamp[0];
            }
            return EUserCamp.eNone;
        }

        /// <summary>
        /// For every hero, dead or alive in any camp, Battle3DManager chooses one skill id, and
        /// that skill enters cooldown. Only camp-1 heroes raise SKILL_ENTER_CD and pass the
        /// cooldown value, as a string, to the Lua "Battle3DWin:SkillEnterCD" call.
        /// </summary>
        public void StartAllSkillCD()
        {
            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];

                if (data.PlayerType == EBattlePlayerType.eHero)
                {
                    int nSkillUUID = Utils.Singleton<Battle3DManager>.getInstance().getPlayerSkillUUID(idPlayer);
                    SkillDynamicObject skillDyn = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(nSkillUUID);
                    if (skillDyn != null)
                    {
                        float fConsume = skillDyn.enterCoolingDown();

                        // 冷却时间通知UI界面玩家自身的CD
                        if (data.UserCamp == EUserCamp.eCamp1)
                        {
                            BattleEventArgs args = BattleEventArgs.GetOne();
                            args.skillDyn = skillDyn;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_ENTER_CD, args);

                            UIManager.CallLuaFuncParam("Battle3DWin:SkillEnterCD", fConsume.ToString(), nSkillUUID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Meant to be called repeatedly; a pass runs only once at least two seconds have passed
        /// since the last pass: for example, with the last pass at 10.0, a call at 11.5 returns at
        /// once and a call at 12.0 runs. In a pass, only summons whose survival time has run out
        /// are changed.
        /// </summary>
        public void updateData()
        {
            // 定时更新种群中的数据
            if (Time.time - _fPreviousUpdateTime < PLAYER_DATA_UPDATE_INTERVAL)
            {
                return;
            }
            _fPreviousUpdateTime = Time.time;

            PlayerDataBase data = null;
            for (int i = 0; i < _listQuickTraversalAux.Count; ++i)
            {
                int idPlayer = _listQuickTraversalAux[i];
                data = _dictPlayersData[idPlayer];

                // Dead fighters are skipped here.
                if (data.isDead())
                {
                    continue;
                }

                // The survival-time check runs only for summons (BattleSummonedUnitData).
                BattleSummonedUnitData summonedData = data as BattleSummonedUnitData;
                // 死亡的玩家,不需要更新活着时的其它信息
                if (summonedData != null && !summonedData.isDead())
                {
                    // 检查存活时间是否已经过去
                    if (summonedData.isSurvivalTimeRunOut())
                    {
                        // 寿命过了之后,标记其状态为死亡
                        summonedData.setDead(true);
                        // The summon is marked dead, its HP set to 0, its magic effects deleted
                        // and PLAYER_DEAD raised. No PLAYER_HP_UPDATE event or LAST_HIT check
                        // happens on this path.
                        summonedData.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, 0);

                        // 杀死玩家引用的法术效果都清空
                        int[] magicEffectsArray = summonedData.MagicEffectsArray;
                        for (int k = 0; k < magicEffectsArray.Length; ++k)
                        {
                            Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.delDynMagicEffectObj(magicEffectsArray[k]);
                        }

                        BattleEventArgs args = BattleEventArgs.GetOne();
                        args.iData1 = summonedData.idPlayer;
                        BattleEventsManager.CallEvent(BattleEventID.PLAYER_DEAD, args);
                    }
                }
            }
        }
    }
}
