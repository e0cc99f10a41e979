/*
 * Flies a skill projectile toward a target transform each frame and decides, on trigger contact,
 * which players it hits and when its flight ends. eFixed chases one player id and reports a hit
 * only on that player. eDyn builds a temporary "DynTarget" end point and reports every qualifying
 * player it passes, while eOneDyn stops at the first one. Hits go out through onColliderHitTarget
 * and a SKILL_ADD_HIT_TARGET_REQUEST event, and the end goes out through trajectoryEndCallBack.
 * The public fields must be set before Start, or before a later ReStart, because ReStart reads
 * them to build the flight.
 */
using UnityEngine;
using battleServer.skill;
using Utils;
using battleClient.playerControl;
using battleServer.player;
using battleServer.database;
using battleBaseDefine;
using GameObject = UnityEngine.GameObject;
using Transform = UnityEngine.Transform;
using Vector3 = UnityEngine.Vector3;
using Time = UnityEngine.Time;
using Collider = UnityEngine.Collider;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// A MonoBehaviour placed on the projectile; its own collider must be a trigger that can reach
    /// player colliders and the DynTarget box for OnTriggerEnter to fire.
    /// </summary>
    public class TrajectoryAreaBehaviour : MonoBehaviour
    {
        [HideInInspector]
        public delegate void onColliderHitTargetDelegate(int idTarget);
        [HideInInspector]
        public delegate void trajectoryEndHandle(SkillDynamicObject skillInfo);
        //技能受击方期望生效事件点
        [HideInInspector]
        public ESkillStage eEffectiveStage = ESkillStage.eEnd;
        /// <summary>
        /// Supplies the skill UUID, owner idPlayer and CfgData.eStartTargetType when hits are
        /// checked, and receives CastRotation on an eFixed hit, so it must be set before any player
        /// can be touched.
        /// </summary>
        [HideInInspector]
        public SkillDynamicObject DynSkillObj = null;
        /// <summary>
        /// Caster transform: colliders whose parent is this are ignored, and its forward is the
        /// fallback flight direction.
        /// </summary>
        [HideInInspector]
        public Transform TfPlayer = null;
        /// <summary>
        /// Origin from which the dynamic end point is measured.
        /// </summary>
        [HideInInspector]
        public Transform TfStart = null;
        /// <summary>
        /// What Update steers toward; in eDyn and eOneDyn this component creates and destroys it
        /// itself.
        /// </summary>
        [HideInInspector]
        public Transform TfTarget = null;
        //目标id
        public int idTarget = 0;
        [HideInInspector]
        public float fSpeed;
        //飞行距离
        [HideInInspector]
        public float fFlightDis;
        [HideInInspector]
        public ETrajTargetType eTargetType;

        /// <summary>
        /// Tells the first ReStart apart from later ones, so PLAYER_DEAD is registered only on the
        /// first run and an old DynTarget is replaced on later runs.
        /// </summary>
        private bool _bInit = false;
        /// <summary>
        /// Cleared on hit or arrival; Update and OnTriggerEnter do nothing while false.
        /// </summary>
        private bool _bActive = true;
        /// <summary>
        /// Set when the eFixed target dies or is missing; Update then flies to
        /// _v3FixedTargetDeadPosition instead of following TfTarget.
        /// </summary>
        private bool _bFixedTargetDead = false;
        private Vector3 _v3FixedTargetDeadPosition = Vector3.zero;
        //飞行方向
        public Vector3 _v3FlyEulerAngle = Vector3.zero;
        /// <summary>
        /// When false the object stays in the scene but stays inert because _bActive is cleared.
        /// </summary>
        public bool bDestroySelfWhenHitTarget = true;
        //子弹延迟时间
        public float _fDelayTime = 0;
        /// <summary>
        /// Time accumulated across frames and compared with _fDelayTime; ReStart does not zero it.
        /// </summary>
        private float fDeltaTime = 0;
        //逻辑结束回调
        [HideInInspector]
        public trajectoryEndHandle trajectoryEndCallBack = null;
        //击中目标回调
        public onColliderHitTargetDelegate onColliderHitTarget = null;

        void Start()
        {
            ReStart();
        }
        /// <summary>
        /// Called from Start and may be called again to relaunch with new field values.
        /// </summary>
        public void ReStart()
        {
            if(_bInit)
            {
                if(eTargetType == ETrajTargetType.eDyn || eTargetType == ETrajTargetType.eOneDyn)
                {
                    if (TfTarget != null)
                    {
                        // Drops the previous end point before building a new one so restarts do
                        // not leave stray DynTarget objects.
                        Destroy(TfTarget.gameObject);
                    }
                    // A zero vector means no direction was given, so the caster's facing is used.
                    if (_v3FlyEulerAngle.Equals(Vector3.zero))
                    {
                        _v3FlyEulerAngle = TfPlayer.forward;
                    }
                    Vector3 v3EndPos = fFlightDis * _v3FlyEulerAngle + TfStart.position;
                    TfTarget = new GameObject("DynTarget").transform;
                    // The box lets OnTriggerEnter recognise arrival by comparing other.transform
                    // with TfTarget.
                    TfTarget.gameObject.AddComponent<BoxCollider>();
                    TfTarget.position = v3EndPos;
                }
            }
            else
            {
                if (eTargetType == ETrajTargetType.eDyn || eTargetType == ETrajTargetType.eOneDyn)
                {
                    if (_v3FlyEulerAngle.Equals(Vector3.zero))
                    {
                        _v3FlyEulerAngle = TfPlayer.forward;
                    }
                    Vector3 v3EndPos = fFlightDis * _v3FlyEulerAngle + TfStart.position;
                    TfTarget = new GameObject("DynTarget").transform;
                    TfTarget.gameObject.AddComponent<BoxCollider>();
                    TfTarget.position = v3EndPos;
                }
                else
                {
                    // Needed only for target modes other than eDyn and eOneDyn, whose handler
                    // reacts to the target dying mid-flight; OnDestroy removes it.
                    BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, onPlayerDeadEventHandle);
                }
            }

            _bInit = true;
            _bActive = true;
            _bFixedTargetDead = false;
            // A target already dead or unknown at launch freezes the end point at the projectile
            // itself.
            if(eTargetType == ETrajTargetType.eFixed)
            {
                checkTargetDead(idTarget);
            }
        }
        void Update()
        {
            // _bActive and a non-null TfTarget are both required before anything moves.
            if (!_bActive)
                return;
            if (TfTarget == null)
                return;
            // With _fDelayTime 0.3 at 60 fps, the projectile holds still for about 18 frames.
            fDeltaTime += Time.deltaTime;
            if(fDeltaTime < _fDelayTime)
            {
                return;
            }
            // Facing the target every frame keeps transform.rotation current for CastRotation on
            // an eFixed hit.
            this.transform.LookAt(TfTarget);
            if(_bFixedTargetDead)
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, _v3FixedTargetDeadPosition, (fSpeed * Time.deltaTime));
                // Within 0.5 units of the frozen point counts as arrival; if the point is the
                // projectile's own position, the flight ends on the first frame past the delay.
                if (Vector3.Distance(this.transform.position, _v3FixedTargetDeadPosition) <= 0.5f)
                {
                    _bActive = false;
                    trajectoryEnd();
                    if (bDestroySelfWhenHitTarget)
                    {
                        Destroy(gameObject);
                    }
                }
                return;
            }
            else
            {
                // Normal flight only moves; hits and arrival are decided in OnTriggerEnter.
                this.transform.position = Vector3.MoveTowards(this.transform.position, TfTarget.position, fSpeed * Time.deltaTime);
            }
        }
        void OnTriggerEnter(Collider other)
        {
            if (!_bActive)
                return;
            //如果是发射者，跳过
            if (other.transform.parent == TfPlayer)
                return;
            if(eTargetType == ETrajTargetType.eFixed)
            {
                //碰到怪物了，碰到障碍
                if (other.transform.parent == null)
                    return;
                BattlePlayerController otherGC = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
                if (otherGC != null)
                {
                    //只碰到目标
                    if (otherGC.idPlayer == idTarget)
                    {
                        hitTarget(otherGC.idPlayer);
                        _bActive = false;
                        if (bDestroySelfWhenHitTarget)
                        {
                            Destroy(gameObject);
                        }
                        // Unity defers Destroy to the end of the frame, so the transform is still
                        // readable here.
                        DynSkillObj.CastRotation = transform.rotation;
                        BattleEventArgs eventArgs = BattleEventArgs.GetOne();
                        eventArgs.iData1 = DynSkillObj.UUID;
                        eventArgs.iData2 = idTarget;
                        eventArgs.skillStage = eEffectiveStage;
                        BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, eventArgs, false);
                        trajectoryEnd();
                        return;
                    }
                }
            }
            else if(eTargetType == ETrajTargetType.eDyn)
            {
                // Arrival at the end point ends the flight in eDyn.
                if (other.transform == TfTarget)
                {
                    trajectoryEnd();
                    _bActive = false;
                    if (bDestroySelfWhenHitTarget)
                    {
                        Destroy(gameObject);
                    }
                    Destroy(TfTarget.gameObject);
                    return;
                }
                else
                {
                    // Player colliders are children, so the controller is looked up on the parent.
                    if (other.transform.parent == null)
                        return;
                    BattlePlayerController otherGC = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
                    if (otherGC != null && !otherGC.Dead)
                    {
                        PlayerDataBase owner = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(DynSkillObj.idPlayer);
                        PlayerDataBase target = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(otherGC.idPlayer);
                        if (owner == null || target == null)
                            return;
                        // In eDyn an unset selection type acts as enemy-only.
                        ETargetSelectType eStartTargetType = DynSkillObj.CfgData.eStartTargetType;
                        if (eStartTargetType == ETargetSelectType.eNull)
                        {
                            eStartTargetType = ETargetSelectType.eEnemy;
                        }
                        if (eStartTargetType == ETargetSelectType.eEnemy)
                        {
                            if (target.UserCamp != owner.UserCamp)
                            {
                                // The hit is reported and the projectile keeps flying, so one shot
                                // can hit several players.
                                hitTarget(otherGC.idPlayer);
                                BattleEventArgs eventArgs = BattleEventArgs.GetOne();
                                eventArgs.iData1 = DynSkillObj.UUID;
                                eventArgs.iData2 = otherGC.idPlayer;
                                eventArgs.skillStage = eEffectiveStage;
                                BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, eventArgs, false);
                            }
                        }
                        else if (eStartTargetType == ETargetSelectType.eFriend)
                        {
                            if (target.UserCamp == owner.UserCamp)
                            {
                                hitTarget(otherGC.idPlayer);
                                BattleEventArgs eventArgs = BattleEventArgs.GetOne();
                                eventArgs.iData1 = DynSkillObj.UUID;
                                eventArgs.iData2 = otherGC.idPlayer;
                                eventArgs.skillStage = eEffectiveStage;
                                BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, eventArgs, false);
                            }
                        }
                        // Returns with the projectile still active whether or not a hit was
                        // reported.
                        return;
                    }
                }
            }
            else if(eTargetType == ETrajTargetType.eOneDyn)
            {
                // eOneDyn also ends on arrival at the end point.
                if (other.transform == TfTarget)
                {
                    trajectoryEnd();
                    _bActive = false;
                    if (bDestroySelfWhenHitTarget)
                    {
                        Destroy(gameObject);
                    }
                    Destroy(TfTarget.gameObject);
                    return;
                }
                else
                {
                    if (other.transform.parent == null)
                        return;
                    BattlePlayerController otherGC = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
                    if (otherGC == null || otherGC.Dead)
                        return;
                    PlayerDataBase owner = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(DynSkillObj.idPlayer);
                    PlayerDataBase target = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(otherGC.idPlayer);
                    if (owner == null || target == null)
                        return;

                    // Unlike eDyn, eNull has no fallback here, so such a skill hits no player and
                    // only ends on arrival.
                    ETargetSelectType eStartTargetType = DynSkillObj.CfgData.eStartTargetType;
                    if (eStartTargetType == ETargetSelectType.eEnemy)
                    {
                        //对敌方的话
                        if (target.UserCamp != owner.UserCamp)
                        {
                            // The first qualifying player stops the projectile: it deactivates,
                            // removes the end point and reports the hit and the end.
                            _bActive = false;
                            if (bDestroySelfWhenHitTarget)
                            {
                                Destroy(gameObject);
                            }
                            Destroy(TfTarget.gameObject);
                            hitTarget(otherGC.idPlayer);
                            BattleEventArgs eventArgs = BattleEventArgs.GetOne();
                            eventArgs.iData1 = DynSkillObj.UUID;
                            eventArgs.iData2 = otherGC.idPlayer;
                            eventArgs.skillStage = eEffectiveStage;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, eventArgs, false);
                            trajectoryEnd();
                        }
                    }
                    else if (eStartTargetType == ETargetSelectType.eFriend)
                    {
                        //对友方的话
                        if (target.UserCamp == owner.UserCamp)
                        {
                            _bActive = false;
                            if (bDestroySelfWhenHitTarget)
                            {
                                Destroy(gameObject);
                            }
                            Destroy(TfTarget.gameObject);

                            hitTarget(otherGC.idPlayer);
                            BattleEventArgs eventArgs = BattleEventArgs.GetOne();
                            eventArgs.iData1 = DynSkillObj.UUID;
                            eventArgs.iData2 = otherGC.idPlayer;
                            eventArgs.skillStage = eEffectiveStage;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, eventArgs, false);
                            trajectoryEnd();
                        }
                    } 
                }
            }
        }
        /// <summary>
        /// Forwards the hit player id to onColliderHitTarget when a listener is set.
        /// </summary>
        void hitTarget(int idTarget)
        {
            if (onColliderHitTarget != null)
            {
                onColliderHitTarget(idTarget);
            }
        }
        void OnDestroy()
        {
            // The DynTarget is owned here and must not outlive the projectile.
            if (eTargetType == ETrajTargetType.eDyn || eTargetType == ETrajTargetType.eOneDyn)
            {
                if (TfTarget != null)
                {
                    Destroy(TfTarget.gameObject);
                }
            }
            // Removed unconditionally, whether or not ReStart registered it.
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DEAD, onPlayerDeadEventHandle);
        }
        /// <summary>
        /// Hands DynSkillObj to trajectoryEndCallBack when a listener is set.
        /// </summary>
        void trajectoryEnd()
        {
            if (trajectoryEndCallBack != null)
            {
                trajectoryEndCallBack(DynSkillObj);
            }
        }

        /// <summary>
        /// Only reacts when the dead player is this eFixed target; args.iData1 carries the dead
        /// player id.
        /// </summary>
        void onPlayerDeadEventHandle(BattleEventArgs args)
        {
            int deadPlayer = args.iData1;
            if (idTarget == deadPlayer && eTargetType == ETrajTargetType.eFixed)
            {
                if (Battle3DManager.getInstance().BattlePlayerMgr != null)
                {
                    // The target's last position is frozen so Update can finish the flight there
                    // and end it within 0.5 units.
                    TfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                    _v3FixedTargetDeadPosition = TfTarget.position;
                    _bFixedTargetDead = true;
                }
            }
        }
        /// <summary>
        /// Run at launch for eFixed; missing player data counts as dead.
        /// </summary>
        void checkTargetDead(int idTarget)
        {
            if (Battle3DManager.getInstance().PlayerDataMgr != null)
            {
                PlayerDataBase target = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idTarget);
                if (target == null || target.isDead())
                {
                    // Freezing at the projectile's own spot makes Update end the flight at once
                    // once the delay has passed.
                    _v3FixedTargetDeadPosition = this.transform.position;
                    _bFixedTargetDead = true;
                }
            }
        }
    }
}
