using battleServer.database;

namespace battleServer.skill
{
    public class SkillFixedResurgenceState : SkillStateBase
    {
        public SkillFixedResurgenceState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eResurgence, nLev)
        {
        }
    }
}
