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
            AIPlayerData data = new AIPlayerData(playerData);
            AIPriorityNode root = new AIPriorityNode(data);
            _dictTrees[playerData.idPlayer] = root;
        }

        public void constructMonsterCommonAIBehaviourTree(PlayerDataBase playerData)
        {
            AIPlayerData data = new AIPlayerData(playerData);
            AIPriorityNode root = new AIPriorityNode(data);
            _dictTrees[playerData.idPlayer] = root;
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
