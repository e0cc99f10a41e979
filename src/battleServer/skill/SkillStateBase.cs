/*
 * Base class for skill states applied to players. It records the source player and skill, the
 * state type, a level of at least 1, six numeric parameters with their source strings, the list of
 * affected target IDs and a command-filter bitmask. Setup runs setData with the configured
 * strings, then setTargets, then start, because the start methods of the states shown read
 * _Targets. effectiveTime derives a duration in seconds from the first two parameters and the
 * level. The other virtual hooks default to doing nothing or passing values through, so a subclass
 * overrides only what it needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using battleBaseDefine;
using battleServer.player;
using battleServer.database;


namespace battleServer.skill
{
    //效果状态：基类(封装了所有技能状态的基本处理)
    public class SkillStateBase
    {
        //生成状态源
        protected int _idPlayer;
        protected int _idSkill;
        //动态魔法效果与效果状态的静态配置
        protected int _uuidDynMagicEffect;
        protected int _idStateType;
        protected int _nLevel = 1;

        //状态属性
        protected ESkillStateCode _eStateCode;
        protected float _fData1;
        protected float _fData2;
        protected float _fData3;
        protected float _fData4;
        protected float _fData5;
        protected float _fData6;

        protected string _strData1;
        protected string _strData2;
        protected string _strData3;
        protected string _strData4;
        protected string _strData5;
        protected string _strData6;

        //作用的目标队列
        protected List<int> _Targets = new List<int>();

        //指挥官状态过滤
        protected int _commanderFilter;

        //指挥官状态是否过滤
        public int CommanderFilter
        {
            // Subclasses build this value by ORing single bits into the field in their
            // constructors; outside code can only read it.
            get
            {
                return _commanderFilter;
            }
        }

        public int idPlayer
        {
            get
            {
                return _idPlayer;
            }
            set
            {
                _idPlayer = value;
            }
        }

        public int idRefSkill
        {
            get
            {
                return _idSkill;
            }
            set
            {
                _idSkill = value;
            }
        }


        public int idStateType
        {
            get
            {
                return _idStateType;
            }
        }


        public int UUIDDynMagicEffect
        {
            get
            {
                return _uuidDynMagicEffect;
            }
        }


        public ESkillStateCode StateCode
        {
            get
            {
                return _eStateCode;
            }
        }


        public SkillStateBase(int uuidDynMagicEffect, int idStateType, ESkillStateCode eStateCode, int nLev = 1)
        {
            _uuidDynMagicEffect = uuidDynMagicEffect;
            _idStateType = idStateType;
            _eStateCode = eStateCode;
            // Levels below 1 are raised to 1, so effectiveTime never applies a negative growth
            // step.
            _nLevel = Mathf.Max(1, nLev);
        }

        /// <summary>
        /// An index of 1 to 6 selects a slot; any other index is ignored.
        /// </summary>
        protected virtual void setData(int nDataIdx, float Value)
        {
            if (nDataIdx == 1)
            {
                _fData1 = Value;
            }
            else if (nDataIdx == 2)
            {
                _fData2 = Value;
            }
            else if (nDataIdx == 3)
            {
                _fData3 = Value;
            }
            else if (nDataIdx == 4)
            {
                _fData4 = Value;
            }
            else if (nDataIdx == 5)
            {
                _fData5 = Value;
            }
            else if (nDataIdx == 6)
            {
                _fData6 = Value;
            }
        }

        /// <summary>
        /// Stores the raw string and its float parse in the same slot. Convert.ToSingle returns 0
        /// for a null string and throws on text that is not a number, after the string slot has
        /// already been written.
        /// </summary>
        public virtual void setData(int nDataIdx, string strValue)
        {
            if (nDataIdx == 1)
            {
                _strData1 = strValue;
                this.setData(1, System.Convert.ToSingle(strValue));
            }
            else if (nDataIdx == 2)
            {
                _strData2 = strValue;
                this.setData(2, System.Convert.ToSingle(strValue));
            }
            else if (nDataIdx == 3)
            {
                _strData3 = strValue;
                this.setData(3, System.Convert.ToSingle(strValue));
            }
            else if (nDataIdx == 4)
            {
                _strData4 = strValue;
                this.setData(4, System.Convert.ToSingle(strValue));
            }
            else if (nDataIdx == 5)
            {
                _strData5 = strValue;
                this.setData(5, System.Convert.ToSingle(strValue));
            }
            else if (nDataIdx == 6)
            {
                _strData6 = strValue;
                this.setData(6, System.Convert.ToSingle(strValue));
            }
        }

        public float getData(int nDataIdx)
        {
            // An index outside 1 to 6 returns 0, the same as an unset slot.
            float fData = 0;
            switch (nDataIdx)
            {
                case 1:
                    fData = _fData1;
                    break;
                case 2:
                    fData = _fData2;
                    break;
                case 3:
                    fData = _fData3;
                    break;
                case 4:
                    fData = _fData4;
                    break;
                case 5:
                    fData = _fData5;
                    break;
                case 6:
                    fData = _fData6;
                    break;
            }

            return fData;
        }

        //有效持续时间(配置为毫秒，返回秒)
        public virtual float effectiveTime()
        {
            // Duration = (data1 + (level − 1) × data2) / 1000 seconds: data1 3000, data2 500 and
            // level 3 give (3000 + 1000) / 1000 = 4.
            return (_fData1 + ((_nLevel-1) * _fData2))/1000.0f;
        }


        #region SkillStateBase Interface

        public virtual bool run(float fDelta)
        {
            // The base state does no per-tick work and reports false.
            return false;
        }

        public virtual void setTargets(int[] arrTargets)
        {
            // Builds a new list instead of editing the old one. It keeps order and duplicates and
            // drops IDs that have no player data at the time of the call; a null array throws.
            List<int> pPlayersList = new List<int>();
            for(int i = 0; i < arrTargets.Length;++i)
            {
                if (Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(arrTargets[i]) != null)
                {
                    pPlayersList.Add(arrTargets[i]);
                }
            }
            _Targets = pPlayersList ;
        }


        public virtual void start()
        {
            
        }

        /// <summary>The skills of the given type held by the first target; none without a target.</summary>
        protected IEnumerable<SkillDynamicObject> firstTargetSkillsOfType(int idSkillType)
        {
            // The iterator body runs only when enumerated, so it reads _Targets then rather than
            // at the call; with no targets it yields nothing.
            if (_Targets.Count == 0)
            {
                yield break;
            }

            PlayerDataBase target = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_Targets[0]);
            foreach (int uuidSkill in target.SkillList)
            {
                SkillDynamicObject skill = Utils.Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(uuidSkill);
                if (skill.idSkillType == idSkillType)
                {
                    yield return skill;
                }
            }
        }
        public virtual void clear()
        {
        }


        public virtual int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            // By default the hurt value passes through unchanged.
            return nHurtValue;
        }


        public virtual bool deadPostProcess(int idCaster, int idTarget)
        {
            // By default this reports false.
            return false;
        }
        #endregion
    }
}
