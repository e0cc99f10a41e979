/*
 * Keeps the scene object and BattlePlayerController of each battle participant, keyed by player
 * id, and answers target queries over them. createPlayerObject fills both maps from a preloaded
 * model and its spawn info, and destroyPlayerObject and clear empty them again. The target
 * searches take positions from the object map, and life, selectability, type and camp from
 * Battle3DManager's PlayerDataMgr. getNearestTargetPlayer also remembers a locked target per
 * caster in _lockTargets, and later calls reuse it while it stays valid. RunToNextWavePos and
 * IsAllArriveNextWavePos move the living eCamp1 players to their second spawn position and poll
 * whether they have arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;
using DG.Tweening;
using battleServer.player;
using battleServer.database;
using protocol.game;
using Config;
using asset;
using player;
using battleBaseDefine;

namespace battleClient.playerControl
{
    public class BattlePlayerManager
    {
        /// <summary>
        /// Scene object per player id; the target searches iterate this map, so only players that
        /// have an object here can be found. An entry whose object was destroyed compares equal to
        /// null through Unity's overloaded ==, and getPlayerTrfm treats it as absent.
        /// </summary>
        Dictionary<int, GameObject> _playerObjects = new Dictionary<int, GameObject>();
        /// <summary>
        /// Controller per player id, added and removed together with the _playerObjects entry.
        /// </summary>
        Dictionary<int, BattlePlayerController> _playerCtrls = new Dictionary<int, BattlePlayerController>();
        /// <summary>
        /// Buffer reused by getTargetWithCustomerCondition and cleared on each call; ToArray hands
        /// callers a copy, so a later call does not change an earlier result.
        /// </summary>
        List<int> _listTargetsCustomerSelect = new List<int>();
        /// <summary>
        /// Maps a caster id to its locked target id, where 0 means no lock; getNearestTargetPlayer
        /// writes it and clear empties it.
        /// </summary>
        Dictionary<int, int> _lockTargets = new Dictionary<int, int>();
        public Transform getPlayerTrfm(int idPlayer)
        {
            if (_playerObjects.ContainsKey(idPlayer) && _playerObjects[idPlayer] != null)
                return _playerObjects[idPlayer].transform;

            return null;
        }

        public BattlePlayerController getPlayerCtrl(int idPlayer)
        {
            if (_playerCtrls.ContainsKey(idPlayer))
            {
                return _playerCtrls[idPlayer];
            }
            return null;
        }
        /// <summary>
        /// Precondition: PreloadManager must already hold a model for data.idPlayer, because the
        /// result of getPreloadModel is dereferenced directly. Calling this twice for the same id
        /// without destroyPlayerObject makes Dictionary.Add throw after the new GameObject has
        /// already been made.
        /// </summary>
        public void createPlayerObject(PlayerSpawnInfo info, PlayerDataBase data)
        {
            Battle3DManager bbm = Singleton<Battle3DManager>.getInstance();
            // create model
            Model model = bbm.preloadMgr.getPreloadModel(data.idPlayer);
            model.createModel();
            model.setScale(info.scale);
            GameObject player = new GameObject(data.idPlayer + "_" + data.idShape);
            player.transform.parent = bbm.TeamateRoot;
            player.transform.position = (Vector3)info.v3Pos;
            // LookAt takes v3Dir as a world point to face, not as a direction vector.
            player.transform.LookAt((Vector3)info.v3Dir);
            player.layer = LayerMask.NameToLayer("Scene");

            BattlePlayerController pc = player.AddComponent<BattlePlayerController>();
            
            pc.idPlayer = data.idPlayer;
            pc.PlayerType = data.PlayerType;
            // getPreloadModel returns the same stored Model instance as above, so the controller
            // holds the model whose createModel has just run.
            pc.ModelData = bbm.preloadMgr.getPreloadModel(data.idPlayer);
            pc.ZeroNav = true;
            // RunToNextWavePos later sends the player to this position, and IsAllArriveNextWavePos
            // checks for arrival there.
            pc.Vector3Pos2 = info.v3Pos2;
            pc.Scale = info.scale;
            _playerObjects.Add(data.idPlayer, player);
            _playerCtrls.Add(data.idPlayer, pc);
        }

        /// <summary>
        /// The map entry is removed before Destroy, so the id is unknown at once even though Unity
        /// defers the actual destruction to the end of the frame; the controller component goes
        /// with its GameObject.
        /// </summary>
        public void destroyPlayerObject(int idPlayer)
        {
            if (_playerObjects.ContainsKey(idPlayer))
            {
                GameObject ob = _playerObjects[idPlayer];
                _playerObjects.Remove(idPlayer);
                if (ob != null)
                    GameObject.Destroy(ob);
            }
            if (_playerCtrls.ContainsKey(idPlayer))
            {
                _playerCtrls.Remove(idPlayer);
            }
        }

        /// <summary>
        /// True for the four enemy select types, plain, water, fire and wind; this class filters
        /// the element variants by camp only.
        /// </summary>
        bool isSelectEnemyTarget(ETargetSelectType eTargetSelect)
        {
            if (eTargetSelect == ETargetSelectType.eEnemy || eTargetSelect == ETargetSelectType.eEnemyWater || eTargetSelect == ETargetSelectType.eEnemyFire || eTargetSelect == ETargetSelectType.eEnemyWind)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 for eNull and eMonster and the caster itself for eSelf. Otherwise a
        /// still-valid lock wins; failing that, the nearest living, selectable, non-summoned player
        /// of a fitting camp closer than fMinDis is chosen and becomes the new lock. The result is
        /// 0 when nothing fits. For example, with fMinDis 10 and candidates at 4 and 7, the one at
        /// 4 is returned; a candidate at exactly 10 is rejected because the test is strict.
        /// </summary>
        public int getNearestTargetPlayer(int idPlayer, ETargetSelectType eTargetSelect, EBattlePlayerType ePlayerType = EBattlePlayerType.eNone, float fMinDis = 9999)
        {
            if (eTargetSelect == ETargetSelectType.eNull || eTargetSelect == ETargetSelectType.eMonster)
            {
                return 0;
            }

            if (eTargetSelect == ETargetSelectType.eSelf)
            {
                return idPlayer;
            }

            int res = 0;
            PlayerDataManager pdm = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            if (_lockTargets.ContainsKey(idPlayer))
            {
                res = _lockTargets[idPlayer];
            }
            // The lock is kept until its target dies, its data is gone or it no longer fits the
            // select type, so the caster does not switch to whoever is nearer.
            if (res != 0)
            {
                // 锁定目标还活着的时候直接打
                PlayerDataBase targetData = pdm.getPlayerData(res);
                PlayerDataBase casterData = pdm.getPlayerData(idPlayer);
                // sameCamp is false when either side's data is missing; the targetData null check
                // below still rejects a lock whose data has vanished.
                bool sameCamp = targetData != null && casterData != null && targetData.UserCamp == casterData.UserCamp;
                // Enemy types need different camps, eFriend needs the same camp, and any other
                // type accepts either. For example, with eFriend and a lock on an enemy, campFits
                // is false and the lock is dropped.
                bool campFits = isSelectEnemyTarget(eTargetSelect) ? !sameCamp : (eTargetSelect != ETargetSelectType.eFriend || sameCamp);
                if (targetData != null && !targetData.isDead() && targetData.canBeSelected() && campFits)
                {
                    return res;
                }
                else
                {
                    // 锁定给死掉则更换目标
                    _lockTargets[idPlayer] = 0;
                    // res must be 0 again, so that if the search below finds nobody the call
                    // returns 0 and the lock stays cleared.
                    res = 0;
                }
            }

            // The search radius shrinks to each new best distance, so only a strictly nearer
            // candidate can replace the current one.
            float nearestDis = fMinDis;
            // The caster must have both player data and a scene object, because both lookups here
            // are used without checks.
            EUserCamp casterCamp = pdm.getPlayerData(idPlayer).UserCamp;
            Vector3 pos = _playerObjects[idPlayer].transform.position;
            foreach (KeyValuePair<int, GameObject> item in _playerObjects)
            {
                if (item.Key == idPlayer)
                {
                    continue;
                }

                PlayerDataBase targetData = pdm.getPlayerData(item.Key);
                if (targetData == null || targetData.isDead() || !targetData.canBeSelected() || targetData.PlayerType == EBattlePlayerType.eSummoned)
                {
                    continue;
                }

                EUserCamp targetCamp = targetData.UserCamp;
                // Only enemy select types and eFriend filter by camp; every other select type
                // accepts either camp here.
                if (isSelectEnemyTarget(eTargetSelect))
                {
                    if (targetCamp == casterCamp)
                    {
                        continue; // no friend
                    }
                }
                else if (eTargetSelect == ETargetSelectType.eFriend)
                {
                    if (targetCamp != casterCamp)
                    {
                        continue;
                    }
                }

                // On a tie the earlier candidate in dictionary order is kept, because replacing it
                // needs a strictly smaller distance.
                float dis = Vector3.Distance(pos, item.Value.transform.position);
                if (dis < nearestDis)
                {
                    nearestDis = dis;
                    res = item.Key;
                }
            }
            // Only a found target becomes the lock; when none is found, the caster's entry stays
            // absent or at 0.
            if(res!=0){
                if(_lockTargets.ContainsKey(idPlayer)){
                    _lockTargets[idPlayer] = res;
                }else{
                    _lockTargets.Add(idPlayer,res);
                }
            }

            return res;
        }
        /// <summary>
        /// Returns a point toward the nearest target that lies at most fMinDis from the caster.
        /// That is the target's own position when it is within fMinDis, otherwise the point fMinDis
        /// along the line to it, and the caster's own position when there is no target.
        /// </summary>
        public Vector3 getNearestPos(int idPlayer, ETargetSelectType eTargetSelect, EBattlePlayerType ePlayerType = EBattlePlayerType.eNone, float fMinDis = 9999)
        {
            // The search radius passed here is 99999, so fMinDis only caps how far the returned
            // point lies, not which target is picked; this call also updates the caster's lock.
            int tidPlayer = getNearestTargetPlayer(idPlayer, eTargetSelect, ePlayerType, 99999);
            Transform caster = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(idPlayer);
            // For eSelf the id is the caster's own, so dis is 0 and the first branch returns the
            // caster's position.
            if (tidPlayer != 0)
            {
                Transform target = Singleton<Battle3DManager>.getInstance().BattlePlayerMgr.getPlayerTrfm(tidPlayer);
                float dis = Vector3.Distance(caster.position, target.transform.position);
                if (dis <= fMinDis)
                {
                    return target.transform.position;
                }
                else
                {
                    // Lerp with t = fMinDis / dis, which is below 1 here. Example: a target 10
                    // away with fMinDis 4 gives t = 0.4, a point 4 units along the line.
                    return Vector3.Lerp(caster.position, target.position, fMinDis / dis);
                }
            }
            return caster.position;
        }

        /// <summary>
        /// Collects the ids of players that have scene objects and data, pass condition, are
        /// selectable and are not summoned. Unlike the nearest-target searches, it applies no
        /// death, camp or distance filter and does not exclude any caster unless condition does so.
        /// </summary>
        public int[] getTargetWithCustomerCondition(Func<int, bool> condition)
        {
            _listTargetsCustomerSelect.Clear();
            if (condition == null)
            {
                // A null condition yields an empty array, not every player.
                return _listTargetsCustomerSelect.ToArray();
            }
            foreach (KeyValuePair<int, GameObject> item in _playerObjects)
            {
                PlayerDataBase target = Singleton<Battle3DManager>.getInstance().PlayerDataMgr.getPlayerData(item.Key);
                // Because && stops at the first false, condition runs only for ids that have data.
                if (target != null && condition(item.Key) && target.canBeSelected() && target.PlayerType != EBattlePlayerType.eSummoned)
                {
                    _listTargetsCustomerSelect.Add(item.Key);
                }
            }
            return _listTargetsCustomerSelect.ToArray();
        }
        /// <summary>
        /// Tests whether vTarget lies in a cone of total width fAngle centred on the caster's
        /// forward direction. Vector3.Angle gives 0 to 180 degrees in 3D, so height differences
        /// count. With fAngle 90, a target 45 degrees off passes and one at 50 fails; with 360,
        /// every direction passes.
        /// </summary>
        bool isInSector(Transform casterTrfm, Vector3 vTarget, float fAngle)
        {
            Vector3 startPos = casterTrfm.position;
            Vector3 targetPos = vTarget;

            Vector3 diff = targetPos - startPos;
            // A target at exactly the caster's position has no direction, and it is rejected.
            if (diff == Vector3.zero)
            {
                return false;
            }
            float angle = Vector3.Angle(casterTrfm.forward, diff);
            if (angle > (fAngle / 2))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works like getNearestTargetPlayer without the lock: it picks the nearest fitting player
        /// within fRadius, inclusive, and inside the fAngle sector in front of the caster. Here
        /// only eEnemy and eFriend filter by camp, so the element enemy types accept players of
        /// either camp.
        /// </summary>
        public int getNearestTargetInSector(int idPlayer, ETargetSelectType eTargetSelect, EBattlePlayerType ePlayerType = EBattlePlayerType.eNone, float fRadius = 9999f, float fAngle = 360)
        {
            if (eTargetSelect == ETargetSelectType.eNull || eTargetSelect == ETargetSelectType.eMonster)
            {
                return 0;
            }

            if (eTargetSelect == ETargetSelectType.eSelf)
            {
                return idPlayer;
            }

            int res = 0;
            PlayerDataManager pdm = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;

            float nearestDis = fRadius;
            EUserCamp casterCamp = pdm.getPlayerData(idPlayer).UserCamp;
            Vector3 pos = _playerObjects[idPlayer].transform.position;
            foreach (KeyValuePair<int, GameObject> item in _playerObjects)
            {
                if (item.Key == idPlayer)
                {
                    continue;
                }

                PlayerDataBase targetData = pdm.getPlayerData(item.Key);
                if (targetData == null || targetData.isDead() || !targetData.canBeSelected() || targetData.PlayerType == EBattlePlayerType.eSummoned)
                {
                    continue;
                }

                EUserCamp targetCamp = targetData.UserCamp;
                if (eTargetSelect == ETargetSelectType.eEnemy)
                {
                    if (targetCamp == casterCamp)
                    {
                        continue; // no friend
                    }
                }
                else if (eTargetSelect == ETargetSelectType.eFriend)
                {
                    if (targetCamp != casterCamp)
                    {
                        continue;
                    }
                }

                float dis = Vector3.Distance(pos, item.Value.transform.position);
                // The sector test runs only for candidates in range; with <=, a later candidate at
                // exactly the best distance replaces the earlier one.
                if (dis <= nearestDis && isInSector(_playerObjects[idPlayer].transform, item.Value.transform.position, fAngle))
                {
                    nearestDis = dis;
                    res = item.Key;
                }
            }

            // Returns 0 when nothing fits; the result is not stored in _lockTargets.
            return res;
        }

        public BattlePlayerController getBattlePlayerController(int idPlayer)
        {
            if (_playerCtrls.ContainsKey(idPlayer))
            {
                return _playerCtrls[idPlayer];
            }

            return null;
        }

        /// <summary>
        /// Sends each living eCamp1 player that has data and a controller toward the Vector3Pos2
        /// set at spawn; players of other camps and dead players are not moved.
        /// </summary>
        public void RunToNextWavePos()
        {
            PlayerDataManager playerMgr = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            foreach (KeyValuePair<int, GameObject> it in _playerObjects)
            {
                PlayerDataBase data = playerMgr.getPlayerData(it.Key);
                if (data != null)
                {
                    if (data.UserCamp == EUserCamp.eCamp1 && !data.isDead())
                    {
                        BattlePlayerController player = getBattlePlayerController(it.Key);
                        if (player != null)
                        {
                            player.ZeroNav = true;
                            player.runToTargetPosition(player.Vector3Pos2, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls the same players that RunToNextWavePos moves and returns true once each of them
        /// reports IsArrivePos2. A living eCamp1 player without a controller is skipped rather than
        /// counted as not arrived, and with no such players at all the result is true.
        /// </summary>
        public bool IsAllArriveNextWavePos()
        {
            bool res = true;
            PlayerDataManager playerMgr = Singleton<Battle3DManager>.getInstance().PlayerDataMgr;
            foreach (KeyValuePair<int, GameObject> it in _playerObjects)
            {
                PlayerDataBase data = playerMgr.getPlayerData(it.Key);
                if (data != null)
                {
                    if (data.UserCamp == EUserCamp.eCamp1 && !data.isDead())
                    {
                        BattlePlayerController player = getBattlePlayerController(it.Key);
                        if ((player != null) && (!player.IsArrivePos2()))
                        {
                            res = false;
                        }
                    }
                }
            }
            return res;
        }
        

        public void initialize()
        {

        }

        public void updateData()
        {

        }

        /// <summary>
        /// Forgets every entry, including the locks, without destroying the GameObjects themselves.
        /// </summary>
        public void clear()
        {
            _playerObjects.Clear();
            _playerCtrls.Clear();
            _lockTargets.Clear();
        }
    }
}
