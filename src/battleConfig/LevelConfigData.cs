/*
 * Loads level layouts from an XML config into LevelInfo records keyed by level id and answers
 * lookups on them. Each Level element yields its id, map and description, its hero spawn entries
 * and its trigger entries. Each trigger holds its own transform data and a list of monster
 * transforms, and every value except the trigger time is kept as the attribute string. getInstance
 * builds a shared instance lazily, its constructor doing the load, and static helpers convert
 * Vector3 values to and from comma-separated text.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using Utils;
using asset;

namespace battleConfig
{
    /// <summary>
    /// Parsed data for one level. Position, Rotation and Scale stay raw strings, which
    /// xmlStringToVector3 can convert.
    /// </summary>
    public class LevelInfo
    {
        /// <summary>
        /// One placed object. Every field is overwritten by GetAttribute when loaded, and a missing
        /// attribute becomes an empty string in place of defaults such as "0".
        /// </summary>
        public class TransformInfo
        {
            ///标间ID
            public string id = "0";
            ///场景编辑器中平台的Instance ID，如果t对象不存在在场景中，用这个值来查找
            public string Index = "0";
            /// 技能编辑器中使用的名字
            public string Name = "";
            /////job中的位置
            public string Position = "";
            /// job中的朝向
            public string Rotation = "";
            public string Scale = "";
            ////可选参数
            public string Optionals = "";
        }

        ////vip或者敌人 之类的Hero
        public class TriggerInfo
        {
            public string sType = "";
            /// <summary>
            /// Parsed from triggertime; set to 0 when the attribute is absent or empty.
            /// </summary>
            public float TriggerTime;
            /// <summary>
            /// The trigger's own transform, read from the TriggerData element itself. The trigger's
            /// optionals attribute goes to the Optionals field below, so Info.Optionals keeps its
            /// default.
            /// </summary>
            public TransformInfo Info = new TransformInfo();
            public List<TransformInfo> Monsters = new List<TransformInfo>();
            public string Optionals = "";
        }

        /// <summary>
        /// Key in LevelConfigData; when ids repeat, the first level read is kept.
        /// </summary>
        public string _idLevel = "0";
        public string _strMap = "";
        public string _strDescription = "";
        public List<TransformInfo> Heros = new List<TransformInfo>();
        public List<TriggerInfo> Triggers = new List<TriggerInfo>();

        // 统计关卡的英雄出生点数量
        public int statisticInfoHero()
        {
            return Heros.Count;
        }

        // 统计关卡的trigger数量
        public int statisticInfoTrigger()
        {
            return Triggers.Count;
        }

        // 统计trigger的monster数量
        public int statisticInfoMonster()
        {
            // Totals monsters across all triggers, so triggers with 3 and 2 monsters give 5.
            int nMonsterCount = 0;
            foreach (var item in Triggers)
            {
                nMonsterCount += item.Monsters.Count;
            }
            return nMonsterCount;
        }

        public override string ToString()
        {
            // Joins the three values with a comma and a space, for example "3, forest, first
            // stage".
            return _idLevel + ", " + _strMap + ", " + _strDescription;
        }

    }


    public class LevelConfigData
    {
        ///XML关卡 节点属性值
        private static readonly string NODE_NAME_LEVEL_ROOT = "LevelsData";
        /// <summary>
        /// Level elements are found anywhere in the document. The two root names are looked up as
        /// direct children of a Level, and the entry names are searched at any depth below their
        /// root.
        /// </summary>
        private static readonly string NODE_NAME_LEVEL = "Level";
        private static readonly string NODE_NAME_HERO_BORN_POINT_ROOT = "HeroBornPoints";
        private static readonly string NODE_NAME_HERO_BORN_POINT = "Hero";
        private static readonly string NODE_NAME_TRIGGER_ROOT = "Triggers";
        private static readonly string NODE_NAME_TRIGGER = "TriggerData";
        private static readonly string NODE_NAME_MONSTER = "Monster";
        //XML关卡 节点属性名
        private static readonly string ATTRIBUTE_NAME_ID = "id";
        private static readonly string ATTRIBUTE_NAME_INDEX = "index";
        private static readonly string ATTRIBUTE_NAME_TYPE = "type";
        private static readonly string ATTRIBUTE_NAME_TRIGGERTIME = "triggertime";
        private static readonly string ATTRIBUTE_NAME_POSITION = "position";
        private static readonly string ATTRIBUTE_NAME_ROTATION = "rotation";
        private static readonly string ATTRIBUTE_NAME_SCALE = "scale";
        private static readonly string ATTRIBUTE_NAME_NAME = "name";

        private static readonly string ATTRIBUTE_NAME_MAP = "map";
        private static readonly string ATTRIBUTE_NAME_DESCRIPTION = "description";
        private static readonly string ATTRIBUTE_NAME_OPTIONAL = "optionals";

        /// <summary>
        /// Created lazily by getInstance. Constructing another LevelConfigData reloads the file
        /// without replacing this one.
        /// </summary>
        static LevelConfigData _instance = null;

        /// <summary>
        /// Public and writable; addLevelInfo is the path that rejects duplicate ids.
        /// </summary>
        public Dictionary<string, LevelInfo> _dictLevels = new Dictionary<string, LevelInfo>();

        /// <summary>
        /// Loading runs in the constructor. A missing file leaves an empty dictionary after an
        /// error log, while malformed XML or a bad trigger time throws out of the constructor.
        /// </summary>
        public LevelConfigData()
        {
            deserialization();
        }

        public static LevelConfigData getInstance()
        {
            if (_instance == null)
            {
                _instance = new LevelConfigData();
            }

            return _instance;
        }

        public void deserialization()
        {
            TextAsset text = Singleton<AssetManager>.getInstance().loadAsset<TextAsset>("Config/LevesDataConfig.xml", true);
            if (null == text)
            {
                Utils.LogSys.LogError("关卡配置文件没有找到");
                return;
            }

            // 根据路径装载,XML文件
            XmlDocument xDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, which propagates through getInstance.
            xDoc.LoadXml(text.ToString());

            // 获取全部数据
            XmlNodeList xNodes = xDoc.GetElementsByTagName(NODE_NAME_LEVEL);

            // 对所有节点都进行扫描
            foreach (var objNode in xNodes)
            {
                // GetElementsByTagName returns only elements, so the cast succeeds; Level elements
                // nested at any depth are included.
                XmlElement xn = objNode as XmlElement;

                //- 读出XML key
                LevelInfo xKey = new LevelInfo();
                //此关卡的ID，也就是当前XML文件的Key值
                xKey._idLevel = xn.GetAttribute(ATTRIBUTE_NAME_ID);
                xKey._strDescription = xn.GetAttribute(ATTRIBUTE_NAME_DESCRIPTION);
                xKey._strMap = xn.GetAttribute(ATTRIBUTE_NAME_MAP);

                // The indexer returns the first direct child element with this name, or null when
                // the level has no hero section.
                XmlElement HeroBornPointNode = xn[NODE_NAME_HERO_BORN_POINT_ROOT];
                if (HeroBornPointNode != null)
                {
                    // Searches all descendants, so Hero elements nested deeper inside the section
                    // are collected too, in document order.
                    foreach (var objSubNode in HeroBornPointNode.GetElementsByTagName(NODE_NAME_HERO_BORN_POINT))
                    {
                        XmlElement subInfo = objSubNode as XmlElement;
                        LevelInfo.TransformInfo info = new LevelInfo.TransformInfo();
                        info.id = subInfo.GetAttribute(ATTRIBUTE_NAME_ID);
                        info.Index = subInfo.GetAttribute(ATTRIBUTE_NAME_INDEX);
                        info.Name = subInfo.GetAttribute(ATTRIBUTE_NAME_NAME);
                        info.Position = subInfo.GetAttribute(ATTRIBUTE_NAME_POSITION);
                        info.Rotation = subInfo.GetAttribute(ATTRIBUTE_NAME_ROTATION);
                        info.Scale = subInfo.GetAttribute(ATTRIBUTE_NAME_SCALE);
                        info.Optionals = subInfo.GetAttribute(ATTRIBUTE_NAME_OPTIONAL);
                        xKey.Heros.Add(info);
                    }
                }
                XmlElement TriggerNode = xn[NODE_NAME_TRIGGER_ROOT];
                if (TriggerNode != null)
                {
                    foreach (var objSubNode in TriggerNode.GetElementsByTagName(NODE_NAME_TRIGGER))
                    {
                        XmlElement subInfo = objSubNode as XmlElement;
                        LevelInfo.TriggerInfo info = new LevelInfo.TriggerInfo();
                        info.sType = subInfo.GetAttribute(ATTRIBUTE_NAME_TYPE);

                        // 读取刷新时间
                        string strTriggerTime = subInfo.GetAttribute(ATTRIBUTE_NAME_TRIGGERTIME);
                        // Any non-empty text must parse, or float.Parse throws FormatException and
                        // loading stops.
                        if(!strTriggerTime.Equals(""))
                        {
                            // float.Parse uses the invariant culture, so the file must use a dot
                            // as the decimal separator.
                            float fTriggerTime = float.Parse(strTriggerTime, System.Globalization.CultureInfo.InvariantCulture);
                            info.TriggerTime = fTriggerTime;
                        }
                        else
                        {
                            info.TriggerTime = 0f;
                        }

                        info.Info.id = subInfo.GetAttribute(ATTRIBUTE_NAME_ID);
                        info.Info.Index = subInfo.GetAttribute(ATTRIBUTE_NAME_INDEX);
                        info.Info.Name = subInfo.GetAttribute(ATTRIBUTE_NAME_NAME);
                        info.Info.Position = subInfo.GetAttribute(ATTRIBUTE_NAME_POSITION);
                        info.Info.Rotation = subInfo.GetAttribute(ATTRIBUTE_NAME_ROTATION);
                        info.Info.Scale = subInfo.GetAttribute(ATTRIBUTE_NAME_SCALE);
                        info.Optionals = subInfo.GetAttribute(ATTRIBUTE_NAME_OPTIONAL);
                        // Monsters are collected from anywhere under this TriggerData element.
                        foreach (var objTriggerNode in subInfo.GetElementsByTagName(NODE_NAME_MONSTER))
                        {
                            XmlElement objMonster = objTriggerNode as XmlElement;
                            LevelInfo.TransformInfo monster = new LevelInfo.TransformInfo();
                            monster.id = objMonster.GetAttribute(ATTRIBUTE_NAME_ID);
                            monster.Index = objMonster.GetAttribute(ATTRIBUTE_NAME_INDEX);
                            monster.Name = objMonster.GetAttribute(ATTRIBUTE_NAME_NAME);
                            monster.Position = objMonster.GetAttribute(ATTRIBUTE_NAME_POSITION);
                            monster.Rotation = objMonster.GetAttribute(ATTRIBUTE_NAME_ROTATION);
                            monster.Scale = objMonster.GetAttribute(ATTRIBUTE_NAME_SCALE);
                            monster.Optionals = objMonster.GetAttribute(ATTRIBUTE_NAME_OPTIONAL);
                            info.Monsters.Add(monster);
                        }
                        xKey.Triggers.Add(info);
                    }
                }
                // Added only after all children are read. A duplicate id is rejected there and its
                // parsed data is dropped.
                addLevelInfo(xKey);

            }
        }

        /// <summary>
        /// 为关卡添加基本信息
        /// </summary>
        public bool addLevelInfo(LevelInfo info)
        {
            if (_dictLevels.ContainsKey(info._idLevel))
            {
                Debug.LogWarning(info._idLevel + "has been exists");//此异常会导致ios发版出故障--------------
                return false;
            }

            // Indexer assignment adds the new key; an existing key never reaches this point.
            _dictLevels[info._idLevel] = info;

            return true;
        }

        // 获取关卡信息
        public LevelInfo getLevelInfo(string idLevel)
        {
            // Returns null for an unknown id, so callers must check before use.
            if (!_dictLevels.ContainsKey(idLevel))
            {
                return null;
            }

            return _dictLevels[idLevel];
        }

        // 获取关卡对应的地图名
        public string getLevelMapName(string idLevel)
        {
            LevelInfo info;
            // An unknown id yields an empty map name rather than null.
            if (!_dictLevels.TryGetValue(idLevel, out info))
            {
                return "";
            }

            return info._strMap;
        }

        public static string vector3ToXmlString(Vector3 value)
        {
            string str = value.ToString();
            // Vector3.ToString wraps the components in parentheses. Dropping the first and last
            // characters leaves the comma-separated components at whatever precision ToString
            // used.
            return str.Substring(1, str.Length - 2);
        }

        public static Vector3 xmlStringToVector3(string value)
        {
            Vector3 xPos;
            // Needs at least three comma-separated parts: fewer throw IndexOutOfRangeException,
            // and extra parts are ignored. Leading spaces, such as those vector3ToXmlString
            // leaves, are accepted by the parse.
            string[] xPosAxisArray = value.Split(',');
            xPos.x = System.Convert.ToSingle(xPosAxisArray[0], System.Globalization.CultureInfo.InvariantCulture);
            xPos.y = System.Convert.ToSingle(xPosAxisArray[1], System.Globalization.CultureInfo.InvariantCulture);
            xPos.z = System.Convert.ToSingle(xPosAxisArray[2], System.Globalization.CultureInfo.InvariantCulture);

            return xPos;
        }
    }
}
