/*
 * Loads the magic-effect configuration table into MagicEffectDataItem rows keyed by integer ID and
 * serves lookups by that ID. initialize fetches the table from the ConfigDataMgr singleton,
 * converts each key to int, parses the area parameters into a SkillAreaRule and copies the
 * remaining columns. When two keys convert to the same number, the first row enumerated is kept.
 * getMagicEffectDataByTypeID returns null for unknown IDs, and reload rebuilds the table from the
 * current config. initialize must run before either of the other calls, because both use the
 * dictionary it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HeroData;

namespace battleServer.database
{
    //魔法技能效果数据条目信息
    public class MagicEffectDataItem
    {
        public int idMagicEffect;//数据ID
        public int idStateType;                 //状态ID 
        public SkillAreaRule objRange;    //技能范围
        public ETargetSelectType eTargetType;   //目标类型       
        public int eAIPriorityTarget;
        public battleBaseDefine.ESkillStage eEffectStage = battleBaseDefine.ESkillStage.eEnd; //效果的阶段
        /// <summary>
        /// Defaults to 100, but initialize overwrites it with status_pro.
        /// </summary>
        public int nProbablity = 100;           //有效概率量
        public EMagicEffectType eMagicType;     //效果类型
        public int nMaxTargets;                //作用的人数
        public int nHurtCalculateType;          //伤害计算类型
        public float fHurtCoefficient;          //伤害系数
        public int nHurtCount;                  //伤害次数
        public float fBaseHurt;                 //基础值
        public float fHurtAdd;					//追加值


        /// <summary>
        /// Allocates the six slots behind data1 to data6; each slot stays null until it is set.
        /// </summary>
        public MagicEffectDataItem()
        {
            arrData = new string[6];
        }

        /// <summary>
        /// Slot i−1 backs property data i; the six values are kept as raw strings.
        /// </summary>
        private string[] arrData;
        public string data1 {
            get
            {
                return arrData[0];
            }
            set
            {
                arrData[0] = value;
            }
        }
        public string data2
        {
            get
            {
                return arrData[1];
            }
            set
            {
                arrData[1] = value;
            }
        }


        public string data3
        {
            get
            {
                return arrData[2];
            }
            set
            {
                arrData[2] = value;
            }
        }


        public string data4
        {
            get
            {
                return arrData[3];
            }
            set
            {
                arrData[3] = value;
            }
        }


        public string data5
        {
            get
            {
                return arrData[4];
            }
            set
            {
                arrData[4] = value;
            }
        }


        public string data6
        {
            get
            {
                return arrData[5];
            }
            set
            {
                arrData[5] = value;
            }
        }
    }

    //魔法技能效果数据表信息
    public class MagicEffectData
    {
        private Dictionary<int, MagicEffectDataItem> _dictData;


        public void initialize()
        {
            _dictData = new Dictionary<int, MagicEffectDataItem>();
            MagicConfig objData = Utils.Singleton<ConfigDataMgr>.getInstance().GetData(ConfigDataType.MagicEffectBaseDataConfig) as MagicConfig;
            // When the config is missing, the dictionary stays empty and every lookup returns
            // null.
            if (objData != null)
            {
                foreach (var kvPair in objData.ConfigDataDic)
                {
                    MagicConfigItem pItem = kvPair.Value;
                    // Convert.ToInt32 throws on a key that is not numeric, which aborts the rest
                    // of the load.
                    int nType = System.Convert.ToInt32(kvPair.Key);

                    if (!_dictData.ContainsKey(nType))
                    {
                        MagicEffectDataItem data = new MagicEffectDataItem();

                        data.idMagicEffect = nType;
                        data.idStateType = pItem.status_id;


                        int nRangeType = pItem.cast_area_type;
                        // cast_area_param must hold at least three comma-separated numbers, such
                        // as "5,90,0". Fewer parts make the indexing below throw, and a non-number
                        // makes Convert.ToSingle throw; either stops the load partway.
                        string[] arrRefData = (pItem.cast_area_param as string).Split(',');

                        data.objRange = new SkillAreaRule(nRangeType, Convert.ToSingle(arrRefData[0]), Convert.ToSingle(arrRefData[1]), Convert.ToSingle(arrRefData[2]));
                        data.eTargetType = (ETargetSelectType)pItem.goal;
                        // Always set to 0, whatever the row holds.
                        data.eAIPriorityTarget = 0;
                        data.eEffectStage = (battleBaseDefine.ESkillStage)(pItem.stage);
                        data.eMagicType = (EMagicEffectType)pItem.hurt_type;
                        data.nMaxTargets = pItem.goal_num;
                        data.nHurtCalculateType = pItem.calculate_type;
                        data.fHurtCoefficient = pItem.hurt_skill;
                        data.nHurtCount = pItem.hurt_num;
                        data.fBaseHurt = pItem.hurt_base;
                        data.fHurtAdd = pItem.hurt_add;
                        data.nProbablity = pItem.status_pro;
                        data.data1 = pItem.data_1;
                        data.data2 = pItem.data_2;
                        data.data3 = pItem.data_3;
                        data.data4 = pItem.data_4;
                        data.data5 = pItem.data_5;
                        data.data6 = pItem.data_6;

                        _dictData[nType] = data;
                    }
                }
            }
        }

        public MagicEffectDataItem getMagicEffectDataByTypeID(int idEffectType)
        {
            if (_dictData.ContainsKey(idEffectType))
            {
                return _dictData[idEffectType];
            }
            else
            {
                return null;
            }
        }

        public void reload()
        {
            // reload before initialize fails, because _dictData is still null until initialize
            // creates it.
            _dictData.Clear();
            this.initialize();
        }
    }
}
