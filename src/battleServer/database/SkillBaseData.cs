/*
 * Builds the skill table. initialize reads the skill base configuration from the ConfigDataMgr
 * singleton and turns each row into a SkillDataItem keyed by its numeric ID. It converts
 * millisecond columns to seconds and parses the area and stage strings. geSkillDataByTypeID
 * returns the row, or null for an unknown ID, and reload rebuilds everything from the current
 * config. initialize must come first, because the other two calls use the dictionary it creates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace battleServer.database
{
    public class SkillBaseData
    {
        private Dictionary<int, SkillDataItem> _dictData;

        public void initialize()
        {
            _dictData = new Dictionary<int, SkillDataItem>();
            SkillBaseConfig objData = Utils.Singleton<ConfigDataMgr>.getInstance().GetData(ConfigDataType.SkillBaseDataConfig) as SkillBaseConfig;
            if (objData != null)
            {
                foreach (var pItem in objData.ConfigDataDic)
                {
                    SkillBaseConfigItem sqlData = pItem.Value;
                    int nType = System.Convert.ToInt32(pItem.Key);

                    // When two keys convert to the same integer, the first row enumerated is kept.
                    if (!_dictData.ContainsKey(nType))
                    {
                        SkillDataItem data = new SkillDataItem();
                        data.idSkillType = nType;

                        //+++++++++++++++++++++++++++++++++++++++++++++++++++++
                        int nRangeType = sqlData.cast_area_type;
                        string strRef = sqlData.cast_area_param;
                        string[] arrRefData = strRef.Split(',');
                        // A badly shaped area string does not stop the load: anything other than
                        // exactly three parts gives a zero-sized area of the configured type and
                        // logs an error. A non-numeric part still makes Convert.ToSingle throw.
                        if (arrRefData != null && arrRefData.Length == 3)
                        {
                            data.objRange = new SkillAreaRule(nRangeType, Convert.ToSingle(arrRefData[0]), Convert.ToSingle(arrRefData[1]), Convert.ToSingle(arrRefData[2]));
                        }
                        else
                        {
                            data.objRange = new SkillAreaRule(nRangeType, 0, 0, 0);
                            Debug.LogError(pItem.Key + "技能配置错误：cast_area_param=" + strRef);
                        }

                        //+++++++++++++++++++++++++++++++++++++++++++++++++++++
                        data.eStartTargetType = (ETargetSelectType)sqlData.goal;
                        data.iGoalNeed = sqlData.goal_need;
                        //+++++++++++++++++++++++++++++++++++++++++++++++++++++

                        data.eTargetScopeType = (ESKillTargetScopeType)Convert.ToInt32(sqlData.scope); //技能目标作用的人数

                        data.eColliderAreaActionType = (EColliderAreaAction)Convert.ToInt32(sqlData.area_action_type);
                        // area_action_time, cooling and conjure_time are milliseconds converted to
                        // seconds, so 1500 becomes 1.5; delay and action are copied without
                        // conversion.
                        data.fColliderAreaActionTime = Convert.ToInt32(sqlData.area_action_time) / 1000f;

                        data.eCastType = (ESkillCastType)sqlData.trigger_type;
                        data.fCDTime = sqlData.cooling / 1000f;
                        data.nHPRequest = sqlData.hp_need;

                        data.fSingTime = sqlData.delay;
                        data.fSkillAnimTime = sqlData.action;

                        // These two are fixed defaults and are not read from the row.
                        data.eIgnoreMagicImmunityType = ESkillIgnoreImmunityType.eNone;
                        data.bEffectOrder = false;
                        // Holds exactly six effect IDs, in the order effect_1 to effect_6.
                        data.arrMagicEffect = new int[6];
                        data.arrMagicEffect[0] = sqlData.effect_1;
                        data.arrMagicEffect[1] = sqlData.effect_2;
                        data.arrMagicEffect[2] = sqlData.effect_3;
                        data.arrMagicEffect[3] = sqlData.effect_4;
                        data.arrMagicEffect[4] = sqlData.effect_5;
                        data.arrMagicEffect[5] = sqlData.effect_6;

                        // A move value of 0 means moving interrupts the cast; any other value
                        // means it does not.
                        data.bMoveInterruptCast = sqlData.move == 0 ? true : false;

                        data.idSkillTypeExtra = sqlData.add_skill;
                        data.nSkillExtraProbability = sqlData.skill_pro;

                        // moment is a comma-separated list of stage codes; a null value makes the
                        // SkillStageInfo constructor throw.
                        data.objStageInfo = new SkillStageInfo(sqlData.moment);

                        data.fCastTime = Convert.ToInt32(sqlData.conjure_time) / 1000f;
                        data.eInterruptedType = (ESkillInterruptedType)sqlData.stop;

                        _dictData[data.idSkillType] = data;
                    }
                }
            }
        }

        public SkillDataItem geSkillDataByTypeID(int idSkillType)
        {
            if (_dictData.ContainsKey(idSkillType))
            {
                return _dictData[idSkillType];
            }
            else
            {
                return null;
            }
        }

        public void reload()
        {
            _dictData.Clear();
            this.initialize();
        }
    }
}
