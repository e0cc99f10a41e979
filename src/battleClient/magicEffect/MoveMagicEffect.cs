/*
 * Moves each target of a move state horizontally, vertically or both over the effect's duration,
 * and can leave a trail of footprint objects. The add handler reads a SkillMoveState and the
 * referenced skill's dynamic object, then computes a horizontal end point according to the move
 * type. It limits that point to a valid foothold and tweens the target there with iTween at
 * constant speed. Separately, it lifts and lowers the model for vertical moves. Footprint timers
 * are kept in _timerList, and the delete handler deactivates and clears them after calling the
 * base handler.
 */
using battleServer.skill;
using battleServer.database;
using UnityEngine;
using Utils;
using asset;
using battleClient.playerControl;
using System.Collections.Generic;

namespace battleClient.magicEffect
{
    public abstract class MoveMagicEffect : TemplateAddEffectState
    {
        public override void onAddMagicEffect(SkillDynamicMagicEffectObject data)
        {
            // State must be a SkillMoveState, because the animation, horizontal and vertical
            // values below all come from it.
            var state = data.State as SkillMoveState;
            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float fDuration = data.Duration;

            // 脚印
            GameObject footprintsObj = null;
            // The footprint prefab is loaded once and shared by every target. A failed load is
            // logged, and footprints are then skipped.
            if (!string.IsNullOrEmpty(_footprintsEffect))
            {
                footprintsObj = Singleton<AssetManager>.getInstance().loadPrefab(_footprintsEffect, true);
                if (footprintsObj == null)
                {
                    LogSys.LogError("脚印为空 " + _footprintsEffect);
                }
            }

            SkillDynamicObject skilldynobj = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDRefSkll);
            // Without the referenced skill's dynamic object no target moves and the base add
            // handler is not called.
            if (skilldynobj == null)
            {
                return;
            }

