/*
 * Deals repeated damage to every target while the owning magic effect object and its caster exist
 * and the caster is alive. run calls base.run, then deals one tick to each living target when
 * fDelta exceeds the tick interval, and returns whether it did. A tick is either a flat value or a
 * percentage of the caster's max HP, the target's max HP or the caster's base attack. The target's
 * hurtSuck and then hurtImmunity reduce it before a PLAYER_HURT event is raised.
 */
using UnityEngine;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillDOTState : SkillStateBase
    {
        public SkillDOTState(int uuidDynMagicEffect, int idStateType, int nLev) 
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eDOT, nLev)
        {
            
        }

        public ESkillStateValueRepresentationType getValueRepresentType()
        {
            ESkillStateValueRepresentationType ret = ESkillStateValueRepresentationType.eNumeric;
            // Slot 1 picks the mode: 1 numeric, 2 percentage; any other value is numeric.
            int nType = Mathf.FloorToInt(_fData1);
            switch (nType)
            {
                case 1:
                    ret = ESkillStateValueRepresentationType.eNumeric;
                    break;
                case 2:
                    ret = ESkillStateValueRepresentationType.ePercentage;
                    break;
            }
            return ret;
        }

        public EDOTValueDependOf getValueDependOf()
        {
            EDOTValueDependOf ret = EDOTValueDependOf.eSkillerAttack;
            // Slot 2: 1 scales by the caster's max HP and 2 by the target's max HP; 3 or any other
            // value scales by the caster's base attack.
            int nType = Mathf.FloorToInt(_fData2);
            switch (nType)
            {
                case 1:
                    ret = EDOTValueDependOf.eSkillerBlood;
                    break;
                case 2:
                    ret = EDOTValueDependOf.eTargetBlood;
                    break;
                case 3:
                    ret = EDOTValueDependOf.eSkillerAttack;
                    break;
            }
            return ret;
        }

        public float dotValue()
        {
            // Slot 3 plus slot 4 per level above 1: 20 + 2 * 5 = 30 at level 3.
            return (_fData3 + (_nLevel - 1) * _fData4);
        }

        public int dotCount()
        {
            return Mathf.FloorToInt(_fData5);
        }

        public override float effectiveTime()
        {
            // One interval more than the tick count, using slot 5 before rounding down: 5 ticks of
            // 1000 ms last 6 s.
            return (_fData5 + 1) * dotTimeInterval();
        }

        public float dotTimeInterval()
        {
            return _fData6 / 1000.0f;
        }

        public override bool run(float fDelta)
        {
            base.run(fDelta);

            // Without the effect object, run returns true and deals no damage.
            battleServer.skill.SkillDynamicMagicEffectObject skill = Singleton<Battle3DManager>.getInstance().MagicEffectDataMgr.getDynMagicEffectObj(_uuidDynMagicEffect);
            if (skill == null)
            {
                return true;
            }

            // The attacker is the effect object's player, not _idPlayer.
            battleServer.player.PlayerDataBase attacker = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(skill.idPlayer);
            if (attacker == null || attacker.isDead())
            {
                return true;
            }

            // The comparison is strict: an fDelta equal to the interval deals no tick.
            bool bTick = fDelta > dotTimeInterval();
            if (bTick)
            {
                if (_Targets != null)
                {
                    for (int i = 0; i < _Targets.Count; i++)
                    {
                        int idTarget = _Targets[i];
                        // Worked out again for each target, because percentage scaling can depend
                        // on the target's max HP.
                        float fValue = dotValue();
                        ESkillStateValueRepresentationType valueType = getValueRepresentType();

                        battleServer.player.PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(idTarget);
                        if (target != null && !target.isDead())
                        {
                            if (valueType == ESkillStateValueRepresentationType.ePercentage)
                            {
                                // For example, 30 becomes 0.3, and against a target max HP of 1000
                                // the tick is 300.
                                fValue /= 100.0f;

                                EDOTValueDependOf eDependValueType = getValueDependOf();
                                if (eDependValueType == EDOTValueDependOf.eSkillerBlood)
                                {
                                    float fHP = attacker.getAttribute<float>((int)AttributeDefine.eMaxHP);
                                    fValue *= fHP;
                                }
                                else if (eDependValueType == EDOTValueDependOf.eTargetBlood)
                                {
                                    float fHP = target.getAttribute<float>((int)AttributeDefine.eMaxHP);
                                    fValue *= fHP;
                                }
                                else if (eDependValueType == EDOTValueDependOf.eSkillerAttack)
                                {
                                    float fAtk = attacker.getAttribute<float>((int)AttributeDefine.eBaseAtk);
                                    fValue *= fAtk;
                                }
                            }

                            // Rounded up before absorption, so 12.1 becomes 13.
                            int nValue = Mathf.CeilToInt(fValue);
                            // Absorption happens first and immunity second, both for the eState
                            // damage type.
                            nValue = (int)target.hurtSuck(ESkillDamageType.eState, nValue);
                            nValue = (int)target.hurtImmunity(ESkillDamageType.eState, nValue);
                            // A tick reduced to 0 or less raises no event.
                            if (nValue > 0)
                            {
                                BattleEventArgs eArgs = BattleEventArgs.GetOne();
                                eArgs.iData1 = skill.idPlayer;
                                eArgs.iData2 = idTarget;
                                eArgs.iData3 = nValue;
                                eArgs.iData4 = _idSkill;
                                eArgs.bData1 = false;
                                eArgs.bData2 = true;
                                BattleEventsManager.CallEvent(BattleEventID.PLAYER_HURT, eArgs, true);
                            }
                        }
                    }
                }
            }

            return bTick;
        }
    }
}
