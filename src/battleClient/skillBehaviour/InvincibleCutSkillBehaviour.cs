/*
 * Runs a chained cutting skill. The caster locks onto the nearest enemy at start, plays a randomly
 * chosen wind-up, then hides and jumps from target to target, requesting a hit on each one.
 * onSkillStartEventHandle picks the first target, onSkillCastStartEventHandle plays the animation
 * while a coroutine reports the cast stage on the animation's "end" event, and
 * onSkillTrajStartEventHandle starts the cut loop. cutTarget and NextCut alternate through Invoke
 * every _interval seconds, sharing _idTarget and _curTimes, until the count reaches _times or no
 * target is left. EndCut then restores the model and reports the trajectory stage.
 */
using Utils;
using battleClient.effect;
using battleClient.playerControl;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using UnityEngine;
using player;
using System.Collections;
using System.Collections.Generic;


namespace battleClient.skillBehaviour
{
    public class InvincibleCutSkillBehaviour : SkillBehaviourBase
    {
        /// <summary>
        /// Parallel lists read with one random index. Bind points and effect times are indexed
        /// directly, so they need at least as many entries as _animationList.
        /// </summary>
        public List<string> _castEffectNames;                               /// 特效名称列表
        public List<float> _effectsTime;                                    /// 特效的播放时间列表
        public List<int> _animationList;                                    /// 动作列表
        public List<string> _castEffectBindPoints;                          /// 绑定点路径列表
        /// <summary>
        /// Cap on cuts, including the first one. The check runs after the increment, so 0 and 1
        /// both give a single cut.
        /// </summary>
        public int _times;                                                  /// 无敌斩次数
        /// <summary>
        /// Delay in seconds passed to Invoke between cuts.
        /// </summary>
        public float _interval;                                             /// 无敌斩间隔
        /// <summary>
        /// 无敌斩行为脚本
        /// </summary>
        private List<GameObject> _preLoadEffects = new List<GameObject>();

        private float _destroyEffectTime = 2.0f;
        private string _bindPoint = "";
        GameObject _objEffectCast = null;                 ///施法绑定特效
        GameObject _objEffect = null;                     ///技能作用绑定特效
        private int _idAnim = 0;       ///动作id

        private int _curTimes = 0;

        private ETargetSelectType _eSelectTarget;


        ///---------------------------------
        ///技能开始
        public override void onSkillStartEventHandle(SkillDynamicObject skillInfo)
        {
            _objSkillDyna = skillInfo;
            SkillDataItem cfg = skillInfo.CfgData;

            if (cfg.iGoalNeed != 1 )
            {
                LogSys.LogWarning("iGoadNeed not 1  " + _idSkillType);
            }
            ///这个技能，必须一开始就获得一个目标
            float disLong = cfg.objRange.getFireDistance();

            _eSelectTarget = cfg.eStartTargetType;
            if (_eSelectTarget == ETargetSelectType.eNull)
            {
                _eSelectTarget = ETargetSelectType.eEnemy;
            }
            if (_eSelectTarget != ETargetSelectType.eEnemy)
            {
                LogSys.LogError("不斩敌人你斩谁，配置错了吧，请和策划确认");
            }

            _idTarget = _csPlayerCtrl.getNearestTargetPlayer(_eSelectTarget, battleBaseDefine.EBattlePlayerType.eNone, disLong);
            // With no target, an error event is raised and the start stage is never requested, so
            // the skill does not advance.
            if (_idTarget == 0)
            {
                BattleEventArgs args = BattleEventArgs.GetOne();
                args.iData1 = 4;
                battleBaseDefine.BattleEventsManager.CallEvent(battleBaseDefine.BattleEventID.ERROR_MESSAGE, args);
                return;
            }

            _curTimes = 0;
            sendSkillNextStageReq(skillInfo, battleBaseDefine.ESkillStage.eStart);

        }      
        ///---------------------------------
        ///技能作用
        public override void onSkillCastStartEventHandle(SkillDynamicObject skillInfo)
        {
            //播放起手动画  角色转身到目标方向
            _idAnim = 401;

            _objEffectCast = null;
            if (_animationList != null && _animationList.Count > 0)
            {
                int nIndex = UnityEngine.Random.Range(0, _animationList.Count);

                _idAnim = _animationList[nIndex];
                _bindPoint = _castEffectBindPoints[nIndex];
                _destroyEffectTime = _effectsTime[nIndex];
                // If fewer effects were preloaded than the chosen index, the last one is reused;
                // for example, index 2 with 2 preloaded uses entry 1.
                if (_preLoadEffects.Count > 0 && nIndex < _preLoadEffects.Count)
                {
                    _objEffectCast = _preLoadEffects[nIndex];
                }
                else if (_preLoadEffects.Count > 0 && nIndex >= _preLoadEffects.Count)
                {
                    _objEffectCast = _preLoadEffects[_preLoadEffects.Count - 1];
                }
            }

            Transform targettrans = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            if (targettrans != null)
            {
                _csPlayerCtrl.LookAt(targettrans.position);
            }
            // Stores the facing toward the first target on the skill object.
            skillInfo.CastRotation = this._csPlayerCtrl.transform.rotation;
            LogSys.LogWarning("cast rotation " + skillInfo.CastRotation);

            Model model = _csPlayerCtrl.ModelData;
            _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eSkilling;
            {
                model.playAnimationsAndReset(new int[] { _idAnim },0,0.3f);
            }
            List<ModelAnimationEventData> events = model.getAnimEvents(_idAnim);
            if(events.Count == 0)
            {
                // Animations with no events of their own use the events of animation 301.
                events = model.getAnimEvents(301);
            }
            // The coroutine walks the events on its own timeline and sends the cast stage when it
            // reaches "end".
            StartCoroutine("animationEventHandle", events);

            // 播放声音特效
            playerSoundEffect(this.gameObject, _strActionSoundList, skillInfo.UUID, _fActionSoundDelay);

            //释放施法特效

            if (_objEffectCast != null)
            {
                Transform tfBind = _csPlayerCtrl.ModelData.getBp(_bindPoint);
                GameObject effect = GameObject.Instantiate(_objEffectCast, tfBind.position, _csPlayerCtrl.transform.rotation) as GameObject;

                // The effect follows the bind point only when one is named; with an empty name it
                // stays where it spawned.
                if (_bindPoint != "")
                {
                    effect.transform.parent = tfBind;
                }
                effect.AddComponent<Utils.AutoDestroy>().Duration = _destroyEffectTime;
            }
        }
        ///---------------------------------

