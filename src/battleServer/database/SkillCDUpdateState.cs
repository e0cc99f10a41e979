/*
 * Changes the remaining cooldown of a skill once, at start, and has no duration, since
 * effectiveTime is 0. Slot 1 holds the change in milliseconds, slot 2 the numeric or percentage
 * mode, and slot 3 the skill type id used to find the skills through firstTargetSkillsOfType.
 */
using UnityEngine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;
namespace battleServer.database
{
    public class SkillCDUpdateState : SkillStateBase
    {
        public SkillCDUpdateState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eSkillCDUpdate, nLev)
        {
        }

        public float CDUpdateValue()
        {
            // Milliseconds to seconds. A negative value shortens the cooldown: -2000 gives -2.
            return _fData1 / 1000.0f;
        }

        public int getSkillID()
        {
            return Mathf.FloorToInt(_fData3);
        }

        public override float effectiveTime()
        {
            return 0;
        }

        public ESkillStateValueRepresentationType getValueRepresentType()
        {
            ESkillStateValueRepresentationType ret = ESkillStateValueRepresentationType.eNumeric;
            // Slot 2 is 1 for numeric and 2 for percentage; any other value is numeric.
            int nType = Mathf.FloorToInt(_fData2);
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
        /// Changes the remaining cooldown of the first target's skill of that type: by seconds, or
        /// by percent of its cooldown.
        /// </summary>
        public override void start()
        {
            foreach (SkillDynamicObject skill in firstTargetSkillsOfType(getSkillID()))
            {
                float fValue = CDUpdateValue();
                if (getValueRepresentType() == ESkillStateValueRepresentationType.ePercentage)
                {
                    // In percentage mode the value counts as a percent of the full cooldown: slot
                    // 1 of -20000 gives -20, and with CDTime 10 that is -2 s.
                    fValue = skill.CDTime * fValue / 100.0f;
                }
                // Clamped at 0 from below, with no upper limit applied here.
                skill.LeftCDTime = Mathf.Max(0, skill.LeftCDTime + fValue);
            }
        }
    }
}
