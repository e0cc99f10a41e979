using battleServer.database;

namespace battleServer.skill
{
    public class SkillFixedHealState : SkillStateBase
    {
        public SkillFixedHealState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eHeal, nLev)
        {
        }
    }
}
