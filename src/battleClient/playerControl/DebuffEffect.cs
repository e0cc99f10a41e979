/*
 * Changes a character's rendering for a debuff by swapping material shaders, and restores the
 * normal look when the debuff ends. AddDebuff replaces any existing instance on the GameObject and
 * stores the type and duration; Start then applies the look for that type and schedules the
 * restore after the duration. recoverNormalRender puts the normal shader and a white _mainColor
 * back on each skinned-mesh material and, by default, destroys the component. OnDestroy runs the
 * restore once more without destroying, but only when idTarget is set. The restore changes nothing
 * unless BattlePlayerMgr has a transform for idTarget, so callers set idTarget for it to work.
 */
using UnityEngine;
using Utils;
using DG.Tweening;
using skillDefine;
using battleServer.player;
using battleClient.touch;
using protocol.game;
using Config;
using asset;
using battleBaseDefine;
namespace battleClient.playerControl
{
    public class DebuffEffect : MonoBehaviour
    {
        /// <summary>
        /// Set per type in setDebuffData; types without a case keep the starting mid grey.
        /// </summary>
        Vector3 _v3Color = new Vector3(0.5f, 0.5f, 0.5f);
        /// <summary>
        /// Seconds until the scheduled restore; both setters clamp negative values to 0.
        /// </summary>
        float _fDurationTime = 0f;
        EDebuffType _eDebuffType;
        public EDebuffType DebuffType
        {
            set
            {
                _eDebuffType = value;
            }
        }
        /// <summary>
        /// Start reads this once to schedule the restore, so setting it after Start does not move
        /// that timer.
        /// </summary>
        public float Duration
        {
            get
            {
                return _fDurationTime;
            }
            set
            {
                _fDurationTime = Mathf.Max(0f, value);
            }
        }

        string _strShaderName = "";
        /// <summary>
        /// The shader recoverNormalRender puts back; Start overwrites any value given through
        /// NormalShader with Custom/Outline.
        /// </summary>
        Shader _objNormalShader;
        /// <summary>
        /// White, written to _mainColor on restore so that no tint remains.
        /// </summary>
        Color _v3NormalColor = new Color(1, 1, 1);

        //unity shader property
        Shader _objDebuffShader;
        public Shader NormalShader
        {
            set
            {
                _objNormalShader = value;
            }
        } 
        public Shader CustomerDebuffShader
        {
            set
            {
                _objDebuffShader = value;
            }
        }
        /// <summary>
        /// Player whose rendering this component affects; 0 means unset, and then OnDestroy skips
        /// the restore.
        /// </summary>
        int _idTarget = 0;
        public int idTarget
        {
            get
            {
                return _idTarget;
            }
            set
            {
                _idTarget = value;
            }
        }
        /// <summary>
        /// Stores the type and the clamped duration and picks an RGB triple per type; types without
        /// a case keep the previous triple.
        /// </summary>
        public void setDebuffData(EDebuffType eType, float fTime)
        {
            _eDebuffType = eType;
            _fDurationTime = Mathf.Max(0f, fTime);
            switch (_eDebuffType)
            {
                case EDebuffType.ePoison:
                    _v3Color.Set(0.329f, 1, 0f);
                    break;
                case EDebuffType.eFiring:
                    _v3Color.Set(1f, 0.518f, 0f);
                    break;
                case EDebuffType.eFrozen:
                    _v3Color.Set(0f, 0.518f, 1f);
                    break;
                case EDebuffType.eBlooding:
                    _v3Color.Set(1f, 0f, 0f);
                    break;
                default:
                    break;
            }
        }
        void petrificationProcess()
        {
        }
        void builtInDebuffProcess()
        {
        }

