/*
 * Raises the damage of each hit that any target of this state deals to someone else.
 * hurtPostProcess returns the raised value in place of the one passed in, and self-hits pass
 * unchanged.
 */
using battleServer.database;

namespace battleServer.skill
{
    /// <summary>
    /// The holder's hits on others deal data1 + (level - 1) * data2 percent more. Lasts data3 ms.
    /// </summary>
    public class SkillStateAdditionalHurt : SkillStateBase
    {
        public SkillStateAdditionalHurt(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAdditionalHurt, nLev)
        {
        }

        public float additionalRatio()
        {
            return (_fData1 + (_nLevel - 1) * _fData2) / 100.0f;
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            if (idPlayer == idHurtTarget || !_Targets.Contains(idPlayer))
            {
                return nHurtValue;
            }
            // With data1 10 and data2 5 at level 3 the ratio is 0.2, so a hit of 57 becomes 57 +
            // 11 = 68, because the cast drops the fraction of the bonus.
            return nHurtValue + (int)(nHurtValue * additionalRatio());
        }
    }
}
