/*
 * Splits a hit on a target of this state in two. hurtPostProcess raises a separate PLAYER_HURT
 * that carries the deflected share back to the attacker, and returns the rest as the holder's own
 * damage.
 */
using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// Turns data1 + (level - 1) * data2 percent of each hit on the holder back on its attacker:
    /// the holder takes the rest. Lasts data3 ms.
    /// </summary>
    public class SkillStateHurtDeflect : SkillStateBase
    {
        public SkillStateHurtDeflect(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eHurtDeflect, nLev)
        {
        }

        public float deflectRatio()
        {
            return (_fData1 + (_nLevel - 1) * _fData2) / 100.0f;
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            if (idPlayer == idHurtTarget || !_Targets.Contains(idHurtTarget))
            {
                return nHurtValue;
            }

            // At a ratio of 0.3, a hit of 45 deflects 13 (13.5 truncated) and the holder keeps 32.
            // A hit of 3 deflects 0.
            int nDeflect = (int)(nHurtValue * deflectRatio());
            PlayerDataBase attacker = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idPlayer);
            // With nothing to deflect, or no living attacker, the whole hit stays on the holder.
            if (nDeflect <= 0 || attacker == null || attacker.isDead())
            {
                return nHurtValue;
            }

            // The holder is the source of the deflected hit, and the attacker is its target.
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = idHurtTarget;
            args.iData2 = idPlayer;
            args.iData3 = nDeflect;
            args.iData4 = 0;
            args.bData1 = false;
            args.bData2 = false;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, args, true);
            return nHurtValue - nDeflect;
        }
    }
}
