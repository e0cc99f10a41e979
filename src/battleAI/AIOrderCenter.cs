using System.Collections.Generic;
using UnityEngine;
using battleServer.player;

namespace battleAI
{
    /// <summary>
    /// Builds a behaviour tree for each fighter and ticks the trees of the active fighters each
    /// frame while the AI is enabled.
    /// </summary>
    public class AIOrderCenter : MonoBehaviour
    {
        private Dictionary<int, AIBaseNode> _dictTrees = new Dictionary<int, AIBaseNode>();
        private HashSet<int> _setInactive = new HashSet<int>();

        public bool EnableAI { get; set; }

        public void constructHeroCommonAIBehaviourTree(PlayerDataBase playerData)
        {
            _dictTrees[playerData.idPlayer] = constructCommonTree(new AIPlayerData(playerData), true);
        }

        /// <summary>The hero's tree without the manual skill branch.</summary>
        public void constructMonsterCommonAIBehaviourTree(PlayerDataBase playerData)
        {
            _dictTrees[playerData.idPlayer] = constructCommonTree(new AIPlayerData(playerData), false);
        }

        /// <summary>
        /// In priority order: celebrate a victory, cast the skill the player asked for, chase and
        /// normal-attack the enemy in sight, stand by when there is none.
        /// </summary>
        private AIPriorityNode constructCommonTree(AIPlayerData data, bool bManualSkill)
        {
            AIPriorityNode root = new AIPriorityNode(data);
            root.addNode(new ActionCelebrateVictory(data, new CheckVictory(data)));
            if (bManualSkill)
            {
                root.addNode(new ActionCastAttemptSkill(data, new CheckAttemptSkill(data)));
            }
            root.addNode(new ActionChaseAndAttack(data, new CheckEnemyInSight(data, EConditionCheckType.eTrue)));
            root.addNode(new ActionStandby(data, new CheckEnemyInSight(data, EConditionCheckType.eFalse)));
            return root;
        }

        public void removeFromAIOrderCenter(int idPlayer)
        {
            _dictTrees.Remove(idPlayer);
            _setInactive.Remove(idPlayer);
        }

        public void setPlayerAIActive(int idPlayer, bool bActive)
        {
            if (bActive)
            {
                _setInactive.Remove(idPlayer);
            }
            else
            {
                _setInactive.Add(idPlayer);
            }
        }

        public void clear()
        {
            _dictTrees.Clear();
            _setInactive.Clear();
        }

        void Update()
        {
            if (!EnableAI)
            {
                return;
            }
            foreach (KeyValuePair<int, AIBaseNode> pair in new List<KeyValuePair<int, AIBaseNode>>(_dictTrees))
            {
                AIBaseNode root = pair.Value;
                if (!_setInactive.Contains(pair.Key) && root.access())
                {
                    root.update();
                }
            }
        }
    }
}
