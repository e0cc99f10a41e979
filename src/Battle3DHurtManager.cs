/*
 * Shows floating battle numbers (damage, magic damage, crits, heals, misses, immunity) as pooled
 * world-space UI texts above each role. Battle event handlers turn each event into a number type.
 * CreateHurt then takes a text from the matching pool, fills it in and queues it under the target
 * role id. Update releases queued texts one per role per call, once more than 0.15 has passed
 * since that role's LastHurtTimes. HurtStartToAction plays the DOTween animation, and its
 * completion returns the text to its pool through HurtActionComplete. InitData must run before any
 * event arrives, and clearData undoes it.
 */
using UnityEngine;
using UnityEngine.UI;
using battleBaseDefine;
using System.Collections;
using battleClient.playerControl;
using battleServer.player;
using System.Collections.Generic;
using SLua;
using DG.Tweening;

/// <summary>
/// Each number kind has two lists: an unused pool, taken from the front, and an in-use list.
/// HurtActionComplete moves entries back from the in-use list to the pool. Pools grow when empty
/// and are never trimmed.
/// </summary>
[CustomSingletonLuaClass]
public class Battle3DHurtManager:Utils.Singleton<Battle3DHurtManager>
{
	private GameObject _HurtPrefab = null;			//伤害数值prefab
	private GameObject _ReHpPrefab = null;			//增加血量prefab
	private GameObject _MissPrefab = null;			//miss prefab
	private GameObject _MagicPrefab = null;			//魔法伤害数值prefab
    private GameObject _hurtRoot = null;

    private List<HurtProperty> _listUnUseHurt = null;		
	private List<HurtProperty> _listUseHurt = null;

	private List<HurtProperty> _listUnUseReHp = null;
	private List<HurtProperty> _listUseReHp = null;

	private List<HurtProperty> _listUnUseMiss = null;
	private List<HurtProperty> _listUseMiss = null;

	private List<HurtProperty> _listUnUseMagic = null;
	private List<HurtProperty> _listUseMagic = null;

	/// <summary>
	/// Maps a target role id to the numbers created for it that have not started playing yet,
	/// oldest first; Update consumes from index 0.
	/// </summary>
	private Dictionary<int,List<HurtProperty>> _dicRoleHurt = null;



	/// <summary>
	/// Gates Update and HurtActionComplete, so nothing is played or recycled before InitData
	/// finishes or after clearData starts.
	/// </summary>
	private bool bGameStart = false;

	/// <summary>
	/// Scratch value for Update: the key of a role whose controller is gone, removed from the
	/// dictionary after the loop.
	/// </summary>
	private int iTmpID = 0 ;

	/// <summary>
	/// Order matters: prefabs must be found and the root created before the pool clones them under
	/// it, and events are registered only once the pools exist.
	/// </summary>
	public void InitData()
	{
		InitPrefab();
		InitRoot();
		InitHurtObjectPool();
		registerBattleEvents();
		bGameStart=true;
	}

	public void clearData()
	{
		// Cleared first so that any tween callback reaching HurtActionComplete during or after
		// teardown returns without touching the lists.
		bGameStart = false;
		_HurtPrefab = null;
		_ReHpPrefab = null;
		_MissPrefab = null;
		_MagicPrefab = null;



		for(int i = 0; i < _listUseHurt.Count; i++)
		{
			if(_listUseHurt[i] != null)
			{
				// DOKill(false) stops the tweens on this transform without completing them.
				_listUseHurt[i].hurtObj.transform.DOKill(false);
				_listUseHurt[i].bReslease = true;
			}
		}
		_listUnUseHurt.Clear();
		_listUseHurt.Clear();

		for(int i = 0; i < _listUseReHp.Count; i++)
		{
			if(_listUseReHp[i] != null)
			{
				_listUseReHp[i].hurtObj.transform.DOKill(false);
				_listUseReHp[i].bReslease = true;
			}
		}
		_listUnUseReHp.Clear();
		_listUseReHp.Clear();


		for(int i = 0; i < _listUseMiss.Count; i++)
		{
			if(_listUseMiss[i] != null)
			{
				_listUseMiss[i].hurtObj.transform.DOKill(false);
				_listUseMiss[i].bReslease = true;
			}
		}
		_listUnUseMiss.Clear();
		_listUseMiss.Clear();


		for(int i = 0; i < _listUseMagic.Count; i++)
		{
			if(_listUseMagic[i] != null)
			{
				_listUseMagic[i].hurtObj.transform.DOKill(false);
				_listUseMagic[i].bReslease = true;
			}
		}
		_listUnUseMagic.Clear();
		_listUseMagic.Clear();


		// Lists and dictionary are emptied but kept allocated; InitHurtObjectPool reuses them
		// because it only creates lists that are null.
		_dicRoleHurt.Clear();


		// Destroying the root also destroys every pooled text, since all clones are its children.
		GameObject.Destroy(_hurtRoot);
		_hurtRoot = null;

		removeBattleEvents();
	}
	private void InitPrefab()
	{
		// These scene objects serve as templates for cloning; the lookups need the battle scene to
		// be loaded, or they return null.
		_HurtPrefab =GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/HurtText");
		_ReHpPrefab = GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/ReHpText");
		_MissPrefab = GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/MissText");
		_MagicPrefab = GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/HurtMagicText");
	}

