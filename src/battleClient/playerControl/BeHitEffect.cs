/*
 * Gives a model visual hit feedback. On a hit it swaps the main texture of each skinned-mesh
 * material for a white texture, then restores the textures recorded in Awake a moment later, with
 * at most one flash per half second. It also listens to ModelObjectBehaviour animation events:
 * when an animation in the 500 range ends, it returns the model to looping standby animation 101.
 * The same event clears the interrupt flag, which makes onInterruptHitted ignore further hits
 * while it is set.
 */
using System.Collections.Generic;
using UnityEngine;
using asset;
using Utils;
using Config;
using player;
using battleServer.player;
using battleClient.touch;
using protocol.game;
using common;
using DG.Tweening;

namespace battleClient.playerControl
{
    public class BeHitEffect : MonoBehaviour
    {
        /// <summary>
        /// Minimum number of seconds between two flashes; hits inside this window get no flash.
        /// </summary>
        readonly float _fWhiteInterval = 0.5f;

        readonly float _fDurationTime = 0.1f;
        public Model _modelData;
        float _fPreviousWhiteTime;
        /// <summary>
        /// Original texture per material instance, captured once in Awake. recoverNormalTexture
        /// restores only materials recorded here and leaves any other material as it is.
        /// </summary>
        Dictionary<Material, Texture> _dictNormalTextures = new Dictionary<Material, Texture>();
        Texture _objWhiteTexture;
        /// <summary>
        /// Set by onInterruptHitted and cleared by a normal hit or by the end of a 500-range
        /// animation.
        /// </summary>
        bool _bHittedAnimating = false;
        // Use this for initialization
        void Awake()
        {
            ModelObjectBehaviour mob = gameObject.GetComponent<ModelObjectBehaviour>();
            if (mob != null)
            {
                mob.onAnimationEvent += new ModelObjectBehaviour.animationEventDelegate(onAnimationEndEventHandle);
            }

            SkinnedMeshRenderer[] SMRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in SMRenderers)
            {
                foreach (Material mat in renderer.materials)
                {
                    _dictNormalTextures[mat] = mat.GetTexture("_MainTex");
                }
            }
            _objWhiteTexture = Singleton<AssetManager>.getInstance().loadTexture("Textures/shouji");
        }

        /// <summary>
        /// Restores the textures when the component goes, so a flash cut short by destruction does
        /// not leave the model white.
        /// </summary>
        private void OnDestroy()
        {
            recoverNormalTexture();
        }

        public void onAnimationEndEventHandle(int idAnim, string strEventName, object obj = null)
        {
            // Integer division maps ids 500 to 599 to 5; for example, 512 / 100 is 5.
            if (idAnim/100 == 5 && strEventName == "end")
            {
                if (_modelData != null)
                {
                    // The flag is cleared here only when _modelData is assigned; otherwise it
                    // stays set until the next normal hit.
                    _bHittedAnimating = false;
                    //播放standby
                    _modelData.playAnimation(101, WrapMode.Loop);
                }
            }
        }

        public void onNormalHitted()
        {
            _bHittedAnimating = false;
            // 白色闪烁一下
            whiteColorChange();
        }

        public void onInterruptHitted()
        {
            if (_bHittedAnimating)
            {
                return;
            }

            _bHittedAnimating = true;
            whiteColorChange();
        }

        void whiteColorChange()
        {
            // _fPreviousWhiteTime starts at 0, so even the first flash needs Time.time above 0.5.
            float timeNow = Time.time;
            if ((timeNow - _fPreviousWhiteTime) > _fWhiteInterval)
            {
                _fPreviousWhiteTime = timeNow;
                SkinnedMeshRenderer[] SMRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer renderer in SMRenderers)
                {
                    foreach (Material mat in renderer.materials)
                    {
                        mat.SetTexture("_MainTex", _objWhiteTexture);
                    }
                }
                // The restore runs by method name after 0.1 s; the 0.5 s throttle keeps the next
                // flash from starting before it has run.
                Invoke("recoverNormalTexture", _fDurationTime);
            }
        }

        void recoverNormalTexture()
        {
            SkinnedMeshRenderer[] SMRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in SMRenderers)
            {
                foreach (Material mat in renderer.materials)
                {
                    if (_dictNormalTextures.ContainsKey(mat))
                    {
                        mat.SetTexture("_MainTex", _dictNormalTextures[mat]);
                    }
                }
            }
        }
    }
}
