/*
 * Runs a 3D battle from setup to teardown. Awake builds and initializes the skill, player, effect,
 * range, threat and damage managers, creates the AI host and hooks the last-hit and
 * preload-complete events. Init3DBattle prepares the scene roots, the walk area and the map panel.
 * Lua then drives three steps: Step1 preloads assets for players queued by addPlayer, Step2 lets
 * Update build one queued player per frame, and Step3 starts the AI and the victory check. Each
 * frame Update advances the sub-managers only while _eBattleState is eRunning, pumps battle events
 * and reports progress to the Lua UI. clear resets every flag and manager and destroys the scene
 * roots so the next battle starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using SLua;
using Utils;
using asset;
using assetloader;
using battleClient.playerControl;
using battleClient.skillRange;
using battleClient.skillBehaviour;
using battleClient.magicEffect;
using battleAI;
using battleServer.player;
using battleServer.skill;
using battleServer.threat;
using battleServer.database;
using battleBaseDefine;

/**
 * 3D战斗逻辑控制
 */

[CustomSingletonLuaClassAttribute]
public class Battle3DManager : Singleton<Battle3DManager>
{
	EBattleType			_eBattleType;												// 战斗类型
	EBattleState		_eBattleState;												// 战斗状态
	float				_fCombatTime;			// 战斗时间

	/// <summary>
	/// Sums Time.deltaTime for the victory check in Update, which resets it to 0 once it passes 1
	/// second; clear does not reset it.
	/// </summary>
	float				_lastUpdateTime = 0f;

	bool _startCheckVictory = false;
	bool _startCreateModel = false;				// 开始创建模型
	bool _bWaitRunToNextWavePos = false;        // 正在等待角色跑到下一波怪的点
	bool				_bAutoFireSkill = true;		// 是否自动释放技能
	/// <summary>
	/// updateData sets this to 0 while running and 1 otherwise, and calls the Lua UI only when the
	/// value flips, so the UI hears about each state change once instead of every frame.
	/// </summary>
	int 				_iSkillCDSwitch = 0;		// 技能CD的开关，为了防止流程执行无数次
	bool				_bFirstEnter_SkillCD = true;// 确认是第一次进入战斗，0.2f秒后启动技能CD。
	float _fTimeScale = 1f;							// 游戏速度，也即战斗速度
	/// <summary>
	/// Filled by addPlayer and keyed by entity id; Step1_StartPreload reads it without removing
	/// anything, and Update then dequeues one entry per frame once Step2 has run.
	/// </summary>
	Queue<KeyValuePair<int, PlayerSpawnInfo>> _waitingCreateList = new Queue<KeyValuePair<int, PlayerSpawnInfo>>();	// 等待创建模型的队列
	float _fLatestBattleTimeUpdate;

	/// <summary>
	/// Created in Awake and emptied by clear; Step1_StartPreload fills and starts it.
	/// </summary>
	public PreloadManager preloadMgr;

	GameObject			_objAIHost;
	AIOrderCenter		_aiOrderCenter;
	Camera				_worldCamera;
	/// <summary>
	/// Set by CameraShake and cleared by resetCameraShake after the shake time, so a second shake
	/// request is ignored while one is playing.
	/// </summary>
	bool				_bCameraShaking;

	GameObject			_enemysRoot;
	GameObject			_teammatesRoot;
	/// <summary>
	/// Assigned only inside the asynchronous load callback in InitBattleWalk, so it stays null
	/// until that load finishes.
	/// </summary>
	GameObject			_warkArea;