            for (int i = 0; i < targets.Length; i++)
            {
                //被影响的玩家
                int idTarget = targets[i];
                Transform target = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                if (target == null)
                {
                    LogSys.Log("目标不存在");
                    continue;
                }
                BattlePlayerController targetPlayerCtrl = target.GetComponent<BattlePlayerController>();
                if (targetPlayerCtrl == null)
                {
                    continue;
                }

                int animationId = state.idAnimation();
                // Animation id 0 means no animation is played.
                if (animationId != 0)
                {
                    targetPlayerCtrl.ModelData.playAnimationsAndReset(new int[] { animationId }, 0, 0.3f);
                }

                float horiz_move = state.horizontalDistance();  // 水平位移
                float vert_move = state.verticalDistance(); // 垂直位移
                // EndPos starts at the current position, and horizontal work happens only when
                // horiz_move is non-zero.
                Vector3 EndPos = targetPlayerCtrl.transform.position;
                if (horiz_move != 0)
                {
                    Vector3 dest_Pos = targetPlayerCtrl.transform.position;
                    Quaternion moveRotation;
                    // Moves along the caster's facing. For example, a yaw of 90° and horiz_move 3
                    // give the offset (sin 90°·3, 0, cos 90°·3) = (3, 0, 0), and a negative
                    // distance moves the target backwards.
                    if (state.eMoveType == SkillMoveState.MoveType.eCrazyDestination)
                    {
                        // 沿着施放者面对朝向向量水平移动horiz_move距离
                        float radianMoveConst = skilldynobj.CastRotation.eulerAngles.y * Mathf.PI / 180;                   
                        float x = Mathf.Sin(radianMoveConst) * horiz_move;
                        float z = Mathf.Cos(radianMoveConst) * horiz_move;
                        Vector3 offsetPos = new Vector3(x, 0, z);
                        EndPos = dest_Pos + offsetPos;
                        moveRotation = skilldynobj.CastRotation;
                    }
                    else if (state.eMoveType == SkillMoveState.MoveType.eCloseToCastArea)
                    {
                        // MoveTowards is given -horiz_move, so a negative distance pulls the
                        // target toward the effect area centre and a positive one pushes it away.
                        Vector3 targetPos = skilldynobj.EffectAreaCenter;
                        // 靠近
                        if (horiz_move < 0)
                        {
                            float fDistance = Vector3.Distance(dest_Pos, targetPos);
                            // The pull is capped at the current distance, so the target stops at
                            // the centre. For example, at 4 units away a horiz_move of -6 becomes
                            // -4.
                            if (Mathf.Abs(horiz_move) > fDistance)
                            {
                                horiz_move = -fDistance;
                            }

                            SkillDynamicObject skillDynamic = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDRefSkll);
                            if (skillDynamic != null && skillDynamic.CfgData != null)
                            {
                                // When the skill's fire distance is about zero, the pull is
                                // shortened by one unit. For example, -4 becomes -3, so the target
                                // stops one unit short of the centre.
                                if (LocalMathf.Approximately(skillDynamic.CfgData.objRange.getFireDistance(), 0))
                                {
                                    horiz_move += 1;
                                }
                            }
                        }
                        // Example: a target at the origin, a centre at (0,0,5) and horiz_move -3
                        // give MoveTowards a distance of 3, so the end point is (0,0,3).
                        EndPos = Vector3.MoveTowards(dest_Pos, targetPos, -horiz_move);
                        moveRotation = Quaternion.LookRotation(EndPos - dest_Pos);
                    }
                    // 沿着施法目标方向移动horiz_move距离
                    else if (state.eMoveType == SkillMoveState.MoveType.eCloseToCastPlayer)
                    {
                        // The caster's transform is looked up by data.idPlayer. The same cap as in
                        // the area case applies, without the one-unit adjustment.
                        Vector3 targetPos = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr
                        .getPlayerTrfm(data.idPlayer).position;
                        if (horiz_move < 0)
                        {
                            float fDistance = Vector3.Distance(dest_Pos, targetPos);
                            if (Mathf.Abs(horiz_move) > fDistance)
                            {
                                horiz_move = -fDistance;
                            }
                        }
                        EndPos = Vector3.MoveTowards(dest_Pos, targetPos, -horiz_move);
                        moveRotation = Quaternion.LookRotation(EndPos - dest_Pos);
                    }
                    else if (state.eMoveType == SkillMoveState.MoveType.eCastVertical)
                    {
                        // 方案：投射向量的垂线
                        Vector3 targetPos = skilldynobj.EffectAreaCenter;
                        float radianMoveConst = skilldynobj.CastRotation.eulerAngles.y * Mathf.PI / 180;
                        float sin = Mathf.Sin(radianMoveConst);
                        float cos = Mathf.Cos(radianMoveConst);
                        Vector3 castVec = new Vector3(sin, 0, cos);

                        Vector3 vecTarget = dest_Pos;
                        Vector3 vecTargetToCaster = dest_Pos - targetPos;
                        Vector3 vecTargetVertial = vecTargetToCaster - Vector3.Project(vecTargetToCaster, castVec);
                        // A target almost on the cast line, with a sideways part under 0.15, has
                        // no usable sideways direction, so it is moved along the cast direction
                        // instead.
                        if (vecTargetVertial.magnitude < 0.15f)
                        {
                            vecTargetVertial = castVec;
                        }
                        EndPos = vecTarget + vecTargetVertial.normalized * horiz_move;
                        moveRotation = Quaternion.LookRotation(EndPos - dest_Pos);
                    }
                    else
                    {
                        // An unlisted move type skips both the horizontal and the vertical
                        // movement for this target.
                        continue;
                    }
                    // This is overwritten for each target, so after the loop it holds the rotation
                    // of the last target moved horizontally.
                    _customRotation = moveRotation;

                    // 按移动距离检查地形，取有效的落脚点
                    var validPosition = targetPlayerCtrl.getValidFootholdPositionExpensive(EndPos, horiz_move);

                    // Speed makes the full planned distance take fDuration, so a foothold limited
                    // shorter is reached sooner. For example, 6 units in 0.5 s gives 12 units/s,
                    // and a valid point 3 units away gives moveDuation 0.25 s. fDuration must be
                    // positive for the speed to be finite.
                    float speed = Vector3.Distance(EndPos, dest_Pos) / fDuration;
                    float moveDuation = Vector3.Distance(validPosition, dest_Pos) / speed;
                    iTween.MoveTo(target.gameObject, iTween.Hash(
                        "speed", speed,
                        "position", validPosition,
                        "easetype", iTween.EaseType.linear,
                        "ignoretimescale", false)
                    );

                    if (footprintsObj != null && _footprintsCreateDistance > 0)
                    {
                        if (moveDuation > 0)
                        {
                            // Footprints are spaced _footprintsCreateDistance apart: interval =
                            // spacing / speed, and count = ceil(moveDuation / interval). For
                            // example, a spacing of 1 at 12 units/s gives 1/12 s, and a 0.25 s
                            // move gives 3 footprints.
                            float intervalTime = _footprintsCreateDistance / speed;
                            int intervalCount = Mathf.CeilToInt(moveDuation / intervalTime);
                            _timerList.Add(new PeriodicTimer(0, () =>
                            {
                                // Each footprint is placed at the model's bp_root bind point when
                                // one exists, otherwise at the controller's transform. It faces
                                // the move direction and is given an AutoDestroy duration of 4.
                                Transform rootTransform = targetPlayerCtrl.ModelData.getBp("bp_root");
                                if (rootTransform == null)
                                {
                                    rootTransform = targetPlayerCtrl.transform;
                                }
                                var go = Object.Instantiate(footprintsObj, rootTransform.position, moveRotation);
                                go.AddComponent<AutoDestroy>().Duration = 4;
                            }, intervalTime, 1, intervalCount));
                        }
                    }
                }

