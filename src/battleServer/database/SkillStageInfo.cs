/*
 * Splits a comma-separated list of stage codes and reports whether each of the codes 1 to 5 is
 * present.
 */
using System;
using UnityEngine;

namespace battleServer.database
{
    public struct SkillStageInfo
    {
        public string[] _arrStrSkillStage;//技能阶段(1:起手,2:吟唱,3:施法,4:弹道,5:结束)

        public SkillStageInfo(string strSkillStageCfg)
        {
            _arrStrSkillStage = strSkillStageCfg.Split(',');
        }

        public bool IsOwnStart()
        {
            // Matching uses exact string equality: "1,3,5" reports start, cast and end, but " 3"
            // with a space would not match. A default struct has a null array, and every check on
            // it throws.
            return !(-1 == Array.IndexOf(_arrStrSkillStage, "1"));
        }

        public bool isOwnSing()
        {
            return !(-1 == Array.IndexOf(_arrStrSkillStage, "2"));
        }

        public bool isOwnCast()
        {
            return !(-1 == Array.IndexOf(_arrStrSkillStage, "3"));
        }

        public bool isOwnTrajectory()
        {
            return !(-1 == Array.IndexOf(_arrStrSkillStage, "4"));
        }

        public bool isOwnEnd()
        {
            return !(-1 == Array.IndexOf(_arrStrSkillStage, "5"));
        }
    }
}
