/*
 * Raises a skill's level once, at start; effectiveTime is 0, so it has no duration. Slot 1 names
 * the skill type, and slot 2 plus slot 3 per state level gives how many levels are added.
 */
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;
namespace battleServer.database
{
    public class SkillLevUpState : SkillStateBase
    {
        public SkillLevUpState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eSkillLevUp, nLev)
        {
        }

        public override float effectiveTime()
        {
            return 0;
        }

        public int getSkillID()
        {
            return UnityEngine.Mathf.FloorToInt(_fData1);
        }

        public int levelValue()
        {
            // Rounded down: 1 + 2 * 0.5 = 2 at level 3, while 1 + 1 * 0.5 = 1.5 at level 2 gives
            // 1.
            return UnityEngine.Mathf.FloorToInt(_fData2 + (_nLevel - 1) * _fData3);
        }

        /// <summary>
        /// Raises the level of the first target's skill of that type.
        /// </summary>
        public override void start()
        {
            foreach (SkillDynamicObject skill in firstTargetSkillsOfType(getSkillID()))
            {
                // Added to the current level, with no cap applied here.
                skill.Level += levelValue();
            }
        }
    }
}