	public BattlePlayerManager BattlePlayerMgr
	{
		get { return _battlePlayerMgr; }
	}			// 用于控制人物
	public PlayerDataManager PlayerDataMgr
	{
		get { return _playersDataMgr; }
	}				// 玩家数据管理
	public SkillDynamicDataManager SkillDynDataMgr
	{
		get { return _skillDynDataMgr; }
	}			// 技能动态数据管理器
	public SkillMagicEffectDataManager MagicEffectDataMgr
	{
		get { return _skillMagicEffectMgr; }
	}
	public SkillBehaviourManager_2 SkillBehaviourMgr2
	{
		get { return _skillBehaviourMgr2; }
	}
	public SkillHurtManager SkillHurtMgr
	{
		get { return _skillHurtMgr; }
	}
	public SkillFormula.Formula SkillFormula
	{
		get { return _skillHurtFormula; }
	}
	public MagicEffectBehaviourMgr MagicEffectMgr
	{
		get { return _magicEffectBehaviourMgr; }
	}
	public SkillRangeAreaManager SkillRangeMgr
	{
		get { return _skillRangeAreaMgr; }
	}
	public ThreatDataManager ThreatDataMgr
	{
		get { return _threatDataMgr; }
	}
	public EBattleState BattleState
	{
		get { return _eBattleState; }
	}
	public EBattleType BattleType
	{
		get { return _eBattleType; }
		set { _eBattleType = value; }
	}
	public AIOrderCenter AICenter
	{
		get { return _aiOrderCenter; }
	}
	public bool AutoFireSkill
	{
		get { return _bAutoFireSkill; }
		set { _bAutoFireSkill = value; }
	}
	public Camera WorldCamera
	{
		get { return _worldCamera; }
	}


	BattlePlayerManager		            _battlePlayerMgr;		            // 用于控制人物
	PlayerDataManager		            _playersDataMgr;		            // 玩家数据管理
	SkillDynamicDataManager		        _skillDynDataMgr;		            // 技能动态数据管理器
	SkillMagicEffectDataManager		    _skillMagicEffectMgr;               // 技能魔法效果数据管理器
	SkillBehaviourManager_2             _skillBehaviourMgr2;                // 技能行为
	MagicEffectBehaviourMgr             _magicEffectBehaviourMgr;           // 魔法效果行为管理器
	SkillHurtManager                    _skillHurtMgr;                      // 技能伤害计算
	SkillFormula.Formula                _skillHurtFormula;                  // 技能伤害公式
	SkillRangeAreaManager               _skillRangeAreaMgr;                 // 技能范围管理器
	ThreatDataManager                   _threatDataMgr;                     // 仇恨目标管理器

    /// <summary>
    /// Must run after every addPlayer call, since it only walks the players already queued. Each
    /// queued player adds a model preload task plus the effect preloads of its four skill slots,
    /// read from the keys skill0 to skill3 and parsed as integers.
    /// </summary>
    public void Step1_StartPreload()
    {
        // 据说第一次加载lua特别慢，在这个时候加载一次，这样等创建完角色，并开始播放技能时，技能行为就能很快初始化了。
        _skillBehaviourMgr2.GetSkillLuaTable("30000", "300000");    // 这里随便写一个攻击的技能就行了。

        foreach (KeyValuePair<int, PlayerSpawnInfo> pair in _waitingCreateList)
        {
            PlayerSpawnInfo info = pair.Value;
            int idEntity = pair.Key;

            preloadMgr.addPreloadModelTask(idEntity, info.idModel);
            for (int i = 0; i < 4; i++)
            {
                int skillid = int.Parse(info.hashSkills["skill" + i.ToString()].ToString());
                // A skill id of 0 marks an empty slot, so nothing is preloaded for it.
                if (skillid == 0)
                    continue;
                List<string> pathList = _skillBehaviourMgr2.GetPreloadEffects(info.heroType.ToString(), skillid.ToString());
                if (pathList == null)
                    continue;
                pathList.ForEach(str =>
                {
                    preloadMgr.addPreloadEffectTask(str);
                });
            }
        }

        preloadMgr.startPreload();
    }
    /// <summary>
    /// Only raises the flag; Update does the creation one queued player per frame, so three queued
    /// players take three frames.
    /// </summary>
    public void Step2_CreatPlayers()
    {
        _startCreateModel = true;
    }
    /// <summary>
    /// Uses a fixed step of 0.05 s while fighting, and clear restores 0.1 s. Skill cooldowns start
    /// only when _bFirstEnter_SkillCD is true, and only clear sets it back to true. The AI and the
    /// victory check are switched on last, after state and timers are reset.
    /// </summary>
    public void Step3_StartBattleAI()
    {
        Time.fixedDeltaTime = 0.05f;

        _eBattleState = EBattleState.eRunning;
        _fCombatTime = 0f;
        _fTimeScale = 1f;

        // 除第一次进入战斗外，退出游戏后重新进来，不会走这个流程，只有开始CD流程。防止退出游戏进来后，所有技能CD已开始
        if (_bFirstEnter_SkillCD)
        {
            _bFirstEnter_SkillCD = false;
            PlayerDataMgr.StartAllSkillCD();
        }

        _aiOrderCenter.EnableAI = true;
        _startCheckVictory = true;
    }

