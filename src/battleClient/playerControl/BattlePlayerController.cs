/*
 * Drives one battle character on the client. On Start it takes the already assigned Model and
 * parents it under this object. Except for summoned characters, it then attaches a NavMeshAgent, a
 * box collider with a kinematic rigidbody, skill behaviour components, and HP bar and damage
 * number anchors; AI and a shadow are added for every type. Movement requests go through
 * runToTargetPlayer, runToTargetPosition and assaultToTarget, which turn NavMesh paths into agent
 * destinations and switch ActionState and animations. Battle events registered in Start and
 * removed in OnDestroy update speeds, interrupt skills and handle death and resurrection, and
 * _bDead gates most of them. Player data, skills, AI and HP bars are looked up by _idPlayer
 * through the Battle3DManager and Battle3DHPManager singletons, so idPlayer, PlayerType and
 * ModelData must be set before Start runs.
 */
using asset;
using battleAI;
using battleBaseDefine;
using battleClient.skillBehaviour;
using battleServer.database;
using battleServer.player;
using battleServer.skill;
using player;
using System;
using System.Collections;
using UI.Controller;
using UnityEngine;
using UnityEngine.AI;
using Utils;

namespace battleClient.playerControl
{
    /// <summary>
    /// 玩家角色的控制器
    /// </summary>
    public class BattlePlayerController : MonoBehaviour
    {
        #region data define
        /// <summary>
        /// 模型对象名
        /// </summary>
        private readonly string OBJ_NAME_MODEL = "Model";
        /// <summary>
        /// 影子对象名
        /// </summary>
        private readonly string OBJ_NAME_SHADOW = "Shadow";
        /// <summary>
        /// 人物碰撞体对象名
        /// </summary>
        private readonly string OBJ_NAME_COLLIDER = "Collider";
        /// <summary>
        /// HPBar对象名
        /// </summary>
        private readonly string OBJ_NAME_HPBAR = "HPBar";
        /// <summary>
        /// 数字相关对象名
        /// </summary>
        private readonly string OBJ_NAME_NUMBER = "Number";

        /// <summary>
        /// 模型对象
        /// </summary>
        private GameObject _objModel = null;
        /// <summary>
        /// 模型对象数据
        /// </summary>
        private Model _objModelData = null;
        /// <summary>
        /// 影子对象
        /// </summary>
        private GameObject _objShadow = null;
        /// <summary>
        /// HPBarPoint对象：相对于HPBar的挂接点
        /// </summary>
        private GameObject _objHPBar = null;
        /// <summary>
        /// Dynamic Number Point对象：相对于Number的挂接点
        /// </summary>
        private GameObject _objNumber = null;
        /// <summary>
        /// 碰撞体对象，用于被检测攻击碰撞
        /// </summary>
        private GameObject _objCollider = null;

        /// <summary>
        /// 当前的模型id
        /// </summary>
        private string _idModel = "0";

        /// <summary>
        /// When true, runToTargetPlayer and runToTargetPosition drive the agent at 1.3 times
        /// MoveSpeed. assaultToTarget and the move speed event handler do not apply this factor.
        /// </summary>
        private bool _bZeroNav = false;
        /// <summary>
        /// 全局化，配表目前还不支持，优先级比较低
        /// </summary>
        public readonly float OBJ_NORMAL_HERO_WALK_SPEED = 5.0f;
        /// <summary>
        /// 全局化，配表目前还不支持，优先级比较低
        /// </summary>
        public readonly float OBJ_MONSTER_WALK_SPEED = 5.0f;

        /// <summary>
        /// NavMesh目标点集合内的下标值
        /// </summary>
        private int _nPositionIdx = 0;

        /// <summary>
        /// 玩家id
        /// </summary>
        private int _idPlayer = 0;
        /// <summary>
        /// 玩家id
        /// </summary>
        public int idPlayer { get { return _idPlayer; } set { _idPlayer = value; } }

        /// <summary>
        /// 玩家类型
        /// </summary>
        private EBattlePlayerType _ePlayerType = EBattlePlayerType.eHero;
        /// <summary>
        /// 玩家类型
        /// </summary>
        public EBattlePlayerType PlayerType { get { return _ePlayerType; } set { _ePlayerType = value; } }
        /// <summary>
        /// 玩家模型对象
        /// </summary>
        public GameObject objPlayerModel { get { return _objModel; } }
        /// <summary>
        /// 玩家模型对象数据
        /// </summary>
        public Model ModelData {
            get { return _objModelData; }
            set { _objModelData = value; }
        }

        /// <summary>
        /// HPBarPoint点的Transform数据
        /// </summary>
        public Transform HPBarPoint {
            // Stays null until addHPBarObject has created the anchor. create never calls it for
            // summoned characters, so callers must handle a null result.
            get {
                if (_objHPBar == null)
                    return null;
                else
                    return _objHPBar.transform;
            }
        }
        /// <summary>
        /// Dynamic Number Point点的Transform数据
        /// </summary>
        public Transform DynNumberPoint {
            // Null until addNumberObject runs. Like the HP bar anchor, it is never created for
            // summoned characters.
            get {
                if (_objNumber == null)
                    return null;
                else
                    return _objNumber.transform;
            }
        }

        /// <summary>
        /// 玩家动作状态
        /// </summary>
        private EBattlePlayerActionState _eActionState = default(EBattlePlayerActionState);
        /// <summary>
        /// 玩家动作状态
        /// </summary>
        public EBattlePlayerActionState ActionState {
            get { return _eActionState; }
            set {
                // Entering the enum's default state or eRunning clears the last cast skill id.
                // After that, interruptCurrentSkill and the back-swing check in
                // runToTargetPosition look up skill id 0 instead of the previous skill.
                if (value == default(EBattlePlayerActionState) || value == EBattlePlayerActionState.eRunning)
                    _idSkillLastCast = 0;
                _eActionState = value;
            }
        }

        /// <summary>
        /// 当前的目标点坐标
        /// </summary>
        public Vector3 _vecCurTargetPosition = Vector3.zero;

        /// <summary>
        /// 元数据：移动速度
        /// </summary>
        private float _fMoveSpeed = 1.0f;
        /// <summary>
        /// 移动速度
        /// </summary>
        public float MoveSpeed {
            get {
                float fSpeed = 0;
                fSpeed = OBJ_NORMAL_HERO_WALK_SPEED;
                // The base walk speed depends on type: summoned, monster and boss use
                // OBJ_MONSTER_WALK_SPEED, and every other type uses the hero value.
                if (_ePlayerType == EBattlePlayerType.eSummoned ||
                    _ePlayerType == EBattlePlayerType.eMonster ||
                    _ePlayerType == EBattlePlayerType.eBoss)
                    fSpeed = OBJ_MONSTER_WALK_SPEED;
                
                // Scales the base by the ratio held in _fMoveSpeed. For example, a hero at ratio
                // 1.2 moves at 5 * 1.2 = 6, and a monster slowed to 0.5 moves at 2.5.
                return fSpeed * _fMoveSpeed;
            }
            // The setter stores a ratio, not an absolute speed, so assigning 6 gives a hero 5 * 6
            // = 30.
            set { _fMoveSpeed = value; }
        }
        /// <summary>
        /// 获得移动速度的百分比
        /// </summary>
        public float MoveSpeedRatio {
            // Returns the raw multiplier. setMoveSpeedRatio replaces it, while the
            // MOVE_SPEED_UPDATE handler multiplies into it.
            get { return _fMoveSpeed; }
        }