        public IEnumerator animationEventHandle(List<ModelAnimationEventData> events)
        {
            if (events != null)
            {
                float delta = 0;
                foreach (ModelAnimationEventData data in events)
                {
                    // Event times are absolute, so only the gap is waited; times 0.3 and 0.8 wait
                    // 0.3 and then 0.5 seconds, which assumes the events are in ascending order.
                    yield return new WaitForSeconds(data.fTime - delta);
                    delta = data.fTime;
                    if (data.strEventName == "10000")
                    {
                        
                    }
                    else if (data.strEventName == "end")
                    {
                        sendSkillNextStageReq(_objSkillDyna.UUID, battleBaseDefine.ESkillStage.eCast);
                    }
                }
            }
        }   

        //触发技能
        public override void onSkillTrajStartEventHandle(SkillDynamicObject skillInfo)
        {
            // The caster stays hidden for the whole loop; ResetPlayer shows it again.
            _csPlayerCtrl.hideModel(true);
            _csPlayerCtrl.setHpBarVisible(false);

            cutTarget(_idTarget);
        }

        private void cutTarget(int idTarget)
        {

            Transform tfTarget = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
            if (tfTarget != null)
            {
                _csPlayerCtrl.LookAt(tfTarget);
                // Face the target, then stand 2 units short of it along that line; from the origin
                // toward a target at (0, 0, 10) the caster moves to (0, 0, 8).
                _csPlayerCtrl.transform.position = tfTarget.position - _csPlayerCtrl.transform.forward * 2.0f;
            }

            BattleEventArgs args = BattleEventArgs.GetOne();
            args.iData1 = _objSkillDyna.UUID;
            args.iData2 = idTarget;
            args.skillStage = _eEffectiveStage;
            battleBaseDefine.BattleEventsManager.CallEvent(battleBaseDefine.BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, args);

            _curTimes++;

            // The counter is checked after the increment, so exactly _times cuts run unless
            // targets run out first.
            if (_curTimes >= _times)
            {
                LogSys.LogWarning("无敌斩次数到达，结束无敌斩");
                EndCut();
                return;
            }

            /// 需要选择攻击下一个目标
            int newTarget = getNewTarget();
            if (newTarget == 0)
            {
                LogSys.LogWarning("没有目标了，结束无敌斩");
                EndCut();
                return;
            }

            _idTarget = newTarget;
            /// 延时之后切换下一个目标
            Invoke("NextCut", _interval);
        }