                if (vert_move != 0)
                {
                    // Vertical movement animates the model's local position, separately from the
                    // horizontal tween on the root. It rises to vert_move over the first half of
                    // fDuration with ease-out, then returns to local zero with ease-in, which
                    // assumes the model rests at (0,0,0).
                    iTween.MoveTo(targetPlayerCtrl.objPlayerModel, iTween.Hash(
                        "time",
                        fDuration / 2,
                        "position",
                        new Vector3(0, vert_move, 0),
                        "islocal",
                        true,
                        "easetype",
                        iTween.EaseType.easeOutQuad
                    ));
                    // Unlike the footprint timers, this timer is not added to _timerList, so
                    // onDelMagicEffect does not stop it.
                    new Timer(fDuration / 2, () =>
                    {
                        iTween.MoveTo(targetPlayerCtrl.objPlayerModel, iTween.Hash(
                        "time",
                        fDuration / 2,
                        "position",
                        new Vector3(0, 0, 0),
                        "islocal",
                        true,
                        "easetype",
                        iTween.EaseType.easeInQuad,
                        "ignoretimescale",
                        false
                    ));
                    });
                }
            }

            // The base add handler runs after all targets have been set moving.
            base.onAddMagicEffect(data);
        }

        public override void onDelMagicEffect(SkillDynamicMagicEffectObject data)
        {
            // In the delete path the base handler runs first, before the per-target reset and the
            // timer cleanup.
            base.onDelMagicEffect(data);

            var state = data.State;
            int UUID = data.UUID;
            int UUIDRefSkll = data.UUIDRefSkll;
            int idMagicEffectType = data.idMagicEffectType;
            int idPlayer = data.idPlayer;
            int[] targets = data.Targets;
            float duration = data.Duration;

            for (int i = 0; i < targets.Length; i++)
            {
                //被影响的玩家
                int idTarget = targets[i];
                var moveState = data.State;
                Transform target = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                if (target == null)
                {
                    LogSys.Log("目标不存在");
                    continue;
                }
                BattlePlayerController targetPlayerCtrl = target.GetComponent<BattlePlayerController>();
                if (targetPlayerCtrl == null)
                {
                    continue;
                }
                ResetPlayerData(targetPlayerCtrl);
            }
            // Each footprint timer's _active flag is cleared before the list is emptied. The list
            // is shared by all targets of this behaviour instance.
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i]._active = false;
            }
            _timerList.Clear();
        }

        private void ResetPlayerData(BattlePlayerController playerCtrl)
        {
            _ = playerCtrl.Dead;
        }


        /// <summary>
        /// Collects footprint timers across the add calls of this behaviour instance until the
        /// delete handler clears them.
        /// </summary>
        private List<PeriodicTimer> _timerList = new List<PeriodicTimer>();
        /// <summary>
        /// Subclasses set these two values; an empty path or a spacing of zero or less disables
        /// footprints.
        /// </summary>
        protected string _footprintsEffect;    // 脚印特效   
        protected float _footprintsCreateDistance;   // 脚印生成距离

        #region
        /// <summary>
        /// 画线
        /// </summary>
        private void drawLiner(Vector3 startPos, Vector3 endPos, float width)
        {
            LineRenderer renderer = new GameObject("line").AddComponent<LineRenderer>();
            renderer.material = Resources.Load("Materials/fangzi") as Material;
            renderer.useWorldSpace = false;
            renderer.SetVertexCount(2);
            renderer.SetWidth(width, width / 2);
            renderer.SetPosition(0, new Vector3(startPos.x, 1, startPos.z));
            renderer.SetPosition(1, new Vector3(endPos.x, 1, endPos.z));
            renderer.gameObject.AddComponent<AutoDestroy>().Duration = 10F;
        }

        #endregion
    }
}
