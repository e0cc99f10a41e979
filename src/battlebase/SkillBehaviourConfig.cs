/*
 * Holds per-skill-type records of the animations and effects for the start, sing, cast, trajectory
 * and hit stages, and looks them up by skill type id.
 */
using System.Collections.Generic;

namespace battlebase
{
    public class SkillBehaviourData
    {
        public List<int> listStartAnims;
        public string strStartEffect = "";
        public string strStartEffectBp = "";
        public EBattleEffectType eStartEffectType;

        public int nSingAnim;
        public string strSingEffect = "";
        public string strSingEffectBp = "";

        public List<int> listCastAnims;
        public string strCastEffect = "";
        public string strCastEffectBp = "";
        public bool bCastLoop = false;

        public int nTrajType;
        public string strTrajEffect = "";
        public string strTrajEffectStartBp = "";
        public float fTrajSpeed;

        public int nHittedAnim;
        public string strHittedEffect = "";
        public string strHittedEffectBp = "";
        public int nHitBonusEffect;
    }


    // 技能行为配置，用于控制技能在释放时的动作、特效
    // 不同的技能可以用相同的行为来做（比如几个同样行为模式的技能）
    // 如果是单次性的技能，则应为此技能配置专用的行为
    public class SkillBehaviourConfig
    {
        /// <summary>
        /// Returns null for an id with no record, so callers must check before reading fields.
        /// </summary>
        public SkillBehaviourData this[int idSkillType]
        {
            get
            {
                if (_dictSkillBehaviourData.ContainsKey(idSkillType))
                {
                    return _dictSkillBehaviourData[idSkillType];
                }

                return null;
            }
        }

        public void initialize()
        {
        }


        /// <summary>
        /// Keyed by skill type id; the indexer is its only reader.
        /// </summary>
        private Dictionary<int, SkillBehaviourData> _dictSkillBehaviourData = new Dictionary<int, SkillBehaviourData>();
    }
}
