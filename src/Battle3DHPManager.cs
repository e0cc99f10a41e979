/// <summary>
/// Keeps one world-space health-bar slider per battle role, pooled separately for the eCamp1 side
/// and for every other camp. InitData finds the two bar templates, builds a canvas root matched to
/// the scene camera, pre-creates inactive bars and subscribes to HP update events; clearData undoes
/// these and must run before another InitData. RoleWantHP moves a bar from an unused list into a
/// role-keyed dictionary, or instantiates one when the list is empty, and RemoveRoleHP parks it
/// back. Update and the HP event handler act only on bars held in the dictionaries.
/// </summary>
[SLua.CustomSingletonLuaClass]
public class Battle3DHPManager : Utils.Singleton<Battle3DHPManager>
{
    UnityEngine.GameObject _TeammateHPPrefab;
    UnityEngine.GameObject _EnemyHPPrefab;
    UnityEngine.GameObject _hpRoot;                        //血条父节点

    /// <summary>
    /// Idle teammate bars, inactive and parked; RoleWantHP and RemoveRoleHP move each bar between
    /// this list and the dictionary below, which is keyed by role id.
    /// </summary>
    System.Collections.Generic.List<HPData> _listTeammateUnUseHP;
    System.Collections.Generic.Dictionary<int, HPData> _dicTeammateUsedHP;

    /// <summary>
    /// Same pair for roles not in eCamp1, filled from the separate enemy template.
    /// </summary>
    System.Collections.Generic.List<HPData> _listEnemyUnUseHP;
    System.Collections.Generic.Dictionary<int, HPData> _dicEnemyUsedHP;

    /// <summary>
    /// Order matters: the pool step instantiates from the templates found by InitPrefab, under the
    /// root made by InitRoot. Calling it again without clearData adds 5 and 10 more bars to the
    /// lists, because the lists are kept rather than recreated.
    /// </summary>
    public void InitData()
    {
        InitPrefab();
        InitRoot();
        InitHPObjectPool();
        registerBattleEvents();
    }

    public void clearData()
    {
        _TeammateHPPrefab = null;
        _EnemyHPPrefab = null;

        // Destroying the root also destroys every bar parented under it, so the lists and
        // dictionaries only need clearing, not walking.
        UnityEngine.Object.Destroy(_hpRoot);
        _hpRoot = null;
        _listTeammateUnUseHP.Clear();
        _dicTeammateUsedHP.Clear();
        _listEnemyUnUseHP.Clear();
        _dicEnemyUsedHP.Clear();

        removeBattleEvents();
    }

    void InitPrefab()
    {
        _TeammateHPPrefab = UnityEngine.GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/TeammateHPProgress");
        _EnemyHPPrefab = UnityEngine.GameObject.Find("Scene/World/Battle3DSceneWin(Clone)/EnemyHPProgress");
    }

    void InitRoot()
    {
        UnityEngine.GameObject world = UnityEngine.GameObject.Find("Scene/World");
        // The root is created only once. After clearData destroys it and clears the reference,
        // the null check is true again, so InitData can build a new one.
        if(_hpRoot == null)
        {
            _hpRoot = new UnityEngine.GameObject();
            _hpRoot.transform.SetParent(world.transform);
            _hpRoot.transform.name = "HPRoot";
            _hpRoot.transform.localPosition = UnityEngine.Vector3.zero;

            _hpRoot.layer = UnityEngine.LayerMask.NameToLayer("HP");

            // A world-space canvas lets bars sit at 3D scene positions and be drawn by the scene
            // camera.
            UnityEngine.Canvas cv = _hpRoot.AddComponent<UnityEngine.Canvas>();
            cv.renderMode = UnityEngine.RenderMode.WorldSpace;
            cv.worldCamera = Scene.StartUpScene._sceneCamera;

            UnityEngine.GameObject sceneCameraScale = UnityEngine.GameObject.Find("UIRoot/SceneCameraScale");
            // The root copies the scene camera's local rotation, so its x angle is the camera
            // pitch that HPPositionToReal reads; its scale and position copy SceneCameraScale and
            // the camera.
            _hpRoot.transform.localEulerAngles = Scene.StartUpScene._sceneCamera.transform.localEulerAngles;
            _hpRoot.transform.localScale = sceneCameraScale.transform.localScale;
            _hpRoot.transform.localPosition = Scene.StartUpScene._sceneCamera.transform.localPosition;
        }
    }

