/*
 * Applies a change to one attribute of the first target, plus an optional linked change to a
 * second attribute, and takes both back on clear. setData turns the table strings into data slots
 * and the linked-attribute fields. start reads the target's current values, works out the two
 * deltas, stores them, writes them and reports speed ratios; clear subtracts the same stored
 * deltas, so start has to run first. Attack-speed and move-speed changes go out as ratio events,
 * and changes to eCritig or eDodge call setPseudoRandom on the target.
 */
using System;
using UnityEngine;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillAttributeUpdateState : SkillStateBase
    {
        /// <summary>
        /// Mapped id of the main attribute, set in start from slot 2 through AttributeMap; clear
        /// uses the same id.
        /// </summary>
        private int     _idAttribute;
        /// <summary>
        /// Absolute amount added to the main attribute in start, kept so clear subtracts exactly
        /// that amount.
        /// </summary>
        private float   _fChangeValue;
        /// <summary>
        /// Mapped id of the linked attribute from slot 6; stays 0 when slot 6 starts with 0 or is
        /// never set.
        /// </summary>
        private int     _idRelevantAttribute;
        /// <summary>
        /// Sign of the linked change: 1 or -1, taken from the sign of the first field of slot 6.
        /// </summary>
        private int     _nRelevantDirection;
        /// <summary>
        /// Fraction of the main change passed to the linked attribute, from the table percent
        /// divided by 100.
        /// </summary>
        private float   _fRelevantValue;
        /// <summary>
        /// Amount added to the linked attribute in start and subtracted again in clear.
        /// </summary>
        private float   _fRelevantChangeValue;

        public SkillAttributeUpdateState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAttrUpdate, nLev)
        {
            
        }

        /// <summary>
        /// Returns the raw table id from slot 2, before the AttributeMap lookup that start applies.
        /// </summary>
        public int getAttribute()
        {
            return Mathf.FloorToInt(_fData2);
        }

        public int getRelevantAttribute()
        {
            return _idRelevantAttribute;
        }

        /// <summary>
        /// Slot 1 is milliseconds, so 2500 gives 2.5 s; a value of 0 is read as an effectively
        /// endless 999999 s.
        /// </summary>
        public override float effectiveTime()
        {
            if (Mathf.Approximately(_fData1, 0))
            {
                return 999999;
            }

            return _fData1 / 1000.0f;
        }

        /// <summary>
        /// Slot 3 picks the mode: 1 is numeric and 2 is percentage; any other value falls back to
        /// numeric.
        /// </summary>
        public ESkillStateValueRepresentationType getValueRepresentType()
        {
            ESkillStateValueRepresentationType ret = ESkillStateValueRepresentationType.eNumeric;
            int nType = Mathf.FloorToInt(_fData3);
            switch (nType)
            {
                case 1:
                    ret = ESkillStateValueRepresentationType.eNumeric;
                    break;
                case 2:
                    ret = ESkillStateValueRepresentationType.ePercentage;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Slots 4 and 5 were already divided by 100 in setData. With strings "500" and "100" at
        /// level 3 this gives 5 + 2 * 1 = 7.
        /// </summary>
        public float attributeUpdateValue()
        {
            return (_fData4 + (_nLevel - 1) * _fData5);
        }

        /// <summary>
        /// Same product as the numeric branch of start. For example, 7 with direction -1 and
        /// fraction 0.5 gives -3.5.
        /// </summary>
        public float relevantAttrUpdataValue()
        {
            return attributeUpdateValue() * _nRelevantDirection * _fRelevantValue;
        }

        /// <summary>
        /// Keeps the raw string and passes a converted float to the float overload.
        /// Convert.ToSingle throws on text that is not a number.
        /// </summary>
        public override void setData(int nDataIdx, string strValue)
        {
            switch (nDataIdx)
            {
                case 1:// 状态持续时间
                    _strData1 = strValue;
                    setData(1, System.Convert.ToSingle(strValue));
                    break;
                case 2:// 属性id
                    _strData2 = strValue;
                    setData(2, System.Convert.ToSingle(strValue));
                    break;
                case 3:// 数值计算方式
                    _strData3 = strValue;
                    setData(3, System.Convert.ToSingle(strValue));
                    break;
                case 4:// 值1
                    _strData4 = strValue;
                    setData(4, System.Convert.ToSingle(strValue) / 100.0f);
                    break;
                case 5:// 值2
                    _strData5 = strValue;
                    setData(5, System.Convert.ToSingle(strValue) / 100.0f);
                    break;
                case 6:// 关联属性
                    _strData6 = strValue;

                    // Slot 6 has the form "attribute,percent". For example, "-12,50" gives
                    // direction -1, id 12 before mapping, and fraction 0.5. When the first field
                    // is 0, the fields stay unchanged and the second field is never read.
                    string[] att = strValue.Split(',');
                    int nAttr = System.Convert.ToInt32(att[0]);

                    if (nAttr != 0)
                    {
                        if (nAttr > 0)
                        {
                            _nRelevantDirection = 1;
                        }
                        else
                        {
                            _nRelevantDirection = -1;
                        }

                        // The sign is already held in the direction, so the absolute id is what
                        // gets mapped.
                        _idRelevantAttribute = Mathf.Abs(nAttr);
                        _idRelevantAttribute = AttributeMap.toAttributeID(_idRelevantAttribute);
                        _fRelevantValue = System.Convert.ToSingle(att[1]) / 100.0f;
                    }
                    break;
            }
        }

        public override void start()
        {
            if (_Targets.Count == 0)
            {
                return ;
            }

            _idAttribute = Mathf.FloorToInt(_fData2);
            _idAttribute = AttributeMap.toAttributeID(_idAttribute);

            // Only the first target is changed, even when more are listed.
            int idTarget = _Targets[0];
            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if (target == null || target.isDead())
            {
                return ;
            }

            // If the target lacks the main attribute, nothing is applied, not even the linked
            // change.
            if (target.checkAttribute(_idAttribute) == false)
            {
                return;
            }

            float attrValue = target.getAttribute<float>(_idAttribute);
            float fBaseValue = attrValue;
            // A zero attribute is treated as 1 so that the percentage and the ratio below have no
            // zero divisor. The attribute itself is still written from its real base.
            if (Mathf.Approximately(attrValue, 0))
            {
                attrValue = 1;
            }
            
            if(getValueRepresentType() == ESkillStateValueRepresentationType.eNumeric)
            {
                // Numeric mode adds the level value itself, for example 7.
                _fChangeValue = _fData4 + (_nLevel - 1) * _fData5;
                // The linked change is the main change scaled by sign and fraction.
                _fRelevantChangeValue = _nRelevantDirection * _fRelevantValue * _fChangeValue;
            }
            else
            {
                float fScale = 1.0f;
                float fScaleRelevant = 1.0f;
                // Percentage mode takes the level value as a percent of the current value: with
                // level value 10 and attribute 200, the delta is 10 * 200 / 100 = 20.
                _fChangeValue = (_fData4 + (_nLevel - 1) * _fData5) * attrValue / 100.0f * fScale;
                // The linked delta here is divided by 100 once more: with fraction 0.5 and a main
                // delta of 20 it comes to 0.1.
                _fRelevantChangeValue = _nRelevantDirection * _fRelevantValue * _fChangeValue / 100.0f * fScaleRelevant;
            }

            // Written from the real base, for example 200 + 20 = 220.
            target.setAttribute<float>(_idAttribute, fBaseValue + _fChangeValue);
            // The event carries a ratio, not a difference: (200 + 20) / 200 = 1.1. With a zero
            // base counted as 1 and a delta of 5, it is 6.
            float fNewValue = (attrValue + _fChangeValue) / attrValue;
            onAtkOrMoveSpeedChange(idTarget, _idAttribute, fNewValue);
            // A changed crit or dodge value resets the target's pseudo-random state through
            // setPseudoRandom.
            if (_idAttribute == (int)AttributeDefine.eCritig || _idAttribute == (int)AttributeDefine.eDodge)
            {
                target.setPseudoRandom();
            }

            // The linked change needs the target to have that attribute. When slot 6 was never
            // set, the id checked is 0 and the delta is 0.
            if (target.checkAttribute(_idRelevantAttribute))
            {
                float fValue2 = target.getAttribute<float>(_idRelevantAttribute);
                float fBaseValue2 = fValue2;
                if (Mathf.Approximately(fValue2, 0))
                {
                    fValue2 = 1;
                }
                target.setAttribute<float>(_idRelevantAttribute, fBaseValue2 + _fRelevantChangeValue);

                fNewValue = (fValue2 + _fRelevantChangeValue) / fValue2;
                onAtkOrMoveSpeedChange(idTarget, _idRelevantAttribute, fNewValue);
                if (_idRelevantAttribute == (int)AttributeDefine.eCritig ||
                    _idRelevantAttribute == (int)AttributeDefine.eDodge)
                {
                    target.setPseudoRandom();
                }
            }
        }

        /// <summary>
        /// Subtracts the deltas stored by start from the current values, so changes made by other
        /// effects in between stay in place.
        /// </summary>
        public override void clear()
        {
            if (_Targets.Count == 0)
            {
                return ;
            }
            int idTarget = _Targets[0];

            battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if (target == null || target.isDead())
            {
                // For a missing or dead target, the deltas are not taken back.
                return ;
            }

            if (target.checkAttribute(_idAttribute))
            {
                float attrValue = target.getAttribute<float>(_idAttribute);
                // For example, 220 - 20 gives back the base of 200.
                float fBaseValue = attrValue - _fChangeValue;
                target.setAttribute(_idAttribute, fBaseValue);

                // The ratio is the inverse of the one start() sent, which counted a zero base as 1.
                if (Mathf.Approximately(fBaseValue, 0))
                {
                    fBaseValue = 1;
                }
                // For example, 200 / (200 + 20) ≈ 0.909, the reverse of the 1.1 sent at start.
                float fNewValue = fBaseValue / (fBaseValue + _fChangeValue);
                onAtkOrMoveSpeedChange(idTarget, _idAttribute, fNewValue);
                if (_idAttribute == (int)AttributeDefine.eCritig || _idAttribute == (int)AttributeDefine.eDodge)
                {
                    target.setPseudoRandom();
                }
            }

            if (target.checkAttribute(_idRelevantAttribute))
            {
                float fValue2 = target.getAttribute<float>(_idRelevantAttribute);
                // The linked delta stored in start is taken off the current linked value.
                float fBaseValue2 = fValue2 - _fRelevantChangeValue;
                target.setAttribute<float>(_idRelevantAttribute, fBaseValue2);

                if (Mathf.Approximately(fBaseValue2, 0))
                {
                    fBaseValue2 = 1;
                }
                float fNewValue = fBaseValue2 / (fBaseValue2 + _fRelevantChangeValue);
                onAtkOrMoveSpeedChange(idTarget, _idRelevantAttribute, fNewValue);
                if (_idRelevantAttribute == (int)AttributeDefine.eCritig ||
                    _idRelevantAttribute == (int)AttributeDefine.eDodge)
                {
                    target.setPseudoRandom();
                }
            }
        }

        /// <summary>
        /// Sends ATTACK_SPEED_UPDATE or MOVE_SPEED_UPDATE with the target id and the ratio in
        /// fDelta. Other attribute ids raise no event.
        /// </summary>
        private void onAtkOrMoveSpeedChange(int idTarget, int idAttribute, float fDelta)
        {
            if (idAttribute == (int)AttributeDefine.eAttackSpeed)
            {
                BattleEventArgs eArgs = BattleEventArgs.GetOne();
                eArgs.iData1 = idTarget;
                eArgs.fData1 = fDelta;
                BattleEventsManager.CallEvent(BattleEventID.ATTACK_SPEED_UPDATE, eArgs, false);
            }
            if (idAttribute == (int)AttributeDefine.eCurMoveSpeed)
            {
                BattleEventArgs eArgs = BattleEventArgs.GetOne();
                eArgs.iData1 = idTarget;
                eArgs.fData1 = fDelta;
                BattleEventsManager.CallEvent(BattleEventID.MOVE_SPEED_UPDATE, eArgs, false);
            }
        }
    }
}
