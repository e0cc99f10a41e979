/*
 * Runs the client side of a skill that leaves a still area on the ground. onSkillStartEventHandle
 * fixes the area center in _v3Position, lifts it slightly, records it on the skill and asks the
 * server for the start stage. At cast start, a random animation is played, the timed animation
 * events drive the swing stages and the cast-stage request, and a preloaded cast effect is spawned
 * briefly. At the trajectory stage, a visual area object with AutoDestroy is spawned, and a timer
 * registered on it builds the rectangle or sector collider after _fColliderAreaDelay.
 * initSkillEffectObjects must run first to fill the cast and area prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using player;
using battleServer.skill;
using battleServer.database;
using Utils;

using battleBaseDefine;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// 技能对应的静止区域效果类
    /// </summary>
    public class StaticAreaSkillBehaviour : SkillBehaviourBase
    {
        // 释放特效名称
        public string _castEffectName = "";
        // 静止区域名称
        public string _areaEffectName = "";
        // 释放特效绑定位置
        public string _castEffectBindPoint = "";

        /// <summary>
        /// One entry is picked at random per cast; if the list is null or empty, animation 401 is
        /// used.
        /// </summary>
        public List<int> _animationList;

        /// <summary>
        /// Euler angles applied to the spawned area effect at the trajectory stage.
        /// </summary>
        public Vector3 _v3Rotation = new Vector3(0, 0, 0);
        
        // 默认持续时间
        public float _fDefaultDuration = 3f;

        /// <summary>
        /// 固定发生位置方式，是以自己为原点的情况，还是目标为原点情况。
        /// </summary>
        protected Vector3 _v3Position = new Vector3(0, 0, 0);

        // 碰撞区域生成前的延迟时间
        public float _fColliderAreaDelay = 0f;

        /// <summary>
        /// The preloaded area visual. When it is null, an empty GameObject is created instead so
        /// the lifetime and the collider timer still run.
        /// </summary>
        private GameObject _objEffectArea;
        // 释放特效
        private GameObject _objEffectCast;
        // 当前的技能动作id
        protected int _idAnim;

        // 效果是否添加到施法者下面
        public bool _bAddToSelf = false;


        /// <summary>
        /// Same targeting as the other area skills. It also records _idTarget, lifts the center and
        /// stores it as the skill's EffectAreaCenter. Example: fire distance 5 and no target within
        /// range puts the center 5 units along the caster's forward direction.
        /// </summary>
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;

            SkillDataItem stCfgData = skillInfo.CfgData;

            if (stCfgData.objRange.getFireDistance() == 0)
            {
                _v3Position = _csPlayerCtrl.transform.position;
            }
            else
            {
                int nTargetPlayerUUID;
                
                ETargetSelectType targetType = stCfgData.eStartTargetType;
                if (stCfgData.eStartTargetType == ETargetSelectType.eNull)
                {
                    targetType = ETargetSelectType.eEnemy;
                }

                // 选取离自己最近的角色。
                nTargetPlayerUUID = _csPlayerCtrl.getNearestTargetPlayer(targetType, EBattlePlayerType.eNone, stCfgData.objRange.getFireDistance());
                _v3Position = _csPlayerCtrl.transform.position;
                if (nTargetPlayerUUID != 0)
                {
                    Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(nTargetPlayerUUID);
                    if (tfTarget != null)
                    {
                        // Set only when the target's transform is found; otherwise _idTarget keeps
                        // whatever value it had.
                        _idTarget = nTargetPlayerUUID;
                        _v3Position = tfTarget.position;
                    }
                }
                else
                {

                    // 调整朝向
                    int idTargetPlayer1 = _csPlayerCtrl.getNearestTargetPlayer(targetType, EBattlePlayerType.eNone, 9999);
                    if (idTargetPlayer1 != 0)
                    {
                        Transform tfT = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTargetPlayer1);
                        _csPlayerCtrl.transform.LookAt(tfT);
                    }

                    _v3Position = _csPlayerCtrl.transform.forward * stCfgData.objRange.getFireDistance() + _csPlayerCtrl.transform.position;
                }
            }
            //防止穿地.
            _v3Position.y += 0.05f;

            // Stored after the lift, so EffectAreaCenter carries the 0.05 offset.
            skillInfo.EffectAreaCenter = _v3Position;

            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        /// <summary>
        /// 施放技能聚气
        /// </summary>
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            _idAnim = 401;
            if (_animationList != null && _animationList.Count > 0)
            {
                int nIdx = Random.Range(0, _animationList.Count);
                _idAnim = _animationList[nIdx];
            }

            player.Model csModelPlayer = _csPlayerCtrl.ModelData;

            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            // Played as a single-entry animation sequence.
            csModelPlayer.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);

            List<ModelAnimationEventData> events = csModelPlayer.getAnimEvents(_idAnim);
            if (events.Count == 0)
            {
                events = csModelPlayer.getAnimEvents(_idAnim);
            }

            // Started by name with the events list as its argument, so the method name must match.
            StartCoroutine("animationEventHandle", events);

            playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);
            
            //绑定到指定挂点
            if (_objEffectCast != null)
            {
                // Runs only when a cast effect was preloaded. The effect spawns at the bind point
                // with the caster's rotation and is not parented, so it stays where it spawned for
                // its fixed 2 second life.
                Transform tfEffectStart = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);   
                GameObject objEffect = Instantiate(_objEffectCast, tfEffectStart.position, _csPlayerCtrl.transform.rotation) as GameObject;
                if (objEffect != null)
                {
                    AutoDestroy ad = objEffect.AddComponent<AutoDestroy>();
                    ad.Duration = 2;
                }
            }
        }

        /// <summary>
        /// 保证放出技能后给角色发送新的状态
        /// </summary>
        /// <returns></returns>
        public  IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float lastTime = 0f;
                foreach (ModelAnimationEventData eventData in events)
                {
                    // Waits the gap between absolute event times; events are expected in ascending
                    // fTime order.
                    yield return new WaitForSeconds(eventData.fTime - lastTime);
                    lastTime = eventData.fTime;
                    if (eventData.strEventName == "10000")
                    {
                        _eActionStage = ECastActionStage.eBackSwing;
                        // Unlike the trajectory stage, this event spawns no collider; it only
                        // moves the stage and asks the server to cast.
                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);
                    }
                    else if (eventData.strEventName == "end")
                    {
                        _eActionStage = ECastActionStage.eNone;
                        _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                    }
                    else if (eventData.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;
                    }
                }
            }
        }

        /// <summary>
        /// 添加12.碰撞区域
        /// </summary>
        /// <param name="skillInfo"></param>
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // Lifetime example: fColliderAreaActionTime 0 keeps the area for _fDefaultDuration (3
            // by default); a value of 4 keeps it for 4 seconds.
            GameObject objEffectArea = null;
            if (_objEffectArea != null)
            {
                objEffectArea = Instantiate(_objEffectArea);
            }
            else
            {
                objEffectArea = new GameObject("staticEffect");
            }

            if (objEffectArea != null)
            {
                AutoDestroy autoD = objEffectArea.AddComponent<AutoDestroy>();
                if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0 ))
                {
                    autoD.Duration = _fDefaultDuration;
                }
                else
                {
                    autoD.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                }
                //绑定到自己身上
                if (_bAddToSelf)
                {
                    // With _bAddToSelf the object becomes a child of the caster and follows it
                    // afterwards. Its world position is still overwritten with _v3Position below.
                    objEffectArea.transform.parent = _csPlayerCtrl.transform;
                    objEffectArea.transform.localPosition = Vector3.zero;
                }
                // The timer callback tests fTime against _fColliderAreaDelay, so only this
                // registration builds the collider.
                autoD.registerTimeEvent(_fColliderAreaDelay, onStaticAreaEffectTimerEvent);
                //传入的技能无法影响TargetArea的坐标,所以要在外部设定一下.
                objEffectArea.transform.position = _v3Position;
                // Position and rotation are set after parenting, so they are world values either
                // way.
                objEffectArea.transform.rotation = Quaternion.Euler(_v3Rotation);
            }
            // Requested right after the area object is set up; the collider itself appears later,
            // when the timer fires.
            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }


        /// <summary>
        /// 静止区域事件处理。
        /// </summary>
        private void onStaticAreaEffectTimerEvent(int nIdx, float fTime)
        {
            // Stops if the behaviour or the skill object is gone by the time the timer fires.
            if(gameObject == null || _objSkillDyna == null)
            {
                return;
            }

            // Compared approximately because the time is a float passed back by the timer.
            if (Utils.LocalMathf.Approximately(_fColliderAreaDelay, fTime))
            {
                string strModelName = "";
                if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eRectangle)
                {
                    strModelName = "Prefabs/RectangeCollider";
                    GameObject objColliderArea = Instantiate(Utils.Singleton<asset.AssetManager>.getInstance().loadPrefab(strModelName, true), _v3Position, Quaternion.identity) as GameObject;
                    RectangleAreaBehaviour csRectArea = objColliderArea.AddComponent<RectangleAreaBehaviour>();

                    // 区域的伤害执行阶段。
                    csRectArea.eEffectiveStage = _eEffectiveStage;

                    csRectArea.DynSkillObj = _objSkillDyna;
                    csRectArea.TfPlayer = _csPlayerCtrl.transform;
                    csRectArea.Position = _v3Position;
                    csRectArea.areaDestoryCallBack = areaCallBack;
                    //绑定到自己身上
                    if (_bAddToSelf)
                    {
                        // With _bAddToSelf the collider is parented to the caster and its Position
                        // field is set to zero instead of _v3Position.
                        objColliderArea.transform.parent = _csPlayerCtrl.transform;
                        csRectArea.Position = Vector3.zero;
                    }
                    // Zero action time gives an untimed area; otherwise it is timed for
                    // fColliderAreaActionTime seconds.
                    if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
                    {
                        csRectArea.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eNone;
                    }
                    else
                    {
                        csRectArea.BehaviourType = RectangleAreaBehaviour.EBehaviourType.eTime;
                        csRectArea.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                    }

                    csRectArea.Width = _objSkillDyna.CfgData.objRange.Width;
                    csRectArea.Length = _objSkillDyna.CfgData.objRange.Length;
                }
                else if (_objSkillDyna.CfgData.objRange._eType == SkillAreaRule.EAreaType.eSector)
                {
                    strModelName = "Prefabs/CircleCollider";
                    GameObject objColliderArea = Instantiate(Utils.Singleton<asset.AssetManager>.getInstance().loadPrefab(strModelName, true), _v3Position, Quaternion.identity) as GameObject;
                    SectorAreaBehaviour csSectorArea = objColliderArea.AddComponent<SectorAreaBehaviour>();

                    // 区域的伤害执行阶段。
                    csSectorArea.eEffectiveStage = _eEffectiveStage;

                    csSectorArea.DynSkillObj = _objSkillDyna;
                    csSectorArea.TfPlayer = _csPlayerCtrl.transform;
                    csSectorArea.Position = _v3Position;
                    csSectorArea.Forward = _csPlayerCtrl.transform.forward;
                    csSectorArea.Angle = _objSkillDyna.CfgData.objRange.SectorAngle;
                    csSectorArea.Radius = _objSkillDyna.CfgData.objRange.Radius;
                    csSectorArea.areaDestoryCallBack = areaCallBack;
                    //绑定到自己身上
                    if (_bAddToSelf)
                    {
                        objColliderArea.transform.parent = _csPlayerCtrl.transform;
                        // Same parenting rule as the rectangle branch.
                        csSectorArea.Position = Vector3.zero;
                    }
                    if (Utils.LocalMathf.Approximately(_objSkillDyna.CfgData.fColliderAreaActionTime, 0))
                    {
                        csSectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eNone;
                    }
                    else
                    {

                        csSectorArea.BehaviourType = SectorAreaBehaviour.EBehaviourType.eTime;
                        csSectorArea.Duration = _objSkillDyna.CfgData.fColliderAreaActionTime;
                    }
                }

                // The shake follows the collider step whichever area type was built, and is also
                // raised when the type matches neither branch.
                if (_bCameraShake)
                {
                    BattleEventArgs args = BattleEventArgs.GetOne();
                    args.pos1 = _v3ShakeAmount;
                    args.fData1 = _fShakeTime;
                    BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, args, false);
                }
            }
        }

        /// <summary>
        /// Assigned as the destroy callback of both area kinds; it does nothing.
        /// </summary>
        private void areaCallBack(battleServer.skill.SkillDynamicObject skillInfo)
        {
        }

        #region override function.

        // Use this for initialization
		public override void Start () 
        {
            base.Start();
		}
		
        /// <summary>
        /// 初始化技能相关的效果对象。
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();

            // Without a preload manager both prefabs stay null, so no cast effect spawns and the
            // area falls back to an empty object.
            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                _objEffectCast = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                _objEffectArea = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_areaEffectName);
            }
        }

        #endregion

		
	}
}