    private void InitRoot()
    {
		var world = GameObject.Find("Scene/World");
        // A root survives only until clearData nulls it, so a second InitData without clearData
        // keeps the existing root.
        if (_hurtRoot == null)
        {
            _hurtRoot = new GameObject();
            _hurtRoot.transform.SetParent(world.transform);
            _hurtRoot.transform.name = "HurtRoot";
			_hurtRoot.transform.localPosition = Vector3.zero;
			// The root gets a world-space canvas on the "HP" layer, rendered by the scene camera,
			// so the numbers sit in 3D space near the roles.
			_hurtRoot.layer = LayerMask.NameToLayer("HP");
			var canvas = _hurtRoot.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.WorldSpace;
			canvas.worldCamera = Scene.StartUpScene._sceneCamera;

            var sceneRoot = GameObject.Find("UIRoot/SceneCameraScale");

			// Copying the camera's rotation makes the texts face the camera. This X angle is what
			// HurtPositionToReal later reads.
			_hurtRoot.transform.localEulerAngles = Scene.StartUpScene._sceneCamera.transform.localEulerAngles;
            _hurtRoot.transform.localScale = sceneRoot.transform.localScale;
			_hurtRoot.transform.localPosition = Scene.StartUpScene._sceneCamera.transform.localPosition;
        }
    }

