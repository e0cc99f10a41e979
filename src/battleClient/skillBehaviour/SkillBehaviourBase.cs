/*
 * Abstract Unity component base for client-side skill behaviours. Subclasses sit on a player's
 * GameObject, receive stage callbacks (start, sing, cast, trajectory, end, interrupt, hit) and
 * override what they need. In Start the component registers itself with the skill-behaviour
 * manager under UUIDSkill, finds the BattlePlayerController on the same GameObject and fetches the
 * skill's dynamic object, which createArea later reads. Stage progress is pushed forward by asking
 * the dynamic object for the next stage and raising the matching request event: the static helpers
 * raise it at once, the instance helpers at the end of the frame. Hit visuals come from effects
 * preloaded by initSkillEffectObjects and picked through _randomIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using battleBaseDefine;
using asset;
using battleClient.playerControl;
using battleServer.skill;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// 技能效果实现接口，注意：全部必须为Virtual，否则上层调用将无效，调用的将是基类方法
    /// </summary>
    public abstract class SkillBehaviourBase : MonoBehaviour   //PS: 如果要执行对应生命周期，需要添加MonoBehaviour
    {
        /// <summary>
        /// Key for registering with the skill-behaviour manager in Start and for looking up the
        /// skill's dynamic object in Start and isValidTargetAround.
        /// </summary>
        public int UUIDSkill;   //角色的UUID
        public int _idSkillType;
        public BattlePlayerController _csPlayerCtrl;//角色的控制
        public battlebase.SkillBehaviourData _cfgData;//技能配置参数
        /* 播放相关参数 */
        public List<string> _hitEffectNameList = new List<string>();
        /// <summary>
        /// Per-effect lifetimes in seconds, read with the same index as the hit effect.
        /// onSkillHitTarget falls back to entry 0, then to 2 seconds. It has no initializer, so it
        /// must be assigned before a hit spawns an effect.
        /// </summary>
        public List<float> _hitEffectsTime;

        public bool _bCameraShake;
        public float _fShakeTime = 0;                         //多长时间摄像机震动
        public Vector3 _v3ShakeAmount = Vector3.zero;         //震动的参数
        public List<string> _strActionSoundList;
        public float _fActionSoundDelay;
        public List<string> _strSingSoundList;
        public List<string> _strHitTargetSoundList;

        /// <summary>
        /// Changed only by setTarget(int), which ignores ids of zero or below.
        /// </summary>
        protected int _idTarget;       // 当前目标ID
        /// <summary>
        /// Copied by createArea into every area behaviour it spawns as the stage at which the
        /// collider takes effect. It defaults to eEnd.
        /// </summary>
        public ESkillStage _eEffectiveStage = ESkillStage.eEnd;
        /// <summary>
        /// Filled in Start from the dynamic-data manager. createArea dereferences it without a null
        /// check.
        /// </summary>
        protected SkillDynamicObject _objSkillDyna = null;
        protected Vector3 _v3TargetPosition = Vector3.zero;
        public List<string> _hitEffectBindPoints = new List<string>();
        /// <summary>
        /// Built by initSkillEffectObjects in the same order as _hitEffectNameList, one entry per
        /// name, so indices line up. It stays null until then, yet onSkillHitTarget reads its Count
        /// whenever the name list is nonempty.
        /// </summary>
        private List<GameObject> _preLoadHitEffects = null;
        /// <summary>
        /// Shared index into the hit effect, bind point and lifetime lists. Each list falls back to
        /// its first entry when the index is out of range.
        /// </summary>
        protected int _randomIndex;

        // 技能阶段开始接口
        /* ---- 策划支持的通用技能阶段 ---- */
        /// <summary>
        /// 使用技能，即按下技能按钮时
        /// </summary>
        /// <param name="skillInfo"></param>
        public abstract void onSkillStartEventHandle(SkillDynamicObject skillInfo);

        /// <summary>
        /// 技能施放，一般情况下都会是技能动作播放，可在这里加载技能类特效和声音
        /// </summary>
        /// <param name="skillInfo"></param>
        public abstract void onSkillCastStartEventHandle(SkillDynamicObject skillInfo);

        /* ---- 扩展技能阶段，强烈建议按照策划的技能设计模式进行技能编写 ---- */
        /// <summary>
        /// 技能吟唱时，此时技能行为结束，将会告诉服务器，因此可以做施放速度缩短的处理
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillSingStartEventHandle(SkillDynamicObject skillInfo)
        {
            // The default sing start reports eSinging as completed through the uuid overload. If
            // the dynamic object is gone, no request is sent.
            sendSkillNextStageReq(skillInfo.UUID, ESkillStage.eSinging);
        }

        /// <summary>
        /// 目前只有开始时间和结束时间的技能，不能有吟唱阶段
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillSingEndEventHandle(SkillDynamicObject skillInfo)
        {
            Utils.LogSys.LogWarning(skillInfo.CfgData.idSkillType + " sing end stage is not implemented");
        }

        /// <summary>
        /// 技能开始施放，一般是前台表现和后台逻辑都开始的时候
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillCastEndEventHandle(SkillDynamicObject skillInfo)
        {

        }

        /// <summary>
        /// 技能开始飞行，这个阶段一般联系弹道类或者召唤类技能
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // The default trajectory start reports eTrajectory as completed. The next stage and
            // its request are chosen by sendSkillNextStageReq.
            sendSkillNextStageReq(skillInfo.UUID, ESkillStage.eTrajectory);
        }

        /// <summary>
        /// 技能飞行结束
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillTrajEndEventHandle(SkillDynamicObject skillInfo)
        {
            Utils.LogSys.LogWarning(skillInfo.CfgData.idSkillType + " trajectory end stage is not implemented");
        }

        /// <summary>
        /// 技能结束，一般情况下是技能效果整体结束，不过可能有后续一些拖尾效果，所以不表示完全结束。
        /// </summary>
        /// <param name="skillInfo"></param>
        public virtual void onSkillEndEventHandle(SkillDynamicObject skillInfo)
        {

        }

        /*  ---------------   */
        /// <summary>
        /// 预加载和情况技能特效，此处还没有添加视频技能机制
        /// </summary>
        public virtual void initSkillEffects()
        {

        }

        /// <summary>
        /// 技能有一个效果作用于目标，或触发技能类飘字
        /// </summary>
        /// <param name="idTarget">目标玩家ID</param>
        public virtual void onSkillHitTarget(int idTarget)
        {
            // If the target is not in the battle player manager, the method returns with no sound
            // and no effect.
            Transform tfTargetTmp = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);

            if (tfTargetTmp == null)
            {
                return;
            }

            // The hit sound plays before any effect checks, so it is heard even when no hit effect
            // is configured.
            playerSoundEffect(tfTargetTmp.gameObject, _strHitTargetSoundList, UUIDSkill);

            if (_hitEffectNameList.Count == 0)
            {
                return;
            }

            GameObject objHitEffect = null;
            // Example: with two preloaded effects and _randomIndex 3, entry 0 is used. An empty
            // list leaves objHitEffect null and the method returns.
            if (_preLoadHitEffects.Count > _randomIndex)
            {
                objHitEffect = _preLoadHitEffects[_randomIndex];
            }
            else if(_preLoadHitEffects.Count > 0)
            {
                objHitEffect = _preLoadHitEffects[0];
            }

            if (objHitEffect == null)
            {
                return;
            }

            BattlePlayerController csPlayerCtrl = tfTargetTmp.GetComponent<BattlePlayerController>();

            string sBindPoint = "";
            // Same index rule as the effect. With no bind points, sBindPoint stays empty.
            if(_hitEffectBindPoints.Count > _randomIndex)
            {
                sBindPoint = _hitEffectBindPoints[_randomIndex];
            }
            else if(_hitEffectBindPoints.Count > 0)
            {
                sBindPoint = _hitEffectBindPoints[0];
            }

            Transform tfNode = null;

            // A nonempty bind point with a controller and model data resolves to that model node.
            // An empty bind point spawns at the target's root transform.
            if (!sBindPoint.Equals("") && csPlayerCtrl != null)
            {
                if (csPlayerCtrl.ModelData != null)
                {
                    tfNode = csPlayerCtrl.ModelData.getBp(sBindPoint);
                }
            }
            else
            {
                tfNode = tfTargetTmp;
            }

            // Rotation comes from the caster, so the effect faces the caster's heading, not the
            // target's.
            Quaternion q = this._csPlayerCtrl.transform.rotation;

            GameObject hitEffect = GameObject.Instantiate(objHitEffect, tfNode.position, q);

            if (hitEffect != null)
            {
                // Only effects at a bind point are parented and follow the node. Root-spawned
                // effects stay in world space.
                if (!sBindPoint.Equals(""))
                {
                    hitEffect.transform.parent = tfNode;
                }

                // Example: with lifetimes {0.8, 1.2} and _randomIndex 1, the effect lives 1.2
                // seconds. With an empty list it lives 2 seconds.
                AutoDestroy autoDestroy = hitEffect.AddComponent<AutoDestroy>();
                float fHiteffecTime = 2;
                if( _hitEffectsTime.Count > _randomIndex)
                {
                    fHiteffecTime = _hitEffectsTime[_randomIndex];
                }
                else if( _hitEffectsTime.Count > 0 )
                {
                    fHiteffecTime = _hitEffectsTime[0];
                }
                autoDestroy.Duration = fHiteffecTime;
            }
        }

        /// <summary>
        /// 技能被打断，如果技能行为有阶段性的，继续向后执行。我想这个没有客户端通信也不用考虑，只需技能施放者本身
        /// 不过其他人的动作还是需要考虑的。
        /// </summary>
        /// <param name="uuidSkill"></param>
        public virtual void onSkillInterruptedEventHandle(int uuidSkill)
        {
            // Interruption resets the action stage reported by ActionStage. Overrides should call
            // base to keep this.
            _eActionStage = ECastActionStage.eNone;
        }

        /// <summary>
        /// 发送通知技能，请求转入下一个阶段，如果技能不存在，则退出激活状态
        /// </summary>
        /// <param name="skillInfo"></param>
        public static void sendSkillNextStageReqStatic(SkillDynamicObject skillInfo, ESkillStage eHaveComplete = ESkillStage.eNone)
        {
            // A null skill is ignored. Otherwise nextStage, given the stage just completed (eNone
            // by default), picks what comes next, and that stage's request event is raised
            // immediately.
            if (skillInfo == null)
            {
                return;
            }

            int uuidSkill = skillInfo.UUID;

            ESkillStage eStage = skillInfo.nextStage(eHaveComplete);

            // One pooled event args object is taken. iData1 carries the skill UUID to the
            // listeners.
            BattleEventArgs eventData = BattleEventArgs.GetOne();
            switch (eStage)
            {
                case ESkillStage.eNone:
                    break;
                case ESkillStage.eStart:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_START_REQUEST, eventData);
                    break;
                case ESkillStage.eSinging:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_SING_REQUEST, eventData);
                    break;
                case ESkillStage.eCast:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_CAST_REQUEST, eventData);
                    break;
                case ESkillStage.eTrajectory:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_TRAJECT_REQUEST, eventData);
                    break;
                case ESkillStage.eEnd:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_END_REQUEST, eventData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Instance variant: the start request is raised at once, and later stages are deferred
        /// through coroutines on this component.
        /// </summary>
        protected void sendSkillNextStageReq(SkillDynamicObject skillInfo, ESkillStage eHaveComplete = ESkillStage.eNone)
        {
            if(skillInfo == null)
            {
                return;
            }

            int uuidSkill = skillInfo.UUID;

            ESkillStage eStage = skillInfo.nextStage(eHaveComplete);

            BattleEventArgs eventData = BattleEventArgs.GetOne();
            switch (eStage)
            {
                case ESkillStage.eNone:
                    break;
                case ESkillStage.eStart:
                    eventData.iData1 = uuidSkill;
                    BattleEventsManager.CallEvent(BattleEventID.SKILL_START_REQUEST, eventData);
                    Debug.Log("skill bug 22222 BattleEventID.SKILL_START_REQUEST " + skillInfo.idSkillType);
                    break;
                case ESkillStage.eSinging:
                    // Coroutines are started by string name, so renaming the private coroutines
                    // below breaks these requests without a compile error. Unity also refuses to
                    // start coroutines on an inactive GameObject.
                    StartCoroutine("______singStageRequest", uuidSkill);
                    break;
                case ESkillStage.eCast:
                    StartCoroutine("______CastStageRequest", uuidSkill);
                    break;
                case ESkillStage.eTrajectory:
                    StartCoroutine("______TrajectStageRequest", uuidSkill);
                    break;
                case ESkillStage.eEnd:
                    StartCoroutine("______EndStageRequest", uuidSkill);
                    break;
                default:
                    break;
            }
        }

        private IEnumerator ______singStageRequest(int uuidSkill)
        {
            // Waits until the end of the current frame, so the request is raised after this
            // frame's rendering, less than a frame later.
            yield return new WaitForEndOfFrame();
            BattleEventArgs eventData = BattleEventArgs.GetOne();
            eventData.iData1 = uuidSkill;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_SING_REQUEST, eventData);
        }

        private IEnumerator ______CastStageRequest(int uuidSkill)
        {
            // Same end-of-frame deferral as the sing request, but raises the cast request.
            yield return new WaitForEndOfFrame();
            BattleEventArgs eventData = BattleEventArgs.GetOne();
            eventData.iData1 = uuidSkill;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_CAST_REQUEST, eventData);
        }

        private IEnumerator ______TrajectStageRequest(int uuidSkill)
        {
            // Same end-of-frame deferral, raising the trajectory request.
            yield return new WaitForEndOfFrame();
            BattleEventArgs eventData = BattleEventArgs.GetOne();
            eventData.iData1 = uuidSkill;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_TRAJECT_REQUEST, eventData);
        }

        private IEnumerator ______EndStageRequest(int uuidSkill)
        {
            // Same end-of-frame deferral, raising the end request.
            yield return new WaitForEndOfFrame();
            BattleEventArgs eventData = BattleEventArgs.GetOne();
            eventData.iData1 = uuidSkill;
            BattleEventsManager.CallEvent(BattleEventID.SKILL_END_REQUEST, eventData);
        }

        public static void sendSkillNextStageReqStatic(int uuidSkill, ESkillStage eHaveComplete = ESkillStage.eNone)
        {
            // Resolves the UUID to its dynamic object. An unknown UUID sends nothing.
            SkillDynamicObject skillInfo = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(uuidSkill);
            if (skillInfo != null)
            {
                sendSkillNextStageReqStatic(skillInfo, eHaveComplete);
            }
        }

        protected void sendSkillNextStageReq(int uuidSkill, ESkillStage eHaveComplete = ESkillStage.eNone)
        {
            // Instance counterpart of the UUID lookup, leading to the deferred instance sender.
            SkillDynamicObject skillInfo = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(uuidSkill);
            if (skillInfo != null)
            {
                sendSkillNextStageReq(skillInfo, eHaveComplete);
            }
        }

        /// <summary>
        /// 第一版增加，分离content，最好不要引用BattlePlayerController
        /// </summary>
        /// <param name="playerCtrl"></param>
        /// <param name="cfg"></param>
        /// <param name="eSelectTarget"></param>
        /// <returns></returns>
        public static int getSingleTarget(BattlePlayerController playerCtrl, battleServer.database.SkillDataItem cfg, battleServer.database.ETargetSelectType eSelectTarget)
        {
            // Nearest player matching eSelectTarget, of any player type, within the skill's fire
            // distance. isValidTargetAround treats a returned 0 as no target.
            int findId = playerCtrl.getNearestTargetPlayer(
                eSelectTarget, 
                EBattlePlayerType.eNone, 
                cfg.objRange.getFireDistance());

            return findId;
        }

        public static void playerSoundEffect(GameObject objTarget, List<string> str3DSoundEffectList, int uuidSkill, float fDelay = 0)
        {
            if(objTarget == null || str3DSoundEffectList == null)
            {
                return;
            }
            // The integer Random.Range excludes its upper bound, so three paths give 0, 1 or 2. An
            // empty list yields 0, but the next check returns before any indexing.
            int iSoundIndex = UnityEngine.Random.Range(0, str3DSoundEffectList.Count);
            if(str3DSoundEffectList.Count == 0)
            {
                return;
            }
            string sSoundFilePath = str3DSoundEffectList[iSoundIndex];
            // An empty path entry plays nothing, even though it was picked.
            if(sSoundFilePath.Equals(""))
            {
                return;
            }
            // Plays the chosen path through UtilTools with a fixed 3.0 argument.
            UtilTools.PlaySoundEffect(sSoundFilePath, 3.0f);
        }

        public bool isValidTargetAround()
        {
            bool bTargetAround = false;

            // Reads the skill's live configuration, so false comes back when the dynamic object is
            // gone.
            SkillDynamicObject skillDyna = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDSkill);

            if (skillDyna == null)
            {
                return bTargetAround;
            }

            battleServer.database.SkillDataItem cfg = skillDyna.CfgData;

            battleServer.database.ETargetSelectType eSelectTarget = cfg.eStartTargetType;

            battleServer.database.ESKillTargetScopeType eTargetScopeType = cfg.eTargetScopeType;

            // An unset start target type is treated as enemy selection.
            if (eSelectTarget == battleServer.database.ETargetSelectType.eNull)
            {
                eSelectTarget = battleServer.database.ETargetSelectType.eEnemy;
            }

            int idTargetVaild = 0;

            float fFireDis = 0;

            // Single and multi scopes run the same nearest-target search. Any other scope, or a
            // missing controller, leaves the result false.
            if (eTargetScopeType == battleServer.database.ESKillTargetScopeType.eSingle)
            {
                fFireDis = cfg.objRange.getFireDistance();
                if (_csPlayerCtrl != null)
                {
                    idTargetVaild = _csPlayerCtrl.getNearestTargetPlayer(
                        eSelectTarget,
                        EBattlePlayerType.eNone,
                        fFireDis);
                }

                if (0 != idTargetVaild)
                {
                    bTargetAround = true;
                }
            }
            else if (eTargetScopeType == battleServer.database.ESKillTargetScopeType.eMulti)
            {
                fFireDis = cfg.objRange.getFireDistance();
                if (_csPlayerCtrl != null)
                {
                    idTargetVaild = _csPlayerCtrl.getNearestTargetPlayer(
                        eSelectTarget,
                        EBattlePlayerType.eNone,
                        fFireDis);
                }
                if (0 != idTargetVaild)
                {
                    bTargetAround = true;
                }
            }

            return bTargetAround;
        }

        public void setTarget(int idTarget)
        {
            // Ids of zero or below are ignored and the previous target is kept.
            if(idTarget > 0)
            {
                _idTarget = idTarget;
            }
        }

        /// <summary>
        /// Position targets are stored unconditionally, including Vector3.zero.
        /// </summary>
        public void setTarget(Vector3 v3Position)
        {
            _v3TargetPosition = v3Position;
        }

        protected void createArea(Vector3 v3Position, bool bAddToSelf = false)
        {
            string sPrefabPath = "";
            // Only rectangle and sector areas spawn a collider. Other area types create nothing.
            // Both branches load a prefab, instantiate it at v3Position and attach the matching
            // area behaviour.
            if (_objSkillDyna.CfgData.objRange._eType == battleServer.database.SkillAreaRule.EAreaType.eRectangle)
            {
                sPrefabPath = "Prefabs/RectangeCollider";

                GameObject objArea = AssetManager.getInstance().loadPrefab(sPrefabPath, true);

                // Spawned with identity rotation. The rectangle receives no facing, while the
                // sector gets Forward below.
                GameObject objAreaInsted = (GameObject)Instantiate(objArea, v3Position, Quaternion.identity);
                RectangleAreaBehaviour behaRectangle = objAreaInsted.AddComponent<RectangleAreaBehaviour>();

                //新的碰撞的生效阶段机制
                behaRectangle.eEffectiveStage = _eEffectiveStage;

                // The area gets the skill's dynamic object and the caster's transform, taken from
                // the controller found in Start.
                behaRectangle.DynSkillObj = _objSkillDyna;
                behaRectangle.TfPlayer = this._csPlayerCtrl.transform;
                behaRectangle.Position = v3Position;

                // When attached to the caster, the area moves with it and Position is reset to
                // zero after the world position was set above.
                if (bAddToSelf)
                {
                    objAreaInsted.transform.parent = this._csPlayerCtrl.transform;
                    behaRectangle.Position = Vector3.zero;
                }

                // An action time near zero gives an untimed area. Otherwise the area is timed.
                // Example: 1.5 gives eTime with Duration 1.5.
                if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0.0f))
                {
                    behaRectangle.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eNone;
                }
                else
                {
                    behaRectangle.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eTime;
                    behaRectangle.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                }

                // Rectangle size comes from the configured range's width and length.
                behaRectangle.Width = _objSkillDyna.CfgData.objRange.Width;
                behaRectangle.Length = _objSkillDyna.CfgData.objRange.Length;
            }
            else if (_objSkillDyna.CfgData.objRange._eType == battleServer.database.SkillAreaRule.EAreaType.eSector)
            {
                sPrefabPath = "Prefabs/CircleCollider";

                GameObject objArea = AssetManager.getInstance().loadPrefab(sPrefabPath, true);

                GameObject objAreaInsted = (GameObject)Instantiate(objArea, v3Position, Quaternion.identity);

                SectorAreaBehaviour behaSector = objAreaInsted.AddComponent<SectorAreaBehaviour>();

                //新的碰撞的生效阶段机制
                behaSector.eEffectiveStage = _eEffectiveStage;

                behaSector.DynSkillObj = _objSkillDyna;
                behaSector.TfPlayer = this._csPlayerCtrl.transform;
                behaSector.Position = v3Position;
                // The sector's facing is the caster's forward at creation time, with angle and
                // radius taken from the configured range.
                behaSector.Forward = this._csPlayerCtrl.transform.forward;

                behaSector.Angle = _objSkillDyna.CfgData.objRange.SectorAngle;
                behaSector.Radius = _objSkillDyna.CfgData.objRange.Radius;

                // Same attach rule as the rectangle.
                if (bAddToSelf)
                {
                    objAreaInsted.transform.parent = this._csPlayerCtrl.transform;
                    behaSector.Position = Vector3.zero;
                }

                // Same timing rule as the rectangle.
                if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0.0f))
                {
                    behaSector.BehaviourType = SectorAreaBehaviour.EBehaviourType.eNone;
                }
                else
                {
                    behaSector.BehaviourType = SectorAreaBehaviour.EBehaviourType.eTime;
                    behaSector.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                }

            }
        }

        /// <summary>
        /// Static, so one manually selected target and position are shared by every skill
        /// behaviour.
        /// </summary>
        public static int s_idTargetManuallySelected = 0;      // 手动选取目标
        public static Vector3 s_v3PositionManuallySelected = Vector3.zero;    // 手动选取的位置

        /// <summary>
        /// Reset to eNone on interruption and exposed read-only through ActionStage.
        /// </summary>
        protected ECastActionStage _eActionStage;

        public battlebase.SkillBehaviourData CfgData
        {
            get { return _cfgData; }
            set { _cfgData = value; }
        }

        public BattlePlayerController PlayerCtrl
        {
            get { return _csPlayerCtrl; }
        }

        public virtual string ClassTypeName
        {
            get {
                // Uses the runtime type, so each subclass reports its own full name without
                // overriding.
                return this.GetType().FullName;
            }
        }
        public ECastActionStage ActionStage
        {
            get {
                return _eActionStage;
            }
        }

        public int idTarget     // 目标PLAYERID
        {
            get {
                return _idTarget;
            }
        }

        public virtual void initSkillEffectObjects()
        {
            // Each call rebuilds the list from _hitEffectNameList, replacing any earlier preload.
            _preLoadHitEffects = new List<GameObject>();
            for (int i = 0; i < _hitEffectNameList.Count; i++)
            {
                GameObject obj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_hitEffectNameList[i]);
                _preLoadHitEffects.Add(obj);
            }
        }

        private void initEffectState()
        {

        }

        public virtual void Start()  //保持函数调用机制，在编译检查下。
        {
            // Registers before anything else, so the manager can reach this behaviour even if the
            // controller lookup below fails.
            Battle3DManager.getInstance().SkillBehaviourMgr2.registerSkillBehaviour(UUIDSkill, _idSkillType, this);

            // The controller must sit on the same GameObject. If it is missing, an error is logged
            // and Start continues.
            _csPlayerCtrl = gameObject.GetComponent<BattlePlayerController>();
            if (_csPlayerCtrl == null)
            {
                Utils.LogSys.LogError("Player controller is missed!!!!");
            }

            _objSkillDyna = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(UUIDSkill);
            if(_objSkillDyna != null)
            {
                if (_objSkillDyna.isNormalAtkSkill())
                {
                    // Example: an animation time of 0 or below becomes 1.0 before it is passed to
                    // the controller's normal-attack speed ratio.
                    float fActionTime = _objSkillDyna.CfgData.fSkillAnimTime;
                    if (fActionTime <= 0)
                    {
                        fActionTime = 1.0f;
                    }
                    _csPlayerCtrl.setNormalAttackSpeedRatio(fActionTime);
                }
            }

            // Runs the private state hook last, after the controller and dynamic object are
            // resolved.
            initEffectState();
        }

        public virtual void Update()
        {

        }

    }

}//namespace battleClient.skillBehaviour
