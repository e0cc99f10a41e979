/*
 * Holds one fighter's battle state: identity, camp, skill ids, an int-keyed Hashtable of
 * attributes, and the ids of the dynamic magic effects currently on it. Blocked actions are a
 * bitmask of EBattlePlayerOrder flags with a reference count per flag, so addInvalidOrder and
 * delInvalidOrder must be called in pairs; setting or clearing the attack bits raises
 * SKILL_SILENCED_REQUEST for the affected skills. Damage handling (hurtImmunity, hurtSuck,
 * stateHurtPostProcess) and the death hooks walk the effect list in insertion order. Effect and
 * skill ids are looked up through managers on the Battle3DManager singleton, and the constructor
 * also registers the player with its threat data manager, so that singleton must exist before any
 * instance is built.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battlebase;
using battleBaseDefine;
using battleServer.database;
using battleServer.skill;

namespace battleServer.player
{
    public class PlayerDataBase
    {
        protected string _uuidDB = "0";
        protected string _strName = "";
		protected string _strHeadTextureName="";
        protected int _nLevel = 1;
        protected bool _bVisible = true;
        public static int MAX_SKILL_BUFFER_COUNT = 3;
        protected List<int> _listSkills = new List<int>();
        protected int[] _arrSkillReady = new int[MAX_SKILL_BUFFER_COUNT];
        /// <summary>
        /// Ids of dynamic magic effects on this fighter, kept unique because addDynEffect skips
        /// duplicates; each id is looked up through MagicEffectDataMgr whenever it is used.
        /// </summary>
        private List<int> _listDynMagicEffects = new List<int>();
        /// <summary>
        /// Reference count per single EBattlePlayerOrder flag. When several effects block the same
        /// action, its bit in _nInvalidOrder stays set until the last of them is removed.
        /// </summary>
        private Dictionary<int, int> _dictInvalidOrdersRefCount = new Dictionary<int, int>();
        public float _fScale = 1;
        protected EBattlePlayerType _eType;
        protected EUserCamp _eCamp;
        protected int _idPlayer;
        protected int _idShape;
        protected int _idHeroType;
        protected int _nWeaponLev;
        protected ESkillDamageType _eDamageType;
        EPlayerAnimState _eAnimState;
        /// <summary>
        /// Attribute store keyed by boxed int ids; the HeroAttrType overloads cast to int, so both
        /// overload families read and write the same entries.
        /// </summary>
        protected Hashtable _hashAttributes;
        protected Transform _tf;
        /// <summary>
        /// Bitmask of currently blocked EBattlePlayerOrder flags; a set bit makes the matching can*
        /// check return false.
        /// </summary>
        int _nInvalidOrder;
        protected EPropType _ePropType = EPropType.eAttack;
        /// <summary>
        /// Replaced with a new instance on every checkDodgeProbability call, so no state from an
        /// earlier check is kept.
        /// </summary>
        protected PseudoRandom _dodgeProbability;
        protected PseudoRandom _CritProbability;
        protected float _fDOTHurtRatio = 1;
        protected int _idSkillLastCast;
        protected int _idSkillAttempt;
        protected int _idTarget = 0;
        protected bool _bDead;
        protected bool _bImmuneCtrl;

        #region accessor
        public int idPlayer
        {
            get
            {
                return _idPlayer;
            }
        }
        public EBattlePlayerType PlayerType
        {
            get
            {
                return _eType;
            }
        }
        public EUserCamp UserCamp
        {
            get
            {
                return _eCamp;
            }
            set
            {
                _eCamp = value;
            }
        }
        public string Name
        {
            get
            {
                return _strName;
            }
            set
            {
                _strName = value;
            }
        }
		
		public string HeadTexture
		{
			get
			{
				return _strHeadTextureName;
			}
			set
			{
				_strHeadTextureName = value;
			}
		}

        public int idShape
        {
            get
            {
                return _idShape;
            }
            set
            {
                _idShape = value;
            }
        }

        public int heroType
        {
            get
            {
                return _idHeroType;
            }
            set
            {
                _idHeroType = value;
            }
        }

        public int Level
        {
            get
            {
                return _nLevel;
            }
            set
            {
                _nLevel = value;
            }
        }

        /// <summary>
        /// Enumerates the live list, so calling addSkill while an enumeration is in progress makes
        /// the next MoveNext throw InvalidOperationException.
        /// </summary>
        public IEnumerator EnumeratorSkill
        {
            get
            {
                return _listSkills.GetEnumerator();
            }
        }

        /// <summary>
        /// Returns the live list itself. Adding through it bypasses the duplicate check and the
        /// re-sort done in addSkill.
        /// </summary>
        public List<int> SkillList
        {
            get
            {
                return _listSkills;
            }
        }
		
		
        public Transform TransformData
        {
            get
            {
                return _tf;
            }
            set
            {
                _tf = value;
            }
        }

        public Transform TransformLookAt
        {
			get;
			set;
        }

        public int InvalidOrder
        {
            get
            {
                return _nInvalidOrder;
            }
        }

        /// <summary>
        /// ToArray returns a new array on each read, so changing it does not touch the effect list.
        /// </summary>
        public int[] MagicEffectsArray
        {
            get
            {
                return _listDynMagicEffects.ToArray();
            }
        }

        public float Scale
        {
            get
            {
                return _fScale;
            }
            set
            {
                _fScale = value;
            }
        }

        public int idSkillLastCast
        {
            get
            {
                return _idSkillLastCast;
            }
            set
            {
                _idSkillLastCast = value;
            }
        }

        public EHeroElementType ElementType
        {
            get;
            set;
        }

        public int idSkillAttempt
        {
            get
            {
                return _idSkillAttempt;
            }
            set
            {
                _idSkillAttempt = value;
            }
        }

        public int idTarget
        {
            get
            {
                return _idTarget;
            }
            set
            {
                // A value of 0 is ignored, so this setter cannot clear a target; the previous id
                // stays.
                if (value != 0 && _idTarget != value)
                {
                    _idTarget = value;
                }
            }
        }

        public bool ImmuneCtrl
        {
            get
            {
                return _bImmuneCtrl;
            }
            set
            {
                _bImmuneCtrl = value;
            }
        }

        #endregion

        /// <summary>
        /// The threat data registration uses idPlayer, so ids are expected to be unique across
        /// fighters in the Battle3DManager.
        /// </summary>
        public PlayerDataBase(int idPlayer, EBattlePlayerType eType)
        {
            _bDead = false;
            _idPlayer = idPlayer;
            _eType = eType;
            _hashAttributes = new Hashtable();
            Utils.Singleton<Battle3DManager>.getInstance().ThreatDataMgr.addThreatData(idPlayer);
        }

        #region base info
        public void addSkill(int uuidSkill)
        {
            // Duplicate ids are ignored, so each skill appears at most once and the sort below
            // runs only on a real insert.
            if (_listSkills.Contains(uuidSkill))
                return;

            _listSkills.Add(uuidSkill);
            SkillDynamicDataManager objSkillDynMgr = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr;
            // Orders skills by ascending skill type after every insert, skills with no dynamic data
            // first.
            _listSkills.Sort((int idSkillLeft, int idSkillRight) =>
            {
                SkillDynamicObject objLeft = objSkillDynMgr.getSkillDynObj(idSkillLeft);
                SkillDynamicObject objRight = objSkillDynMgr.getSkillDynObj(idSkillRight);
                if (objLeft != null && objRight != null)
                {
                    int nSKillTypeLeft = objLeft.idSkillType;
                    int nSKillTypeRight = objRight.idSkillType;

                    return nSKillTypeLeft.CompareTo(nSKillTypeRight);
                }
                // For mixed cases: left has data and right has none gives 1 - 0 = 1, so left sorts
                // after right. The reverse gives -1, and both missing gives 0.
                return (objLeft != null ? 1 : 0) - (objRight != null ? 1 : 0);
            });
        }

        public bool isVisible
        {
            get
            {
                return _bVisible;
            }
            set
            {
                _bVisible = value;
            }
        }

        public bool isDead()
        {
            return _bDead;
        }

        public void setDead(bool bVal)
        {
            _bDead = bVal;
        }
        #endregion

        #region attribute
        /// <summary>
        /// A missing key returns default(T), for example 0 for float. A stored value must be read
        /// as the exact type it was boxed as: a value stored as int and read as float throws
        /// InvalidCastException.
        /// </summary>
        public T getAttribute<T>(int idAttribute)
        {
            if (_hashAttributes.Contains(idAttribute))
                return (T)_hashAttributes[idAttribute];
            else
                return default(T);
        }

        public T getAttribute<T>(HeroData.HeroAttrType eAttribute)
        {
            int nAttribute = (int)eAttribute;
            if (_hashAttributes.Contains(nAttribute))
                return (T)_hashAttributes[nAttribute];
            else
                return default(T);
        }

        /// <summary>
        /// Overwrites any earlier value for the id, and the boxed type can change with each call.
        /// </summary>
        public void setAttribute<T>(int idAttribute, T value)
        {
            _hashAttributes[idAttribute] = value;
        }

        public void setAttribute<T>(HeroData.HeroAttrType eAttribute, T value)
        {
            _hashAttributes[(int)eAttribute] = value;
        }
        public bool checkAttribute(int idAttribute)
        {
            return _hashAttributes.Contains(idAttribute);
        }
        #endregion

        #region dynamic effects
        /// <summary>
        /// True when any bit of the passed mask is blocked, not only when all of them are.
        /// </summary>
        public bool isOrderInvalid(int order)
        {
            return (_nInvalidOrder & order) != 0;
        }

        void addInvalidOrderRefCount(int order, EBattlePlayerOrder eOrder)
        {
            int nOrder = (int)eOrder;
            // Only a flag present in order is counted. A mask with several bits therefore raises
            // several counts, one per flag checked by the caller.
            if ((order & nOrder) > 0)
            {
                if (_dictInvalidOrdersRefCount.ContainsKey(nOrder))
                {
                    _dictInvalidOrdersRefCount[nOrder] = _dictInvalidOrdersRefCount[nOrder] + 1;
                }
                else
                {
                    _dictInvalidOrdersRefCount[nOrder] = 1;
                }
            }
        }

        /// <summary>
        /// Returns 0 when eOrder is not part of order.
        /// </summary>
        int minusInvalidOrderRefCount(int order, EBattlePlayerOrder eOrder)
        {
            int nRefCount = 0;
            int nOrder = (int)eOrder;
            if ((order & nOrder) > 0)
            {
                if (_dictInvalidOrdersRefCount.ContainsKey(nOrder))
                {
                    // The count never goes below zero. An extra delete leaves it at 0 and the
                    // caller still clears the bit.
                    if (_dictInvalidOrdersRefCount[nOrder] > 0)
                    {
                        _dictInvalidOrdersRefCount[nOrder] = _dictInvalidOrdersRefCount[nOrder] - 1;
                    }

                    nRefCount = _dictInvalidOrdersRefCount[nOrder];
                }
                else
                {
                    nRefCount = 0;
                }
            }

            return nRefCount;
        }

        /// <summary>
        /// Returns whether the block took; the caller makes a delInvalidOrder only for one that did.
        /// </summary>
        public bool addInvalidOrder(int order)
        {
            // While the fighter is already flagged as unable to take new states, further blocks
            // are ignored entirely: neither the mask nor any reference count changes.
            if((_nInvalidOrder & (int)EBattlePlayerOrder.eAddState) == 0)
            {
                // The eAddState test above runs before this OR. An order that contains eAddState
                // is therefore accepted, and it is every later call that is refused until that bit
                // is removed.
                _nInvalidOrder |= order;

                addInvalidOrderRefCount(order, EBattlePlayerOrder.eMove);
                addInvalidOrderRefCount(order, EBattlePlayerOrder.eNormalAtk);
                addInvalidOrderRefCount(order, EBattlePlayerOrder.eSkillAtk);
                addInvalidOrderRefCount(order, EBattlePlayerOrder.eUserItem);
                addInvalidOrderRefCount(order, EBattlePlayerOrder.eSelected);
                addInvalidOrderRefCount(order, EBattlePlayerOrder.eAddState);

                // Sends silence-on (bData1 true) for every skill that has dynamic data and is not
                // a normal attack. Skills without dynamic data get no event.
                if ((order & (int)EBattlePlayerOrder.eSkillAtk) != 0)
                {
                    foreach (int idSkill in _listSkills)
                    {
                        SkillDynamicObject obj = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                        if (obj != null && !obj.isNormalAtkSkill())
                        {
                            BattleEventArgs objArgs = BattleEventArgs.GetOne();
                            objArgs.iData1 = idSkill;
                            objArgs.bData1 = true;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_SILENCED_REQUEST, objArgs, false);
                        }
                    }
                }

                if ((order & (int)EBattlePlayerOrder.eNormalAtk) != 0)
                {
                    foreach (int idSkill in _listSkills)
                    {
                        SkillDynamicObject obj = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                        if (obj != null && obj.isNormalAtkSkill())
                        {
                            BattleEventArgs objArgs = BattleEventArgs.GetOne();
                            objArgs.iData1 = idSkill;
                            objArgs.bData1 = true;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_SILENCED_REQUEST, objArgs, false);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: two effects each call addInvalidOrder with eMove, so the count is 2. The first
        /// delInvalidOrder leaves it at 1 and the bit stays set; the second brings it to 0 and
        /// movement is unblocked.
        /// </summary>
        public void delInvalidOrder(int order)
        {
            // Each bit is cleared only when its count reaches zero. A bit absent from the passed
            // order leaves the mask unchanged because the mask is AND-ed with the order bit, and
            // sends no unsilence events.
            if (minusInvalidOrderRefCount(order, EBattlePlayerOrder.eMove) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eMove);
            }

            // The order bit is tested first, so the count is not touched and no unsilence events
            // go out when eNormalAtk is absent from order.
            if ((order & (int)EBattlePlayerOrder.eNormalAtk) != 0 && minusInvalidOrderRefCount(order, EBattlePlayerOrder.eNormalAtk) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eNormalAtk);

                // Sends silence-off (bData1 false) only for normal-attack skills, mirroring the
                // silence-on events in addInvalidOrder.
                foreach (int idSkill in _listSkills)
                {
                    SkillDynamicObject obj = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                    if (obj != null && obj.isNormalAtkSkill())
                    {
                        BattleEventArgs objArgs = BattleEventArgs.GetOne();
                        objArgs.iData1 = idSkill;
                        objArgs.bData1 = false;
                        BattleEventsManager.CallEvent(BattleEventID.SKILL_SILENCED_REQUEST, objArgs, false);
                    }
                }
            }

            if ((order & (int)EBattlePlayerOrder.eSkillAtk) != 0 && minusInvalidOrderRefCount(order, EBattlePlayerOrder.eSkillAtk) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eSkillAtk);

                // Sends silence-off for the non-normal-attack skills, the same set that received
                // silence-on in addInvalidOrder.
                foreach (int idSkill in _listSkills)
                {
                    SkillDynamicObject obj = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                    if (obj != null && !obj.isNormalAtkSkill())
                    {
                        BattleEventArgs objArgs = BattleEventArgs.GetOne();
                        objArgs.iData1 = idSkill;
                        objArgs.bData1 = false;
                        BattleEventsManager.CallEvent(BattleEventID.SKILL_SILENCED_REQUEST, objArgs, false);
                    }
                }
            }

            if (minusInvalidOrderRefCount(order, EBattlePlayerOrder.eUserItem) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eUserItem);
            }

            if (minusInvalidOrderRefCount(order, EBattlePlayerOrder.eSelected) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eSelected);
            }

            if (minusInvalidOrderRefCount(order, EBattlePlayerOrder.eAddState) <= 0)
            {
                _nInvalidOrder &= ~(order & (int)EBattlePlayerOrder.eAddState);
            }
        }

        public void addDynEffect(int uuidEffect)
        {
            // Re-adding an active effect is ignored, so each effect id is held once and one
            // delDynEffect removes it completely.
            if (_listDynMagicEffects.Contains(uuidEffect))
                return;


            _listDynMagicEffects.Add(uuidEffect);
        }

        public void delDynEffect(int uuidEffect)
        {
            if (_listDynMagicEffects.Contains(uuidEffect))
            {
                _listDynMagicEffects.Remove(uuidEffect);
            }
        }

        // 判断该角色是否已有相同类型的magic effect卡牌效果
        public int isAlreadyHaveMagicEffect(int idMagicEffectType)
        {
            SkillMagicEffectDataManager mgrEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            // Returns the UUID of the first effect in list order whose type matches, or 0 when
            // none does. Unlike the damage hooks, this does not test Valid, and it skips ids with
            // no dynamic object.
            for (int i = 0; i < _listDynMagicEffects.Count; ++ i)
            {
                int uuidDynSkill = _listDynMagicEffects[i];
                SkillDynamicMagicEffectObject objDyn = mgrEffect.getDynMagicEffectObj(uuidDynSkill);
                if(objDyn != null && objDyn.idMagicEffectType == idMagicEffectType)
                {
                    return objDyn.UUID;
                }
            }

            return 0;
        }
        #endregion

        #region check is moving is fighting
        public bool canUseSkillAttack()
        {
            // Returns true when the eSkillAtk bit is clear. The other can* methods use the same
            // test on their own flags.
            if ((_nInvalidOrder & (int)EBattlePlayerOrder.eSkillAtk) <= 0)
                return true;

            return false;
        }

        public bool canUseNormalAttack()
        {
            if ((_nInvalidOrder & (int)EBattlePlayerOrder.eNormalAtk) <= 0)
                return true;

            return false;
        }

        public bool canBeChosenForState()
        {
            if ((_nInvalidOrder & (int)EBattlePlayerOrder.eAddState) <= 0)
                return true;

            return false;
        }

        public bool canBeSelected()
        {
            if ((_nInvalidOrder & (int)EBattlePlayerOrder.eSelected) <= 0)
                return true;

            return false;
        }

        public bool canMove()
        {
            if ((_nInvalidOrder & (int)EBattlePlayerOrder.eMove) <= 0)
                return true;

            return false;
        }
        #endregion

        #region Pseudo Random
        public void setPseudoRandom()
        {
        }

        // 闪避概率比较函数（命中率 - 闪避率 >= 100%，则必定命中）
        public bool checkDodgeProbability(float fAttackerHitRate)
        {
            // 由攻击方的命中率 和 己方的闪避率决定
            float fDodgeProb = getAttribute<float>(HeroData.HeroAttrType.Dodge);

            // 为使得到最终值大于等于0 且 100即100%概率
            fDodgeProb = (100 - (fAttackerHitRate - fDodgeProb));
            // Example: hit rate 90 and dodge 20 give 100 - 70 = 30. Hit rate 130 and dodge 10 give
            // -20, which is clamped to 0.
            fDodgeProb = Math.Max(0, fDodgeProb);

            // The float is truncated toward zero by the uint cast, so 30.9 becomes 30.
            _dodgeProbability = new PseudoRandom((uint)fDodgeProb, false);

            return _dodgeProbability != null ? _dodgeProbability.check() : false;
        }

        // 暴击概率比较函数
        public bool checkCritProbability(float fTargetResCrit)
        {
            // True only when a crit generator is present, its check passes, and a uniform roll
            // from 0 to 100 exceeds fTargetResCrit. For example, a resist of 40 needs a roll above
            // 40.
            if (_CritProbability != null && _CritProbability.check())
            {
                float fCrit = UnityEngine.Random.Range(0f, 100f);

                if(fCrit > fTargetResCrit)
                {
                    return true;
                }
            }

            return false;
        }

        // 斩杀伤害
        public bool checkSlashKill()
        {
            // Reads this fighter's own Slash attribute as a percentage. Slash 25 succeeds when the
            // roll is below 25, and 0 or a missing attribute always gives false.
            float fTargetSlash = this.getAttribute<float>(HeroData.HeroAttrType.Slash);

            if (fTargetSlash > 0 && UnityEngine.Random.Range(0f, 100f) < fTargetSlash)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region double-check damage
        public float hurtImmunity(ESkillDamageType eImmunityType, int nHurtValue)
        {
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            // Immunity states that match eImmunityType are applied in list order. A negative
            // result is the damage left over and feeds the next state; a result of 0 or more stops
            // the loop. Example: 100 damage and a state returning -40 leave 40.
            int iValue = -nHurtValue;
            for (int iMagicEffectIndex = 0; iMagicEffectIndex < _listDynMagicEffects.Count; ++iMagicEffectIndex)
            {
                int idDynMagicEffect = _listDynMagicEffects[iMagicEffectIndex];
                SkillDynamicMagicEffectObject objDynMagicEffect = mgrMagicEffect.getDynMagicEffectObj(idDynMagicEffect);
                if (objDynMagicEffect != null && objDynMagicEffect.Valid &&
                    objDynMagicEffect.State != null)
                {
                    SkillDamageImmunityState objDamageImmunityState = objDynMagicEffect.State as SkillDamageImmunityState;
                    if (objDamageImmunityState != null && objDamageImmunityState.immunityType() == eImmunityType)
                    {
                        iValue = objDamageImmunityState.immunityValue(nHurtValue);
                        if (iValue >= 0)
                            break;

                        nHurtValue = Mathf.Abs(iValue);
                    }
                }
            }

            // With 100 damage, a state returning 5 breaks the loop, raises PLAYER_HURT_IMMUNITY
            // and returns 0. Zero input keeps iValue at 0 with nHurtValue 0, so no event is sent
            // and 0 is returned. A negative input with no matching state also lands here.
            if (nHurtValue != 0 && iValue >= 0)
            {
                BattleEventArgs objArgs = BattleEventArgs.GetOne();
                objArgs.iData1 = idPlayer;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT_IMMUNITY, objArgs, true);

                return 0;
            }

            return Mathf.Abs(iValue);
        }

        public float hurtSuck(ESkillDamageType eImmunityType, int nHurtValue)
        {
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            // The sign convention is the opposite of hurtImmunity: suckValue is negated, so a
            // positive suckValue is the damage that remains and a negative one stops the chain.
            float fValue = -nHurtValue;
            float fHPRecoverySum = 0;
            foreach (int idDynMagicEffect in _listDynMagicEffects)
            {
                SkillDynamicMagicEffectObject objDynMagicEffect = mgrMagicEffect.getDynMagicEffectObj(idDynMagicEffect);
                if (objDynMagicEffect != null && objDynMagicEffect.Valid && objDynMagicEffect.State != null)
                {
                    SkillDamageSuckState objDamageSuckState = objDynMagicEffect.State as SkillDamageSuckState;
                    if (objDamageSuckState != null && objDamageSuckState.suckType() == eImmunityType)
                    {
                        // Recovery is added before the break test, so the state that stops the
                        // chain still contributes its healing.
                        fHPRecoverySum += objDamageSuckState.hpRecovery(nHurtValue);

                        fValue = -objDamageSuckState.suckValue(nHurtValue);
                        if (fValue > 0)
                            break;

                        nHurtValue = (int)Mathf.Abs(fValue);
                    }
                }
            }


            // Healing is capped at MaxHP. For example, CurrHP 80 with MaxHP 100 and a recovery of
            // 30 gives 100.
            if(fHPRecoverySum > 0)
            {
                float fCurrHP = getAttribute<float>(HeroData.HeroAttrType.CurrHP);
                float fMaxHP = getAttribute<float>(HeroData.HeroAttrType.MaxHP);
                fCurrHP = Mathf.Min(fCurrHP + fHPRecoverySum, fMaxHP);
                setAttribute(HeroData.HeroAttrType.CurrHP, fCurrHP);

                BattleEventArgs objArg = BattleEventArgs.GetOne();
                objArg.iData1 = _idPlayer;
                objArg.fData1 = fCurrHP;
                objArg.fData2 = fMaxHP;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, objArg, false);

                BattleEventArgs objArgRestore = BattleEventArgs.GetOne();
                objArgRestore.iData1 = _idPlayer;
                objArgRestore.iData2 = _idPlayer;
                // The negative value reports the heal as a real-hurt event, with this player as
                // both source and target. The float sum is truncated, so 12.7 is sent as -12.
                objArgRestore.iData3 = -(int)fHPRecoverySum;
                objArgRestore.iData4 = 0;
                objArgRestore.bData1 = false;
                BattleEventsManager.CallEvent(BattleEventID.PLAYER_REAL_HURT, objArgRestore, false);
            }

            // Example: 100 damage and suckValue 30 leave 30. A suckValue of -5 makes fValue 5, and
            // 0 is returned.
            if (fValue > 0)
                return 0;

            return Mathf.Abs(fValue);
        }

        public int stateHurtPostProcess(int idCaster, int idTarget, int nHurtValue)
        {
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            // Each valid state receives the previous state's output, so the final value depends on
            // the order of the effect list. With no effects, nHurtValue comes back unchanged.
            var result = nHurtValue;
            foreach (int idDynMagicEffect in _listDynMagicEffects)
            {
                SkillDynamicMagicEffectObject objDynMagicEffect = mgrMagicEffect.getDynMagicEffectObj(idDynMagicEffect);
                if (objDynMagicEffect != null && objDynMagicEffect.Valid && objDynMagicEffect.State != null)
                {
                    // The idTarget passed here is the method parameter, which hides the idTarget
                    // property.
                    result = objDynMagicEffect.State.hurtPostProcess(idCaster, idTarget, result);
                }
            }

            return result;
        }

        public void hpReset()
        {
            // Raises the HP update event with MaxHP as both current and maximum. The CurrHP
            // attribute itself is not written here.
            float fMaxHP = getAttribute<float>(HeroData.HeroAttrType.MaxHP);
            BattleEventArgs objArg = BattleEventArgs.GetOne();
            objArg.iData1 = _idPlayer;
            objArg.fData1 = fMaxHP;
            objArg.fData2 = fMaxHP;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, objArg, false);
        }

        public bool stateDeadPostProcess(int idCaster, int idTarget)
        {
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            var result = false;
            for (int i = 0; i < _listDynMagicEffects.Count; ++i)
            {
                int idDynMagicEffect = _listDynMagicEffects[i];
                SkillDynamicMagicEffectObject objDynMagicEffect = mgrMagicEffect.getDynMagicEffectObj(idDynMagicEffect);
                if (objDynMagicEffect != null && objDynMagicEffect.Valid && objDynMagicEffect.State != null)
                {
                    // The || short-circuits: once one state returns true, deadPostProcess is not
                    // called on any later state.
                    result = result || objDynMagicEffect.State.deadPostProcess(idCaster, idTarget);
                }
            }
            return result;
        }

        public bool isWaitingResurgence()
        {
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            for(int i = 0; i < _listDynMagicEffects.Count; ++i)
            {
                int idDynMagicEffect = _listDynMagicEffects[i];
                SkillDynamicMagicEffectObject objDynMagicEffect = mgrMagicEffect.getDynMagicEffectObj(idDynMagicEffect);
                // Only a valid effect whose state type is DEAD_RESURGENCE counts, so an effect
                // already marked invalid does not keep the fighter waiting.
                if (objDynMagicEffect != null && objDynMagicEffect.State != null && objDynMagicEffect.Valid && objDynMagicEffect.State.idStateType == (int)EStateType.DEAD_RESURGENCE)
                {
                    return true;
                }
            }
            return false;
        }

        public bool haveValidResurgenceSkill()
        {
            SkillDynamicDataManager mgrSkillDyna = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr;
            SkillMagicEffectDataManager mgrMagicEffect = Utils.Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr;
            for(int i = 0; i < _listSkills.Count; ++ i)
            {
                SkillDynamicObject objDynSkill = mgrSkillDyna.getSkillDynObj(_listSkills[i]);
                // Skills with no dynamic data or still cooling down are skipped. Passive and
                // active skills are treated the same.
                if(objDynSkill != null && !objDynSkill.isCoolingDown())
                {
                    // Checks the configured magic effect type ids of the skill. The first one
                    // whose data item has the DEAD_RESURGENCE state type ends the search with
                    // true.
                    for(int j = 0; j < objDynSkill.CfgData.arrMagicEffect.Length; ++j)
                    {
                        int idMagicEffectType = objDynSkill.CfgData.arrMagicEffect[j];
                        MagicEffectDataItem objMagicEffect = mgrMagicEffect.getMagicEffectDataByTypeID(idMagicEffectType);
                        if (objMagicEffect != null && objMagicEffect.idStateType == (int)EStateType.DEAD_RESURGENCE)
                            return true;
                    }
                }
            }

            return false;
        }

        #endregion

		public int getSkillID()
		{
            // Walks the skills in list order. Because addSkill keeps the list sorted by skill
            // type, the result is a non-passive, non-normal-attack skill with the lowest type, or
            // 0 if there is none.
            for (IEnumerator itSkill = EnumeratorSkill; itSkill.MoveNext();)
            {
                int idSkill = (int)itSkill.Current;
                SkillDynamicObject objSkillDyn = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(idSkill);
                if (objSkillDyn != null && !objSkillDyn.isPassiveSkill() && !objSkillDyn.isNormalAtkSkill())
                    return idSkill;
            }
			return 0;
		}

    }
}
