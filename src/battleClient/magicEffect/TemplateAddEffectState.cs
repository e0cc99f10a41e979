/*
 * Attaches up to two prefab effects to each target of a magic effect and removes them when the
 * effect ends. onAddMagicEffect calls AddEffectToTarget for each target and each configured slot.
 * The first slot uses the fields without a suffix and the second uses the fields ending in 1. Each
 * created object is stored in that slot's dictionary, keyed by target id. onDelMagicEffect
 * destroys and forgets those objects for the given targets, and onUpdateMagicEffect can pin each
 * slot's rotation. Subclasses hook in through the two virtual callbacks, which run after effects
 * are added or removed.
 */
using UnityEngine;
using Utils;
using System.Collections.Generic;

namespace battleClient.magicEffect
{
    public class TemplateAddEffectState : MagicEffectBaseBehaviour
    {

        /// <summary>
        /// Asset path of the first slot's prefab. An empty value disables the slot, and a missing
        /// ".prefab" suffix is appended to this field itself on first use.
        /// </summary>
        public string _effectName = "";

        /// <summary>
        /// Bone name passed to getBp. An empty value spawns the effect at the player's root and
        /// leaves it unparented.
        /// </summary>
        public string _bindPoint = "";

        /// <summary>
        /// World rotation forced on every first-slot effect each update while _bCustomRotation is
        /// true.
        /// </summary>
        public Quaternion _customRotation = Quaternion.identity;

        public bool _bCustomRotation = false;


        public string _effectName1 = "";

        public string _bindPoint1 = "";

        public Quaternion _customRotation1 = Quaternion.identity;

        public bool _bCustomRotation1 = false;

        private Transform tfBindPoint = null, tfBindPoint1 = null;

        /// <summary>
        /// Maps a target id to its first-slot effect. A target already present is skipped on add,
        /// so each target holds at most one effect per slot.
        /// </summary>
        private readonly Dictionary<int, GameObject> _dicEffect =
            new Dictionary<int, GameObject>(); 

        private readonly Dictionary<int, GameObject> _dicEffect1 =
                new Dictionary<int, GameObject>();

        public virtual void onAddCallback(battleServer.skill.SkillDynamicMagicEffectObject data)
        {
        }

        public virtual void onDelCallback(battleServer.skill.SkillDynamicMagicEffectObject data)
        {
        }

        public override void onAddMagicEffect( battleServer.skill.SkillDynamicMagicEffectObject data)
        {
            uint UUID = (uint)data.UUID;
            uint UUIDRefSkll = (uint)data.UUIDRefSkll;
            int effectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            int duration = (int)data.Duration;

            for (int i = 0; i < targets.Length; ++i)
            {
                if (!_dicEffect.ContainsKey(targets[i]) && !string.IsNullOrEmpty(_effectName))
                {
                    // Example: "fx_burn" has seven characters, so it becomes "fx_burn.prefab".
                    // After that the suffix check matches and the name is left unchanged.
                    if (_effectName.Length <= 7 || _effectName.Substring(_effectName.Length - 7) !=
                        ".prefab")
                    {
                        _effectName += ".prefab";
                    }                    
                    GameObject effect = AddEffectToTarget(targets[i], _effectName, _bindPoint);
                    // A null result (no player, no controller or no prefab) leaves the target
                    // unrecorded, so a later add for that target tries again.
                    if (effect != null)
                    {
                        _dicEffect.Add(targets[i], effect);
                    }
                }

                if (!_dicEffect1.ContainsKey(targets[i]) && !string.IsNullOrEmpty(_effectName1))
                {
                    if (_effectName1.Length <= 7 || _effectName1.Substring(_effectName1.Length - 7) !=
                        ".prefab")
                    {
                        _effectName1 += ".prefab";
                    }
                    
                    GameObject effect = AddEffectToTarget(targets[i], _effectName1, _bindPoint1);
                    if (effect != null)
                    {
                        _dicEffect1.Add(targets[i], effect);
                    }
                }
            }

            // The callback runs even when targets is empty, before that case is logged.
            onAddCallback(data);

            if (targets.Length == 0)
            {
                LogSys.Log("没有状态目标！！！"); 
            }
        }

