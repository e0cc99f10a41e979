using battleServer.database;

namespace battleServer.skill
{
    public class SkillStateHurtDeflect : SkillStateBase
    {
        public SkillStateHurtDeflect(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eHurtDeflect, nLev)
        {
        }
    }
}