        /// <summary>
        ///元数据： 普通攻击的速度值
        /// </summary>
        private float _fNormalAtkSpeed = 1.0f;

        /// <summary>
        ///元数据：模型缩放值
        /// </summary>
        private float _fScale = 1f;
        /// <summary>
        ///元数据：模型缩放值
        /// </summary>
        public float Scale
        {
            get { return _fScale; }
            set { _fScale = value; }
        }
        
        /// <summary>
        /// 玩家是否死亡
        /// </summary>
        private bool _bDead = false;
        /// <summary>
        /// 玩家是否死亡
        /// </summary>
        public bool Dead {
            // The backing flag is changed only by the PLAYER_DEAD and PLAYER_RESURRECTION
            // handlers. Standby, the shape callback and the foothold queries read it.
            get { return _bDead; }
        }

        /// <summary>
        /// 玩家最后一次释放的技能id
        /// </summary>
        private int _idSkillLastCast = 0;
        /// <summary>
        /// 玩家最后一次释放的技能id
        /// </summary>
        public int idSkillLastCast {
            get { return _idSkillLastCast; }
            set { _idSkillLastCast = value; }
        }

        /// <summary>
        /// 角色的主人
        /// </summary>
        private int _idMaster = 0;
        /// <summary>
        /// 角色的主人
        /// </summary>
        public int idMaster {
            get { return _idMaster; }
            set { _idMaster = value; }
        }
        /// <summary>
        /// 角色的寻路次数
        /// </summary>
        private uint _nPathedCount = 0;
        /// <summary>
        /// 角色的寻路次数
        /// </summary>
        public uint PathedCount {
            // Reading this property returns the current count and then adds one, so every read
            // counts as a pathing attempt: the first read gives 0, the next 1, and so on.
            get { return _nPathedCount++; }
        }

        /// <summary>
        /// 角色的NavAgent对象
        /// </summary>
        private NavMeshAgent _pNavMeshAgent = null;
        /// <summary>
        /// 角色的NavAgent对象
        /// </summary>
        public NavMeshAgent NavAgent {
            get { return _pNavMeshAgent; }
        }

        /// <summary>
        /// 角色是否0移动
        /// </summary>
        public bool ZeroNav {
            get { return _bZeroNav; }
            set { _bZeroNav = value; }
        }

        /// <summary>
        /// 技能1后羿的位置2
        /// </summary>
        private Vector3 _v3Pos2 = Vector3.zero;

        /// <summary>
        /// 技能1后羿的位置2
        /// </summary>
        public Vector3 Vector3Pos2
        {
            get { return _v3Pos2; }
            set { _v3Pos2 = value; }
        }

        /// <summary>
        /// 上一次被击时间 
        /// </summary>
        public double LastHurtTimes { get; set; }

        #endregion // data define

        #region set role Normal Material
        /// <summary>
        /// 将英雄的颜色设置回正常颜色
        /// </summary>
        public void setNormalMat()
        {
        }
        #endregion // set role Normal Material

        #region NavMesh component

        /// <summary>
        /// 为角色增加NavMeshAgent对象
        /// </summary>
        void addNavMeshAgent()
        {
            // Reuses an agent already on the object and adds one only when none exists. The
            // settings below are applied in both cases.
            _pNavMeshAgent = GetComponent<NavMeshAgent>();
            if (_pNavMeshAgent == null)
            {
                _pNavMeshAgent = gameObject.AddComponent<NavMeshAgent>();
            }

            //根据navmesh确认
            _pNavMeshAgent.baseOffset = -0.02f;
            _pNavMeshAgent.radius = 0.8f;
            _pNavMeshAgent.height = 2.5f;

            // The very high acceleration lets the agent reach its set speed almost at once. The
            // speed of 4 is only a starting value; the run and assault methods overwrite it with
            // MoveSpeed.
            _pNavMeshAgent.acceleration = 500;
            _pNavMeshAgent.speed = 4f;

            _pNavMeshAgent.angularSpeed = 720f;
            _pNavMeshAgent.stoppingDistance = 0.1f;
            _pNavMeshAgent.autoBraking = true;
            // With autoRepath off, the agent does not look for a new route on its own when its
            // path becomes invalid. New routes come only from SetDestination calls.
            _pNavMeshAgent.autoRepath = false;
            _pNavMeshAgent.updatePosition = true;
            _pNavMeshAgent.updateRotation = true;
        }

        /// <summary>
        /// 获取碰撞体的参数
        /// </summary>
        /// <param name="nColliderType">碰撞体类型</param>
        /// <param name="vecCenter">碰撞盒的中心</param>
        /// <param name="vecSize">碰撞盒的大小</param>
        private void getColliderData(int nColliderType, ref Vector3 vecCenter, ref Vector3 vecSize)
        {
            // Maps a collider type to a box whose center sits at half its height, so the box
            // bottom rests on the root. Type 3 gives height 1.5 at center 0.75, type 4 gives
            // height 2.5 at center 1.25, and types 1, 2, 5 and any other value give height 2 at
            // center 1.
            switch (nColliderType)
            {
                case 1:
                    vecCenter = new Vector3(0, 1f, 0);
                    vecSize = new Vector3(1f, 2f, 1f);
                    break;
                case 2:
                    vecCenter = new Vector3(0, 1f, 0);
                    vecSize = new Vector3(1f, 2f, 1f);
                    break;
                case 3:
                    vecCenter = new Vector3(0, 0.75f, 0);
                    vecSize = new Vector3(1f, 1.5f, 1f);
                    break;
                case 4:
                    vecCenter = new Vector3(0, 1.25f, 0);
                    vecSize = new Vector3(1f, 2.5f, 1f);
                    break;
                case 5:
                    vecCenter = new Vector3(0, 1f, 0);
                    vecSize = new Vector3(1f, 2f, 1f);
                    break;
                default:
                    vecCenter = new Vector3(0, 1f, 0);
                    vecSize = new Vector3(1f, 2f, 1f);
                    break;
            }
        }