        public override void onDelMagicEffect( battleServer.skill.SkillDynamicMagicEffectObject data)
        {
            int[] targets = data.Targets;
            for (int i = 0; i < targets.Length; ++i)
            {
                // The entry is removed before the object is destroyed, so a second delete for the
                // same target finds nothing. The null check skips objects Unity has already
                // destroyed.
                if (_dicEffect.ContainsKey(targets[i]))
                {
                    GameObject effect = _dicEffect[targets[i]];
                    _dicEffect.Remove(targets[i]);
                    if (effect != null)
                    {
                        Object.Destroy(effect);
                    }
                }

                if (_dicEffect1.ContainsKey(targets[i]))
                {
                    GameObject effect = _dicEffect1[targets[i]];
                    _dicEffect1.Remove(targets[i]);
                    if (effect != null)
                    {
                        Object.Destroy(effect);
                    }
                }
            }

            onDelCallback(data);
        }

        protected GameObject AddEffectToTarget(int idTarget, string effectPath, string bindPoint)
        {
            // Resolves the target's transform, then its controller; if either lookup fails, the
            // method returns null without loading anything.
            Transform playerTrfm = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
            if (playerTrfm != null)
            {
                playerControl.BattlePlayerController bpc = playerTrfm.GetComponent<playerControl.BattlePlayerController>();
                if (bpc != null)
                {
                    GameObject prefab = Singleton<asset.AssetManager>.getInstance().loadAsset<GameObject>(effectPath, true);
                    // Any DebuffEffect component on the player's model is destroyed before the new
                    // effect is spawned, even when the prefab later fails to load.
                    playerControl.DebuffEffect dffect = bpc.objPlayerModel.GetComponent<playerControl.DebuffEffect>();
                    if (dffect != null)
                    {
                        GameObject.Destroy(dffect);
                    }
                   

                    Transform bindTraform = null;
                    if (!bindPoint.Equals(""))
                    {
                        bindTraform = bpc.ModelData.getBp(bindPoint);                        
                        
                    }
                    else
                    {
                        bindTraform = bpc.transform;
                    }

                    // The error is logged only when a path was given but the asset did not load.
                    if (!string.IsNullOrEmpty(effectPath) && prefab == null)
                    {
                        LogSys.LogError(string.Format("特效未找到 {0} ", effectPath));
                    }

                    if (prefab == null)
                    {
                        return null;
                    }
                    // 产生特效
                    Quaternion rot = bpc.transform.rotation;
                    // The effect spawns at the bind point's position but takes the player's
                    // current facing.
                    GameObject effect = GameObject.Instantiate(prefab, bindTraform.position, rot);
                    // Only effects bound to a named point are parented, so they follow that bone.
                    // Root-bound effects stay where they spawned.
                    if (effect != null && bindPoint != "")
                    {
                        effect.transform.parent = bindTraform;
                    }

                    return effect;
                }
            }

            return null;
        }


        public override void onUpdateMagicEffect()
        {
            // Runs on every update and overwrites the world rotation, so parented effects keep a
            // fixed orientation while the bone turns.
            if (_bCustomRotation)
            {
                GameObject obj = null;
                foreach (KeyValuePair<int, GameObject> pair in _dicEffect)
                {
                    obj = pair.Value;
                    if (null != obj && null != obj.transform)
                    {
                        obj.transform.rotation = _customRotation;
                    }
                }
            }

            if (_bCustomRotation1)
            {
                GameObject obj = null;
                foreach (KeyValuePair<int, GameObject> pair in _dicEffect1)
                {
                    obj = pair.Value;
                    if (null != obj && null != obj.transform)
                    {
                        obj.transform.rotation = _customRotation1;
                    }
                }
            }
        }
    
    }
}
