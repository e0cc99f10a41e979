/*
 * Wraps one magic effect applied by a skill. The constructor records the caster, skill and level,
 * stamps the start time and builds at most one state object chosen from the config's state code,
 * copying six config data values into it. setTarget then registers each known target player: it
 * tags the player with this effect's UUID, applies the state's command filter and hands the target
 * ids to the state. start must come before updateData, because updateData compares elapsed time
 * with the duration that start reads from the state. Before start the duration is 0, so the first
 * update marks the object invalid. After that, updateData runs the state each tick and clears
 * Valid once the duration has passed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using battleServer.database;
using battleServer.player;
using UnityEngine;
using Utils;

namespace battleServer.skill
{
    public class SkillDynamicMagicEffectObject
    {
        /// <summary>
        /// Config row. When it is null no state is built, and idMagicEffectType would throw.
        /// </summary>
        private readonly MagicEffectDataItem _cfgData;

        private readonly int   _uuid;
        private int   _uuidRefSkill; // 采用动态UUID,0代表无效UUID
        /// <summary>
        /// Level handed to the state's constructor.
        /// </summary>
        private int   _nLev;
        private int   _idPlayer;    // 动态分配客户端的id
        /// <summary>
        /// Zero until start() reads the state's effective time; clear() sets it back to zero.
        /// </summary>
        private float _fDuration;
        /// <summary>
        /// Null when the config has no state code, has an unmapped one, or has eScale; every method
        /// here that uses the state checks for this first.
        /// </summary>
        private SkillStateBase _state;
        /// <summary>
        /// Set true at construction and cleared by updateData once the duration has elapsed; it can
        /// also be written through Valid.
        /// </summary>
        private bool _bValid;
        /// <summary>
        /// Time.time at construction; expiry is measured from here, not from the start() call.
        /// </summary>
        private float _fStartTimeStamp;
        /// <summary>
        /// Ids of known players passed to setTarget, in call order; repeated calls append, so an id
        /// may appear twice.
        /// </summary>
        private List<int> _listTargets = new List<int>();
        /// <summary>
        /// Targets on which the state's command filter took: one that could take no new state
        /// ignored it.
        /// </summary>
        private List<int> _listBlockedTargets = new List<int>();
        /// <summary>
        /// Time.time of the last run the state reported as successful. Each run receives the gap
        /// since then, so time spent in failed runs keeps adding up.
        /// </summary>
        private float _fPreStateRunSuccess;

        public int UUID
        {
            get { return _uuid; }
        }

        public int idMagicEffectType
        {
            get { return _cfgData.idMagicEffect; }
        }

        public MagicEffectDataItem CfgData
        {
            get { return _cfgData; }
        }

        public int UUIDRefSkll
        {
            get { return _uuidRefSkill; }
        }

        public int idPlayer
        {
            get { return _idPlayer; }
            // Only this field changes; the state keeps the caster id that initialzieState copied
            // into it.
            set { _idPlayer = value; }
        }

        /// <summary>
        /// The ids of target players.
        /// </summary>
        public IEnumerator TargetEnumerator
        {
            // Live enumerator over the list: if targets are added while it is in use, List<T>
            // throws on the next MoveNext.
            get { return _listTargets.GetEnumerator(); }
        }

        public int[] Targets
        {
            // Snapshot copy; later setTarget calls do not change an array that was already
            // returned.
            get { return _listTargets.ToArray(); }
        }

        public SkillStateBase State
        {
            get { return _state; }
        }

        public bool Valid
        {
            get { return _bValid; }
            set { _bValid = value; }
        }

        public float StartTime
        {
            get { return _fStartTimeStamp; }
        }

        public float Duration
        {
            get { return _fDuration; }
        }

        public SkillDynamicMagicEffectObject( int idPlayer,
                                              int uuidRefSkill,
                                              int uuidMagicEffect, 
                                              MagicEffectDataItem cfg, 
                                              int nLev)
        {
            _idPlayer = idPlayer;
            _uuidRefSkill = uuidRefSkill;
            _uuid = uuidMagicEffect;
            _cfgData = cfg;
            _bValid = true;
            _nLev = nLev;
            _fStartTimeStamp = Time.time;
            // Starting the success clock at creation time means the first run receives the time
            // since construction.
            _fPreStateRunSuccess = _fStartTimeStamp;

            // Must run after the fields above are set, since it passes _uuid, _nLev, _idPlayer and
            // _uuidRefSkill into the new state.
            initialzieState();
        }

        /// <summary>
        /// Ids with no player data skip the filter, the effect record and _listTargets, yet the
        /// state still receives the whole array unchanged, including those ids.
        /// </summary>
        public void setTarget(int[] idTargets)
        {
            foreach (int id in idTargets)
            {
                PlayerDataBase pdb = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(id);
                if (pdb == null)
                {
                    continue;
                }

                if (_state != null)
                {
                    // A true result records the target, so releaseBlockedTarget can later report
                    // whether a block exists for it.
                    if (pdb.addInvalidOrder(_state.CommanderFilter))
                    {
                        _listBlockedTargets.Add(id);
                    }
                }

                // 添加动态特效记录
                pdb.addDynEffect(_uuid);

                _listTargets.Add(id);
            }

            if (_state != null)
            {
                // Called once per setTarget call, after every known player has been tagged.
                _state.setTargets(idTargets);
            }
        }

        /// <summary>
        /// Maps the config's state code to one concrete state class; unlisted codes and eScale
        /// leave _state null.
        /// </summary>
        public void initialzieState()
        {
            if (_cfgData == null)
            {
                return;
            }

            int idStateType = _cfgData.idStateType;
            // eNone means the effect carries no state at all.
            if (idStateType == (int)ESkillStateCode.eNone)
            {
                return;
            }

            switch ((ESkillStateCode)idStateType)
            {
                case ESkillStateCode.eDizzy:
                {
                    _state = new SkillDizzyState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eBind:
                {
                    _state = new SkillBindState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eSilence:
                {
                    _state = new SkillSilenceState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eAtkForbidden:
                {
                    _state = new SkillAtkForbiddenState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eChaos:
                {
                    _state = new SkillChaosState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eShapeShift:
                {
                    _state = new SkillShapeShiftState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eDamageImmunity:
                {
                    _state = new SkillDamageImmunityState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eDamageSuck:
                {
                    _state = new SkillDamageSuckState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eRealDamage:
                {
                    _state = new SkillRealDamageState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eSplashDamage:
                {
                    _state = new SkillSplashDamageState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eDOT:
                {
                    _state = new SkillDOTState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eAttrUpdate:
                {
                    _state = new SkillAttributeUpdateState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eSkillCDUpdate:
                {
                    _state = new SkillCDUpdateState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eConjure:
                {
                    _state = new SkillConjureState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eMove:
                {
                    _state = new SkillMoveState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eTaunt:
                {
                    _state = new SkillTauntState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eTerror:
                {
                    _state = new SkillTerrorState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eSkillLevUp:
                {
                    _state = new SkillLevUpState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eSlashKill:
                {
                    _state = new SkillSlashKillState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eFixedSlashKill:
                {
                    _state = new SkillFixedSlashKillState(_uuid, idStateType, _nLev);
                }
                break;

                case ESkillStateCode.eResurgence:
                {
                    _state = new SkillFixedResurgenceState(_uuid, idStateType, _nLev);
                }
                break;
                case ESkillStateCode.eHeal:
                _state = new SkillFixedHealState(_uuid, idStateType, _nLev);
                 break;
                case ESkillStateCode.eHurtDeflect:
                    _state = new SkillStateHurtDeflect(_uuid, idStateType, _nLev);
                break;
                case ESkillStateCode.eAdditionalHurt:
                    _state = new SkillStateAdditionalHurt(_uuid, idStateType, _nLev);
                break;
                case ESkillStateCode.eGhost:
                    _state = new SkillStateGhost(_uuid, idStateType, _nLev);
                break;
                case ESkillStateCode.eAccmltHurt2HP:
                    _state = new SkillStateAccumulatedHurt2HP(_uuid, idStateType, _nLev);
                break;
                case ESkillStateCode.eFrozen:
                    _state = new SkillFrozenState(_uuid, idStateType, _nLev);
                break;
                case ESkillStateCode.eScale:
                break;
            }

            // Config values data1 to data6 go into slots 1 to 6 in order, so the slot a state
            // reads must match the config column.
            if (_state != null)
            {
                _state.setData(1, _cfgData.data1);
                _state.setData(2, _cfgData.data2);
                _state.setData(3, _cfgData.data3);
                _state.setData(4, _cfgData.data4);
                _state.setData(5, _cfgData.data5);
                _state.setData(6, _cfgData.data6);
                // Copied once here; the state does not follow later changes to these fields.
                _state.idPlayer = _idPlayer;
                _state.idRefSkill = _uuidRefSkill;
            }
        }

        /// <summary>
        /// Takes the target off the list of those the command filter took on; false when it was
        /// not on it, so there is no block to lift.
        /// </summary>
        public bool releaseBlockedTarget(int idTarget)
        {
            return _listBlockedTargets.Remove(idTarget);
        }

        /// <summary>
        /// Linear search over the target list.
        /// </summary>
        public bool containTarget(int idTarget)
        {
            if (_listTargets.Contains(idTarget))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The duration comes from the state only after it has started; with no state it stays 0.
        /// </summary>
        public void start()
        {
            if (_state != null)
            {
                _state.start();
                _fDuration = _state.effectiveTime();
            }
        }

        /// <summary>
        /// Sets the duration to 0 but leaves Valid as it is.
        /// </summary>
        public void clear()
        {
            if (_state != null)
            {
                _state.clear();
            }

            _fDuration = 0;
        }

        /// <summary>
        /// With no state this returns before the expiry test, so an object without a state is never
        /// marked invalid here.
        /// </summary>
        public void updateData()
        {
            if (!_bValid)
            {
                return;
            }

            if (_state == null)
            {
                return;
            }

            // Example: created at 10.0, a run fails at 10.2 and one succeeds at 10.5, which
            // receives 0.5; a run at 10.7 then receives 0.2.
            float fSuccessInterval = (Time.time - _fPreStateRunSuccess);
            if (_state != null && _state.run(fSuccessInterval))
            {
                _fPreStateRunSuccess = Time.time;
            }

            // Checked after the run, so the tick that reaches the end still runs the state once.
            // Example: start 10.0 with duration 3 goes invalid on the first update at or after
            // 13.0.
            if (Time.time - _fStartTimeStamp >= _fDuration)
            {
                _bValid = false;
            }
        }
    }
}