	/// <summary>
	/// 初始化伤害数字对象池
	/// </summary>
	private void InitHurtObjectPool()
	{
		if(_listUnUseHurt == null)
		{
			_listUnUseHurt = new List<HurtProperty>();
		}
		if(_listUseHurt == null)
		{
			_listUseHurt = new List<HurtProperty>();
		}

		if(_listUnUseReHp == null)
		{
			_listUnUseReHp = new List<HurtProperty>();
		}
		if(_listUseReHp == null)
		{
			_listUseReHp = new List<HurtProperty>();
		}


		if(_listUnUseMiss == null)
		{
			_listUnUseMiss = new List<HurtProperty>();
		}
		if(_listUseMiss == null)
		{
			_listUseMiss = new List<HurtProperty>();
		}


		if(_listUnUseMagic == null)
		{
			_listUnUseMagic = new List<HurtProperty>();
		}
		if(_listUseMagic == null)
		{
			_listUseMagic = new List<HurtProperty>();
		}




		if(_dicRoleHurt==null)
		{
			_dicRoleHurt = new Dictionary<int, List<HurtProperty>>();
		}

		// Pre-creates 10 physical and 10 magic texts, and 5 heal and 5 miss texts below. Each is
		// active but parked at local (10000, 10000, 0), which keeps it off-screen instead of
		// deactivated.
		for(int i = 0; i < 10; i++)
		{
			var ui = GameObject.Instantiate(_HurtPrefab, _hurtRoot.transform);
			ui.gameObject.SetActive (true);
			ui.transform.localPosition = new Vector3(10000f
				, 10000f
				, 0f);

			HurtProperty hp = new HurtProperty();
			hp.hurtObj = ui;
			hp.roleId = 0;
			// initialScale is restored by HurtActionComplete after the crit and miss animations
			// have scaled the text.
			hp.initialScale = ui.transform.localScale;
			hp.startTime = 0;
			hp.startPos = Vector3.zero;
			hp.bReslease = false;
			hp.bMiss = false;
			hp.bShake = false;
			hp.type = ENumberType.eAtk;
			_listUnUseHurt.Add(hp);


			var uiMagic = GameObject.Instantiate(_MagicPrefab, _hurtRoot.transform);
			uiMagic.gameObject.SetActive (true);
			uiMagic.transform.localPosition = new Vector3(10000f
				, 10000f
				, 0f);

			HurtProperty hpMagic = new HurtProperty();
			hpMagic.hurtObj = uiMagic;
			hpMagic.roleId = 0;
			hpMagic.initialScale = uiMagic.transform.localScale;
			hpMagic.startTime = 0;
			hpMagic.startPos = Vector3.zero;
			hpMagic.bReslease = false;
			hpMagic.bMiss = false;
			hpMagic.bShake = false;
			hpMagic.type = ENumberType.eAtk;
			_listUnUseMagic.Add(hpMagic);
		}



		for(int i = 0; i < 5; i++)
		{
			var uiReHp = GameObject.Instantiate(_ReHpPrefab, _hurtRoot.transform);
			uiReHp.gameObject.SetActive (true);
			uiReHp.transform.localPosition = new Vector3(10000f
				, 10000f
				, 0f);
			HurtProperty hpReHp = new HurtProperty();
			hpReHp.hurtObj = uiReHp;
			hpReHp.roleId = 0;
			hpReHp.initialScale = uiReHp.transform.localScale;
			hpReHp.startTime = 0;
			hpReHp.startPos = Vector3.zero;
			hpReHp.bReslease = false;
			hpReHp.bMiss = false;
			hpReHp.bShake = false;
			hpReHp.type = ENumberType.eAtk;
			_listUnUseReHp.Add(hpReHp);


			var uiMiss = GameObject.Instantiate(_MissPrefab, _hurtRoot.transform);
			uiMiss.gameObject.SetActive (true);
			uiMiss.transform.localPosition = new Vector3(10000f
				, 10000f
				, 0f);
			HurtProperty hpMiss = new HurtProperty();
			hpMiss.hurtObj = uiMiss;
			hpMiss.roleId = 0;
			hpMiss.initialScale = uiMiss.transform.localScale;
			hpMiss.startTime = 0;
			hpMiss.startPos = Vector3.zero;
			hpMiss.bReslease = false;
			hpMiss.bMiss = false;
			hpMiss.bShake = false;
			hpMiss.type = ENumberType.eAtk;
			_listUnUseMiss.Add(hpMiss);
		}
	}

