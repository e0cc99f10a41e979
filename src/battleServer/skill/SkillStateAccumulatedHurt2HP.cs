using battleServer.database;

namespace battleServer.skill
{
    public class SkillStateAccumulatedHurt2HP : SkillStateBase
    {
        public SkillStateAccumulatedHurt2HP(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAccmltHurt2HP, nLev)
        {
        }
    }
}
