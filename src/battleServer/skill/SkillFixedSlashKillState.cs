using battleServer.database;

namespace battleServer.skill
{
    public class SkillFixedSlashKillState : SkillStateBase
    {
        public SkillFixedSlashKillState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eFixedSlashKill, nLev)
        {
        }
    }
}
