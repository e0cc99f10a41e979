/*
 * Runs a short-lived rectangular trigger area for a skill: Start places and scales it, then either
 * schedules its destruction or lets Update stretch it until it reaches Length. Players who enter
 * and belong to the configured side (enemy by default) are recorded by id and reported through a
 * hit-request event. Timed areas send a remove request when a player leaves or the area is
 * destroyed. A single-target skill stops reacting after its first hit. Its own timers and growth
 * end it through autoDestroyColliderArea, which hands the skill object to the destroy callback
 * before destroying the GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using battleServer.skill;
using battleServer.database;
using battleBaseDefine;
using battleClient.playerControl;
using battleServer.player;
using Utils;



public class RectangleAreaBehaviour : MonoBehaviour 
{
	/// <summary>
	///	处理类型
	/// </summary>
	public enum EBehaviourType
	{
		eNone = 0,		//无
		eTime,			//计时器，经过一定时间后销毁
		eDynExpandWithTime,	//随着时间推移的动态扩张
	};

	[HideInInspector]
	public SkillDynamicObject DynSkillObj;

	//玩家 - 主要是想从玩家身上取数据
	[HideInInspector]
	public Transform TfPlayer;

	[HideInInspector]
	public EBehaviourType BehaviourType;

	[HideInInspector]
	public Vector3 Position = Vector3.zero; //局部坐标

	[System.ObsoleteAttribute("该字段无效")]
	[HideInInspector]
	public Vector3 Forward = Vector3.forward;
	
	[HideInInspector]
	public float Width = 3f;
	
	[HideInInspector]
	public float Length = 5f;
	
	[HideInInspector]
	public float Duration = 0.5f;

	[HideInInspector]
	public float ExpandSpeed;

    public AreaDestroyHandle areaDestoryCallBack;

    [HideInInspector]
	public ESkillStage eEffectiveStage = ESkillStage.eEnd;

	/// <summary>
	///  经过一定时间销毁
	/// </summary>
	private void autoDestroyColliderArea()
	{
        if (areaDestoryCallBack != null)
        {
            areaDestoryCallBack(DynSkillObj);
        }
		Destroy(gameObject);
		
	}

	//////////////////////////////////////////////////////////////////////////
	///target record management
	
	private List<int> _idListTargets = new List<int>();
	
	/// <summary>
	/// add target
	/// </summary>
	/// <param name="csPlayerDataBase">Target object</param>
	private void addHittedTarget(int idTarget)
	{
		// Each id is kept once, but OnTriggerEnter raises its add request whether or not the id
		// was already present.
		if (!_idListTargets.Contains(idTarget))
		{
			_idListTargets.Add(idTarget);
		}
	}
	
	/// <summary>
	/// remove target
	/// </summary>
	/// <param name="csPlayerDataBase">Target object</param>
	private void removeHittedTarget(int idTarget)
	{
		// The remove request fires only for recorded ids, so a second exit, or an exit by a player
		// who was never recorded, sends nothing.
		if (_idListTargets.Contains(idTarget))
		{
			_idListTargets.Remove(idTarget);
			BattleEventArgs evt = BattleEventArgs.GetOne();
			evt.iData1 = DynSkillObj.UUID;
			evt.iData2 = idTarget;
			BattleEventsManager.CallEvent(BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST, evt);
		}
	}


	// Use this for initialization
	void Start () 
	{
		transform.position = Position;
		gameObject.transform.localScale = new Vector3(Width, 1.1f, Length);

        // eNone lives 0.1 s and eTime lives Duration seconds. eDynExpandWithTime has no timer and
        // is destroyed from Update once it reaches Length.
        if (BehaviourType == EBehaviourType.eNone)
		{
			Invoke("autoDestroyColliderArea", 0.1f);
		}
		else if (BehaviourType == EBehaviourType.eTime)
		{
			Invoke("autoDestroyColliderArea", Duration);
		}
		else if (BehaviourType == EBehaviourType.eDynExpandWithTime)
		{
			gameObject.transform.localScale = new Vector3(0, 1.1f, 0);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//动态扩张实现
		if (BehaviourType == EBehaviourType.eDynExpandWithTime)
		{
			// Only z grows, by ExpandSpeed units per second, while x is reset to Width; with
			// ExpandSpeed 10 and Length 5, z reaches 5 after about 0.5 s and the area is destroyed
			// in that frame.
			float fcurLengh = ExpandSpeed * Time.deltaTime + transform.localScale.z;
			transform.localScale = new Vector3(Width, 1.1f, fcurLengh);
			if(fcurLengh >= Length)
			{
				autoDestroyColliderArea();
				return;
			}
		}
	}
	
	
	/// <summary>
	/// 进入预警区域
	/// </summary>
	/// <param name="collider"></param>
	private void OnTriggerEnter(Collider other)
	{
		if(!_bValid)
		{
			return;
		}
		if(other.transform.parent == TfPlayer)//如果碰撞上自己不处理
		{
			return;
		}
		if (other.transform.parent == null)//子弹类
			return;
		// The controller is looked up on the collider's parent object, so only colliders parented
		// under a player object can register a hit.
		BattlePlayerController csPlayerTarget = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
		
		if (csPlayerTarget != null && !csPlayerTarget.Dead)
		{
			PlayerDataBase csPlayerDataSource = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(DynSkillObj.idPlayer);
			PlayerDataBase csPlayerDataTarget = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(csPlayerTarget.idPlayer);
			if (csPlayerDataSource == null || csPlayerDataTarget == null)
			{
				return;
			}
			ETargetSelectType eStartTargetType = DynSkillObj.CfgData.eStartTargetType;

			// A skill config without a start target type behaves as an enemy-only skill.
			if(eStartTargetType == ETargetSelectType.eNull)
			{
				eStartTargetType = ETargetSelectType.eEnemy;
			}

			if (eStartTargetType == ETargetSelectType.eEnemy)
            {
				if (csPlayerDataTarget.UserCamp != csPlayerDataSource.UserCamp)
				{
					//产生伤害的事件统一放在事件中处理
					addHittedTarget(csPlayerTarget.idPlayer);
					// No damage is applied here; the add request carries the skill UUID, the
					// target id and the configured stage to whatever handles the event.
					BattleEventArgs evt = BattleEventArgs.GetOne();
					evt.iData1 = DynSkillObj.UUID;
					evt.iData2 = csPlayerTarget.idPlayer;
					evt.skillStage = eEffectiveStage;
					BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, evt);
                    //单体攻击，达成一个目标后就结束
                    if (DynSkillObj.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
					{
						// Clearing _bValid makes every trigger callback return early, so a
						// single-target area hits only its first valid player; for eTime the
						// matching remove request then comes from OnDestroy, because exits are
						// ignored.
						_bValid = false;
                    }
				}
			}
			else if (eStartTargetType == ETargetSelectType.eFriend)
			{
				if (csPlayerDataTarget.UserCamp == csPlayerDataSource.UserCamp)
				{
					addHittedTarget(csPlayerTarget.idPlayer);
					BattleEventArgs evt = BattleEventArgs.GetOne();
					evt.iData1 = DynSkillObj.UUID;
					evt.iData2 = csPlayerTarget.idPlayer;
					evt.skillStage = eEffectiveStage;
					BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, evt);

					//单体攻击，达成一个目标后就结束
					if (DynSkillObj.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
					{
						_bValid = false;
					}
				}
			}

        }
    }
	
	private void OnTriggerStay(Collider other)
	{
		if(!_bValid)
		{
			return;
		}
	}
	
	/// <summary>
	/// 玩家走出来
	/// </summary>
	/// <param name="collider"></param>
	private void OnTriggerExit(Collider other)
	{
		if(!_bValid)
		{
			return;
		}
		if (other.transform.parent == null)//子弹类
			return;

		// Only eTime areas withdraw a hit when the player leaves; other types keep their hits.
		if(BehaviourType == EBehaviourType.eTime)
		{
			BattlePlayerController csPlayerTarget = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();

			if (null != csPlayerTarget)
			{
				removeHittedTarget(csPlayerTarget.idPlayer);
			}
		}
	}


	public void OnDestroy()
	{
		// Players still inside a timed area when it dies get a remove request here too.
		if(BehaviourType == EBehaviourType.eTime)
		{
			foreach (int idPlayer in _idListTargets)
			{
				BattleEventArgs evt = BattleEventArgs.GetOne();
				evt.iData1 = DynSkillObj.UUID;
				evt.iData2 = idPlayer;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST, evt);
			}
		}

		_idListTargets.Clear();
	}

	private bool _bValid = true;
}