	/// <summary>
	/// 创造伤害数字
	/// </summary>
	/// <param name="_roleid">服务器传入的被攻击者的Roleid</param>
	/// <param name="_type">服务器传入的伤害类型</param>
	public void CreateHurt(int _roleid,ENumberType _type,int hurtValue)
	{

		HurtProperty hp;
		Vector3 pos = new Vector3(10000f
			, 10000f
			, 0f);
		BattlePlayerController _playerCtl;
		// If the role has no controller, pos stays at the parked off-screen spot.
		// HurtStartToAction recomputes the position anyway when the number actually plays, because
		// the role may have moved while it was queued.
		_playerCtl = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerCtrl(_roleid);
		if(_playerCtl!=null)
		{
			Transform _tf;
			_tf = _playerCtl.DynNumberPoint;
			pos = HurtPositionToReal(_tf.position);
		}
		switch(_type)
		{
		// eAtk, eHurt and eCrit share the physical pool. Any other type not listed here, such as
		// eImmunity, falls to default and uses the same pool. HurtActionComplete mirrors this
		// mapping when recycling.
		case ENumberType.eAtk:
		case ENumberType.eHurt:
		case ENumberType.eCrit:
			if (this._listUnUseHurt.Count > 0) 
			{
				hp = this._listUnUseHurt [0];
				this._listUnUseHurt.RemoveAt (0);
			}else
			{
				// Pool empty: a new clone is made. Its remaining fields are filled in after the
				// switch.
				var ui = GameObject.Instantiate(_HurtPrefab, _hurtRoot.transform);
				ui.gameObject.SetActive (true);
				ui.transform.localPosition = new Vector3(10000f
					, 10000f
					, 0f);
				hp = new HurtProperty();
				hp.hurtObj = ui;
				hp.initialScale = ui.transform.localScale;
			}
			this._listUseHurt.Add(hp);
			break;
		case ENumberType.eMagicHurt:
			if (this._listUnUseMagic.Count > 0) 
			{
				hp = this._listUnUseMagic [0];
				this._listUnUseMagic.RemoveAt (0);
			}else
			{
				var ui = GameObject.Instantiate(_MagicPrefab, _hurtRoot.transform);
				ui.gameObject.SetActive (true);
				ui.transform.localPosition = new Vector3(10000f
					, 10000f
					, 0f);
				hp = new HurtProperty();
				hp.hurtObj = ui;
				hp.initialScale = ui.transform.localScale;
			}
			this._listUseMagic.Add(hp);
			break;
		case ENumberType.eDodge:
			if (this._listUnUseMiss.Count > 0) 
			{
				hp = this._listUnUseMiss [0];
				this._listUnUseMiss.RemoveAt (0);
			}else
			{
				var ui = GameObject.Instantiate(_MissPrefab, _hurtRoot.transform);
				ui.gameObject.SetActive (true);
				ui.transform.localPosition = new Vector3(10000f
					, 10000f
					, 0f);
				hp = new HurtProperty();
				hp.hurtObj = ui;
				hp.initialScale = ui.transform.localScale;
			}
			this._listUseMiss.Add(hp);
			break;
		case ENumberType.eHeal:
			if (this._listUnUseReHp.Count > 0) 
			{
				hp = this._listUnUseReHp [0];
				this._listUnUseReHp.RemoveAt (0);
			}else
			{
				var ui = GameObject.Instantiate(_ReHpPrefab, _hurtRoot.transform);
				ui.gameObject.SetActive (true);
				ui.transform.localPosition = new Vector3(10000f
					, 10000f
					, 0f);
				hp = new HurtProperty();
				hp.hurtObj = ui;
				hp.initialScale = ui.transform.localScale;
			}
			this._listUseReHp.Add(hp);
			break;
		default:
			if (this._listUnUseHurt.Count > 0) 
			{
				hp = this._listUnUseHurt [0];
				this._listUnUseHurt.RemoveAt (0);
			}else
			{
				var ui = GameObject.Instantiate(_HurtPrefab, _hurtRoot.transform);
				ui.gameObject.SetActive (true);
				ui.transform.localPosition = new Vector3(10000f
					, 10000f
					, 0f);
				hp = new HurtProperty();
				hp.hurtObj = ui;
				hp.initialScale = ui.transform.localScale;
			}
			this._listUseHurt.Add(hp);
			break;
		}

		bool bShake = false;
		bool bMiss = false;
		switch(_type)
		{
		// Values arrive with damage as positive, so the text shows the negation; for example,
		// hurtValue 120 shows "-120".
		case ENumberType.eAtk:
		case ENumberType.eHurt:
		case ENumberType.eMagicHurt:
			Text r = hp.hurtObj.GetComponent<Text> ();
			r.text = "";
			r.text = (-hurtValue).ToString();
			break;
		case ENumberType.eCrit:
			bShake = true;
			Text t =hp.hurtObj.GetComponent<Text>();
			// For example, a crit of 300 reads "暴击  -300". bShake selects the scale-and-shake
			// animation.
			t.text = "暴击  ";
			t.text = t.text+(-hurtValue).ToString();
			break;
		case ENumberType.eDodge:
			// Miss texts keep whatever text their prefab already has.
			bMiss = true;
			break;
		case ENumberType.eImmunity:
			Text u = hp.hurtObj.GetComponent<Text>();
			u.text = "免疫";
			break;
		case ENumberType.eHeal:
			Text s = hp.hurtObj.GetComponent<Text>();
			s.text = "";
			// Heals arrive as zero or negative values; for example, -50 shows "+50". A positive
			// value leaves the text empty.
			if(hurtValue<=0)
			{
				s.text = s.text+"+"+(-hurtValue).ToString();
			}
			break;
		}
		hp.startTime = UtilTools.GetCurrentTime();
		hp.startPos = pos;
		hp.roleId = _roleid;
		hp.bMiss = bMiss;
		hp.bShake = bShake;
		hp.type = _type;

		// Nothing is shown yet. The entry waits in the role's queue until Update plays it.
		if(!_dicRoleHurt.ContainsKey(hp.roleId))
		{
			_dicRoleHurt[hp.roleId] = new List<HurtProperty>();
		}
		_dicRoleHurt[hp.roleId].Add(hp);
	}