    void InitHPObjectPool()
    {
        if(_listTeammateUnUseHP == null)
        {
            _listTeammateUnUseHP = new System.Collections.Generic.List<HPData>();
        }

        if (_dicTeammateUsedHP == null)
        {
            _dicTeammateUsedHP = new System.Collections.Generic.Dictionary<int, HPData>();
        }

        if (_listEnemyUnUseHP == null)
        {
            _listEnemyUnUseHP = new System.Collections.Generic.List<HPData>();
        }

        if (_dicEnemyUsedHP == null)
        {
            _dicEnemyUsedHP = new System.Collections.Generic.Dictionary<int, HPData>();
        }

        // Pre-created counts only; once a pool is empty, RoleWantHP instantiates extra bars, and
        // RemoveRoleHP returns those to the same pool.
        int maxTeammateHuds = 5;
        int maxEnemyHuds = 10;

        for (int i = 0;i< maxTeammateHuds; i++)
        {
            HPData hpdata = new HPData();
            hpdata.hpprogress = UnityEngine.Object.Instantiate(_TeammateHPPrefab, _hpRoot.transform).GetComponent<UnityEngine.UI.Slider>();
            hpdata.roleid = 0;
            hpdata.hpprogress.gameObject.layer = UnityEngine.LayerMask.NameToLayer("HP");
            UnityEngine.Vector3 tmpVec3 = UnityEngine.Vector3.zero;
            // Idle bars are parked at local (10000, 10000, 0) and deactivated until a role claims
            // one.
            tmpVec3.x = 10000;
            tmpVec3.y = 10000;
            tmpVec3.z = 0;

            hpdata.hpprogress.transform.localPosition = tmpVec3;

            hpdata.hpprogress.gameObject.SetActive(false);
            _listTeammateUnUseHP.Add(hpdata);
        }

        for (int i = 0;i< maxEnemyHuds; i++)
        {
            HPData hpdata = new HPData();
            hpdata.hpprogress = UnityEngine.Object.Instantiate(_EnemyHPPrefab, _hpRoot.transform).GetComponent<UnityEngine.UI.Slider>();
            hpdata.roleid = 0;
            hpdata.hpprogress.gameObject.layer = UnityEngine.LayerMask.NameToLayer("HP");
            UnityEngine.Vector3 tmpVec3 = UnityEngine.Vector3.zero;
            tmpVec3.x = 10000;
            tmpVec3.y = 10000;
            tmpVec3.z = 0;

            hpdata.hpprogress.transform.localPosition = tmpVec3;
            hpdata.hpprogress.gameObject.SetActive(false);
            _listEnemyUnUseHP.Add(hpdata);
        }
    }

    void onPlayerHPEventHandle(BattleEventArgs args)
    {
        // iData1 is the role id and fData1 over fData2 the fill ratio, e.g. 300 and 1200 give
        // 0.25. Teammate bars are searched first; ids with no active bar are ignored.
        int roleId = args.iData1;
        float nowHp = args.fData1;
        float maxHP = args.fData2;

        if(_dicTeammateUsedHP.ContainsKey(roleId))
        {
            _dicTeammateUsedHP[roleId].hpprogress.value = nowHp / maxHP;
        }
        else if(_dicEnemyUsedHP.ContainsKey(roleId))
        {
            _dicEnemyUsedHP[roleId].hpprogress.value = nowHp / maxHP;
        }
    }

    /// <summary>
    /// 角色向管理器申请HP
    /// </summary>
    /// <param name="_roleid"></param>
    public void RoleWantHP(int _roleid)
    {
        battleServer.player.PlayerDataBase playerdata = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_roleid);
        
        HPData roleHP;
        System.Collections.Generic.List<HPData> unusedList;
        System.Collections.Generic.Dictionary<int, HPData> usedDictionary;

        // Only eCamp1 uses the teammate pool; any other camp value falls to the enemy pool.
        if (playerdata.UserCamp == battleBaseDefine.EUserCamp.eCamp1)
        {
            unusedList = _listTeammateUnUseHP;
            usedDictionary = _dicTeammateUsedHP;
        }
        else
        {
            unusedList = _listEnemyUnUseHP;
            usedDictionary = _dicEnemyUsedHP;
        }
        
        if(unusedList.Count > 0)
        {
            roleHP = unusedList[0];
            // Dictionary.Add throws if this role already holds a bar; because Add runs before
            // RemoveAt, the pooled bar then stays in the unused list.
            usedDictionary.Add(_roleid, roleHP);
            unusedList.RemoveAt(0);
        }
        else
        {
            // Pool empty: a new bar comes from the matching template. It skips the parking step
            // and is positioned below once the role's controller exists.
            UnityEngine.GameObject _createHPObj;
            if(playerdata.UserCamp == battleBaseDefine.EUserCamp.eCamp1)
            {
                _createHPObj = _TeammateHPPrefab;
            }
            else
            {
                _createHPObj = _EnemyHPPrefab;
            }

            roleHP = new HPData();
            roleHP.hpprogress = UnityEngine.Object.Instantiate(_createHPObj, _hpRoot.transform).GetComponent<UnityEngine.UI.Slider>();
            roleHP.hpprogress.gameObject.layer = UnityEngine.LayerMask.NameToLayer("HP");
            
            usedDictionary.Add(_roleid, roleHP);
        }

        roleHP.hpprogress.gameObject.SetActive(true);

