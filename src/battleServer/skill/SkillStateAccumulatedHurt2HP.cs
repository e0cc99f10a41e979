using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// Adds up the damage the first target takes while the state lasts (data3 ms); when it ends,
    /// data1 + (level - 1) * data2 percent of that total comes back to it as HP.
    /// </summary>
    public class SkillStateAccumulatedHurt2HP : SkillStateBase
    {
        private int _nAccumulatedHurt;

        public SkillStateAccumulatedHurt2HP(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eAccmltHurt2HP, nLev)
        {
        }

        public float recoveryRatio()
        {
            return (_fData1 + (_nLevel - 1) * _fData2) / 100.0f;
        }

        public override float effectiveTime()
        {
            return _fData3 / 1000.0f;
        }

        public override int hurtPostProcess(int idPlayer, int idHurtTarget, int nHurtValue)
        {
            if (_Targets.Count > 0 && idHurtTarget == _Targets[0])
            {
                _nAccumulatedHurt += nHurtValue;
            }
            return nHurtValue;
        }

        public override void clear()
        {
            int nHeal = (int)(_nAccumulatedHurt * recoveryRatio());
            _nAccumulatedHurt = 0;
            if (nHeal <= 0 || _Targets.Count == 0)
            {
                return;
            }

            // A negative hurt is a heal; PlayerDataManager skips a dead target.
            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = _Targets[0];
            args.iData2 = _Targets[0];
            args.iData3 = -nHeal;
            args.iData4 = _idSkill;
            args.bData1 = false;
            args.bData2 = false;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, args, true);
        }
    }
}
