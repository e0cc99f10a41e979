using battleServer.database;

namespace battleServer.skill
{
    public class SkillStateGhost : SkillStateBase
    {
        public SkillStateGhost(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eGhost, nLev)
        {
        }
    }
}