        /// <summary>
        /// 为角色增加碰撞体
        /// </summary>
        private void addColliderAndRigid()
        {
            // Returns early when a Collider child already exists. _objCollider then stays null,
            // and addHPBarObject and addNumberObject leave their anchors at the root origin.
            if (this.transform.Find(OBJ_NAME_COLLIDER) != null)
                return;

            _objCollider = new GameObject(OBJ_NAME_COLLIDER);
            if (_objCollider != null)
            {
                _objCollider.name = OBJ_NAME_COLLIDER;
                _objCollider.transform.parent = this.transform;
                _objCollider.transform.localPosition = new Vector3(0, 0, 0);
                // The child takes the parent's layer, so layer-based collision and raycast filters
                // treat it like the character itself.
                _objCollider.layer = transform.gameObject.layer;

                //增加碰撞盒
                BoxCollider pCollider = _objCollider.AddComponent<BoxCollider>();
                // Reads the type from the model's config data, so ModelData must already be set
                // when create runs.
                int nColliderType = _objModelData.ModelData.nColliderType;
                Vector3 vecColliderCenter = new Vector3(0, 0, 0);
                Vector3 vecColliderSize = new Vector3(0, 0, 0);
                getColliderData(nColliderType, ref vecColliderCenter, ref vecColliderSize);
                if (pCollider)
                {
                    pCollider.center = new Vector3(0, 1f, 0);
                    pCollider.size = new Vector3(1f, 2f, 1f);
                }

                //增加刚体
                Rigidbody rb = _objCollider.AddComponent<Rigidbody>();
                if (rb)
                {
                    // The rigidbody is kinematic and ignores gravity, so the physics engine never
                    // moves it. Its position follows the transform that the agent drives.
                    rb.useGravity = false;
                    rb.isKinematic = true;
                }
            }
        }
        #endregion // NavMesh component

        #region register skill object
        /// <summary>
        /// 增加技能的脚本对象
        /// </summary>
        private void addSkillBehaviours()
        {
            // Walks the player's skill list. For each skill that has a dynamic object, it attaches
            // the behaviour class that SkillBehaviourMgr2 names for this hero type and skill type.
            var pSvrBattle = Utils.Singleton<Battle3DManager>.getInstance();
            PlayerDataBase pPlayerData = pSvrBattle.PlayerDataMgr.getPlayerData(_idPlayer);
            if (pPlayerData == null)
                return;

            int uuidSkill = 0;
            for (int i = 0; i < pPlayerData.SkillList.Count; ++i)
            {
                uuidSkill = pPlayerData.SkillList[i];

                SkillDynamicObject pSkillObject = pSvrBattle.SkillDynDataMgr.getSkillDynObj(uuidSkill);
                if (pSkillObject != null)
                {
                    string typeClass = pSvrBattle.SkillBehaviourMgr2.GetTemplateClass(pPlayerData.heroType.ToString(), pSkillObject.idSkillType.ToString());

                    // A skill with no configured template class gets no behaviour component and is
                    // skipped.
                    if (string.IsNullOrEmpty(typeClass))
                    { continue; }

                    // The class name is resolved inside the battleClient.skillBehaviour namespace
                    // with throwOnError set. A configured name that matches no type there throws
                    // instead of returning null.
                    Type type = Type.GetType("battleClient.skillBehaviour." + typeClass, true);
                    // The as cast yields null when the added component does not derive from
                    // SkillBehaviourBase. That component then stays on the object without being
                    // initialised.
                    SkillBehaviourBase pSkillBehaviour = gameObject.AddComponent(type) as SkillBehaviourBase;
                    if (pSkillBehaviour != null)
                    {
                        // The behaviour is tagged with the skill uuid, initialised from the shape
                        // id and skill type, and then prepares its effect objects.
                        pSkillBehaviour.UUIDSkill = uuidSkill;
                        Singleton<Battle3DManager>.getInstance().SkillBehaviourMgr2.InitObjectData(pSkillBehaviour, pPlayerData.idShape.ToString(), pSkillObject.idSkillType.ToString());
                        pSkillBehaviour.initSkillEffectObjects();
                    }
                }
            }
        }
        #endregion // register skill object

        #region HPBar & dynamic number component
        /// <summary>
        /// 增加hpbar对象
        /// </summary>
        protected virtual void addHPBarObject()
        {
            // Skips creation if an HPBar child already exists, which leaves _objHPBar null and
            // makes HPBarPoint return null.
            if (this.transform.Find(OBJ_NAME_HPBAR) != null)
                return;

            _objHPBar = new GameObject(OBJ_NAME_HPBAR);
            _objHPBar.transform.parent = this.transform;
            if (_objCollider != null)
            {
                BoxCollider pCollider = _objCollider.GetComponent<BoxCollider>();
                // Collider bounds are in world space, so the anchor height includes any scaling of
                // the character.
                _objHPBar.transform.localPosition = new Vector3(0, pCollider.bounds.size.y, 0);
            }

            // Registers this player id with the HP bar manager. The dead handler releases it again
            // through RemoveRoleHP.
            Singleton<Battle3DHPManager>.getInstance().RoleWantHP(_idPlayer);
        }

        /// <summary>
        /// 增加number对象
        /// </summary>
        private void addNumberObject()
        {
            if (this.transform.Find(OBJ_NAME_NUMBER) != null)
                return;

            _objNumber = new GameObject(OBJ_NAME_NUMBER);
            _objNumber.transform.parent = this.transform;
            if (_objCollider != null)
            {
                BoxCollider pCollider = _objCollider.GetComponent<BoxCollider>();
                // Half the collider height puts damage numbers at the middle of the body, for
                // example 1 unit up for a box of height 2.
                _objNumber.transform.localPosition = new Vector3(0, pCollider.bounds.size.y / 2f, 0);
            }
        }
        #endregion // HPBar & dynamic number component

        #region shadow object
        /// <summary>
        /// 增加影子对象
        /// </summary>
        private void addShadowObject()
        {
            if (this.transform.Find(OBJ_NAME_SHADOW) != null)
                return;

            // If the prefab fails to load, the character simply gets no shadow.
            GameObject pPrefab = Singleton<AssetManager>.getInstance().loadPrefab("Prefabs/Shadow", true);
            if (pPrefab == null)
                return;

            // 创建影子到场景
            _objShadow = Instantiate(pPrefab, _objModelData.getBp("bp_root"));
            // The instance hangs under the model's bp_root point, so it follows that point and is
            // hidden along with the model. It is renamed, reset to its local origin and shrunk to
            // 0.15 scale.
            _objShadow.transform.name = OBJ_NAME_SHADOW;
            _objShadow.transform.localPosition = Vector3.zero;
            _objShadow.transform.localEulerAngles = Vector3.zero;
            _objShadow.transform.localScale = Vector3.one * 0.15f;
            _objShadow.layer = this.gameObject.layer;
        }
        #endregion // shadow object

        #region create player
        /// <summary>
        /// 创建玩家
        /// </summary>
        private void create()
        {
            // Takes the root object from ModelData, so ModelData must be assigned before Start.
            // The model id remembered here is what restoreShape later rebuilds.
            _objModel = _objModelData.ModelRootObj;
            _idModel = _objModelData.ModelID;
            _objModel.name = OBJ_NAME_MODEL;
            _objModel.transform.SetParent(this.transform);
            _objModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _objModel.transform.localPosition = new Vector3(0, 0, 0);

            // Copies this object's layer to the whole model hierarchy, not just its root.
            UtilTools.SetLayerRecursive(_objModel, this.gameObject.layer);

            // Pushes the stored normal attack speed to the animation, so a ratio set before Start
            // also takes effect.
            this._objModelData.setAnimationSpeed((int)EBattlePlayerActionState.eNormalAtk1, _fNormalAtkSpeed);

            // Summoned characters get no agent, collider, skill behaviours, HP bar or number
            // anchor. The movement methods therefore return early for them, and HPBarPoint and
            // DynNumberPoint stay null.
            if (_ePlayerType != EBattlePlayerType.eSummoned)
            {
                setNormalMat();
                addNavMeshAgent();
                addColliderAndRigid();
                addSkillBehaviours();
                // Both anchors read their height from _objCollider, so they must run after
                // addColliderAndRigid.
                addHPBarObject();
                addNumberObject();
            }

            //增加AI控制
            addAIController();

            addShadowObject();
        }