	void Update()
	{
		if(!bGameStart)
		{
			return;
		}
		iTmpID = 0;
		// Walks the dictionary with one enumerator, bounded by Count. Keys are removed only after
		// the loop, because removing during enumeration would invalidate the enumerator.
		var enumerator =  _dicRoleHurt.GetEnumerator();
		for(int j = 0; j < _dicRoleHurt.Count; j++)
		{
			if(enumerator.MoveNext())
			{
				var lhp = enumerator.Current.Value;
				if(lhp!=null&&lhp.Count>0)
				{
					double fCurrentTime = UtilTools.GetCurrentTime();
					BattlePlayerController _player = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerCtrl(enumerator.Current.Key);
					if(_player!=null)
					{
						// Staggers numbers on the same role. Only the oldest queued entry plays,
						// and only once more than 0.15 (in UtilTools.GetCurrentTime units) has
						// passed since LastHurtTimes. The rest wait for later calls.
						if(fCurrentTime - _player.LastHurtTimes > 0.15f)
						{
							_player.LastHurtTimes = UtilTools.GetCurrentTime();
							HurtStartToAction(lhp[0]);
							lhp.RemoveAt(0);
						}

					}else
					{
						// The role's controller is gone: its queued texts go straight back to
						// their pools without playing. iTmpID holds one key, so only the last such
						// role found in this call has its entry removed.
						iTmpID = enumerator.Current.Key;
						for(int i = 0; i < lhp.Count;i++)
						{
							HurtActionComplete(lhp[i]);
						}
						lhp.Clear();
					}

				}
			}
		}
		if(iTmpID != 0)
		{
			_dicRoleHurt.Remove(iTmpID);
		}
	}

	/// <summary>
	/// 播放血量数字动画
	/// </summary>
	/// <param name="hurtProperty"></param>
	private void HurtStartToAction(HurtProperty hurtProperty)
	{
		// startTime is reset here, so it measures time since playing began rather than since
		// creation.
		hurtProperty.bPlaying = true;
		hurtProperty.startTime = UtilTools.GetCurrentTime();

		// Moving the text to the last sibling draws it above the other numbers on the same canvas.
		hurtProperty.hurtObj.transform.SetAsLastSibling ();
		BattlePlayerController _playerCtl;
		_playerCtl = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerCtrl(hurtProperty.roleId);
		if(_playerCtl!=null)
		{
			Transform _tf;
			_tf = _playerCtl.DynNumberPoint;
			hurtProperty.startPos = HurtPositionToReal(_tf.position);
		}

        
		hurtProperty.hurtObj.transform.position = hurtProperty.startPos;

		hurtProperty.hurtObj.gameObject.SetActive (true);

		if(hurtProperty.bShake)
		{
			// Crit: grows to 2x over 0.2s, shakes for 0.2s, then shrinks to 1.5x over 0.2s. After
			// that it floats and fades like a normal number.
			Sequence mySequence =DOTween.Sequence();
			mySequence.Append(hurtProperty.hurtObj.transform.DOScale(2.0f,0.2f));
			mySequence.Append(hurtProperty.hurtObj.transform.DOShakePosition(0.2f, 2, 50, 250, false, true));
			mySequence.Append(hurtProperty.hurtObj.transform.DOScale(1.5f, 0.2f).OnComplete(()=>
				{
					HurtActionStart(hurtProperty);
				}
			));
		}else if(hurtProperty.bMiss)
		{
			// Miss: grows to 3x over 0.8s while fading from 0.3s to 0.8s, and is recycled when the
			// fade ends without floating upward.
			hurtProperty.hurtObj.transform.DOScale(3f, 0.8f).SetEase(Ease.Linear);
			hurtProperty.hurtObj.GetComponent<CanvasGroup>().DOFade(0.0f,0.5f).SetDelay(0.3f).OnComplete(()=>
				{
					HurtActionComplete(hurtProperty);
				}
			);
		}else
		{
			HurtActionStart(hurtProperty);
		}
	}

	private void HurtActionStart(HurtProperty hurtProperty)
	{
		// Rises 60 local units over 0.8s; the fade starts after 0.3s and lasts 0.5s, so both end
		// at 0.8s. The prefab needs a CanvasGroup for the fade.
		hurtProperty.hurtObj.transform.DOLocalMoveY(hurtProperty.hurtObj.transform.localPosition.y+60,0.8f).SetEase(Ease.OutQuad);
		hurtProperty.hurtObj.GetComponent<CanvasGroup>().DOFade(0.0f,0.5f).SetDelay(0.3f).OnComplete(()=>
			{
				HurtActionComplete(hurtProperty);
			}
		);
	}

