using battleServer.database;
using battleServer.player;

namespace battleServer.skill
{
    /// <summary>
    /// The holder cannot be selected as a target while the state lasts (the base time).
    /// </summary>
    public class SkillStateGhost : SkillStateBase
    {
        public SkillStateGhost(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eGhost, nLev)
        {
            _commanderFilter |= (int)EBattlePlayerOrder.eSelected;
        }
    }
}