    /// <summary>
    /// Marks the battle as ended; from the next updateData the sub-managers stop updating and the
    /// skill CD switch flips to 1.
    /// </summary>
    void onLastHitEventHandle(BattleEventArgs args)
    {
        int hurter = args.iData1;
        _eBattleState = EBattleState.eEnd;
    }

    void onPreloadCompleteEventHandle(BattleEventArgs args)
    {
        // A preload that finishes after the battle has ended, for example after QuitBattle, is not
        // passed on to the UI.
        if (_eBattleState == EBattleState.eEnd)
            return;

        UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:PreloadComplete", "", 0);
    }

    /// <summary>
    /// A type outside 0 to 3 keeps the previous _eBattleType; for example 5 leaves it unchanged.
    /// InitRoot and InitMapPanel look up Scene/World and Battle3DSceneWin(Clone) by name, so both
    /// objects must already be in the scene.
    /// </summary>
    public void Init3DBattle(int iBattleType, string walkPath)
    {
        _eBattleState = EBattleState.eReady;
        if (iBattleType >= 0 && iBattleType <= 3)
            _eBattleType = (EBattleType)iBattleType;

        InitRoot();
        InitBattleWalk(walkPath);
        InitMapPanel();

        Singleton<Battle3DHPManager>.getInstance().InitData();
        Singleton<Battle3DHurtManager>.getInstance().InitData();

        _bCameraShaking = false;
    }

    public void QuitBattle()
    {
        // Sets eEnd before clear runs its teardown; clear then leaves the state at eNone.
        _eBattleState = EBattleState.eEnd;
        clear();
    }

	/// <summary>
	/// Resets a battle so that Init3DBattle and the three steps can run again. Passing false skips
	/// the asset clean-up. Pending events are cleared first, and then BATTLE_END is raised with
	/// iData1 = 0.
	/// </summary>
	public void clear(bool clearAssets = true)
	{
        Time.fixedDeltaTime = 0.1f;
        _startCheckVictory = false;
        _startCreateModel = false;
        _bWaitRunToNextWavePos = false;
        _bFirstEnter_SkillCD = true;

		BattleEventsManager.clear();

		Singleton<Battle3DHPManager>.getInstance().clearData();
		Singleton<Battle3DHurtManager>.getInstance().clearData();
		if (_aiOrderCenter != null)
        {
			_aiOrderCenter.clear();
            _aiOrderCenter.EnableAI = false;
        }
        if (clearAssets)
        {
            AssetLoaderMgr.getInstance().regularlyClearAssets();
        }

        BattleEventArgs args = BattleEventArgs.GetOne();
        args.iData1 = 0;
        BattleEventsManager.CallEvent(BattleEventID.BATTLE_END, args, false);

        if (_skillMagicEffectMgr != null)
            _skillMagicEffectMgr.clear();
        if (_skillDynDataMgr != null)
            _skillDynDataMgr.clear();
        if (_playersDataMgr != null)
            _playersDataMgr.clear();
        if (_battlePlayerMgr != null)
            _battlePlayerMgr.clear();
        if (_skillBehaviourMgr2 != null)
            _skillBehaviourMgr2.clear();
        if (_magicEffectBehaviourMgr != null)
            _magicEffectBehaviourMgr.clear();
        if (_skillRangeAreaMgr != null)
            _skillRangeAreaMgr.clear();
        if (_threatDataMgr != null)
            _threatDataMgr.clear();
        if (_skillHurtMgr != null)
            _skillHurtMgr.clear();

	    // Drops players that were queued but never built, so they cannot appear in the next
	    // battle.
	    _waitingCreateList.Clear();

	    _eBattleState = EBattleState.eNone;
	    _fCombatTime = 0f;
        _fLatestBattleTimeUpdate = 0f;

        preloadMgr.Clear();

        // Unity treats destroyed objects as equal to null, so InitRoot builds new roots the next
        // time it runs.
        if (_enemysRoot != null)
            GameObject.Destroy(_enemysRoot);
        if (_teammatesRoot != null)
            GameObject.Destroy(_teammatesRoot);
        if (_warkArea  != null)
            GameObject.Destroy(_warkArea);
	}