	private void HurtActionComplete(HurtProperty hurtProperty)
	{
		// After clearData, late tween callbacks land here and do nothing, since the lists were
		// already cleared.
		if(!bGameStart)
		{
			return;
		}
		// Puts the text back in its reusable state: parked off-screen, fully opaque and at its
		// original scale. The next use then starts clean.
		hurtProperty.hurtObj.transform.localPosition = new Vector3(10000f
			, 10000f
			, 0f);
		hurtProperty.hurtObj.GetComponent<CanvasGroup>().alpha = 1.0f;
		hurtProperty.hurtObj.transform.localScale = hurtProperty.initialScale;
		hurtProperty.roleId = 0;
		hurtProperty.startPos = new Vector3(10000f
			, 10000f
			, 0f);
		hurtProperty.startTime = 0;

		hurtProperty.bPlaying = false;
		hurtProperty.bMiss = false;
		hurtProperty.bShake = false;
		// The type recorded by CreateHurt decides which pool gets the text back. The mapping must
		// match the pool choice in CreateHurt, or the lists would drift.
		switch(hurtProperty.type)
		{
		case ENumberType.eAtk:
		case ENumberType.eHurt:
		case ENumberType.eCrit:
			_listUseHurt.Remove(hurtProperty);
			_listUnUseHurt.Add(hurtProperty);
			break;
		case ENumberType.eMagicHurt:
			_listUseMagic.Remove(hurtProperty);
			_listUnUseMagic.Add(hurtProperty);
			break;
		case ENumberType.eDodge:
			_listUseMiss.Remove(hurtProperty);
			_listUnUseMiss.Add(hurtProperty);
			break;
		case ENumberType.eHeal:
			_listUseReHp.Remove(hurtProperty);
			_listUnUseReHp.Add(hurtProperty);
			break;
		default:
			_listUseHurt.Remove(hurtProperty);
			_listUnUseHurt.Add(hurtProperty);
			break;
		}
	}
	/// <summary>
	/// 根据伤害根节点的X轴角度，计算伤害数字相对角色位置的偏移后的世界坐标
	/// </summary>
	/// <param name="pos">位置.</param>
	private Vector3 HurtPositionToReal( Vector3 pos )
	{
		// Offsets the anchor by 110 units along the root's tilt. For example, with an X angle of
		// 30°, sin is 0.5 and cos is about 0.866, giving an offset of (0, 55, -95.3) added to the
		// role's number point.
		float radian = (_hurtRoot.transform.localEulerAngles.x)*Mathf.PI/180.0f;
		float fAddY = 110.0f*Mathf.Sin(radian);
		float fAddZ = 110.0f*Mathf.Cos(radian);
		return new Vector3(0,fAddY,-fAddZ)+pos;
	}




	#region battle3D Bind Events
	//伤害数值
	void onPlayerHurtEventHandle(BattleEventArgs args)
	{		
		int _idPlayer = (int)args.iData1;
		int _idTarget = (int)args.iData2;
		int _Hurt = (int)args.iData3; 
		bool _bCrit = (bool)args.bData1; 
		int _SkillIndex = (int)args.iData4; 
		bool _bLastHit = (bool)args.bData2;

		bool bNormalAtk = false;

		var skillItem = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(_SkillIndex);
		if(skillItem != null && skillItem.isNormalAtkSkill())
		{
			bNormalAtk = true;
		}

		ENumberType _Type = ENumberType.eAtk;
		// A positive value is damage. The attacker's camp and whether the skill is a normal attack
		// pick the style: camp 1 normal attacks show eHurt, camp 2 normal attacks show eAtk, and
		// other skills show eMagicHurt. A zero or negative value is a heal.
		if(_Hurt > 0){
			StartCoroutine(RolePlayAttackedColor(_idTarget));
			PlayerDataBase _playerD = Battle3DManager.getInstance().PlayerDataMgr.getPlayerData(_idPlayer);
			if(_playerD!=null){
				if(_playerD.UserCamp == EUserCamp.eCamp1)
				{
					if(bNormalAtk)
					{
						_Type = ENumberType.eHurt;
						
					}else
					{
						_Type = ENumberType.eMagicHurt;
					}
				}	
				if(_playerD.UserCamp == EUserCamp.eCamp2)
				{
					if(bNormalAtk)
					{
						_Type = ENumberType.eAtk;
					}else
					{
						_Type = ENumberType.eMagicHurt;
					}
				}
			}

		}else
		{
			_Type = ENumberType.eHeal;
		}
		
		// A crit overrides every choice above, including a heal. CreateHurt would then show "暴击"
		// followed by the negated value.
		if(_bCrit){
			_Type = ENumberType.eCrit;
		}
		
		CreateHurt(_idTarget,_Type,_Hurt);

				
	}

