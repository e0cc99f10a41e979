/*
 * Spawns summoned units for the caster once, at start; effectiveTime is 0. Slot 1 is the shape id,
 * slot 2 the base attribute ratio with slot 6 as per-level growth, slot 3 the lifetime in
 * milliseconds, slot 4 the damage ratio, and slot 5 the number of units. Each unit is made through
 * PlayerDataMgr, then announced with fireCreateSummonedUnitEvent.
 */
using UnityEngine;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using battleServer.skill;
using Utils;

namespace battleServer.database
{
    public class SkillConjureState : SkillStateBase
    {
        public SkillConjureState(int uuidDynMagicEffect, int idStateType, int nLev)
        : base(uuidDynMagicEffect, idStateType, ESkillStateCode.eConjure, nLev)
        {
        }

        public int getShapeid()
        {
            return Mathf.FloorToInt(_fData1);
        }

        public int attributeRatio()
        {
            // For example, slot 2 of 50 and slot 6 of 10 at level 3 give 70. The cast drops any
            // fraction.
            return (int)(_fData2 + (_nLevel - 1) * _fData6);
        }

        public int damageRatio()
        {
            return (int)_fData4;
        }

        public float survivalTime()
        {
            // Milliseconds to seconds: 8000 gives 8.
            return _fData3 / 1000.0f;
        }

        public int maxLiveCount()
        {
            return Mathf.FloorToInt(_fData5);
        }

        public override float effectiveTime()
        {
            return 0;
        }

        public override void start()
        {
            int nShapeid = getShapeid();
            int idOwner = _idPlayer;
            int nSkillLev = _nLevel;
            int nAttriRatio = attributeRatio();
            float fSurvivalTime = survivalTime();
            int nDamageRatio = damageRatio();
            int nMaxLiveCount = maxLiveCount();

            // The count is slot 5 rounded down; 0 or less spawns nothing. Each event carries the
            // unit's index and the total.
            for (int nIdx = 0; nIdx < nMaxLiveCount; ++nIdx)
            {
                const int nGenType = 1; // 存续召替类型
                BattleSummonedUnitData battleSummonedUnit = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.createSummonedUnitData(nShapeid, idOwner, nSkillLev, nGenType,
                                                                                                                                   nAttriRatio, fSurvivalTime, nDamageRatio, nMaxLiveCount);
                battleSummonedUnit.idRefSkill = _idSkill;
                // Creation time in Unity's Time.time seconds.
                battleSummonedUnit.StartTime = Time.time;

                BattleEventsDefine.fireCreateSummonedUnitEvent(battleSummonedUnit, nIdx, nMaxLiveCount);
            }
        }
    }
}
