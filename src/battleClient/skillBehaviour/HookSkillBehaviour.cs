/*
 * Drives a hook skill on the client. A hook object flies out from a bind point on the caster, and
 * each frame a row of pooled chain links is laid between the caster and the hook. On the first
 * hit, or when the flight ends, the hook is pulled back, and a hit target is dragged toward the
 * caster. The handlers run in stage order: onSkillStartEventHandle picks the aim point and target,
 * onSkillCastStartEventHandle plays the wind-up, and onSkillTrajStartEventHandle builds the hook,
 * each reporting its stage through sendSkillNextStageReq. _objEffectTraj is the shared state:
 * Update draws chains only while it exists, and StopSkill destroys it.
 */
using battleClient.effect;
using battleClient.playerControl;
using battleServer.database;
using battleServer.skill;
using Utils;
using player;
using UnityEngine;

namespace battleClient.skillBehaviour
{
    /// <summary>
    /// 钩锁技能行为
    /// </summary>
    public class HookSkillBehaviour : SkillBehaviourBase
    {
        public string _castEffectName = "";                         /// 施法特效名称
        public string _trajEffectName = "";                         /// 飞行物特效名称
        public string _trajEffectStartBindPoint = "";               /// 飞行物特效开始绑定点
        public string _strHookBindEffect = "";                       /// 钩子绑定特效
        public string _castEffectBindPoint = "";                    /// 施法绑定点
        public float _trajSpeed = 20.0f;                             /// 飞行物飞行速度
        public System.Collections.Generic.List<int> _animationList;            /// 动作列表
        public int _animationBack;                                  /// 后退动作
        /// <summary>
        /// Upper bound on visible links. With the default 0.4 link length, 35 links reach 14 units,
        /// so a hook farther away than that still shows only 35 links.
        /// </summary>
        public int _chainCount = 35;                                ///  链子条数
        public float _fPerChainLength = 0.4f;                       /// 每个链子条的长度
        /// <summary>
        /// Pool of chain link objects built in initSkillEffectObjects; index i is the i-th link
        /// counted outward from the caster's bind point.
        /// </summary>
        System.Collections.Generic.List<GameObject> _objChainList = new System.Collections.Generic.List<GameObject>();

        /// <summary>
        /// Hook prefab from the preload manager. It is instantiated whole on each throw, and its
        /// "lianzi" child, when present, is the template for every chain link.
        /// </summary>
        GameObject _preEffectTraj = null;                 ///飞行物绑定特效

        /// <summary>
        /// Empty "gouzi" root that the trajectory moves; while it is non-null a hook is out or
        /// returning.
        /// </summary>
        GameObject _objEffectTraj = null;                 ///飞行物绑定特效
        GameObject _objEffectCast = null;                 ///施法绑定特效
        protected int _idAnim = 0;                        ///动作id
        protected Vector3 _v3Position = new Vector3(0.0f, 0.0f, 0.0f);       ///目标位置
        BoxCollider _collider = null;
        TrajectoryAreaBehaviour _csTraj = null;
        Rigidbody _componentRigid = null;
        /// <summary>
        /// Latch set by the first hit so that later trigger hits during the same throw are ignored;
        /// it is cleared at skill start.
        /// </summary>
        bool _bFindTarget = false;
        public float _fColliderAreaDelay = 0.0f;            ///生成范围延时

        public bool _bNeedTarget = false;                      ///是否需要目标
        Transform _tfBindPoint = null;                          ///绑定点
        ///---------------------------------
        //初始化调用
        public override void Start()
        {
            base.Start();
            // initSkillEffectObjects replaces this list once the hook prefab is found, so this
            // only sizes the initial empty list.
            _objChainList.Capacity = 2;
        }

        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();

            if( Battle3DManager.getInstance().preloadMgr != null )
            {
                if( !string.IsNullOrEmpty(_castEffectName))
                {
                    _objEffectCast = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_castEffectName);   
                }

