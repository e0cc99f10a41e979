/*
 * Holds one hero's runtime data, keyed by a config id. When no config item is passed in, the
 * constructor resolves it through ConfigDataMgr. The config feeds the view id and a fixed
 * four-slot skill list. Equipment is tracked as a position-to-uuid map that the equip queries
 * read. A string indexer gives reflective access to the public properties.
 */
using System;
using System.Collections.Generic;
using Proto;
using Utils;

namespace HeroData
{
    public class DataHero : IComparable
    {
        private uint _id;//数据id，t_hero.id
        /// <summary>
        /// Maps an equip position to the equipment uuid. IsEquiped, GetEquipCount and
        /// getEquipUuidByPos all read it.
        /// </summary>
        private Dictionary<int, string> _equipDict;
        private List<DataSkill> _skillList;
        private HeroBaseConfigItem _config;

        public string ViewId
        {
            get
            {
                if (_config == null)
                {
                    return "";
                }
                // The view id is the config's mode1 value as text, or an empty string when no
                // config was found.
                return _config.mode1.ToString();
            }
        }

        /// <summary>
        /// Casts the uint id to int, so ids above int.MaxValue come out negative in an unchecked
        /// context; for example, 4294967295 gives -1.
        /// </summary>
        public int Category { get { return (int)_id; } }
        public HeroBaseConfigItem Config { get { return _config; } }
        public List<DataSkill> SkillList { get { return _skillList; } }
        public uint Id { get { return _id; } }

        public DataHero(uint id, HeroBaseConfigItem config = null)
        {
            _id = id;
            // An explicit config wins; otherwise the id is looked up in the hero config table.
            _config = config == null ? Singleton<ConfigDataMgr>.getInstance().HeroCfg.GetDataByKey(id) : config;
            _equipDict = new Dictionary<int, string>();
            // The skill list is built only when a config exists, so SkillList stays null for an
            // unknown id.
            if (_config != null)
            {
                _skillList = new List<DataSkill>();
                _skillList.Add(new DataSkill(_config.skill_2));
                _skillList.Add(new DataSkill(_config.skill_3));
                _skillList.Add(new DataSkill(_config.skill_4));
                // skill_1 goes in last, so the order is skill_2, skill_3, skill_4, skill_1, each
                // at level 0.
                _skillList.Add(new DataSkill(_config.skill_1));
            }
        }

        public bool IsEquiped(int pos)
        {
            return _equipDict.ContainsKey(pos);
        }

        public int GetEquipCount()
        {
            if (_equipDict == null)
            {
                return 0;
            }
            else
            {
                return _equipDict.Count;
            }
        }

        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not a DataHero.
            var dh = (DataHero)obj;
            return 0;
        }

        internal bool canUpSkill()
        {
            return false;
        }

        public bool canUpOfficail()
        {
            return false;
        }

        public float GetAttr(HeroAttrType eType)
        {
            return 0f;
        }

        public bool canWearEquip() { return false; }

        /// <summary>
        /// Get Attr Base
        /// </summary>
        public float GetAttrBase(HeroAttrType eType)
        {
            return 0f;
        }

        /// <summary>
        /// Get Attr Add
        /// </summary>
        public float GetAttrAdd(HeroAttrType eType)
        {
            return 0f;
        }

        public bool canUpgradeStar()
        {
            return false;
        }

        public bool canUpgradePhase()
        {
            return false;
        }

        public bool canActiveSpecialEquip()
        {
            return false;
        }

        public Object this[string name]
        {
            get
            {
                // Looks up a public instance property by name through reflection. hero["Id"]
                // returns the boxed uint id, while an unknown name such as "Foo" returns the
                // string "Foo" itself rather than null.
                var property = GetType().GetProperty(name);
                if (property != null) return property.GetValue(this, null);
                else return name;
            }
        }

        public string getEquipUuidByPos(int pos)
        {
            if (_equipDict.ContainsKey(pos))
            {
                return _equipDict[pos];
            }
            else
            {
                // A position with no equipment gives an empty string, not null.
                return "";
            }
        }

        private int getSuitId(int pos)
        {
            return 0;
        }

        public Dictionary<int, List<int>> checkSuit()
        {
            // A new, empty dictionary is built on every call.
            Dictionary<int, List<int>> suitDict = new Dictionary<int, List<int>>();
            return suitDict;
        }

        public bool willShowHint()
        {
            // The checks run in this order and stop at the first that passes: star, official,
            // skill, equip.
            if (canUpgradeStar())
            {
                return true;
            }
            if (canUpOfficail())
            {
                return true;
            }
            if (canUpSkill())
            {
                return true;
            }
            if (canWearEquip())
            {
                return true;
            }
            return false;
        }

        public bool IsShowBati()
        {
            return false;
        }

        public uint GetBatiHp()
        {
            return 0;
        }

        public uint GetBatiAtk() { return 0; }

        public uint GetBatiDef() { return 0; }

        public int PaLogoLevel()
        {
            var lv = (uint)0;
            int level = 1;
            // Maps lv to bands: below 5 gives 1, 5–8 gives 2, 9–12 gives 3, 13–16 gives 4, and 17
            // or more gives 5. For example, lv 10 gives 3.
            if (lv < 5)
            {
                level = 1;
            }
            else if (lv < 9)
            {
                level = 2;
            }
            else if (lv < 13)
            {
                level = 3;
            }
            else if (lv < 17)
            {
                level = 4;
            }
            else
            {
                level = 5;
            }

            return level;
        }
    }

}
