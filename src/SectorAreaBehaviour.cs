/*
 * Runs a sector-shaped skill trigger area that Start places, locally or in world space, and scales
 * from Radius. It has four lifetimes: a 0.1 s flash, a fixed Duration, growth to full radius, or a
 * rotating sweep. Entering players are filtered by the Angle cone and by checkTargetValid's side
 * rule, then recorded in _idListTargets. Non-rotating areas report them at once with a hit
 * request. The rotating mode reports each recorded player from Update when the sweep passes them
 * and tracks those in _idListHitedTargets. Timed areas also send remove requests on exit, on
 * leaving the cone and on destruction.
 */
using System.Collections.Generic;
using battleClient.playerControl;
using battleServer.skill;
using battleServer.database;
using battleServer.player;
using UnityEngine;
using battleBaseDefine;
using Utils;


public class SectorAreaBehaviour : MonoBehaviour 
{
	/// <summary>
	///	处理类型
	/// </summary>
	public enum EBehaviourType
	{
		eNone = 0,			//无
		eTime,				//计时器，经过一定时间后销毁
		eDynExpandWithTime,	//随着时间推移的动态扩张
		eDynRotationWithTime,	//依据时间的动态旋转
	};

	[HideInInspector]
	public SkillDynamicObject DynSkillObj;

	//玩家 - 主要是想从玩家身上取数据
	[HideInInspector]
	public Transform TfPlayer;
	[HideInInspector]
	public EBehaviourType BehaviourType;
	[HideInInspector]
	public bool IsLocalPosition;
	[HideInInspector]
	public Vector3 Position = Vector3.zero; //局部坐标
	[HideInInspector]
	public Vector3 Forward = Vector3.forward;
	[HideInInspector]
	public float Angle = 360.0f;
	[HideInInspector]
	public float Radius = 3.0f;
	[HideInInspector]
	public float Duration = 0.5f;
	[HideInInspector]
	public float ExpandSpeed;

    public AreaDestroyHandle areaDestoryCallBack;

    [HideInInspector]
	public ESkillStage eEffectiveStage = ESkillStage.eEnd;

	/// <summary>
	/// This is where the rotation sweep begins, in degrees measured as in Update. Start shifts a
	/// negative value once by 360, so -30 becomes 330.
	/// </summary>
	public float _fStartAngle;
	private float _fStartTime;

    /// <summary>
    /// 经过一定时间后销毁对象
    /// </summary>
	public void autoDestroyColliderArea()
	{
        if(areaDestoryCallBack != null)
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
		if(IsLocalPosition)
		{
			transform.localPosition = Position;
		}
		else
		{
			transform.position = Position;
		}
		// The scale is Radius divided by 0.5, so Radius 3 gives 6 on x and z.
		float sizeRate = Radius / 0.5f;
		gameObject.transform.localScale = new Vector3(sizeRate, 0.1f, sizeRate);
		

		// eNone lives 0.1 s and eTime lives Duration seconds. The expanding type starts at zero
		// size, and the rotating type is ended by Update.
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
			gameObject.transform.localScale = new Vector3(0, 0.1f, 0);
		}

		_fStartTime = Time.time;

		if(_fStartAngle < 0)
		{
			_fStartAngle += 360.0f;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//动态扩张实现
		if (BehaviourType == EBehaviourType.eDynExpandWithTime)
		{
			// x and z grow together by ExpandSpeed per second; with Radius 3 the area is destroyed
			// once the scale reaches 6.
			float fcurLengh = ExpandSpeed * Time.deltaTime + transform.localScale.x;
			transform.localScale = new Vector3(fcurLengh, 0.1f, fcurLengh);
			if(fcurLengh >= Radius / 0.5f)
			{
				autoDestroyColliderArea();
				return;
			}
		}			
		//动态旋转实现
		else if(BehaviourType == EBehaviourType.eDynRotationWithTime)
		{
			// Only players already recorded by OnTriggerEnter are checked, and _idListHitedTargets
			// keeps each of them from being hit twice.
			for(int i = 0; i < _idListTargets.Count; ++i)
			{
				int idPlayer = _idListTargets[i];
				Transform tfTarget = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);

				BattlePlayerController csPlayerCtrlTarget = tfTarget.GetComponent<BattlePlayerController>();
				if(csPlayerCtrlTarget == null || csPlayerCtrlTarget.Dead)
				{
					continue;
				}
				if(_idListHitedTargets.Contains(idPlayer))
				{
					continue;
				}

				
				Vector3 vecPos2Player = tfTarget.position - transform.position;

				Vector3 vecPos2PlayerNoY = new Vector3(vecPos2Player.x, 0.0f, vecPos2Player.z);
				Vector3 vecForwardPos2PlayerNoY = new Vector3(Forward.x, 0.0f, Forward.z);
				
				// Vector3.Angle gives 0 to 180 degrees on the flat XZ plane. The sign of the cross
				// product's y tells the side: a player right of Forward keeps the angle, and a
				// player on the left gets 360 minus it, so 90 degrees to the left reads 270.
				float fAngle = Vector3.Angle(vecForwardPos2PlayerNoY, vecPos2PlayerNoY);
				Vector3 vecDot = Vector3.Cross(vecForwardPos2PlayerNoY, vecPos2PlayerNoY);
				float fDot = vecDot.y;
				int iDot = (fDot < 0.0f) ? (-1) : (1);

				if(iDot < 0)
				{
					fAngle = 360.0f - fAngle;
				}

				// Angles below the start are lifted by 360 so they can be compared with a sweep
				// that has passed 360; with start 330, a target at 30 becomes 390.
				if(fAngle < _fStartAngle)
				{
					fAngle += 360.0f;
				}
				// The sweep makes one full turn over Duration. With start 330 and Duration 1 it
				// reaches 420 after 0.25 s, so the target at 390 is hit.
				float fCurAngle = _fStartAngle + (360.0F * (Time.time - _fStartTime)) / Duration;

				if (fAngle >= _fStartAngle && fAngle < fCurAngle)
				{
					// The target leaves the recorded list, which raises a remove request, and
					// moves to the hit list before the add request is raised.
					removeHittedTarget(idPlayer);
					_idListHitedTargets.Add(idPlayer);
					//产生伤害
					BattleEventArgs evt = BattleEventArgs.GetOne();
					evt.iData1 = DynSkillObj.UUID;
					evt.iData2 = idPlayer;
					evt.skillStage = eEffectiveStage;
					BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, evt);
				}
			}