    /// <summary>
    /// Called first in each Update. It flips the Lua skill CD switch when the running state
    /// changes, then advances the sub-managers in a fixed order only while the battle is running,
    /// with the player objects last.
    /// </summary>
    void updateData()
    {
        if (_eBattleState == EBattleState.eRunning)
        {
            if (_iSkillCDSwitch == 1)
            {
                _iSkillCDSwitch = 0;
                UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:SkillCDSwitch", "", _iSkillCDSwitch);
            }
        }
        else
        {
            if (_iSkillCDSwitch == 0)
            {
                _iSkillCDSwitch = 1;
                UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:SkillCDSwitch", "", _iSkillCDSwitch);
            }
        }

        if (_eBattleState != EBattleState.eRunning)
            return;

		// 先更新技能，以免新增的挂接技能也能马上生效
		if (_skillDynDataMgr != null)
            _skillDynDataMgr.updateData();
		// The damage manager runs right after skill data, so damage uses the skills just updated
		// in this frame.
		if (_skillHurtMgr != null)
            _skillHurtMgr.updateData();     // 确定了只需要与角色最近的受击点，修改为每帧更新
		if (_skillMagicEffectMgr != null)
			_skillMagicEffectMgr.updateData();
		if (_playersDataMgr != null)
			_playersDataMgr.updateData();
        if (_magicEffectBehaviourMgr != null)
            _magicEffectBehaviourMgr.updateData();

		if (_battlePlayerMgr != null)
            _battlePlayerMgr.updateData();
	}

	/// <summary>
	/// Sets the global Time.timeScale to 0, which stops deltaTime-driven work such as the victory
	/// timer in Update; this class never sets it back.
	/// </summary>
	public void pause()
	{
		Time.timeScale = 0f;
	}

	public void Awake()
	{
		_eBattleState = EBattleState.eReady;

		// All managers are constructed first and then initialized in a second pass, before the AI
		// host is made and the event handlers are registered.
		_battlePlayerMgr = new BattlePlayerManager();
		_playersDataMgr = new PlayerDataManager();
		_skillDynDataMgr = new SkillDynamicDataManager();
		_skillMagicEffectMgr = new SkillMagicEffectDataManager();
        _skillBehaviourMgr2 = new SkillBehaviourManager_2();
        _skillHurtMgr = new SkillHurtManager();
        _skillHurtFormula = new SkillFormula.Formula();
        _magicEffectBehaviourMgr = new MagicEffectBehaviourMgr();
        _skillRangeAreaMgr = new SkillRangeAreaManager();
        _threatDataMgr = new ThreatDataManager();

        preloadMgr = new PreloadManager();

        _battlePlayerMgr.initialize();   
		_playersDataMgr.initialize();   
        _skillDynDataMgr.initialize();
        _skillMagicEffectMgr.initialize();
        _skillBehaviourMgr2.initialize();
        _skillHurtMgr.initialize();
        _magicEffectBehaviourMgr.initialize();
        _skillRangeAreaMgr.initialize();
        _threatDataMgr.initialize();
        initializeAI();

        BattleEventsManager.RegisterEvent(BattleEventID.LAST_HIT, onLastHitEventHandle);
        BattleEventsManager.RegisterEvent(BattleEventID.PRELOAD_COMPLETE, onPreloadCompleteEventHandle);
	}

	// Use this for initialization
	void Start ()
	{
        // Looks up a global Lua function by name and calls it only if it exists.
        var formulaFunc = (LuaFunction)sluaAux.luaSvrManager.getInstance().luaSvr.luaState["___set_skill_formula___"];
        if (formulaFunc != null)
            formulaFunc.call();
	}