        /// <summary>
        /// Applies the preset shader to each material instance of every skinned mesh under the
        /// object, then drops the reference so it is used once; with no shader preset, nothing
        /// changes.
        /// </summary>
        void customerDebuffProcess()
        {
            if (_objDebuffShader == null)
            {
                return;
            }
            SkinnedMeshRenderer[] smrArray = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrArray)
            {
                {
                    Material[] mats = smr.materials;
                    for (int i = 0; i < mats.Length; ++i)
                    {
                        mats[i].shader = _objDebuffShader;
                    }

                }
            }
            _objDebuffShader = null;
        }
        void frozenDebuffProcess()
        {
            // Shader.Find returns null when the shader is not included in the build, and then the
            // frozen look is skipped entirely.
            _objDebuffShader = Shader.Find("Custom/OutlineFrozen");
            if (_objDebuffShader == null)
            {
                return;
            }
            // The frozen overlay goes into each material's _EffectTex slot along with the shader
            // swap.
            Texture2D tex_obj = Singleton<AssetManager>.getInstance().loadAsset<Texture2D>("Available/PlayerFrozen.png");

            SkinnedMeshRenderer[] smrArray = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrArray)
            {
                Material[] mats = smr.materials;
                for (int i = 0; i < mats.Length; ++i)
                {

                    mats[i].shader = _objDebuffShader;
                    mats[i].SetTexture("_EffectTex", tex_obj);
                }

            }
            _objDebuffShader = null;
        }
        /// <summary>
        /// Works in three steps. It chooses the normal shader, Custom/Outline when none is set or
        /// when the target's data says dead; it stops if BattlePlayerMgr or the target's transform
        /// is missing; otherwise it resets the shader and _mainColor on each material. destroy
        /// decides whether the component then removes itself.
        /// </summary>
        public void recoverNormalRender(int idTarget = 0, bool destroy = true)
        {
            if (_objNormalShader == null)
            {
                _objNormalShader = Shader.Find("Custom/Outline");
            }

            if(_idTarget!=0){
                PlayerDataBase targetData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
                // 玩家死掉了
                if(targetData != null && targetData.isDead()){
                    _objNormalShader = Shader.Find("Custom/Outline");
                }
            }

            // These early returns skip Destroy too, so the component stays attached even when
            // destroy is true.
            if (Singleton<Battle3DManager>.getInstance().BattlePlayerMgr == null)
            {
                return;
            }
            if (Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget) == null)
            {
                return;
            }

            SkinnedMeshRenderer[] smrArray = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrArray)
            {
                Material[] mats = smr.materials;
                for (int i = 0; i < mats.Length; ++i)
                {
                    mats[i].shader = _objNormalShader;
                    mats[i].SetColor("_mainColor", _v3NormalColor);
                }
            }

            if (destroy)
            {
                // Destroy(this) removes only this component; its OnDestroy then runs the restore a
                // second time with destroy false.
                Destroy(this);
            }
        }

        /// <summary>
        /// Start runs after AddComponent has returned, so the caller can still set idTarget and
        /// CustomerDebuffShader before the debuff look is applied.
        /// </summary>
        void Start()
        {
            _objNormalShader = Shader.Find("Custom/Outline");
            _strShaderName = "Custom/Outline";
            switch (_eDebuffType)
            {
                case EDebuffType.ePetrification:
                    petrificationProcess();
                    break;
                case EDebuffType.eFrozen:
                    frozenDebuffProcess();
                    break;
                case EDebuffType.ePoison:
                case EDebuffType.eFiring:
                case EDebuffType.eBlooding:
                    builtInDebuffProcess();
                    break;
                case EDebuffType.eCustomer:
                    customerDebuffProcess();
                    break;
                default:
                    break;
            }
            // Invoke calls a parameterless wrapper for the default overload, so when the timer
            // ends the component destroys itself.
            Invoke("recoverNormalRenderOnTimer", _fDurationTime);
        }

        void recoverNormalRenderOnTimer()
        {
            recoverNormalRender();
        }

        /// <summary>
        /// Resets the target's shaders even when the debuff is removed early, for example when
        /// AddDebuff replaces it.
        /// </summary>
        void OnDestroy()
        {
            if (_idTarget == 0)
            {
                return;
            }
            recoverNormalRender(_idTarget, false);
        }
        /// <summary>
        /// Unity defers Destroy to the end of the frame, so for that frame the GameObject carries
        /// both the old and the new DebuffEffect, and GetComponent may still return the old one.
        /// </summary>
        public static DebuffEffect AddDebuff(GameObject go, EDebuffType type, float fDuration)
        {
            DebuffEffect de = go.GetComponent<DebuffEffect>();
            if (de != null)
            {
                UnityEngine.Object.Destroy(de);
            }
            de = go.AddComponent<DebuffEffect>();
            de.setDebuffData(type, fDuration);
            return de;
        }
    }
}
