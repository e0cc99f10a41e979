using UnityEngine;
using battleBaseDefine;
using battleServer.database;
using battleServer.player;
using Utils;

namespace battleServer.skill
{
    /// <summary>
    /// Revives its holder once. A fatal hit while the state lasts (data1 + (level - 1) * data2 ms)
    /// leaves the holder dead but waiting (the state stays, so the camp still counts it); data3 ms
    /// later, or when the state ends first, the holder comes back with data4 + (level - 1) * data5
    /// HP and PLAYER_RESURRECTION names it and the skill. The effect then ends.
    /// </summary>
    public class SkillFixedResurgenceState : SkillStateBase
    {
        private int _idWaiting;
        private float _fDeadTime;

        public SkillFixedResurgenceState(int uuidDynMagicEffect, int idStateType, int nLev) :
            base(uuidDynMagicEffect, idStateType, ESkillStateCode.eResurgence, nLev)
        {
        }

        public float resurgenceHP()
        {
            return _fData4 + (_nLevel - 1) * _fData5;
        }

        public override bool deadPostProcess(int idCaster, int idTarget)
        {
            PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
            if (_idWaiting != 0 || !_Targets.Contains(idTarget) || target == null)
            {
                return false;
            }

            // The death is held: the holder is dead to the battle but keeps its effects.
            target.setDead(true);
            _idWaiting = idTarget;
            _fDeadTime = Time.time;
            return true;
        }

        public override bool run(float fDelta)
        {
            if (_idWaiting == 0 || Time.time - _fDeadTime < _fData3 / 1000.0f)
            {
                return false;
            }

            revive();
            SkillDynamicMagicEffectObject obj = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getDynMagicEffectObj(_uuidDynMagicEffect);
            if (obj != null)
            {
                obj.Valid = false;
            }
            return true;
        }

        public override void clear()
        {
            revive();
        }

        private void revive()
        {
            PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idWaiting);
            _idWaiting = 0;
            if (target == null)
            {
                return;
            }

            float fMaxHP = target.getAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_HP_MAX);
            float fHP = Mathf.Min(resurgenceHP(), fMaxHP);
            target.setDead(false);
            target.setAttribute<float>((int)HeroData.HeroAttrType.HERO_ATTR_CURRENT_HP, fHP);

            BattleEventArgs argsHP = BattleEventArgs.GetOne();
            argsHP.iData1 = target.idPlayer;
            argsHP.fData1 = fHP;
            argsHP.fData2 = fMaxHP;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_HP_UPDATE, argsHP);

            BattleEventArgs args = BattleEventArgs.GetOne();
            args.playerData = target;
            args.iData1 = _idSkill;
            BattleEventsManager.CallEvent(BattleEventID.PLAYER_RESURRECTION, args);
        }
    }
}