    /// <summary>
    /// Creates the AI host and its AIOrderCenter once, with AI off; later calls do nothing because
    /// _objAIHost is already set. Step3 turns the AI on.
    /// </summary>
    void initializeAI()
    {
        if (_objAIHost == null )
        {
            _objAIHost = new GameObject("BattleAIHost");

            _aiOrderCenter = _objAIHost.AddComponent<AIOrderCenter>();
            _aiOrderCenter.EnableAI = false;
        }        
    }	
	
	// Update is called once per frame
	void Update ()
	{
        // Game state updates before the event queue is pumped, so events raised during updateData
        // are handled in the same frame.
        updateData();
	    BattleEventsManager.update();
        
        if (_startCheckVictory)
        {
            // Checks for a winner about once per second of scaled time. A result of eCamp1 reports
            // 1 (win) to the UI and any other camp reports 0. The state goes back to eReady rather
            // than eEnd, and the check turns itself off.
            _lastUpdateTime += Time.deltaTime;
            if (_lastUpdateTime > 1f)
            {
                _lastUpdateTime = 0f;
                EUserCamp victoryCamp = _playersDataMgr.getVictoryCamp();
                if (victoryCamp != EUserCamp.eNone)
                {
                    _aiOrderCenter.EnableAI = false;
                    _eBattleState = EBattleState.eReady;
                    int isWin = victoryCamp == EUserCamp.eCamp1 ? 1 : 0;
                    UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:VictoryOrFailed", "", isWin);
                    _startCheckVictory = false;
                }
            }
        }

        // Builds at most one player per frame. The data record is created first because
        // createPlayerObject takes it as an argument.
        if (_startCreateModel && _waitingCreateList.Count > 0)
        {
            KeyValuePair<int, PlayerSpawnInfo> pair = _waitingCreateList.Dequeue();
            PlayerSpawnInfo info = pair.Value;
            int idEntity = pair.Key;

            // Create PlayerDataBase
            PlayerDataBase player = _playersDataMgr.createHeroDataFromHashAttributes(info, idEntity);

            // 创建玩家和动态数据
            _battlePlayerMgr.createPlayerObject(info, player);

            // The camp-1 player built last is kept for testSkill.
            if (info.camp == 1)
            {
                __testPlayer = player;
            }
            // 创建完毕
            if (_waitingCreateList.Count == 0)
            {
                UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:CreateModelComplete", "", 0);
                _startCreateModel = false;
            }
        }

        // Polls every frame after RunToNextWavePos, and tells the UI once when every player has
        // arrived.
        if (_bWaitRunToNextWavePos)
        {
            if (_battlePlayerMgr.IsAllArriveNextWavePos())
            {
                UI.Controller.UIManager.CallLuaFuncParam("Battle3DWin:AllArriveNextWavePos", "", 0);
                _bWaitRunToNextWavePos = false;
            }
        }
    }

    /// <summary>
    /// Only queues the player, keyed by idEntity; the model is built later by Update. If the model
    /// id is not found, a fixed model id is used in its place.
    /// </summary>
    public void addPlayer(PlayerSpawnInfo info)
    {
        int idEntity = info.idEntity;
        if (!player.Model.IsExist(info.idModel.ToString()))
        {
            info.idModel = 36010;
            LogSys.LogError("要创建的模型不存在，用小马替代  modelType=" + info.idModel.ToString());
        }

        _waitingCreateList.Enqueue( new KeyValuePair<int, PlayerSpawnInfo>(idEntity, info));
    }

    /// <summary>
    /// Removes the player from the data manager, the scene objects and the AI, in that order.
    /// </summary>
    public void removePlayer(int idPlayer)
    {
        _playersDataMgr.removePlayerData(idPlayer);
        _battlePlayerMgr.destroyPlayerObject(idPlayer);
        _aiOrderCenter.removeFromAIOrderCenter(idPlayer);
    }