			// The rotating area is destroyed once Duration has passed, whether or not every
			// recorded player was swept.
			if(Time.time > _fStartTime + Duration)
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
		if (other.transform.parent == null)//子弹类
			return;
		
		// A cone narrower than a full circle ignores players more than half of Angle away from
		// Forward. This angle is measured in 3D, so height differences count.
		if(Angle < 360.0f)
		{
			Vector3 vecPos2Player = other.transform.position - transform.position;
			// A player exactly at the center has no direction and is ignored.
			if(vecPos2Player == Vector3.zero)
			{
				return;
			}
			
			float fAngle = Vector3.Angle(Forward, vecPos2Player);
			
			if(fAngle > Angle / 2)
			{
				return;
			}
		}
		
		BattlePlayerController csPlayerTarget = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
		
		if (csPlayerTarget == null || csPlayerTarget.Dead)
		{
			return;
		}
		if(checkTargetValid(csPlayerTarget))
		{
            addHittedTarget(csPlayerTarget.idPlayer);
			// Rotating areas only record the player here; the hit is raised later, when the sweep
			// reaches them in Update.
			if (BehaviourType != EBehaviourType.eDynRotationWithTime)
			{
				BattleEventArgs evt = BattleEventArgs.GetOne();
				evt.iData1 = DynSkillObj.UUID;
				evt.iData2 = csPlayerTarget.idPlayer;
				evt.skillStage = eEffectiveStage;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_ADD_HIT_TARGET_REQUEST, evt);
			}
		}
    }
	
	/// <summary>
	/// 处理4
	/// </summary>
	/// <param name="collider"></param>
	private void OnTriggerStay(Collider other)
	{
		if(!_bValid)
		{
			return;
		}
		if (other.transform.parent == null)//子弹类
			return;
		BattlePlayerController csPlayerTarget = other.transform.parent.gameObject.GetComponent<BattlePlayerController>();
		
		if (csPlayerTarget != null)
		{
			switch(BehaviourType)
			{
			case EBehaviourType.eTime:
				if(Angle < 360.0f)
				{
					Vector3 vecPos2Player = other.transform.position - transform.position;
					float fAngle = Vector3.Angle(Forward, vecPos2Player);
					
					if(fAngle > Angle / 2)
					{
						// A timed-area target outside the cone is dropped from the list with a
						// remove request.
						removeHittedTarget(csPlayerTarget.idPlayer);
					}
				}
				break;
			case EBehaviourType.eDynExpandWithTime:
				break;
			case EBehaviourType.eDynRotationWithTime:
				break;
			}
		}
	}

	/// <summary>
	/// Returns true when the target is on the configured side, treating an unset type as enemy. A
	/// single-target skill also disables the area on its first match.
	/// </summary>
	private bool checkTargetValid(BattlePlayerController csPlayerCtrlTarget)
	{
		bool bRet = false;
		PlayerDataBase csPlayerDataSource = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(DynSkillObj.idPlayer);
		PlayerDataBase csPlayerDataTarget = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(csPlayerCtrlTarget.idPlayer);
		if (csPlayerDataSource == null || csPlayerDataTarget == null)
		{
			return false;
		}
		ETargetSelectType eStartTargetType = DynSkillObj.CfgData.eStartTargetType;

		if(eStartTargetType == ETargetSelectType.eNull)
		{
			eStartTargetType = ETargetSelectType.eEnemy;
		}

		if (eStartTargetType == ETargetSelectType.eEnemy)
        {
			if (csPlayerDataTarget.UserCamp != csPlayerDataSource.UserCamp)
			{
				bRet = true;
				if (DynSkillObj.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
				{
					_bValid = false;
				}
			}
		}
		else if (eStartTargetType == ETargetSelectType.eFriend)
		{
			if (csPlayerDataTarget.UserCamp == csPlayerDataSource.UserCamp)
			{
				bRet = true;
				if (DynSkillObj.CfgData.eTargetScopeType == ESKillTargetScopeType.eSingle)
				{
					_bValid = false;
				}
			}
		}
		return bRet;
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
		
		// Only eTime areas withdraw hits when a player leaves.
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
		// Remaining recorded players of a timed area get a remove request on destruction; the
		// rotation hit list is left as it is.
		if(BehaviourType == EBehaviourType.eTime)
		{
			foreach (int idPlayer in _idListTargets)
			{
				BattleEventArgs evt = BattleEventArgs.GetOne();
				evt.iData1 = DynSkillObj.UUID;
				evt.iData2 = idPlayer;
				BattleEventsManager.CallEvent(BattleEventID.SKILL_REMOVE_HIT_TARGET_REQUEST,evt);
			}
		}

		_idListTargets.Clear();
	}

	private bool _bValid = true;

	//已被旋转扫中的玩家列表
	private List<int> _idListHitedTargets = new List<int>();
}