                if( !string.IsNullOrEmpty(_trajEffectName))
                {
                    _preEffectTraj = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_trajEffectName);
                }
            }

            // Without the hook prefab no links are built, so Update later walks an empty pool and
            // draws no chain.
            if( _preEffectTraj == null || _preEffectTraj.transform == null )
            {
                return;
            }

            // Links are grouped under a new "HookChains" parent and start inactive until Update
            // places them.
            _objChainList = new System.Collections.Generic.List<GameObject>();

            GameObject objParent = new GameObject("HookChains");
            for(int i = 0; i < _chainCount; i++)
            {
                GameObject objEffect = _preEffectTraj;
                // The same child is looked up on every pass, so all links are copies of one
                // template.
                Transform tfChain = _preEffectTraj.transform.Find("lianzi");
                if(tfChain != null)
                {
                    objEffect = tfChain.gameObject;
                }

                if(objEffect != null)
                {
                   GameObject objChain = (GameObject)GameObject.Instantiate(objEffect, Vector3.zero, Quaternion.identity);
                    _objChainList.Add(objChain);
                    objChain.SetActive(false);
                    objChain.transform.parent = objParent.transform;
                }
            }
        }

        // Update is called once per frame
        public override void Update()
        {
            // Nothing to draw until onSkillTrajStartEventHandle creates the hook root, and again
            // after StopSkill clears it.
            if(_objEffectTraj == null)
            {
                return;
            }

            // _tfBindPoint is assigned in onSkillTrajStartEventHandle before _objEffectTraj is
            // created there, so it is set whenever this line runs.
            Vector3 aa = _tfBindPoint.position;

            // Links that fit between the bind point and the hook. For example, 5.0 units / 0.4 =
            // 12.5 gives 12 links, while 20 units gives 50, which is clamped to 35.
            int curChainCount = Mathf.FloorToInt(Vector3.Distance(aa, _objEffectTraj.transform.position) / _fPerChainLength);
            curChainCount = Mathf.Min(curChainCount, _chainCount);

            Vector3 effectPos;

            Quaternion tmpRot = Quaternion.LookRotation(_objEffectTraj.transform.position - aa);
            Vector3 norm = Vector3.Normalize(_objEffectTraj.transform.position - aa);
            Vector3 angle = tmpRot.eulerAngles;
            for(int i = 0; i < curChainCount; i ++)
            {
                if(i < _objChainList.Count)
                {
                    _objChainList[i].SetActive(true);
                    // Link i sits at (i+1) link lengths along the chain, so the first link is 0.4
                    // units out and the last shown link is at or before the hook.
                    effectPos = aa + norm * _fPerChainLength * (float)(i+1);
                    _objChainList[i].transform.position = effectPos;
                    // Every link takes the chain direction's pitch and roll, with its yaw offset
                    // by -85 degrees.
                    _objChainList[i].transform.rotation = Quaternion.Euler(new Vector3(angle.x, angle.y - 85.0f, angle.z));
                }
            }
            // Links beyond the current count are hidden, so the chain shortens as the hook is
            // pulled back.
            for(int i = curChainCount; i < _chainCount; i ++)
            {
                if(i < _objChainList.Count)
                {
                    _objChainList[i].SetActive(false);
                }
            }
        }

        ///---------------------------------
        private void StopSkill()
        {
            // Ends the skill on the client. It runs on interrupt, after the drag delay, and when
            // DragTargetBack finds no hook.
            _eActionStage = battleBaseDefine.ECastActionStage.eNone;
            _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eIdle;
            Destroy(_objEffectTraj);
            _objEffectTraj = null;

            for(int i = 0; i < _objChainList.Count; i ++)
            {
                _objChainList[i].SetActive(false);
            }
        }

        /// 拖动目标回来
        private void DragTargetBack(int idTarget)
        {
            // One duration drives the hook tween, the target tween and the delayed StopSkill, so
            // both arrive as the skill stops.
            float dragTime = 0.5f;

            // Removing the trajectory behaviour and trigger collider ends the outbound flight and
            // stops further hits during the return.
            if (_csTraj != null)
            {
                Destroy(_csTraj);
                _csTraj = null;
            }
            if (_collider != null)
            {
                Destroy(_collider);
                _collider = null;
            }

            if (_objEffectTraj == null)
            {
                StopSkill();
                return;
            }

            _csTraj = _objEffectTraj.AddComponent<TrajectoryAreaBehaviour>();
            _csPlayerCtrl.ModelData.stopAnimation();
            _csPlayerCtrl.ModelData.playAnimationsAndReset(new int[] { _animationBack }, 0, 0.3f);

            // The return point is the bind point's position when the drag starts; the tween goes
            // to that fixed point.
            iTween.MoveTo(_objEffectTraj, iTween.Hash("time", dragTime, "position", _tfBindPoint.position,
                                                      "easetype", iTween.EaseType.easeInQuad, "ignoretimescale", false));
            // trajectoryEnd passes 0, so a miss returns only the hook.
            if ( idTarget != 0)
            {
                Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                if (tfTarget != null)
                {
                    battleClient.playerControl.BattlePlayerController ctrl = tfTarget.GetComponent<battleClient.playerControl.BattlePlayerController>();
                    // A target whose MoveSpeed is zero or less is not pulled; only the hook comes
                    // back.
                    if (ctrl.MoveSpeed > 0.0f)
                    {
                        // The pulled target ends 1.5 units in front of the caster.
                        Vector3 v3EndPos = _csPlayerCtrl.transform.position + _csPlayerCtrl.transform.forward * 1.5f;
                        iTween.MoveTo(tfTarget.gameObject, iTween.Hash("time", dragTime, "position", v3EndPos,
                                                                    "easetype", iTween.EaseType.easeInQuad, "ignoretimescale", false));
                    }
                }
            }

            // After 0.5 seconds StopSkill destroys the hook root and hides every link.
            Invoke("StopSkill", dragTime);
        }
        ///---------------------------------
        ///技能开始
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem cfg = skillInfo.CfgData;

            if(cfg.iGoalNeed == 1)           
            {
                _bNeedTarget = true;
            }
            else
            {
                _bNeedTarget = false;
            }

            // Default aim point is the fire distance straight ahead; for example, a caster at the
            // origin facing +z with distance 10 aims at (0, 0, 10).
            float disLong = cfg.objRange.getFireDistance();
            _v3Position = _csPlayerCtrl.transform.forward * disLong + _csPlayerCtrl.transform.position;
            if(_bNeedTarget)
            {
                ETargetSelectType eTargetType = cfg.eStartTargetType;
                {
                    if (eTargetType == ETargetSelectType.eNull)
                    {
                        eTargetType = ETargetSelectType.eEnemy;
                    }
                    // Nearest valid target inside a sector of radius disLong and angle argument
                    // 40; an unset target type counts as enemy.
                    _idTarget = _csPlayerCtrl.getNearestTargetInSector(eTargetType, battleBaseDefine.EBattlePlayerType.eNone, disLong, 40.0f);
                }

                /// 重置位置
                _v3Position = _csPlayerCtrl.transform.position;
                // When a target is required but none is found, the aim point stays at the caster's
                // own position, not the forward point.
                if (_idTarget != 0)
                {
                    Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                    if (tfTarget != null)
                    {
                        _v3Position = tfTarget.position;
                    }
                }
            }

            // Re-arms the hit latch for this throw.
            _bFindTarget = false;
            sendSkillNextStageReq(skillInfo, battleBaseDefine.ESkillStage.eStart);
        }
        ///---------------------------------
        /// 技能作用
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            //播放起手动画  角色转身到目标方向
            _idAnim = 401;
            if(_animationList != null && _animationList.Count > 0)
            {
                // The animation is chosen at random from the list. An empty list keeps the
                // default animation.
                int nIndex = Random.Range(0, _animationList.Count);
                _idAnim = _animationList[nIndex];
            }

            // Turns the caster toward the point chosen in onSkillStartEventHandle.
            _csPlayerCtrl.LookAt(_v3Position);

            Model model = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eSkilling;
            {
                model.stopAnimation();
                // Loops until DragTargetBack replaces it with the pull-back animation.
                model.playAnimation(_idAnim, UnityEngine.WrapMode.Loop, 1.0f, 0.3f);
            }
            //播放声音特效
            playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            //释放施法特效
            if( _objEffectCast != null )
            {
                Transform tfBind = _csPlayerCtrl.ModelData.getBp(_castEffectBindPoint);
                // The cast effect is placed at the bind point but not parented, and it destroys
                // itself after 4 seconds.
                GameObject effect = GameObject.Instantiate(_objEffectCast, tfBind.position, _csPlayerCtrl.transform.rotation) as GameObject; 
                if (effect != null)
                {
                    effect.AddComponent<Utils.AutoDestroy>().Duration = 4f;
                }
            }

            _eActionStage = battleBaseDefine.ECastActionStage.eBackSwing;
            sendSkillNextStageReq(_objSkillDyna, battleBaseDefine.ESkillStage.eCast);
        }
        ///---------------------------------
        //触发技能
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            _tfBindPoint = _csPlayerCtrl.ModelData.getBp(_trajEffectStartBindPoint);
            // The hook root starts at the bind point; Update measures the chain from that point to
            // this object.
            _objEffectTraj = new GameObject("gouzi");
            _objEffectTraj.transform.position = _tfBindPoint.position;

            /// 绑定链条特效
            GameObject objEffect = GameObject.Instantiate(_preEffectTraj, _tfBindPoint.position, transform.rotation) as GameObject;
            if (objEffect == null)
            {
                return;
            }
            objEffect.transform.parent = _objEffectTraj.transform;
            objEffect.transform.localPosition = Vector3.zero;
            objEffect.transform.rotation = Quaternion.identity;
            Vector3 euler = objEffect.transform.rotation.eulerAngles;
            // The rotation is reset to identity and then given +90 yaw, so the hook model starts
            // at world rotation (0, 90, 0) whatever the caster's facing.
            objEffect.transform.rotation = Quaternion.Euler(new Vector3(euler.x, euler.y + 90.0f, euler.z));

            /// 绑定头部特效
            if (!_strHookBindEffect.Equals(""))
            {
                // The optional hook head effect is loaded by name and parented to the hook model
                // at its origin.
                GameObject objHookEffect = Singleton<asset.AssetManager>.getInstance().loadPrefab(_strHookBindEffect, true);
                if (objHookEffect != null)
                {
                    GameObject objEffect3d = GameObject.Instantiate(objHookEffect) as GameObject;
                    if (objEffect3d != null)
                    {
                        objEffect3d.transform.parent = objEffect.transform;
                        objEffect3d.transform.localPosition = Vector3.zero;
                    }
                }
            }

            _componentRigid = _objEffectTraj.AddComponent<Rigidbody>();
            _componentRigid.useGravity = false;
            /// 将rigidbody设置isKinematic为true
            _componentRigid.isKinematic = true;

            _csTraj = _objEffectTraj.AddComponent<TrajectoryAreaBehaviour>();
            _csTraj.idTarget = _idTarget;
            // The hook survives its hit so DragTargetBack can pull it back.
            _csTraj.bDestroySelfWhenHitTarget = false;
            _csTraj.TfPlayer = base.transform;
            _csTraj.TfStart = _tfBindPoint;
            _csTraj.DynSkillObj = _objSkillDyna;
            _csTraj.fSpeed = _trajSpeed;
            _csTraj.eEffectiveStage = _eEffectiveStage;
            // When the flight ends, trajectoryEnd pulls the hook back with no target.
            _csTraj.trajectoryEndCallBack += this.trajectoryEnd;
            _csTraj.eTargetType = ETrajTargetType.eOneDyn;
            // Flight range equals the fire distance used to aim in onSkillStartEventHandle.
            _csTraj.fFlightDis = _objSkillDyna.CfgData.objRange.getFireDistance();
			// Collider hits go to onSkillHitTarget, where the latch lets only the first one
			// through.
			_csTraj.onColliderHitTarget = onSkillHitTarget;

            float width = _objSkillDyna.CfgData.objRange.Width;
            _collider = _objEffectTraj.AddComponent<BoxCollider>();
            _collider.isTrigger = true;
            _collider.size = new Vector3(width, 1.0f, 1.0f);
            // The trigger spans the range width across, 1 unit high, and local z from -1 to 0,
            // trailing behind the hook point; width 2 covers x from -1 to 1.
            _collider.center = new Vector3(0.0f, 0.0f, -0.5f);
            sendSkillNextStageReq(skillInfo, battleBaseDefine.ESkillStage.eTrajectory);
        }
        //作用到某些人
        public override void onSkillHitTarget(int idTarget)
        {
            // Only the first hit per throw is processed.
            if(_bFindTarget)
            {
                return;
            }
            _bFindTarget = true;
            base.onSkillHitTarget(idTarget);

            // The drag starts right away; the camera shake follows on the same hit.
            DragTargetBack(idTarget);
            /// 镜头震动
            if (_bCameraShake)
            {
                BattleEventArgs args = BattleEventArgs.GetOne();
                args.pos1 = _v3ShakeAmount;
                args.fData1 = _fShakeTime;
                battleBaseDefine.BattleEventsManager.CallEvent(battleBaseDefine.BattleEventID.CAMERA_SHAKE, args);
            }
        }

        //技能作用结束 
        protected virtual void trajectoryEnd(SkillDynamicObject skillInfo)
        {
            // A miss pulls the hook back empty-handed.
            DragTargetBack(0);
        }
        //范围清除
        private void onAreaDestory(SkillDynamicObject skillInfo)
        {

        }
        //技能被打断
        public override void onSkillInterruptedEventHandle(int uuidSkill)
        {
            base.onSkillInterruptedEventHandle(uuidSkill);

            // Interrupts also clear the hook and the chain.
            StopSkill();
        }
    }
}