    public string getPlayersBlood(int camp)
    {
        // Only 1 and 2 map to a camp; any other value, for example 0 or 3, asks for eNone.
        EUserCamp eCamp = EUserCamp.eNone;
        if (camp > 0 && camp <= 2)
            eCamp = (EUserCamp)camp;

        return _playersDataMgr.getPlayersBlood(eCamp);
    }

    /// <summary>
    /// Does not cast the skill; it checks whether the player may cast and, if so, records the skill
    /// in idSkillAttempt. It returns an EFailReason as int, with eNone on success. The checks run
    /// in this order: player exists, alive, has a skill, skill object exists, not cooling down, no
    /// attempt already pending, and a target in range when one is needed.
    /// </summary>
    public int FireSkill(int idPlayer)
    {
        PlayerDataBase player = _playersDataMgr.getPlayerData(idPlayer);

        if (player == null)
			return (int)EFailReason.ePlayerDataNotExist;
		if (player.isDead())
		{
            // A dead player's pending attempt is cleared so it does not carry over.
            player.idSkillAttempt = 0;
			return (int)EFailReason.ePlayerIsDead;
		}

        int skillUUID = player.getSkillID();
		if (skillUUID == 0)
			return (int)EFailReason.ePlayerIsDead;

		SkillDynamicObject skillDynaObj = Singleton<Battle3DManager>.getInstance().SkillDynDataMgr.getSkillDynObj(skillUUID);
		if (skillDynaObj == null)
			return (int)EFailReason.ePlayerIsDead;

		if (skillDynaObj.isCoolingDown())
			return (int)EFailReason.eCooling;			// 冷却中


		// A pending attempt blocks new ones until idSkillAttempt is set back to 0.
		if (player.idSkillAttempt != 0)
			return (int)EFailReason.eAttempt;				// 尝试释放中......

        // 如果技能有释放范围例的选择，判断目标是否在范围例以内
        if (skillDynaObj.CfgData.iGoalNeed == 1)
		{
			// For skills that need a target, the nearest enemy must be within the skill's fire
			// distance; a returned id of 0 means no enemy is in range.
			float fRangeCircleR = skillDynaObj.CfgData.objRange.getFireDistance();
			int idTarget = _battlePlayerMgr.getBattlePlayerController(idPlayer).getNearestTargetPlayer(ETargetSelectType.eEnemy, EBattlePlayerType.eNone, fRangeCircleR);
			if (idTarget == 0)
				return (int)EFailReason.eEnemyNotInRangeCircle;
		}

		player.idSkillAttempt = skillUUID;

		return (int)EFailReason.eNone;
    }

    /// <summary>
    /// Returns 0 when the player id is unknown.
    /// </summary>
    public int getPlayerSkillUUID( int idPlayer )
    {
        PlayerDataBase player = _playersDataMgr.getPlayerData(idPlayer);

        if (player == null)
            return 0;

        return player.getSkillID();
    }

    public void RunToNextWavePos()
    {
        // The flag is set before the run order so that Update starts polling for arrival on the
        // next frame.
        _bWaitRunToNextWavePos = true;
        _battlePlayerMgr.RunToNextWavePos();
    }

    /// <summary>
    /// Sets the wave position on the player's controller; an unknown player id is ignored.
    /// </summary>
    public void ChangeNextWavePos(int playerid, Vector3 pos)
    {
        BattlePlayerController c = BattlePlayerMgr.getBattlePlayerController(playerid);
        if (c != null)
            c.Vector3Pos2 = pos;
    }

    PlayerDataBase __testPlayer;
    /// <summary>
    /// Sends the next-stage request for the skill at index in the stored camp-1 player's skill
    /// list; the player must have been built and the index must be in range.
    /// </summary>
    public void testSkill(int index)
    {
        var skillUUID = __testPlayer.SkillList[index];
        SkillBehaviourBase.sendSkillNextStageReqStatic(SkillDynDataMgr.getSkillDynObj(skillUUID), ESkillStage.eNone);
    }

    /// <summary>
    /// Valid only after InitRoot and before clear destroys the root.
    /// </summary>
    public Transform TeamateRoot
    {
        get { return _teammatesRoot.transform; }
    }

    public Transform EnemyRoot
    {
        get { return _enemysRoot.transform; }
    }