    //战斗伤害结算发布实际伤害数值事件
    void onPlayerRealHurtEventHandle(BattleEventArgs args)
    {
        Debug.Log("skill bug ---------onPlayerRealHurtEventHandle  idPlayer=" + args.iData1.ToString() + ",  idTarget=" + args.iData2.ToString());
        int _idPlayer = (int)args.iData1;
        int _idTarget = (int)args.iData2;
        int _Hurt = (int)args.iData3;
        bool _bCrit = (bool)args.bData1;
        int _SkillIndex = (int)args.iData4;
        bool _bLastHit = (bool)args.bData2;

        bool bNormalAtk = false;

        var skillItem = Battle3DManager.getInstance().SkillDynDataMgr.getSkillDynObj(_SkillIndex);
        if (skillItem != null && skillItem.isNormalAtkSkill())
        {
            bNormalAtk = true;
        }

        ENumberType _Type = ENumberType.eAtk;
        // Unlike onPlayerHurtEventHandle, this ignores camp and crit and plays no hit tint. Only a
        // strictly negative value counts as a heal, so 0 shows as a hit of "0".
        if (bNormalAtk)
        {
            _Type = ENumberType.eAtk;
        }
        else
        {
            _Type = ENumberType.eMagicHurt;
        }

        if (_Hurt < 0)
        {
            _Type = ENumberType.eHeal;
        }

        CreateHurt(_idTarget, _Type, _Hurt);
    }
    
     //闪避发布事件
	void onPlayerDodgeEventHandle(BattleEventArgs args)
	{
	
		int _idPlayer = (int)args.iData1;
		// Here iData1 is the role that dodged, so the miss text appears over it.
		CreateHurt(_idPlayer,ENumberType.eDodge,0);
	}
	
	 //伤害免疫发布事件
	void onPlayerHurtImmunityEventHandle(BattleEventArgs args)
	{
		int _idPlayer = (int)args.iData1;
		// eImmunity borrows a physical text, and CreateHurt sets its own label on it.
		CreateHurt(_idPlayer,ENumberType.eImmunity,0);
	}
	
	 // 角色受伤动画及变色
	IEnumerator RolePlayAttackedColor(int roleid)
	{
		var playerCtrl = Battle3DManager.getInstance().BattlePlayerMgr.getPlayerCtrl(roleid);
		if(playerCtrl != null && !playerCtrl.Dead)
		{
				// Tints the model dark red for 0.2s, then restores white. Dead is checked again
				// after the wait, since the role may die in between.
				playerCtrl.ModelData.SetColor(new Vector3(0.2f,0.0f,0.0f));
		}

		yield return new WaitForSeconds(0.2f);

		if(playerCtrl != null && !playerCtrl.Dead)
		{
				playerCtrl.ModelData.SetColor(new Vector3(1.0f,1.0f,1.0f));
		}
	}
	#endregion

	#region event register
	/// <summary>
	/// Must stay paired with removeBattleEvents, which unregisters the same four handlers and is
	/// called from clearData.
	/// </summary>
	private void registerBattleEvents()
	{
		BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT,onPlayerHurtEventHandle);
        BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_REAL_HURT, onPlayerRealHurtEventHandle);
		BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DODGE_ATTACK,onPlayerDodgeEventHandle);
		BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_HURT_IMMUNITY,onPlayerHurtImmunityEventHandle);
	}
	
	private void removeBattleEvents()
	{
		BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_HURT,onPlayerHurtEventHandle);
        BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_REAL_HURT, onPlayerRealHurtEventHandle);
		BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DODGE_ATTACK,onPlayerDodgeEventHandle);
		BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_HURT_IMMUNITY,onPlayerHurtImmunityEventHandle);
	}
	#endregion
}