        battleServer.player.PlayerDataBase player = Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_roleid);
        // Fill is the ratio of attribute 1001 to attribute 101, the same form the event handler
        // uses.
        float nowHp = player.getAttribute<float>(1001);
        float maxHP = player.getAttribute<float>(101);
        roleHP.hpprogress.value = nowHp/maxHP;

        roleHP.roleid = _roleid;
        battleClient.playerControl.BattlePlayerController ctrl = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerCtrl(roleHP.roleid);
        // Without a controller the bar keeps its parked or default position until Update finds
        // one.
        if (ctrl != null)
        {
            UnityEngine.Transform hpInitPoint = ctrl.HPBarPoint;
            roleHP.hpprogress.transform.position = HPPositionToReal(hpInitPoint.position);
        }
    }

    /// <summary>
    /// 角色移除对应的HP
    /// </summary>
    /// <param name="_roleid"></param>
    public void RemoveRoleHP(int _roleid)
    {
        System.Collections.Generic.List<HPData> unusedList;
        System.Collections.Generic.Dictionary<int, HPData> usedDictionary;

        // The camp is looked up again and picks which dictionary is searched; a role with no entry
        // there changes nothing.
        if (Utils.Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_roleid).UserCamp == battleBaseDefine.EUserCamp.eCamp1)
        {
            unusedList = _listTeammateUnUseHP;
            usedDictionary = _dicTeammateUsedHP;
        }
        else
        {
            unusedList = _listEnemyUnUseHP;
            usedDictionary = _dicEnemyUsedHP;
        }
        
        if(usedDictionary.ContainsKey(_roleid))
        {
            // Released bars are parked at world x = 99999, unlike the local (10000, 10000, 0) used
            // at pool creation, then deactivated and returned to the unused list.
            UnityEngine.Vector3 tmpvec3 = UnityEngine.Vector3.zero;
            tmpvec3.x = 99999f;
            tmpvec3.y = 0f;
            tmpvec3.z = 0f;
            usedDictionary[_roleid].hpprogress.transform.position = tmpvec3;
            usedDictionary[_roleid].hpprogress.gameObject.SetActive(false);
            unusedList.Add(usedDictionary[_roleid]);
            usedDictionary.Remove(_roleid);
        }
    }
    

    void Update()
    {
        // Moves each used bar to follow its role's anchor. The loop bound is Count and MoveNext is
        // checked, so each entry is visited once; adding or removing bars during the walk would
        // make MoveNext throw.
        System.Collections.Generic.Dictionary<int, HPData>.Enumerator enumerator = _dicEnemyUsedHP.GetEnumerator();
        for (int i = 0; i < _dicEnemyUsedHP.Count; i++)
        {
            if (enumerator.MoveNext())
            {
                int key = enumerator.Current.Key;
                HPData value = enumerator.Current.Value;
                battleClient.playerControl.BattlePlayerController playerControl = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerCtrl(key);
                if(playerControl != null)
                {
                    UnityEngine.Transform hpInitPoint = playerControl.HPBarPoint;
                    value.hpprogress.transform.position = HPPositionToReal(hpInitPoint.position);
                }
            }
        }

        System.Collections.Generic.Dictionary<int, HPData>.Enumerator teammateenumerator = _dicTeammateUsedHP.GetEnumerator();
        for (int i = 0; i < _dicTeammateUsedHP.Count; i++)
        {
            if (teammateenumerator.MoveNext())
            {
                int key = teammateenumerator.Current.Key;
                HPData value = teammateenumerator.Current.Value;
                battleClient.playerControl.BattlePlayerController playerControl = Utils.Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerCtrl(key);
                if (playerControl != null)
                {
                    UnityEngine.Transform hpInitPoint = playerControl.HPBarPoint;
                    value.hpprogress.transform.position = HPPositionToReal(hpInitPoint.position);
                }
            }
        }
    }
    
    /// <summary>
    /// 将HP锚点映射到实际场景坐标中
    /// </summary>
    /// <returns></returns>
    UnityEngine.Vector3 HPPositionToReal(UnityEngine.Vector3 pos)
    {
        UnityEngine.Vector3 vec3 = UnityEngine.Vector3.zero;
        // The offset is 100 units opposite the forward direction of a pitch-only rotation by the
        // root's x angle, i.e. back toward the viewer. E.g. 30 degrees gives y = 100 * 0.5 = 50
        // and z = -100 * 0.866 = -86.6, added to the anchor position.
        float angle = _hpRoot.transform.localEulerAngles.x * UnityEngine.Mathf.PI / 180;
        float face1 = 100 * UnityEngine.Mathf.Sin(angle);
        float face2 = 100 * UnityEngine.Mathf.Cos(angle);
        vec3.x = 0;
        vec3.y = face1;
        vec3.z = -face2;

        vec3 = vec3 + pos;
        return vec3;
    }

    void registerBattleEvents()
    {
        // clearData passes the same handler to RemoveEvent, which pairs with this subscription.
        battleBaseDefine.BattleEventsManager.RegisterEvent(battleBaseDefine.BattleEventID.PLAYER_HP_UPDATE, onPlayerHPEventHandle);
    }

    void removeBattleEvents()
    {
        battleBaseDefine.BattleEventsManager.RemoveEvent(battleBaseDefine.BattleEventID.PLAYER_HP_UPDATE, onPlayerHPEventHandle);
    }
}