        #endregion // create player

        #region play interface
        /// <summary>
        /// 寻路去靠近某玩家，fDis是提前结束寻路的阀值。
        /// </summary>
        /// <param name="idTarget"></param>
        /// <param name="fDis"></param>
        public void runToTargetPlayer(int idTarget, float fDis = 0)
        {
            // A zero speed ratio means the character cannot move, so no path is requested.
            if (LocalMathf.Approximately(_fMoveSpeed, 0))
                return;

            if (_pNavMeshAgent == null || !_pNavMeshAgent.enabled)
                return;

            //是否无法移动的状态
            PlayerDataBase pPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idPlayer);
            // Missing player data does not block movement; only data that reports canMove as false
            // does.
            if (pPlayerData != null)
            {
                if (!pPlayerData.canMove())
                    return;
            }

            // The target must be registered with BattlePlayerMgr and carry its own controller;
            // otherwise the call does nothing.
            Transform pTrfmTarget = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idTarget);
            if (pTrfmTarget == null)
                return;
            var pScriptRole = pTrfmTarget.gameObject.GetComponent<BattlePlayerController>();
            if (pScriptRole == null)
                return;

            // When the character is already within fDis of the target, it keeps its current state
            // and no new destination is set.
            if (Vector3.Distance(pTrfmTarget.position, transform.position) <= fDis)
                return;

            //update目标点信息
            NavMeshPath path = new NavMeshPath();
            // ZeroNav characters run 30 percent faster, so a hero at ratio 1 moves at 5 * 1.3 =
            // 6.5.
            if (_bZeroNav)
            {
                _pNavMeshAgent.speed = MoveSpeed * 1.3f;
            }
            else
            {
                _pNavMeshAgent.speed = MoveSpeed;
            }