    /// <summary>
    /// Each root is made once, under Scene/World at local origin. A layer is set only on the root
    /// object itself, because Unity does not pass a parent's layer down to its children.
    /// </summary>
    void InitRoot()
    {
        GameObject world = GameObject.Find("Scene/World");
        if (_enemysRoot == null)
        {
            _enemysRoot = new GameObject();
            _enemysRoot.transform.SetParent(world.transform);
            _enemysRoot.transform.name = "EnemysRoot";
            _enemysRoot.transform.localPosition = Vector3.zero;
            _enemysRoot.layer = LayerMask.NameToLayer("Enemys");
        }
        if (_teammatesRoot == null)
        {
            _teammatesRoot = new GameObject();
            _teammatesRoot.transform.SetParent(world.transform);
            _teammatesRoot.transform.name = "TeammatesRoot";
            _teammatesRoot.transform.localPosition = Vector3.zero;
            _teammatesRoot.layer = LayerMask.NameToLayer("Teammates");
        }
    }

    /// <summary>
    /// Loads the walk area asynchronously. The callback lowers the bundle reference count by 1,
    /// then instantiates the asset at world origin under Scene/World. If clear runs before the load
    /// finishes, there is nothing to destroy yet.
    /// </summary>
    void InitBattleWalk(string walkPath)
    {
        Singleton<AssetManager>.getInstance().loadAssetAsync(walkPath, (bool manual, TaskBase currentTask) =>
        {
            Singleton<AssetManager>.getInstance().minusAssetbundleRefCount(walkPath, 1);
            _warkArea = (GameObject)GameObject.Instantiate(Singleton<AssetManager>.getInstance().getAsset(walkPath, true));
            _warkArea.transform.parent = GameObject.Find("Scene/World").transform;
            _warkArea.transform.position = Vector3.zero;
        });
    }

    /// <summary>
    /// Matches the battle panel to the world camera's scale and rotation, then places it 250 units
    /// along the camera's pitch. For a pitch of 30° this gives an offset of (0, -125, about 216.5)
    /// added to the camera's local position.
    /// </summary>
    void InitMapPanel()
    {
        GameObject panel = GameObject.Find("Scene/World/Battle3DSceneWin(Clone)");
        RectTransform rect = panel.GetComponent<RectTransform>();
        Canvas canvas = panel.GetComponent<Canvas>();
        _worldCamera = canvas.worldCamera;
        GameObject cameraScale = GameObject.Find("UIRoot/SceneCameraScale");
        rect.localScale = cameraScale.transform.localScale;
        rect.localEulerAngles = _worldCamera.transform.localEulerAngles;
        float angle = _worldCamera.transform.localEulerAngles.x * Mathf.PI / 180f;
        float offsetY = 250f * Mathf.Sin(angle);
        float offsetZ = 250f * Mathf.Cos(angle);
        rect.transform.localPosition = new Vector3(0f, -offsetY, offsetZ) + _worldCamera.transform.localPosition;
    }

    public void CameraShake(Vector3 shakePos, float fTime)
    {
        // Ignored when there is no camera or a shake is already playing. The tween is named so
        // that resetCameraShake can stop it. Invoke fires after fTime seconds of scaled time.
        if (WorldCamera != null && !_bCameraShaking)
        {
            Hashtable args = new Hashtable();
            args.Add("name", "camera_shake");
            args.Add("amount", shakePos);
            args.Add("time", fTime);
            iTween.ShakePosition(WorldCamera.gameObject, args);
            _bCameraShaking = true;
            Invoke("resetCameraShake", fTime);
        }
    }

    /// <summary>
    /// Clears the guard so that the next CameraShake call works, and stops the named tween if it is
    /// still running.
    /// </summary>
    void resetCameraShake()
    {
        _bCameraShaking = false;
        if (WorldCamera != null)
            iTween.StopByName(WorldCamera.gameObject, "camera_shake");
    }

    /// <summary>
    /// Passes the formula choice straight to the damage manager.
    /// </summary>
    public void switchSkillFormula(int formulaType)
    {
        _skillHurtMgr.switchFormula(formulaType);
    }
}
