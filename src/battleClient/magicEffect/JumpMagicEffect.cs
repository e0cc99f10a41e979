/*
 * Offsets each target of a jump effect and then tweens a transform back to a recorded position.
 * onAddCallback first clears the stored positions and requires the referenced skill's dynamic
 * object to exist. For each resolvable target it records the current position by id and shifts the
 * target by JumpHight along a direction tilted by its parent's local X rotation. After the loop,
 * the idTarget and tfTarget fields still hold the last looked-up target, and that transform is
 * moved back to its recorded position over 0.3 seconds with DOTween.
 */
using battleServer.database;
using battleClient.database;
using battleServer.skill;
using Utils;
using UnityEngine;
using battleClient.playerControl;
using System.Collections.Generic;
using DG.Tweening;

namespace battleClient.magicEffect
{
    public class JumpMagicEffect : TemplateAddEffectState
    {
        #region
        /// <summary>
        /// Offset length in world units. A value of zero or less disables the offset, but positions
        /// are still recorded.
        /// </summary>
        public float JumpHight = 2f;
        public float JumpTime = 0.5f;
        /// <summary>
        /// Keyed by target id. Dictionary.Add throws on a repeated key, so ClearData must run
        /// before the loop and a target id must not appear twice in one Targets array.
        /// </summary>
        private Dictionary<int, Vector3> CurPositon = new Dictionary<int, Vector3> { };
        #endregion
        public override void onAddCallback(SkillDynamicMagicEffectObject data)
        {

            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;
            ClearData();
            SkillDynamicObject skilldynobj = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDRefSkll);
            // Without the referenced skill's dynamic object nothing moves and the base callback is
            // not reached.
            if (skilldynobj == null)
            {
                return;
            }


            for (int i = 0; i < targets.Length; i++)
            {
                //被影响的玩家
                idTarget = targets[i];
                tfTarget = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                if (tfTarget == null)
                {
                    Debug.LogError("目标不存在");
                    continue;
                }
                BattlePlayerController playerController = tfTarget.GetComponent<BattlePlayerController>();
                if (playerController == null)
                {
                    continue;
                }


                // The pre-offset position is stored so the tween after the loop can return to it.
                CurPositon.Add(idTarget, tfTarget.position);
                if (JumpHight > 0)
                {
                    Vector3 position = TargetPositionToReal(tfTarget.gameObject, tfTarget.transform.position);
                    tfTarget.position = position;

                }
            }


            // TryGetValue writes the found position into the Value field, using the idTarget and
            // tfTarget values left by the last loop pass.
            if (CurPositon.TryGetValue(idTarget, out Value) && tfTarget.gameObject != null)
            {

                tfTarget.transform.DOMove(Value, 0.3f);

            }

            base.onAddCallback(data);


        }

        /// <summary>
        /// These are fields rather than locals so that the last loop target stays available to the
        /// tween step after the loop.
        /// </summary>
        private int idTarget;
        private Vector3 Value;
        private Transform tfTarget;

        private void ClearData()
        {
            CurPositon.Clear();
        }
        private void ResetState()
        {
        }
        /// <summary>
        /// With parent X angle a and h = JumpHight, the result is pos + (0, -h·sin a, h·cos a). For
        /// example, h = 2 and a = 30° add (0, -1, 1.732), and a = 0 adds (0, 0, 2). The target must
        /// have a parent transform.
        /// </summary>
        private Vector3 TargetPositionToReal(GameObject _target, Vector3 pos)
        {
            float radian = (_target.transform.parent.localEulerAngles.x * Mathf.PI) / 180.0f;
            float distsPosY = JumpHight * Mathf.Sin(radian);
            float distsPosZ = JumpHight * Mathf.Cos(radian);

            return new Vector3(0, -distsPosY, distsPosZ) + pos;
        }

        public override void onDelCallback(SkillDynamicMagicEffectObject data)
        {
            base.onDelCallback(data);
        }
    }
}
