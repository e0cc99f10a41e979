/*
 * Holds per-level monster spawn data. A trigger carries its own id, position, rotation and scale,
 * plus a list of monster generate entries. A singleton maps level ids to lists of triggers. A
 * level lookup hands back the stored list itself, or null for an id that has no entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace battleServer.Monster
{
    public class MonsterGenerateInfo
    {
        private int _idMonster = 0;
        private Vector3 _v3Pos = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _v3Rotation = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _v3Scale = new Vector3(0.0f, 0.0f, 0.0f);
    }

    public class MonsterTrigger
    {
        private int _idObj = 0;
        private Vector3 _v3Pos = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _v3Rotation = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _v3Scale = new Vector3(0.0f, 0.0f, 0.0f);

        private List<MonsterGenerateInfo> _listMonsterGenInfo = new List<MonsterGenerateInfo>();

        /// <summary>
        /// The vectors are structs, so the trigger keeps its own copies of the caller's position,
        /// rotation and scale values.
        /// </summary>
        public MonsterTrigger(int idObj, Vector3 v3Pos, Vector3 v3Rotation, Vector3 v3Scale)
        {
            _idObj = idObj;
            _v3Pos = v3Pos;
            _v3Rotation = v3Rotation;
            _v3Scale = v3Scale;
        }

        public void addMonsterGenInfo(MonsterGenerateInfo info)
        {
            // MonsterGenerateInfo does not override Equals, so Contains compares references:
            // adding the same instance twice is ignored, but two separate instances with equal
            // fields are both kept.
            if (!_listMonsterGenInfo.Contains(info))
            {
                _listMonsterGenInfo.Add(info);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove entries change the
        /// trigger's own data.
        /// </summary>
        public List<MonsterGenerateInfo> MonsterGenInfo
        {
            get
            {
                return _listMonsterGenInfo;
            }
        }
    }

    public class GenerateMonster : Singleton<GenerateMonster>
    {
        Dictionary<int, List<MonsterTrigger>> _dictLevelMonsterInfo = new Dictionary<int, List<MonsterTrigger>>();

        public void initialize()
        {
        }

        /// <summary>
        /// Unknown level ids give null rather than an empty list, so callers must null-check before
        /// iterating.
        /// </summary>
        public List<MonsterTrigger> getLevelMonsterInfo(int idLevel)
        {
            if (_dictLevelMonsterInfo.ContainsKey(idLevel))
            {
                return _dictLevelMonsterInfo[idLevel];
            }
            return null;
        }
    }
}