        /// 前往下一个斩杀目标
        private void NextCut()
        {
            /// 判断目标是否已死亡
            PlayerDataBase targetData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
            // The scheduled target may have died during the interval; another one is picked before
            // cutting.
            if (targetData == null || targetData.isDead())
            {
                /// 寻找新的目标
                int newTarget = getNewTarget();
                if (newTarget == 0)
                {
                    LogSys.LogWarning("没有目标了，技能结束");
                    EndCut();
                    return;
                }

                _idTarget = newTarget;
            }


            cutTarget(_idTarget);
        }
        //结束无敌斩
        private void EndCut()
        {
            _csPlayerCtrl.ActionState = battleBaseDefine.EBattlePlayerActionState.eIdle;

            ResetPlayer();

            // Reports the trajectory stage to end the skill after the caster is restored.
            sendSkillNextStageReq(_objSkillDyna.UUID, battleBaseDefine.ESkillStage.eTrajectory);
        }

        /// 重置玩家
        private void ResetPlayer()
        {
            _csPlayerCtrl.hideModel(false);
            _csPlayerCtrl.standby(true);
            _csPlayerCtrl.setHpBarVisible(true);
        }

        /// 随机找一个攻击目标
        private int getNewTarget()
        {
            Transform targettrans = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
            if (targettrans != null)
            {
				BattlePlayerController controller = targettrans.GetComponent<BattlePlayerController> ();
				if (controller != null)
				{
					// Candidates come from the current target's controller, filtered by
					// targetCondition; one of them is picked at random.
					int[] dids = controller.getTargetWithCustomerCondition (targetCondition);
					if (dids.Length != 0)
					{
						return dids [Random.Range (0, dids.Length)];
					}
				}
            }
            // With no other candidate, a living current target is returned again, so it can be cut
            // repeatedly until _times is reached.
            PlayerDataBase targetData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
			if (targetData != null && !targetData.isDead())
            {
                return _idTarget;
            }
            return 0;
        }

        bool targetCondition(int idTarget)
		{
			// The current target is never its own next hop.
			if (idTarget == _idTarget)
				return false;
            ///非敌方过滤
            PlayerDataBase originPlayerData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idTarget);
			PlayerDataBase targetData = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(idTarget);
			if (targetData != null && !targetData.isDead())
			{
				battleBaseDefine.EUserCamp originCamp = targetData.UserCamp;
                // Only living players in the same camp as the current target pass, so the chain
                // stays on that target's side.
                if(originPlayerData.UserCamp == originCamp)
				{
                    float areaDis = _objSkillDyna.CfgData.objRange.getFireDistance();
                    Transform originTf = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(_idTarget);
                    Transform targetTf = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
                    if(originTf == null || targetTf == null)
                    {
                        return false;
                    }
                    //是否在弹射范围内
                    if( Vector3.Distance(originTf.position, targetTf.position) < areaDis)
                    {
                        return true;
                    }
				}
			}
			return false;
		}
        /// <summary>
        /// 技能作用效果
        /// </summary>
        public override void onSkillHitTarget(int idTarget)
        {
            base.onSkillHitTarget(idTarget);
        }
        ///---------------------------------
        //技能被打断
        public override void onSkillInterruptedEventHandle(int uuidSkill)
        {
            base.onSkillInterruptedEventHandle(uuidSkill);

            // Interrupts bring back the model, the standby state and the health bar hidden at
            // trajectory start.
            ResetPlayer();
        }
        // 初始化调用
        public override void Start()
        {
            base.Start();
        }

        /// 特效预加载相关
        public override void initSkillEffectObjects()
        {
            base.initSkillEffectObjects();

            _preLoadEffects = new System.Collections.Generic.List<GameObject>();

            if (Battle3DManager.getInstance().preloadMgr != null)
            {
                for (int i = 0; i < _castEffectNames.Count; i++)
                {
                    string _strCastEffectName = _castEffectNames[i];
                    if (!string.IsNullOrEmpty(_strCastEffectName))
                    {
                        GameObject tempEffect = Battle3DManager.getInstance().preloadMgr.getPreloadedEffect(_strCastEffectName);
                        // An entry is added for each non-empty name, so list positions follow
                        // those names in order.
                        _preLoadEffects.Add(tempEffect);
                    }
                }
            }


        }
    }
}