            _pNavMeshAgent.CalculatePath(pTrfmTarget.position, path);
            if (path.corners.Length != 0)
            {
                // Worked example: with fDis 2 and corners 10, 4, 1.5 and 0 units from the target,
                // only 1.5 and 0 pass the check, and 1.5 wins. With fDis 0, only a corner lying
                // exactly on the target qualifies.
                float fMaxDis = -1;
                // Keeps the corner farthest from the target that is still within fDis of it. The
                // end corner at the target itself also counts, so a straight path still sets a
                // destination.
                foreach (Vector3 pos in path.corners)
                {
                    float fDisNew = Vector3.Distance(pTrfmTarget.position, pos);
                    if (fDisNew <= fDis && fDisNew > fMaxDis)
                    {
                        fMaxDis = fDisNew;
                        _vecCurTargetPosition = pos;
                    }
                }

                // fMaxDis stays -1 when no corner lies within fDis of the target. In that case the
                // agent keeps its previous destination and the animation is left unchanged.
                if (fMaxDis >= 0)
                {
                    _pNavMeshAgent.SetDestination(_vecCurTargetPosition);
                    _pNavMeshAgent.isStopped = false;

                    //设置播放移动动画
                    if (_objModelData != null && ActionState != EBattlePlayerActionState.eSkilling && ActionState != EBattlePlayerActionState.eSkillMoving)
                    {
                        // While a skill is casting or moving, the run animation and eRunning state
                        // are skipped, so a path set during a skill leaves its animation alone.
                        this._objModelData.playAnimation((int)EBattlePlayerActionState.eRunning, WrapMode.Loop, 1.0f, 0.3f);
                        ActionState = EBattlePlayerActionState.eRunning;
                    }
                }
            }
        }

        /// <summary>
        /// 寻路去靠近某位置，fDis是提前结束寻路的阀值。
        /// </summary>
        /// <param name="v3TargetPosition"></param>
        /// <param name="fDis"></param>
        public void runToTargetPosition(Vector3 v3TargetPosition, float fDis = 0)
        {
            // A zero speed ratio stops the request before any state or skill is touched.
            if (LocalMathf.Approximately(_fMoveSpeed, 0))
                return;

            if (_pNavMeshAgent == null || !_pNavMeshAgent.enabled)
                return;

            //是否无法移动的状态
            PlayerDataBase pPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idPlayer);
            if (pPlayerData != null)
            {
                if (!pPlayerData.canMove())
                    return;
            }

            //依据停止寻路的dis，计算目标点位置
            Vector3 vDir = v3TargetPosition - transform.position;
            // The destination is pulled back toward the character by fDis: from the origin toward
            // (10, 0, 0) with fDis 2, it becomes (8, 0, 0). Unity's Normalize returns the zero
            // vector for a near-zero direction, so a target at the character's own position stays
            // unchanged.
            Vector3 vToSub = fDis * Vector3.Normalize(vDir);
            v3TargetPosition = v3TargetPosition - vToSub;

            _vecCurTargetPosition = v3TargetPosition;
            // ActionState switches to eRunning here, before any path exists, so it changes even if
            // the path later comes back empty.
            if (ActionState != EBattlePlayerActionState.eSkilling && ActionState != EBattlePlayerActionState.eSkillMoving)
            {
                ActionState = EBattlePlayerActionState.eRunning;
            }
            
            //如果正在施法且为后摇状态，移动后就直接打断施法，去寻路。
            SkillBehaviourBase pSkillBehaviourBase = Singleton<Battle3DManager>.getInstance().SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(_idSkillLastCast);
            // Only a skill in its back-swing stage is cut off so movement can start. A skill in
            // any other stage is left running by this call.
            if (pSkillBehaviourBase != null && pSkillBehaviourBase.ActionStage == ECastActionStage.eBackSwing)
            {
                interruptCurrentSkill();
            }

            _pNavMeshAgent.speed = MoveSpeed;
            
            if (_bZeroNav)
            {
                _pNavMeshAgent.speed = MoveSpeed * 1.3f;
            }
            else
            {
                _pNavMeshAgent.speed = MoveSpeed;
            }
            
            NavMeshPath path = new NavMeshPath();
            _pNavMeshAgent.CalculatePath(v3TargetPosition, path);
            if (path.corners.Length != 0)
            {
                // Picks the corner closest to the pulled-back target. For a complete path this is
                // normally the final corner; for a partial path it is the reachable point nearest
                // to the target.
                float fMinDis = 99999f;
                foreach (Vector3 pos in path.corners)
                {
                    float fDisNew = Vector3.Distance(v3TargetPosition, pos);
                    if (fDisNew < fMinDis)
                    {
                        fMinDis = fDisNew;
                        _vecCurTargetPosition = pos;
                    }
                }

                _pNavMeshAgent.SetDestination(_vecCurTargetPosition);
                _pNavMeshAgent.isStopped = false;

                //设置播放移动动画
                if (_objModelData != null && ActionState != EBattlePlayerActionState.eSkilling && ActionState != EBattlePlayerActionState.eSkillMoving)
                {
                    this._objModelData.playAnimation((int)EBattlePlayerActionState.eRunning, WrapMode.Loop, 1.0f, 0.3f);
                    ActionState = EBattlePlayerActionState.eRunning;
                }
            }
        }
        /// <summary>
        /// Meant to be polled. It measures from the model root rather than this transform: within
        /// 0.3 units of Vector3Pos2 it plays the idle loop and reports arrival, otherwise it
        /// reissues runToTargetPosition and returns false. Without a model it reports arrival at
        /// once.
        /// </summary>
        public bool IsArrivePos2()
        {
            if (ModelData != null && ModelData.ModelRootObj != null)
            {
                if (Vector3.Distance(ModelData.ModelRootObj.transform.position, Vector3Pos2) <= 0.3f)
                {
                    this._objModelData.playAnimation((int)EBattlePlayerActionState.eIdle, WrapMode.Loop, 1.0f, 0.3f);
                    return true;
                }
                runToTargetPosition(Vector3Pos2, 0);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// 冲刺接口，为刺杀类技能准备。
        /// </summary>
        /// <param name="v3TargetPosition"></param>
        /// <param name="fDis"></param>
        public void assaultToTarget(Vector3 v3TargetPosition, float fDis = 0)
        {
            // Only valid during eSkilling or eSkillMoving. In any other state it logs an error and
            // leaves the agent untouched.
            if (ActionState != EBattlePlayerActionState.eSkilling && ActionState != EBattlePlayerActionState.eSkillMoving)
            {
                LogSys.LogError("非施法不可调用此接口！");
                return;
            }
            if (_pNavMeshAgent == null || !_pNavMeshAgent.enabled)
                return;

            //移动到位得状态，需修正
            Vector3 vDir = v3TargetPosition - transform.position;
            Vector3 vToSub = fDis * Vector3.Normalize(vDir);
            // Unlike runToTargetPosition, it makes no zero-speed, canMove or corner checks and
            // ignores ZeroNav. The pulled-back point goes straight to SetDestination at plain
            // MoveSpeed.
            _vecCurTargetPosition = v3TargetPosition - vToSub;
            _pNavMeshAgent.speed = MoveSpeed;
            _pNavMeshAgent.SetDestination(_vecCurTargetPosition);
        }

        /// <summary>
        /// 获取合法的落足点。
        /// 角色不移动时，直接返回角色当前位置。
        /// 会根据是角色是否移动了，是否死亡了，给出返回值。
        /// 给预测使用，要求时间消耗比较低，
        /// </summary>
        /// <param name="v3ExpectPosition"></param>
        /// <returns></returns>
        public Vector3 getValidFootholdPosition(Vector3 v3ExpectPosition)
        {
            //不移动与死亡角色
            if (_fMoveSpeed <= 0)
                return transform.position;

            // Fetches the agent through GetComponent on each call instead of using the cached
            // field.
            NavMeshAgent agent = GetComponent<NavMeshAgent>();
            if (agent != null && !_bDead)
            {
                NavMeshPath path = new NavMeshPath();
                // The boolean returned by CalculatePath is not used. The last corner of whatever
                // path comes back is either the end of a complete path or the nearest reachable
                // point of a partial one, which gives a cheap foothold.
                agent.CalculatePath(v3ExpectPosition, path);
                if (path.corners.Length != 0)
                {
                    return path.corners[path.corners.Length - 1];
                }
            }

            //上一个循环很少执行，这是返回值
            return transform.position;
        }

        /// <summary>
        /// 获取合法的落足点。
        /// 角色不移动时，直接返回角色当前位置。
        /// 会根据是角色是否移动了，是否死亡了，给出返回值。
        /// 落足点对角色本身到目标点之间的偏斜位置进行了再次寻路判断。
        /// </summary>
        /// <param name="v3ExpectPosition"></param>
        /// <param name="fStopDistance"></param>
        /// <returns></returns>
        public Vector3 getValidFootholdPositionExpensive(Vector3 v3ExpectPosition, float fStopDistance = 0)
        {
            //不移动与死亡角色
            if (_fMoveSpeed <= 0)
                return transform.position;

            if (_pNavMeshAgent == null || !_pNavMeshAgent.enabled)
                return transform.position;
            if (_bDead)
                return transform.position;

            //直接着指向目标位置，然后骤减找到合法点。
            float fMaxStopDistance = _pNavMeshAgent.stoppingDistance;
            Vector3 v3ToTarget = (v3ExpectPosition - transform.position).normalized;
            NavMeshPath path = new NavMeshPath();
            Vector3 vecCalcTarget = v3ExpectPosition;
            int nCalTestCount = 0;
            // After each failed CalculatePath, the candidate moves back from the expected point
            // toward the character by a step that doubles on every try.
            do
            {
                //计算全局寻路
                if (_pNavMeshAgent.CalculatePath(vecCalcTarget, path))
                {
                    break;
                }
                // nCalTestCount is post-incremented, so the first retry uses 2^0 = 1 times the
                // step. For a target 5 units away, candidates lie 0.1, 0.2, 0.4, 0.8, 1.6 and 3.2
                // units back, and the 6.4 step would pass behind the character.
                vecCalcTarget = v3ExpectPosition - fMaxStopDistance * v3ToTarget * Mathf.Pow(2, nCalTestCount++);
                //起始点与目标点的偏移向量调转反向了。
                if (LocalMathf.Approximately(Vector3.Angle(vecCalcTarget - transform.position, v3ToTarget), 180))
                {
                    vecCalcTarget = transform.position;
                    break;
                }
            }
            while (true);

            return vecCalcTarget;
        }
        #endregion // play interface

        #region AI controller
        /// <summary>
        /// 增加AI控制器，通过配置数据来判断是使用怎样的AI行为树
        /// </summary>
        private void addAIController()
        {
            // The camp decides the AI: eCamp1 gets the hero behaviour tree and eCamp2 the monster
            // tree. Any other camp, or a missing AI center, gets a ClickToMove component instead.
            PlayerDataBase pPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idPlayer);
            AIOrderCenter pAiCenter = Singleton<Battle3DManager>.getInstance().AICenter;
            if (pAiCenter != null && pPlayerData.UserCamp == EUserCamp.eCamp1)
            {
                //英雄AI
                pAiCenter.constructHeroCommonAIBehaviourTree(pPlayerData);
                return;
            }

            if (pAiCenter != null && pPlayerData.UserCamp == EUserCamp.eCamp2)
            {
                //怪物AI
                pAiCenter.constructMonsterCommonAIBehaviourTree(pPlayerData);
            }
            else
            {
                // No AI
                ClickToMove pClickToMove = gameObject.AddComponent<ClickToMove>();
                    return;
            }
        }

        /// <summary>
        /// 删除AI控制器
        /// </summary>
        private void delAIController()
        {
            // Removes this player from the AI order center. The dead handler calls this when a
            // character fully dies.
            var pAiCenter = Singleton<Battle3DManager>.getInstance().AICenter;
            if (pAiCenter)
            {
                pAiCenter.removeFromAIOrderCenter(_idPlayer);
            }
        }

        /// <summary>
        /// 设置AI的外在激活状态
        /// </summary>
        /// <param name="bValue"></param>
        private void setAIActive(bool bValue)
        {
            // Switches the AI on or off without removing it. In this class only the battle end
            // handler calls it, and always with false.
            var pAiCenter = Singleton<Battle3DManager>.getInstance().AICenter;
            if (pAiCenter)
            {
                pAiCenter.setPlayerAIActive(_idPlayer, bValue);
            }
        }
        #endregion // AI controller

        #region skill cast & skill effect
        /// <summary>
        /// 打断所有技能特效
        /// </summary>
        public void interruptAllSkills()
        {
            // For every skill in the player's list that has a registered behaviour, stops its
            // coroutines, cancels its pending Invoke calls and raises SKILL_INTERRUPT with its
            // uuid.
            var pSvrBattle = Singleton<Battle3DManager>.getInstance();
            PlayerDataBase pPlayerData = pSvrBattle.PlayerDataMgr.getPlayerData(_idPlayer);
            if (pPlayerData != null)
            {
                // The loop walks a copied array, so changes that SKILL_INTERRUPT listeners make to
                // SkillList cannot disturb it.
                int[] skillUUIDs = pPlayerData.SkillList.ToArray();
                int uuidSkill = 0;
                for (int i = 0; i < skillUUIDs.Length; ++i)
                {
                    uuidSkill = skillUUIDs[i];

                    SkillBehaviourBase pSkillBehaviour = pSvrBattle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(uuidSkill);
                    if (pSkillBehaviour != null)
                    {
                        interruptSkillSound(uuidSkill);
                        
                        //interrupt skill animation
                        pSkillBehaviour.StopAllCoroutines();

                        //destroy the skill many effect objects
                        pSkillBehaviour.CancelInvoke();

                        {
                            //skill be interrup logic
                            BattleEventArgs pArgs = BattleEventArgs.GetOne();
                            pArgs.iData1 = uuidSkill;
                            BattleEventsManager.CallEvent(BattleEventID.SKILL_INTERRUPT, pArgs, true);
                        }
                    }
                }
            }

            //set new action
            standby();
        }

        /// <summary>
        /// 打断当前技能特效
        /// </summary>
        public void interruptCurrentSkill()
        {
            // Only the behaviour for _idSkillLastCast is stopped. standby runs even when no player
            // data or behaviour is found, so the character returns to idle either way.
            var pSvrBattle = Singleton<Battle3DManager>.getInstance();
            PlayerDataBase pPlayerData = pSvrBattle.PlayerDataMgr.getPlayerData(_idPlayer);
            if (pPlayerData != null)
            {
                //interrupt skill animation
                SkillBehaviourBase pSkillBehaviour = pSvrBattle.SkillBehaviourMgr2.getSkillBehaviourObjectByUUID(_idSkillLastCast);
                if (pSkillBehaviour != null)
                {
                    interruptSkillSound(_idSkillLastCast);

                    pSkillBehaviour.StopAllCoroutines();

                    //destroy the skill many effect objects
                    pSkillBehaviour.CancelInvoke();

                    {
                        //skill be interrup logic
                        BattleEventArgs pArgs = BattleEventArgs.GetOne();
                        pArgs.iData1 = _idSkillLastCast;
                        BattleEventsManager.CallEvent(BattleEventID.SKILL_INTERRUPT, pArgs, true);
                    }
                }
            }

            //set new action
            standby();
        }

        /// <summary>
        /// 打断技能音效
        /// </summary>
        /// <param name="uuidSkill"></param>
        private void interruptSkillSound(int uuidSkill)
        {
        }
        #endregion // skill cast & skill effect

        #region change shape
        /// <summary>
        /// 为角色更改造型
        /// </summary>
        /// <param name="idNewShape">角色的新造型</param>
        public void changeShape(int idNewShape)
        {
            // Builds the new model at the current position with a scale argument of 1.
            // onCreateNewShapeCallback swaps it in when CreateModel invokes the callback.
            UtilTools.CreateModel(idNewShape.ToString(), this.transform.position, 1.0f, (Model pModelObject) => {
                onCreateNewShapeCallback(pModelObject);
            });
        }

        /// <summary>
        /// 为角色恢复造型为初始化模型
        /// </summary>
        public void restoreShape()
        {
            // _idModel still holds the id taken in create, since the shape callback never updates
            // it. This rebuilds the starting model no matter how many shape changes happened in
            // between.
            UtilTools.CreateModel(_idModel.ToString(), this.transform.position, 1.0f, (Model pModelObject) => {
                onCreateNewShapeCallback(pModelObject);
            });
        }

        /// <summary>
        /// 加载完模型新造型后的回调
        /// </summary>
        /// <param name="pModelObject"></param>
        private void onCreateNewShapeCallback(Model pModelObject)
        {
            //base data
            if (_objModelData != null)
            {
                // The old model data is destroyed first. Its root object is then removed at once
                // rather than at frame end, so the old Model child is gone before the new one is
                // parented.
                _objModelData.destroy();
            }
            DestroyImmediate(_objModel);
            
            // createModel runs on the new Model before its root object is read.
            pModelObject.createModel();
            _objModel = pModelObject.ModelRootObj;
            _objModel.name = OBJ_NAME_MODEL;
            _objModel.transform.parent = this.transform;
            _objModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            _objModel.transform.localPosition = new Vector3(0, 0, 0);
            // The stored _fScale is applied to the new model here.
            _objModel.transform.localScale = new Vector3(_fScale, _fScale, _fScale);

            _objModelData = pModelObject;

            // Only heroes switch to the outline shader and get an _Outline value of 2.5E-3 on
            // every skinned mesh material.
            if (_ePlayerType == EBattlePlayerType.eHero)
            {
                Shader shaderOutline = Shader.Find("Custom/Outline");
                _objModelData.setShader(shaderOutline);

                SkinnedMeshRenderer[] pLenderArray = _objModel.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach(var pRender in pLenderArray)
                {
                    foreach (var pMat in pRender.materials)
                    {
                        pMat.SetFloat("_Outline", 2.5E-3f);
                    }
                }
            }


            //if dead
            if (_bDead)
            {
                // A dead character's replacement model replays the dead animation once, so it
                // matches the dead state.
                this._objModelData.playAnimation((int)EBattlePlayerActionState.eDead, WrapMode.Once, 1.0f, 0.3f);
            }
        }
        #endregion // change shape

        #region user skill api
        /// <summary>
        /// 获取最近的合乎条件的目标玩家
        /// </summary>
        /// <param name="eTargetSelect">目标判定类型(checkConditionIsFulfilled)</param>
        /// <param name="ePlayerType">目标玩家类型</param>
        /// <param name="fMinDis">目标玩家的距离阀值</param>
        /// <returns></returns>
        public int getNearestTargetPlayer(ETargetSelectType eTargetSelect, EBattlePlayerType ePlayerType = EBattlePlayerType.eNone, float fMinDis = 9999)
        {
            // Delegates to BattlePlayerMgr with this player's id as the origin. fMinDis defaults
            // to 9999 and ePlayerType to eNone.
            return Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getNearestTargetPlayer(_idPlayer, eTargetSelect, ePlayerType, fMinDis);
        }

        /// <summary>
        /// 获取目标玩家
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int[] getTargetWithCustomerCondition(Func<int, bool> condition)
        {
            // The condition is passed through unchanged. This player's id is not supplied, so the
            // condition must capture any origin it needs.
            return Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getTargetWithCustomerCondition(condition);
        }

        /// <summary>
        /// 获取"最近的合乎条件的目标玩家"自身的扇形区域内
        /// </summary>
        /// <param name="eTargetSelect"></param>
        /// <param name="ePlayerType"></param>
        /// <param name="fRadius"></param>
        /// <param name="fAngle"></param>
        /// <returns></returns>
        public int getNearestTargetInSector(ETargetSelectType eTargetSelect, EBattlePlayerType ePlayerType = EBattlePlayerType.eNone, float fRadius = 9999, float fAngle = 360)
        {
            // The default radius 9999 and angle 360 describe a full circle around this player.
            return Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getNearestTargetInSector(_idPlayer, eTargetSelect, ePlayerType, fRadius, fAngle);
        }
        #endregion // user skill api
        
        #region gmtool interface
        /// <summary>
        /// 设置移动速度的百分比
        /// </summary>
        /// <param name="fSpeed"></param>
        public void setMoveSpeedRatio(float fSpeed)
        {
            // Replaces the ratio and the run animation speed together, but only when a model
            // exists; without a model the call changes nothing.
            if (_objModelData != null)
            {
                _fMoveSpeed = fSpeed;
                this._objModelData.setAnimationSpeed((int)EBattlePlayerActionState.eRunning, fSpeed);
            }
        }

        /// <summary>
        /// 设置普通攻击速度的百分比
        /// </summary>
        /// <param name="fSpeed"></param>
        public void setNormalAttackSpeedRatio(float fSpeed)
        {
            // Multiplies rather than replaces: calls with 1.5 and then 1.2 leave the speed at 1.0
            // * 1.5 * 1.2 = 1.8. The product is kept even without a model, and create applies it
            // later.
            _fNormalAtkSpeed *= fSpeed;

            if(_objModelData != null)
                this._objModelData.setAnimationSpeed((int)EBattlePlayerActionState.eNormalAtk1, _fNormalAtkSpeed);
        }
        #endregion // gmtool interface

        #region move
        /// <summary>
        /// 设置暂停动画
        /// </summary>
        /// <param name="pause"></param>
        public void animationPause(bool pause)
        {
            // Does nothing when no model has been assigned yet.
            if (_objModelData != null) this._objModelData.pauseAnimation(pause);
        }
        #endregion // move

        #region idle
        /// <summary>
        /// 强制作为待机状态。
        /// 只作为玩家待机状态的归一化接口。
        /// </summary>
        public void standby(bool bResetAction = true)
        {
            // A dead character keeps its death pose and agent state; for it, only ActionState is
            // updated.
            if (_objModelData != null && !_bDead)
                this._objModelData.idle();

            // isStopped is only set when the agent is on the NavMesh, because Unity does not allow
            // stopping an agent that is not placed on one.
            if (_pNavMeshAgent != null && _pNavMeshAgent.isOnNavMesh && !_bDead)
            {
                _pNavMeshAgent.isStopped = true;
            }

            // Passing false leaves ActionState as it is while still idling the model and stopping
            // the agent.
            if (bResetAction)
            {
                ActionState = EBattlePlayerActionState.eIdle; //set idle
            }
        }
        #endregion // idle

        #region play victory animation
        /// <summary>
        /// 播放胜利庆祝的动画
        /// </summary>
        public void celebrateVictory()
        {
            // Dead characters skip the celebration entirely, including the skill interruption.
            if(_bDead)
                return;

            //发招动作中会设置一个timer
            interruptAllSkills();

            //play animation
            if (_objModelData != null)
                _objModelData.playAnimation((int)EBattlePlayerActionState.eIdle, WrapMode.Loop, 1.0f, 0.3f);

            // The same NavMesh check as in standby guards the stop call.
            if (_pNavMeshAgent != null && _pNavMeshAgent.isOnNavMesh)
            {
                _pNavMeshAgent.isStopped = true;
            }

            ActionState = EBattlePlayerActionState.eIdle;

            setHpBarVisible(false);
        }
        #endregion // play victory animation

        #region target direction

        /// <summary>
        /// LookAt需要尽量增大直接测试的概率，业务层还是封装一层为好。
        /// </summary>
        /// <param name="target"></param>
        public void LookAt(Transform target)
        {
            // A null target only logs a warning and leaves the facing unchanged.
            if (target == null)
            {
                LogSys.LogWarning("look at target is null ");
                return;
            }
            LookAt(target.position);
        }
        /// <summary>
        /// LookAt需要尽量增大直接测试的概率，业务层还是封装一层为好。
        /// </summary>
        /// <param name="position"></param>
        public void LookAt(Vector3 position)
        {
            // The target's height is replaced with this object's own, so the character turns only
            // around the vertical axis and never tilts.
            transform.LookAt(new Vector3(position.x,transform.position.y,position.z));
        }
        #endregion // target direction

        #region hide the player role
        /// <summary>
        /// 设置隐藏模型的显示
        /// </summary>
        /// <param name="bHide"></param>
        public void hideModel(bool bHide)
        {
            if (_objModel == null)
                return;

            // Hides only the Model child and the shadow under it. The collider and the HP bar and
            // number anchors stay active.
            _objModel.SetActive(!bHide);
        }

        /// <summary>
        /// 使玩家变为“幽灵”状态
        /// </summary>
        public void setGhostMat()
        {
            // Replaces the model shader, then sets _Color on every skinned mesh material. The 0 to
            // 255 components are divided by 255 because the color vector takes values from 0 to 1.
            Shader shader = Shader.Find("Custom/SelfEmission");
            _objModelData.setShader(shader);

            Renderer[] pLenderArray = _objModel.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var pRender in pLenderArray)
            {
                foreach (var pMat in pRender.materials)
                {
                    pMat.SetVector("_Color", new Vector4(8.0f / 255.0f, 40.0f / 255.0f, 114.0f / 255.0f, 1.0f));
                }
            }
        }
        #endregion // hide the player role

        #region hp bar

        /// <summary>
        /// hp bar 显隐控制
        /// </summary>
        /// <param name="bVisible"></param>
        public void setHpBarVisible(bool bVisible)
        {
        }
        #endregion hp bar

        #region battle events handle
        private void onPlayerDeadEventHandle(BattleEventArgs args)
        {
            // Summoned characters also react to their master's id, so a summon dies with its
            // master; other types react only to their own id.
            var idPlayer = args.iData1;
            // Repeat death events for an already dead character are ignored.
            if (_bDead) return;
            if (_ePlayerType == EBattlePlayerType.eSummoned)
            {
                if (idMaster != idPlayer && _idPlayer != idPlayer)
                    return;
            }
            else
            {
                if (_idPlayer != idPlayer)
                    return;
            }

            PlayerDataBase pPlayerData = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(_idPlayer);
            if (pPlayerData != null)
            {
                // With a valid resurgence skill, the character is only marked dead and plays the
                // death animation. AI, collider, agent, HP bar and model are kept, so the
                // resurrection handler only has to clear the flag.
                bool bHaveResurgenceSkill = pPlayerData.haveValidResurgenceSkill();
                if (bHaveResurgenceSkill)
                {
                    _bDead = true;
                    this._objModelData.playAnimation((int)EBattlePlayerActionState.eDead, WrapMode.Once, 1.0f, 0.3f);
                    return;
                }
            }

            if (this._objModelData != null)
            {
                // The flag is set before interruptAllSkills, so the standby call inside it leaves
                // the model and agent alone and only sets ActionState.
                _bDead = true;

                //interupt all skills
                interruptAllSkills();
                //remove shadow
                if (_objShadow != null)
                    _objShadow.SetActive(false);
                //remove collider
                if (_objCollider != null)
                    _objCollider.SetActive(false);
                //jump off AI
                delAIController();

                // A disabled agent makes the run methods and getValidFootholdPositionExpensive
                // return early for this character.
                if (_pNavMeshAgent != null)
                {
                    _pNavMeshAgent.enabled = false;
                }

                this._objModelData.playAnimation((int)EBattlePlayerActionState.eDead, WrapMode.Once, 1.0f, 0.3f);

                //release hp bar
                Singleton<Battle3DHPManager>.getInstance().RemoveRoleHP(_idPlayer);

                // The coroutine tells the UI about the death and removes the player after a delay.
                StartCoroutine(DestroyModel(_idPlayer, (int)pPlayerData.UserCamp));
            }
        }

        IEnumerator DestroyModel(int idPlayer, int eCamp)
        {
            // The Lua UI is told at once, with the camp number as text. The player is removed from
            // Battle3DManager after 1.5 seconds of scaled game time.
            UIManager.CallLuaFuncParam("Battle3DWin:PlayerDead", eCamp.ToString(), idPlayer);
            yield return new WaitForSeconds(1.5f);
            Singleton<Battle3DManager>.getInstance().removePlayer(idPlayer);
        }

        /// <summary>
        /// Events for other players are ignored. The factor is multiplied into the current attack
        /// speed through setNormalAttackSpeedRatio.
        /// </summary>
        private void onPlayerAttackSpeedUpdateEventHandle(BattleEventArgs args)
        {
            var idPlayer = args.iData1;
            var fSpeed = args.fData1;
            if (_idPlayer != idPlayer)
                return;

            //set speed
            setNormalAttackSpeedRatio(fSpeed);
        }

        /// <summary>
        /// Multiplies the stored ratio, so effects stack: starting at 1.0, two events of 0.5 give
        /// 0.25, which is a hero speed of 1.25.
        /// </summary>
        private void onPlayerMoveSpeedUpdateEventHandle(BattleEventArgs args)
        {
            var idPlayer = args.iData1;
            var fSpeed = args.fData1;
            if (_idPlayer != idPlayer)
                return;

            //set speed
            _fMoveSpeed *= fSpeed;

            //set speed value
            if (_pNavMeshAgent != null)
            {
                // The agent speed updates at once, without the ZeroNav factor that the run methods
                // apply.
                _pNavMeshAgent.speed = MoveSpeed;
            }
        }

        /// <summary>
        /// No id filter is applied here: each living controller that receives LAST_HIT stops its
        /// agent when on the NavMesh and switches to eIdle.
        /// </summary>
        private void onLastHitEventHandle(BattleEventArgs args)
        {
            var idPlayer = args.iData1;
            if (_bDead) return;

            if (_pNavMeshAgent != null && _pNavMeshAgent.isOnNavMesh )
            {
                _pNavMeshAgent.isStopped = true;
            }

            ActionState = EBattlePlayerActionState.eIdle;
        }

        private void onInterruptPlayerCastingEventHandle(BattleEventArgs args)
        {
            // Only the matching player interrupts its current skill, which also returns it to
            // standby.
            var idPlayer = args.iData1;

            //not current player
            if (_idPlayer != idPlayer)
                return;

            //interrupt current skill
            interruptCurrentSkill();
        }

        private void onBattleEndEventHandle(BattleEventArgs args)
        {
            // Turns this player's AI off without removing it; the character stays alive and in
            // place.
            setAIActive(false);
        }

        private void onPlayerResurrectionEventHandle(BattleEventArgs args)
        {
            // Matches on the player data carried by the event rather than iData1. Only the dead
            // flag is cleared; the shadow, collider, AI and agent that a full death disabled are
            // not restored here.
            var pPlayerData = args.playerData;
            if (pPlayerData == null) 
                return;
            if (pPlayerData.idPlayer == _idPlayer)
            {
                _bDead = false;
            }
        }

        /// <summary>
        /// 注册战斗事件
        /// </summary>
        private void registerBattleEvents()
        {
            // Each handler registered here is removed again in unregisterBattleEvents, so the two
            // lists must be kept matched.
            BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_DEAD, onPlayerDeadEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.ATTACK_SPEED_UPDATE, onPlayerAttackSpeedUpdateEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.MOVE_SPEED_UPDATE, onPlayerMoveSpeedUpdateEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.LAST_HIT, onLastHitEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, onInterruptPlayerCastingEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.BATTLE_END, onBattleEndEventHandle);
            BattleEventsManager.RegisterEvent(BattleEventID.PLAYER_RESURRECTION, onPlayerResurrectionEventHandle);
        }

        /// <summary>
        /// 取消注册战斗事件
        /// </summary>
        private void unregisterBattleEvents()
        {
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_DEAD, onPlayerDeadEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.ATTACK_SPEED_UPDATE, onPlayerAttackSpeedUpdateEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.MOVE_SPEED_UPDATE, onPlayerMoveSpeedUpdateEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.LAST_HIT, onLastHitEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.INTERRUPT_PLAYER_CASTING, onInterruptPlayerCastingEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.BATTLE_END, onBattleEndEventHandle);
            BattleEventsManager.RemoveEvent(BattleEventID.PLAYER_RESURRECTION, onPlayerResurrectionEventHandle);
        }
        #endregion // battle events handle

        #region Unity CallBack
        /// <summary>
        /// Unity calls Start once, before the first frame in which this component is enabled, so
        /// idPlayer, PlayerType and ModelData must be assigned before then. Events are registered
        /// after create, so no handler runs before the model exists.
        /// </summary>
        void Start()
        {
            //create role itself and its components
            create();

            //register the events 
            registerBattleEvents();
        }

        /// <summary>
        /// Removes every battle event handler that Start registered.
        /// </summary>
        void OnDestroy()
        {
            //unregister battle events
            unregisterBattleEvents();
        }
        #endregion
    }
}
