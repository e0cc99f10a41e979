using battleServer.database;

namespace battleServer.skill
{
    public class SkillStateAdditionalHurt : SkillStateBase
    {
        public SkillStateAdditionalHurt(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAdditionalHurt, nLev)
        {
        }
    }
}
