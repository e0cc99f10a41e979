/*
 * Drives a charged skill that fires several trajectories fanned across a sector. The start handler
 * stores the dynamic skill object and requests the start stage. Cast start plays a random
 * animation, spawns a short-lived cast effect and records the cast rotation, and the animation's
 * "10000" event requests the cast stage. The trajectory-start handler then spawns _trajCount
 * moving trigger objects from a bind point chosen by the same random action index and requests the
 * trajectory stage. Effect templates come from the preload manager in initSkillEffectObjects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using battleBaseDefine;
using battleServer.database;
using battleServer.skill;
using Utils;

namespace battleClient.skillBehaviour
{
    //蓄力3way轨道
    public class MultiTrajectorySkillBehaviour : SkillBehaviourBase
    {

        /// <summary>
        /// Animation ids; the randomly chosen index is kept in _nActionIdx and later also picks the
        /// trajectory start bind point.
        /// </summary>
        public List<int> _animationList;
        /// <summary>
        /// Indexed by _nActionIdx; when that index is past the end, an empty bind point name is
        /// used.
        /// </summary>
        public List<string> _trajEffectStartBindPointList;
        public string _castEffectName = "";
        public string _castEffectBindPoint = "";
        public string _trajEffectName = "";
        public string _hitEffectBindPoint = "";
        /// <summary>
        /// Passed unchanged to each trajectory's TrajectoryAreaBehaviour._fDelayTime.
        /// </summary>
        public float _fDelayTime;

        public ETrajTargetType _trajTargetType = ETrajTargetType.eDyn;

        public float _trajSpeed = 15f;//移动速度
        public int _trajCount = 1;    //轨迹个数

        /// <summary>
        /// Size and centre of the trigger box added to each trajectory object.
        /// </summary>
        public Vector3 _v3ColliderSize = new Vector3(0.5f, 0.5f, 0.5f);
        public Vector3 _v3ColliderCenter = new Vector3(0, 0, -0.4f);

        /// <summary>
        /// Templates loaded in initSkillEffectObjects and cloned for each cast or trajectory.
        /// </summary>
        protected GameObject _objEffectTraj = null;
        protected GameObject _objEffectCast = null;
        protected int _idAnim;
        protected int _nActionIdx;
        /// <summary>
        /// Degrees between adjacent trajectories, recomputed each time trajectories are spawned.
        /// </summary>
        private float _trajAngleInterval = 0;
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            sendSkillNextStageReq(skillInfo, ESkillStage.eStart);
        }

        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {

            // 401 is the animation used when _animationList is empty; 301 is the separate fallback
            // for the event list below.
            _idAnim = 401;
            _nActionIdx = 0;
            if (_animationList != null && _animationList.Count > 0)
            {
                _nActionIdx = UnityEngine.Random.Range(0, _animationList.Count);
                _idAnim = _animationList[_nActionIdx];
            }

            player.Model model = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = EBattlePlayerActionState.eSkilling;
            model.playAnimationsAndReset(new int[] { _idAnim }, 0, 0.3f);
            List<player.ModelAnimationEventData> listAnimEvents = model.getAnimEvents(_idAnim);
            if (listAnimEvents.Count == 0)
                listAnimEvents = model.getAnimEvents(301);
            StartCoroutine("animationEventHandle", listAnimEvents);

            SkillBehaviourBase.playerSoundEffect(gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            Transform tfBind = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
            if (_objEffectCast != null)
            {
                // Spawned at the bind point with the player's rotation and given an AutoDestroy
                // with a Duration of 2.
                GameObject obj = GameObject.Instantiate(_objEffectCast, tfBind.position, _csPlayerCtrl.transform.rotation);
                if (obj != null)
                {
                    Utils.AutoDestroy ad = obj.AddComponent<Utils.AutoDestroy>();
                    ad.Duration = 2;
                }
            }
            // The player's rotation at cast start is stored on the shared skill object.
            skillInfo.CastRotation = _csPlayerCtrl.transform.rotation;
        }

        //帧动画事件处理
        public IEnumerator animationEventHandle(List<player.ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float fLastTime = 0;
                for (int i = 0; i < events.Count; i++)
                {
                    player.ModelAnimationEventData oneEvent = events[i];
                    // Each wait is the gap from the previous event time: events at 0.1 s and 0.4 s
                    // wait 0.1 s, then 0.3 s.
                    yield return new WaitForSeconds(oneEvent.fTime - fLastTime);
                    fLastTime = oneEvent.fTime;
                    if (oneEvent.strEventName == "10000")
                    {
                        sendSkillNextStageReq(_objSkillDyna, ESkillStage.eCast);

                        _eActionStage = ECastActionStage.eBackSwing;
                    }
                    else if (oneEvent.strEventName == "end")
                    {
                        _eActionStage = ECastActionStage.eNone;
                        _csPlayerCtrl.ActionState = EBattlePlayerActionState.eIdle;
                    }
                    else if (oneEvent.strEventName == "start")
                    {
                        _eActionStage = ECastActionStage.eFrontSwing;//前摇
                    }
                }
            }
        }

        //添加轨道
        private void createTrajEffect(Transform tfInit, ref Vector3 eulerAngles)
        {
            // The trajectory starts at the bind point with this component's rotation; its flight
            // direction is passed separately as eulerAngles.
            GameObject obj = GameObject.Instantiate(_objEffectTraj, tfInit.position, this.transform.rotation);
            if (obj == null)
            {
                return;
            }
            // Unity reports trigger contacts only when one of the objects has a Rigidbody, so a
            // kinematic, gravity-free one is added alongside the trigger box below.
            Rigidbody rigibody = obj.AddComponent<Rigidbody>();
            rigibody.useGravity = false;
            rigibody.isKinematic = true;
            TrajectoryAreaBehaviour cobTrajBehav = obj.AddComponent<TrajectoryAreaBehaviour>();
            cobTrajBehav.TfPlayer = this.transform;
            UtilTools.SetLayerRecursive(cobTrajBehav.gameObject, 18);
            cobTrajBehav.TfStart = tfInit;
            cobTrajBehav.DynSkillObj = _objSkillDyna;
            cobTrajBehav.fSpeed = _trajSpeed;
            cobTrajBehav.eEffectiveStage = _eEffectiveStage;
            // trajectoryEnd is a virtual hook that subclasses can override; here it does nothing.
            cobTrajBehav.trajectoryEndCallBack += trajectoryEnd;
            cobTrajBehav.eTargetType = _trajTargetType;

            // Each trajectory flies the skill's fire distance.
            cobTrajBehav.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
            cobTrajBehav._v3FlyEulerAngle = eulerAngles;
            cobTrajBehav._fDelayTime = _fDelayTime;

            BoxCollider objCollider = obj.AddComponent<BoxCollider>();
            objCollider.isTrigger = true;
            ESKillTargetScopeType nTargetScopeType = _objSkillDyna.CfgData.eTargetScopeType;
            objCollider.size = _v3ColliderSize;
            objCollider.center = _v3ColliderCenter;
        }

        public override void onSkillTrajStartEventHandle(battleServer.skill.SkillDynamicObject skillInfo)
        {

            string strBindPointName = "";
            if (_nActionIdx < _trajEffectStartBindPointList.Count)
            {
                strBindPointName = _trajEffectStartBindPointList[_nActionIdx];
            }

            Transform tfBind = _csPlayerCtrl.ModelData.getBp(strBindPointName);

            //生成
            _trajAngleInterval = _objSkillDyna.CfgData.objRange.SectorAngle / _trajCount;
            // The sector angle is split by _trajCount, and each trajectory is placed at i times
            // the interval about the Y axis. Odd example: a count of 3 and an angle of 60 give an
            // interval of 20 and i from -1 to 1, so -20, 0 and 20 degrees. Even example: a count
            // of 4 gives 15 and i from -2 to 2 with 0 skipped, so -30, -15, 15 and 30, with none
            // straight ahead.
            if (_trajCount % 2 == 0)
            {
                //双数个轨道
                int nNumState = -(_trajCount / 2);
                int nNumEnd = _trajCount / 2;

                for (int i = nNumState; i <= nNumEnd; i++)
                {
                    if (i != 0)
                    {
                        // eulerAngles holds a direction vector: transform.forward rotated by the
                        // offset angle about world up.
                        Vector3 eulerAngles = Quaternion.AngleAxis(_trajAngleInterval * i, new Vector3(0f, 1, 0f)) * transform.forward; // 向前向量
                        createTrajEffect(tfBind, ref eulerAngles);
                    }
                }
            }
            else
            {
                //单数个轨道
                int nNumState = -(_trajCount / 2);
                int nNumEnd = _trajCount / 2;
                for (int i = nNumState; i <= nNumEnd; i++)
                {
                    Vector3 eulerAngles = Quaternion.AngleAxis(_trajAngleInterval * i, new Vector3(0f, 1, 0f)) * transform.forward; // 向前向量                   
                    createTrajEffect(tfBind, ref eulerAngles);
                }

            }

            // The trajectory stage is requested only after every trajectory has been spawned.
            sendSkillNextStageReq(skillInfo, ESkillStage.eTrajectory);
        }
        public override void onSkillHitTarget(int idTarget)
        {
            base.onSkillHitTarget(idTarget);

            // The camera shake is added on top of the base hit handling, once for each reported
            // hit.
            if (_bCameraShake)
            {
                BattleEventArgs args_cam = BattleEventArgs.GetOne();
                args_cam.pos1 = _v3ShakeAmount;
                args_cam.fData1 = _fShakeTime;
                BattleEventsManager.CallEvent(BattleEventID.CAMERA_SHAKE, args_cam);
            }

        }
        protected virtual void trajectoryEnd(SkillDynamicObject skillInfo)
        {
        }


        public override void Start()
        {
            //step: base
            base.Start();
        }
        /// <summary>
        /// If the trajectory effect is not preloaded, an empty GameObject named from the effect
        /// name and skill type becomes the template, so createTrajEffect still has something to
        /// clone; _objEffectCast may stay null, in which case cast start spawns no cast effect.
        /// </summary>
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();

            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                _objEffectCast = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);
                _objEffectTraj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_trajEffectName);
                if (_objEffectTraj == null)
                {
                    _objEffectTraj = new GameObject(_trajEffectName + ", " + _idSkillType.ToString());

                }
            }
        }
    }
}
