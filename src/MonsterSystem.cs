/*
 * Creates, animates, moves and removes 2D battle monsters that the manager keeps in
 * _dicMonsterObject, keyed by a unique id. CreateMonster builds a MonsterComponent either from a
 * cached prefab or from an asynchronously loaded asset. It fills the cemian and zhengmian
 * DragonBones armature slots, or uses a PListMono frame sequence, then finishes in
 * OnMonsterCreateCallback. Each frame, Update first removes monsters queued by DestroyMoster. It
 * then counts down spawn delays and drives each monster's status through SetForwardByIndex and
 * SetToPointByIndex along the 1-based paths in _pathList, and finally reorders siblings by
 * distance travelled. SetRootCanvas must run before any monster is created or turned, because its
 * sortingOrder is copied onto every armature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UI.Controller;

/// <summary>
/// Holds no monster data of its own: all monster state lives in the manager's dictionaries and path
/// list, and this class keeps only scratch fields, the removal queue and the canvas reference.
/// </summary>
internal class MonsterSystem : BaseSystem
{
    /// <summary>
    /// Scratch reference shared by Update, ClearMonster and the sort swap. SetToPointByIndex also
    /// reads it in its loop branch; when reached from Update's loop, it holds the same monster that
    /// was passed as mc.
    /// </summary>
    MonsterComponent tempMc;
    int tempIndex1;
    int tempIndex2;
    int tempCount;
    /// <summary>
    /// Rebuilt on every Update from each monster that reaches the end of the loop body, then sorted
    /// to set sibling order.
    /// </summary>
    List<MonsterComponent> tempList = new List<MonsterComponent>();
    /// <summary>
    /// Ids waiting for removal. DestroyMoster only appends here, and Update or ClearMonster drain
    /// the list, so _dicMonsterObject is not changed while it is being enumerated.
    /// </summary>
    List<int> toDestroyMonster = new List<int>();
    /// <summary>
    /// Its sortingOrder is copied onto every armature that this class creates or reuses.
    /// </summary>
    Canvas rootCanvas;

    public MonsterSystem(Battle2DManager manager) : base(manager) { }

    /// <summary>
    /// Must be called before CreateMonster, SetForwardByIndex, PlayMonsterRelife or PlayMonsterDie
    /// can build or sort an armature, since all of them read rootCanvas.sortingOrder.
    /// </summary>
    public void SetRootCanvas(Canvas can)
    {
        rootCanvas = can;
    }

    /// <summary>
    /// Removes every monster at once in two passes: first each id is queued through DestroyMoster
    /// while the dictionary is enumerated, then each queued id is destroyed and removed.
    /// </summary>
    public void ClearMonster()
    {
        var tempMos = manager._dicMonsterObject.GetEnumerator();
        // Bounding the loop by Count and calling MoveNext each time visits each entry once, like a
        // foreach.
        for(int i= 0; i < manager._dicMonsterObject.Count; i++)
        {
            if (tempMos.MoveNext())
            {
                tempMc = tempMos.Current.Value;
                DestroyMoster(tempMc.MonsterId);
            }
        }
        // This pass runs after enumeration has finished, so removing entries cannot disturb the
        // enumerator. Ids queued earlier by DestroyMoster and not yet handled by Update are
        // drained here as well.
        tempCount = toDestroyMonster.Count;
        for(int i = 0; i < tempCount; i++)
        {
            // A targetMonsterId of 0 means no target, so the id is reset when its monster is
            // removed and the manager no longer points at a missing entry.
            if(manager.targetMonsterId != 0 && manager.targetMonsterId == toDestroyMonster[i])
            {
                manager.targetMonsterId = 0;
            }
            manager._dicMonsterObject[toDestroyMonster[i]].Destroy();
            manager._dicMonsterObject.Remove(toDestroyMonster[i]);
        }
        toDestroyMonster.Clear();
    }
    
    /// <summary>
    /// Only queues the id; the Destroy call and the dictionary removal happen at the start of the
    /// next Update, or in ClearMonster. Unknown ids are ignored, and repeated calls for the same id
    /// queue it only once.
    /// </summary>
    public void DestroyMoster(int monsterId)
    {
        if (manager._dicMonsterObject.ContainsKey(monsterId))
        {
            if(!toDestroyMonster.Contains(monsterId))
                toDestroyMonster.Add(monsterId);
        }
    }

    /// <summary>
    /// Plays chongzu once, with the view chosen by facing: left or right uses the cemian armature,
    /// down uses zhengmian, and any other facing does nothing. Frame-sequence monsters (pList set)
    /// switch instead to the non-looping cemian_chongzu_ or zhengmian_chongzu_ sequence.
    /// </summary>
    public void PlayMonsterRelife(int monsterId)
    {
        if (manager._dicMonsterObject.ContainsKey(monsterId))
        {
            MonsterComponent mc = manager._dicMonsterObject[monsterId];
            if(mc.forward == Vector3.left || mc.forward == Vector3.right)
            {
                if (mc.pList == null)
                {
                    // The cemian armature is built on first use with the same parenting, scale and
                    // sort order as in CreateMonster. The zhengmian view is hidden so that only
                    // one view shows.
                    if(mc.model_c == null)
                    {
                        mc.model_c = UnityFactory.factory.BuildArmatureComponent("cemian", mc.modelId.ToString(), "", "", null, false);
                        mc.model_c.name = "cemian";
                        UtilTools.SetLayerRecursive(mc.model_c.gameObject, 5);
                        mc.model_c.transform.SetParent(mc.monsterObj.transform);
                        mc.model_c.transform.localScale = new Vector3(100, 100, 100);
                        mc.model_c.transform.localPosition = new Vector3(0, 0, 0);

                        mc.model_c.sortingMode = SortingMode.SortByOrder;
                        mc.model_c.sortingOrder = rootCanvas.sortingOrder;
                        if(mc.model_z != null)
                        {
                            mc.model_z.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mc.model_c.gameObject.SetActive(true);
                        if (mc.model_z != null)
                        {
                            mc.model_z.gameObject.SetActive(false);
                        }
                    }
                    mc.registerDBEventListener();
                    // playTimes 1 plays the animation once. With type 2 the name becomes chongzu2;
                    // afterwards a non-zero type is incremented, so the next suffixed animation on
                    // this monster uses 3.
                    PlayMosterAnimation(mc, "chongzu", mc.model_c, mc.type, 1);
                    if (mc.type != 0) mc.type++;
                }
                else
                {
                    // bLoop is cleared so the sequence plays through once, unlike the looping run
                    // sequences that SetForwardByIndex sets.
                    mc.pList.bLoop = false;
                    mc.pList.ChangepListName("cemian_chongzu_");
                }
            }
            else if(mc.forward == Vector3.down)
            {
                // The down facing follows the same steps as the side branch, applied to the
                // zhengmian armature while cemian is hidden.
                if (mc.pList == null)
                {
                    if(mc.model_z == null)
                    {
                        mc.model_z = UnityFactory.factory.BuildArmatureComponent("zhengmian", mc.modelId.ToString(), "", "", null, false);
                        mc.model_z.name = "zhengmian";
                        UtilTools.SetLayerRecursive(mc.model_z.gameObject, 5);
                        mc.model_z.transform.SetParent(mc.monsterObj.transform);
                        mc.model_z.transform.localScale = new Vector3(100, 100, 100);
                        mc.model_z.transform.localPosition = new Vector3(0, 0, 0);

                        mc.model_z.sortingMode = SortingMode.SortByOrder;
                        mc.model_z.sortingOrder = rootCanvas.sortingOrder;
                        if (mc.model_c != null)
                        {
                            mc.model_c.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mc.model_z.gameObject.SetActive(true);
                        if (mc.model_c != null)
                        {
                            mc.model_c.gameObject.SetActive(false);
                        }
                    }
                    mc.registerDBEventListener();
                    PlayMosterAnimation(mc, "chongzu", mc.model_z, mc.type, 1);
                    if (mc.type != 0) mc.type++;
                }
                else
                {
                    mc.pList.bLoop = false;
                    mc.pList.ChangepListName("zhengmian_chongzu_");
                }
            }
        }
    }

    /// <summary>
    /// Same structure as PlayMonsterRelife, but plays the dead animation or the cemian_die_ /
    /// zhengmian_die_ sequence. Here the frame-sequence branch also calls registerDBEventListener
    /// before switching.
    /// </summary>
    public void PlayMonsterDie(int monsterId)
    {
        if (manager._dicMonsterObject.ContainsKey(monsterId))
        {
            MonsterComponent mc = manager._dicMonsterObject[monsterId];
            if (mc.forward == Vector3.left || mc.forward == Vector3.right)
            {
                if (mc.pList == null)
                {
                    if(mc.model_c == null)
                    {
                        mc.model_c = UnityFactory.factory.BuildArmatureComponent("cemian", mc.modelId.ToString(), "", "", null, false);
                        mc.model_c.name = "cemian";
                        UtilTools.SetLayerRecursive(mc.model_c.gameObject, 5);
                        mc.model_c.transform.SetParent(mc.monsterObj.transform);
                        mc.model_c.transform.localScale = new Vector3(100, 100, 100);
                        mc.model_c.transform.localPosition = new Vector3(0, 0, 0);
                        mc.model_c.sortingMode = SortingMode.SortByOrder;
                        mc.model_c.sortingOrder = rootCanvas.sortingOrder;
                        if (mc.model_z != null)
                        {
                            mc.model_z.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mc.model_c.gameObject.SetActive(true);
                        if (mc.model_z != null)
                        {
                            mc.model_z.gameObject.SetActive(false);
                        }
                    }
                    mc.registerDBEventListener();
                    // With type 0 the name stays dead; otherwise the digits are appended, so type
                    // 1 plays dead1 and then leaves type at 2.
                    PlayMosterAnimation(mc, "dead", mc.model_c, mc.type, 1);
                    if (mc.type != 0) mc.type++;
                }
                else
                {
                    mc.pList.bLoop = false;
                    mc.registerDBEventListener();
                    mc.pList.ChangepListName("cemian_die_");
                }
            }
            else if (mc.forward == Vector3.down)
            {
                if (mc.pList == null)
                {
                    if(mc.model_z == null)
                    {
                        mc.model_z = UnityFactory.factory.BuildArmatureComponent("zhengmian", mc.modelId.ToString(), "", "", null, false);
                        mc.model_z.name = "zhengmian";
                        UtilTools.SetLayerRecursive(mc.model_z.gameObject, 5);
                        mc.model_z.transform.SetParent(mc.monsterObj.transform);
                        mc.model_z.transform.localScale = new Vector3(100, 100, 100);
                        mc.model_z.transform.localPosition = new Vector3(0, 0, 0);
                        mc.model_z.sortingMode = SortingMode.SortByOrder;
                        mc.model_z.sortingOrder = rootCanvas.sortingOrder;
                        if (mc.model_c != null)
                        {
                            mc.model_c.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        mc.model_z.gameObject.SetActive(true);
                        if (mc.model_c != null)
                        {
                            mc.model_c.gameObject.SetActive(false);
                        }
                    }
                    mc.registerDBEventListener();
                    PlayMosterAnimation(mc, "dead", mc.model_z, mc.type, 1);
                    if (mc.type != 0) mc.type++;
                }
                else
                {
                    mc.pList.bLoop = false;
                    mc.registerDBEventListener();
                    mc.pList.ChangepListName("zhengmian_die_");
                }
            }
        }
    }

    /// <summary>
    /// Builds a monster under the unique id uId. If the model's prefab is already cached in
    /// _dicModelPreload, the work is synchronous and an existing uId returns with no change.
    /// Otherwise the asset is loaded asynchronously and built in the callback. monsterId is stored
    /// as MonsterType, pathId is the 1-based path id, and delayTime is the spawn countdown that
    /// Update consumes.
    /// </summary>
    public void CreateMonster(int modelId, int monsterId, UnityEngine.Transform parent, int uId, int pathId, float delayTime, Hashtable hash)
    {
        MonsterComponent monster = null;
        if (manager._dicModelPreload.ContainsKey(modelId))
        {
            if (manager._dicMonsterObject.ContainsKey(uId))
            {
                return;
            }
            monster = new MonsterComponent();
            // Each monster gets its own instance of the cached prefab, named after its uId.
            monster.monsterObj = UnityEngine.Object.Instantiate(manager._dicModelPreload[modelId]);
            monster.monsterObj.name = uId.ToString();
            monster.createDelayTime = delayTime;
            monster.PathId = pathId;
            monster.MonsterType = monsterId;
            monster.MonsterId = uId;
            monster.modelId = modelId;
            // Status starts at NULL, which Update's status switch ignores. The monster only starts
            // moving once the spawn countdown calls SetForwardByIndex, which sets Move.
            monster.status = MonsterStatus.MonsterStatus_NULL;
            monster.parentTr = parent;

            // The prefab decides how the monster is rendered. With neither a cemian nor a
            // zhengmian child, it is a frame-sequence monster driven by the PListMono on its model
            // child; otherwise both armature slots are filled.
            var cemian = monster.monsterObj.transform.Find("cemian");
            var zhengmian = monster.monsterObj.transform.Find("zhengmian");
            if (cemian == null && zhengmian == null)
            {
                monster.pList = monster.monsterObj.transform.Find("model").GetComponent<PListMono>();
            }
            else
            {
                // An armature already in the prefab is reused as it is and only receives the
                // canvas sort order.
                if(cemian != null)
                {
                    monster.model_c = cemian.GetComponent<UnityArmatureComponent>();
                    monster.model_c.sortingMode = SortingMode.SortByOrder;
                    monster.model_c.sortingOrder = rootCanvas.sortingOrder;
                }
                else
                {
                    // A missing view is built from DragonBones data for this model id, placed
                    // first among the children and hidden, and SetForwardByIndex later shows
                    // whichever view matches the facing. If the factory returns null, the slot
                    // stays null and is built on first use instead.
                    monster.model_c = UnityFactory.factory.BuildArmatureComponent("cemian", monster.modelId.ToString(), "", "", null, false);
                    if(monster.model_c != null)
                    {
                        monster.model_c.name = "cemian";
                        UtilTools.SetLayerRecursive(monster.model_c.gameObject, 5);
                        monster.model_c.transform.SetParent(monster.monsterObj.transform);
                        monster.model_c.transform.SetAsFirstSibling();
                        monster.model_c.transform.localScale = new Vector3(100, 100, 100);
                        monster.model_c.transform.localPosition = new Vector3(0, 0, 0);
                        monster.model_c.sortingMode = SortingMode.SortByOrder;
                        monster.model_c.sortingOrder = rootCanvas.sortingOrder;
                        monster.model_c.gameObject.SetActive(false);
                    }
                }
                if(zhengmian != null)
                {
                    monster.model_z = zhengmian.GetComponent<UnityArmatureComponent>();
                    monster.model_z.sortingMode = SortingMode.SortByOrder;
                    monster.model_z.sortingOrder = rootCanvas.sortingOrder;
                }
                else
                {
                    monster.model_z = UnityFactory.factory.BuildArmatureComponent("zhengmian", monster.modelId.ToString(), "", "", null, false);
                    if(monster.model_z != null)
                    {
                        monster.model_z.name = "zhengmian";
                        UtilTools.SetLayerRecursive(monster.model_z.gameObject, 5);
                        monster.model_z.transform.SetParent(monster.monsterObj.transform);
                        monster.model_z.transform.SetAsFirstSibling();
                        monster.model_z.transform.localScale = new Vector3(100, 100, 100);
                        monster.model_z.transform.localPosition = new Vector3(0, 0, 0);
                        monster.model_z.sortingMode = SortingMode.SortByOrder;
                        monster.model_z.sortingOrder = rootCanvas.sortingOrder;
                        monster.model_z.gameObject.SetActive(false);
                    }
                }
            }
            // Registered before OnMonsterCreateCallback runs, so the monster is already in the
            // dictionary when the manager's creation callback fires.
            manager._dicMonsterObject[uId] = monster;
            OnMonsterCreateCallback(monster, parent);
        }
        else
        {
            // For a model that is not preloaded, the asset path comes from the manager and the
            // rest of the work waits for the asynchronous load.
            string heroModel = manager.GetModelPath(modelId.ToString());
            asset.AssetManager.getInstance().loadAssetAsync(heroModel, delegate
            {
                // If the battle was quit during the load, the callback does nothing and no monster
                // is created.
                if (!manager._bQuitBattle)
                {
                    asset.AssetManager.getInstance().minusAssetbundleRefCount(heroModel, 1);
                    GameObject temp = (GameObject)asset.AssetManager.getInstance().getAsset(heroModel, true);
                    monster = new MonsterComponent();
                    // A failed load logs the model id and falls back to model 35025. That model is
                    // taken from the cache when it is preloaded; otherwise CreateMonster is called
                    // again with that id, which loads it the same way, and this attempt ends.
                    if (temp == null)
                    {
                        UnityEngine.Debug.LogError("怪物模型为空,ID=" + modelId);
                        modelId = 35025;
                        if (manager._dicModelPreload.ContainsKey(modelId))
                        {
                            temp = manager._dicModelPreload[modelId];
                        }
                        else
                        {
                            CreateMonster(modelId, monsterId, parent, uId, pathId, delayTime, hash);
                            return;
                        }
                    }
                    else
                    {
                        // Caching the loaded prefab makes later monsters of this model take the
                        // synchronous path.
                        manager._dicModelPreload[modelId] = temp;
                    }
                    // From here the build matches the synchronous path, except that the identity
                    // fields are set after the armatures; modelId may now be the fallback id.
                    monster.monsterObj = GameObject.Instantiate(temp);
                    monster.monsterObj.name = uId.ToString();
                    monster.createDelayTime = delayTime;

                    var cemian = monster.monsterObj.transform.Find("cemian");
                    var zhengmian = monster.monsterObj.transform.Find("zhengmian");
                    if (cemian == null && zhengmian == null)
                    {
                        monster.pList = monster.monsterObj.transform.Find("model").GetComponent<PListMono>();
                    }
                    else
                    {
                        if (cemian != null)
                        {
                            monster.model_c = cemian.GetComponent<UnityArmatureComponent>();
                            monster.model_c.sortingMode = SortingMode.SortByOrder;
                            monster.model_c.sortingOrder = rootCanvas.sortingOrder;
                        }
                        else
                        {
                            monster.model_c = UnityFactory.factory.BuildArmatureComponent("cemian", modelId.ToString(), "", "", null, false);
                            if(monster.model_c != null)
                            {
                                monster.model_c.name = "cemian";
                                UtilTools.SetLayerRecursive(monster.model_c.gameObject, 5);
                                monster.model_c.transform.SetParent(monster.monsterObj.transform);
                                monster.model_c.transform.SetAsFirstSibling();
                                monster.model_c.transform.localScale = new Vector3(100, 100, 100);
                                monster.model_c.transform.localPosition = new Vector3(0, 0, 0);
                                monster.model_c.gameObject.SetActive(false);
                                monster.model_c.sortingMode = SortingMode.SortByOrder;
                                monster.model_c.sortingOrder = rootCanvas.sortingOrder;
                            }
                        }
                        if (zhengmian != null)
                        {
                            monster.model_z = zhengmian.GetComponent<UnityArmatureComponent>();
                            monster.model_z.sortingMode = SortingMode.SortByOrder;
                            monster.model_z.sortingOrder = rootCanvas.sortingOrder;
                        }
                        else
                        {
                            monster.model_z = UnityFactory.factory.BuildArmatureComponent("zhengmian", modelId.ToString(), "", "", null, false);
                            if(monster.model_z != null)
                            {
                                monster.model_z.name = "zhengmian";
                                UtilTools.SetLayerRecursive(monster.model_z.gameObject, 5);
                                monster.model_z.transform.SetParent(monster.monsterObj.transform);
                                monster.model_z.transform.SetAsFirstSibling();
                                monster.model_z.transform.localScale = new Vector3(100, 100, 100);
                                monster.model_z.transform.localPosition = new Vector3(0, 0, 0);
                                monster.model_z.gameObject.SetActive(false);
                                monster.model_z.sortingMode = SortingMode.SortByOrder;
                                monster.model_z.sortingOrder = rootCanvas.sortingOrder;
                            }
                        }
                    }
                    monster.PathId = pathId;
                    monster.MonsterType = monsterId;
                    monster.modelId = modelId;
                    monster.MonsterId = uId;
                    monster.status = MonsterStatus.MonsterStatus_NULL;
                    monster.parentTr = parent;
                    manager._dicMonsterObject[uId] = monster;
                    OnMonsterCreateCallback(monster, parent);
                }
            });
        }
    }

    /// <summary>
    /// Final creation step for both paths. A positive createDelayTime hides the monster until
    /// Update's countdown reveals it; otherwise the Lua side is notified straight away.
    /// </summary>
    public void OnMonsterCreateCallback(MonsterComponent monsterComponent, UnityEngine.Transform parent)
    {
        if (monsterComponent.createDelayTime > 0)
        {
            monsterComponent.monsterObj.gameObject.SetActive(false);
        }
        else
        {
            // A delay of exactly 0 also passes Update's >= 0 check once, so on that frame the
            // reveal steps run as well, including this same Lua call.
            UIManager.CallLuaFuncParam("Battle2DWin:CreateDelayShowMonster", monsterComponent.MonsterId.ToString(), monsterComponent.MonsterType);
        }

        monsterComponent.monsterObj.transform.SetParent(parent);
        // A new monster goes first among its siblings until the next Update reorders siblings by
        // passDis.
        monsterComponent.monsterObj.transform.SetAsFirstSibling();
        // Base scale is 2. SetForwardByIndex keeps this magnitude and only flips the sign of x.
        monsterComponent.monsterObj.transform.localScale = new Vector3(2, 2, 2);

        if (manager.onMonsterCreateCallBack != null)
            manager.onMonsterCreateCallBack.Invoke(monsterComponent.MonsterId, monsterComponent.monsterObj);
    }


    /// <summary>
    /// Snaps a monster onto a point of its own path, with z set to 0. PathId is 1-based, so PathId
    /// 1 reads _pathList[0]; both the path and the point index must be in range, since neither is
    /// checked here.
    /// </summary>
    public void SetMonsterPositionByIndex(int monsterId, int index)
    {
        if (manager._dicMonsterObject.ContainsKey(monsterId))
        {
            int pathIndex = manager._dicMonsterObject[monsterId].PathId - 1;
            manager._dicMonsterObject[monsterId].monsterObj.transform.localPosition = new Vector3(manager._pathList[pathIndex]._pointList[index].x,
                                                                                            manager._pathList[pathIndex]._pointList[index].y, 0);
        }
    }

    /// <summary>
    /// Sets mc.toPosition to the given point of a 1-based path. A pathId above the path count is
    /// clamped to the last path, and a pathId of 0 or less does nothing. When index runs past the
    /// end, a path with LoopIndex &gt;= 0 wraps; a path without one sets Stop.
    /// </summary>
    public void SetToPointByIndex(int pathId, int index, MonsterComponent mc)
    {
        if (pathId > manager._pathList.Count)
        {
            pathId = manager._pathList.Count;
        }
        if (pathId <= manager._pathList.Count && pathId > 0)
        {
            pathId -= 1;
            if (index < manager._pathList[pathId]._pointList.Count && index >= 0)
            {
                // The two-argument Vector3 constructor leaves z at 0.
                mc.toPosition = new Vector3(manager._pathList[pathId]._pointList[index].x, manager._pathList[pathId]._pointList[index].y);
            }
            else
            {
                // Example wrap: with 5 points and LoopIndex 2, asking for index 5 sets nowIndex to
                // 2, turns the monster for point 2, aims it at point 3 and places it on point 2.
                if (manager._pathList[pathId].LoopIndex >= 0)
                {
                    mc.nowIndex = manager._pathList[pathId].LoopIndex;
                    // pathId was decremented above, so adding 1 turns it back into the 1-based id
                    // that both methods expect.
                    SetForwardByIndex(pathId + 1, mc.nowIndex, mc, false, false);
                    SetToPointByIndex(pathId + 1, mc.nowIndex + 1, mc);
                    mc.monsterObj.transform.localPosition = new Vector3(manager._pathList[pathId]._pointList[mc.nowIndex].x, manager._pathList[pathId]._pointList[mc.nowIndex].y, 0);

                    // After a wrap the callback receives code 888, distinct from the 0 sent when a
                    // monster stops. passDis is reset, so the looped monster sorts as if it had
                    // travelled nothing.
                    if (manager.onMonsterMoveOverCallBack != null)
                    {
                        tempMc.passDis = 0;
                        manager.onMonsterMoveOverCallBack.Invoke(tempMc.MonsterId, tempMc.monsterObj, 888);
                    }
                }
                else
                {
                    // Update acts on Stop later in the same pass, after its status switch.
                    mc.status = MonsterStatus.MonsterStatus_Stop;
                }
            }
        }
    }

    /// <summary>
    /// Builds the played name from animationName plus the type number, records it in
    /// PlayAnimationName and plays it on the given armature. Type 0 means no suffix; for example
    /// run with type 2 plays run2. playTimes defaults to -1 for run, while relife and die pass 1.
    /// </summary>
    public void PlayMosterAnimation(MonsterComponent mc, string animationName, UnityArmatureComponent uc, int type, int playTimes = -1)
    {
        if (type == 0)
        {
            mc.PlayAnimationName = animationName;
        }
        else
        {
            mc.PlayAnimationName = BetterString.Builder(animationName, type.ToString());
        }
        uc.animation.Play(mc.PlayAnimationName, playTimes);
    }

    /// <summary>
    /// Turns a monster to the facing stored on a point of its 1-based path and shows the matching
    /// view, building that armature if needed. An out-of-range index leaves everything unchanged. A
    /// pathId above the count is clamped to the last path, as in SetToPointByIndex.
    /// </summary>
    public void SetForwardByIndex(int pathId, int index, MonsterComponent mc, bool bStart = false, bool bBossShow = false)
    {
        if (pathId > manager._pathList.Count)
        {
            pathId = manager._pathList.Count;
        }
        if (pathId <= manager._pathList.Count && pathId > 0)
        {
            pathId -= 1;
            if (index < manager._pathList[pathId]._pointList.Count && index >= 0)
            {
                if (bStart)
                {
                    // The HP bar and both center points move by the same offset as the body so
                    // they stay attached, but only when hpObj exists. The offset is taken from the
                    // old body position, so this must run before the body is moved. For example, a
                    // body at (10, 0) with target (40, 20) adds (30, 20) to each.
                    if (mc.hpObj != null)
                    {
                        var targetPos = new Vector3(manager._pathList[pathId]._pointList[index].x, manager._pathList[pathId]._pointList[index].y);
                        mc.hpObj.transform.localPosition += (targetPos - mc.monsterObj.transform.localPosition);
                        mc.centerPos1 += (targetPos - mc.monsterObj.transform.localPosition);
                        mc.centerPos2 += (targetPos - mc.monsterObj.transform.localPosition);
                    }
                    mc.monsterObj.transform.localPosition = new Vector3(manager._pathList[pathId]._pointList[index].x,
                                                                 manager._pathList[pathId]._pointList[index].y);
                }
                
                // bBossShow ignores the path's facing and faces down, so the zhengmian view is
                // used.
                if (bBossShow) mc.forward = Vector3.down;
                else mc.forward = manager._pathList[pathId]._pointList[index].forward;

                // An up facing, or any other value, skips the view switch and keeps the current
                // view, but status still becomes Move.
                if(mc.forward == Vector3.left || mc.forward == Vector3.right)
                {
                    if (mc.pList == null)
                    {
                        if(mc.model_c == null)
                        {
                            mc.model_c = UnityFactory.factory.BuildArmatureComponent("cemian", mc.modelId.ToString(), "", "", null, false);
                            mc.model_c.name = "cemian";
                            UtilTools.SetLayerRecursive(mc.model_c.gameObject, 5);
                            mc.model_c.transform.SetParent(mc.monsterObj.transform);
                            mc.model_c.transform.SetAsFirstSibling();
                            mc.model_c.transform.localScale = new Vector3(100, 100, 100);
                            mc.model_c.transform.localPosition = new Vector3(0, 0, 0);
                            
                            mc.model_c.sortingMode = SortingMode.SortByOrder;
                            mc.model_c.sortingOrder = rootCanvas.sortingOrder;
                            if (mc.model_z != null)
                            {
                                mc.model_z.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            mc.model_c.gameObject.SetActive(true);
                            if (mc.model_z != null)
                            {
                                mc.model_z.gameObject.SetActive(false);
                            }
                        }
                        // Mirrors the body by facing: x becomes |x| * forward.x * -1. With the
                        // base scale of 2, left (x = -1) gives 2 and right (x = 1) gives -2.
                        mc.monsterObj.transform.localScale = new Vector3(Mathf.Abs(mc.monsterObj.transform.localScale.x) * mc.forward.x * -1, mc.monsterObj.transform.localScale.y, mc.monsterObj.transform.localScale.z);

                        // A Died monster still turns and switches view but keeps its current
                        // animation.
                        if (mc.status != MonsterStatus.MonsterStatus_Died)
                        {
                            PlayMosterAnimation(mc, "run", mc.model_c, mc.type);
                        }
                    }
                    else
                    {
                        // Frame-sequence monsters loop the run sequence, unlike the one-shot
                        // relife and die sequences.
                        mc.pList.bLoop = true;
                        mc.pList.ChangepListName("cemian_run_");
                        mc.monsterObj.transform.localScale = new Vector3(Mathf.Abs(mc.monsterObj.transform.localScale.x) * mc.forward.x * -1, mc.monsterObj.transform.localScale.y, mc.monsterObj.transform.localScale.z);
                    }
                }
                else if(mc.forward == Vector3.down)
                {
                    if (mc.pList == null)
                    {
                        if (mc.model_z == null)
                        {
                            mc.model_z = UnityFactory.factory.BuildArmatureComponent("zhengmian", mc.modelId.ToString(), "", "", null, false);
                            mc.model_z.name = "zhengmian";
                            UtilTools.SetLayerRecursive(mc.model_z.gameObject, 5);
                            mc.model_z.transform.SetParent(mc.monsterObj.transform);
                            mc.model_z.transform.SetAsFirstSibling();
                            mc.model_z.transform.localScale = new Vector3(100, 100, 100);
                            mc.model_z.transform.localPosition = new Vector3(0, 0, 0);
                            
                            mc.model_z.sortingMode = SortingMode.SortByOrder;
                            mc.model_z.sortingOrder = rootCanvas.sortingOrder;
                            if (mc.model_c != null)
                            {
                                mc.model_c.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            mc.model_z.gameObject.SetActive(true);
                            if (mc.model_c != null)
                            {
                                mc.model_c.gameObject.SetActive(false);
                            }
                        }
                        // Facing down always uses a positive x scale, undoing any mirror left by a
                        // side facing.
                        mc.monsterObj.transform.localScale = new Vector3(Mathf.Abs(mc.monsterObj.transform.localScale.x), mc.monsterObj.transform.localScale.y, mc.monsterObj.transform.localScale.z);
                        if (mc.status != MonsterStatus.MonsterStatus_Died)
                        {
                            PlayMosterAnimation(mc, "run", mc.model_z, mc.type);
                        }
                    }
                    else
                    {
                        mc.pList.bLoop = true;
                        mc.pList.ChangepListName("zhengmian_run_");
                        mc.monsterObj.transform.localScale = new Vector3(Mathf.Abs(mc.monsterObj.transform.localScale.x), mc.monsterObj.transform.localScale.y, mc.monsterObj.transform.localScale.z);
                    }
                }
                // Set for any in-range index whatever the previous status, Died included.
                mc.status = MonsterStatus.MonsterStatus_Move;
            }
        }
    }
    /// <summary>
    /// Per-frame driver in three stages: drain the removal queue, process each monster, then
    /// reorder siblings by passDis.
    /// </summary>
    public void Update(float deltaTime)
    {
        // Queued removals run before enumeration starts, so monsters removed since the last frame
        // are not processed.
        tempCount = toDestroyMonster.Count;
        for(int i = 0; i < tempCount; i++)
        {
            if (manager.targetMonsterId != 0 && manager.targetMonsterId == toDestroyMonster[i])
            {
                manager.targetMonsterId = 0;
            }
            manager._dicMonsterObject[toDestroyMonster[i]].Destroy();
            manager._dicMonsterObject.Remove(toDestroyMonster[i]);
        }
        toDestroyMonster.Clear();
        
        var tempMos = manager._dicMonsterObject.GetEnumerator();
        tempList.Clear();
        for (int i = 0; i < manager._dicMonsterObject.Count; i++)
        {
            if(tempMos.MoveNext())
            {
                tempMc = tempMos.Current.Value;

                // Spawn countdown: a monster with createDelayTime >= 0 is still waiting. When the
                // value drops below 0, the monster is revealed, snapped onto point 0 of its path
                // and aimed at point 1. For example, a 0.5 delay with 0.3 frames reveals on the
                // second frame (0.2, then -0.1).
                if (tempMc.createDelayTime >= 0f)
                {
                    tempMc.createDelayTime -= deltaTime;
                    if (tempMc.createDelayTime < 0)
                    {
                        UIManager.CallLuaFuncParam("Battle2DWin:CreateDelayShowMonster", tempMc.MonsterId.ToString(), tempMc.MonsterType);
                        tempMc.monsterObj.gameObject.SetActive(true);
                        tempMc.nowIndex = 0;
                        SetForwardByIndex(tempMc.PathId, 0, tempMc,true);
                        SetToPointByIndex(tempMc.PathId, 1, tempMc);
                    }
                }
                else
                {
                    // The target icon and the talk bubble follow their monster every frame. Over
                    // armature monsters they get a 30-unit upward local offset; over
                    // frame-sequence monsters they sit exactly on the body.
                    if (manager.targetMonsterId == tempMc.MonsterId && manager.targetIcon != null)
                    {
                        manager.targetIcon.transform.position = tempMc.monsterObj.transform.position;
                        if(tempMc.pList == null)
                        {
                            manager.targetIcon.transform.localPosition = new Vector3(manager.targetIcon.transform.localPosition.x, manager.targetIcon.transform.localPosition.y + 30, 0);
                        }
                    }
                    if(manager.talkMonsterId == tempMc.MonsterId && manager.talkObj != null)
                    {
                        manager.talkObj.transform.position = tempMc.monsterObj.transform.position;
                        if (tempMc.pList == null)
                        {
                            manager.talkObj.transform.localPosition = new Vector3(manager.talkObj.transform.localPosition.x, manager.talkObj.transform.localPosition.y + 30, 0);
                        }
                    }
                    // Frozen monsters still carry the icons, but the continue skips all status
                    // handling and their addition to tempList, so they are left out of the sibling
                    // reorder.
                    if (tempMc.bFreeze) continue;
                    // Relift re-applies the facing at the current index, which sets Move, so the
                    // switch below moves the monster in this same frame.
                    if (tempMc.status == MonsterStatus.MonsterStatus_Relift)
                    {
                        SetForwardByIndex(tempMc.PathId, tempMc.nowIndex,tempMc);
                    }
                    // rebirth restarts the path: the monster is snapped to point 0 facing down and
                    // aimed at point 1. Status is then set to NULL after SetForwardByIndex set
                    // Move, so the switch does nothing and the monster stands until its status
                    // changes.
                    if (tempMc.status == MonsterStatus.MonsterStatus_rebirth)
                    {
                        tempMc.nowIndex = 0;
                        tempMc.monsterObj.gameObject.SetActive(true);
                        SetForwardByIndex(tempMc.PathId, 0, tempMc,true,true);
                        SetToPointByIndex(tempMc.PathId, 1, tempMc);
                        tempMc.status = MonsterStatus.MonsterStatus_NULL;
                       manager.PlayMonsterAnimation(tempMc.MonsterId, "stand", -1);
                    }
                    // Move steps toward toPosition through MoveForward. Come and Back advance to
                    // the next point and target the one after it; Back also snaps the body and HP
                    // bar onto the point.
                    switch (tempMc.status)
                    {
                        case MonsterStatus.MonsterStatus_Move:
                            tempMc.MoveForward(deltaTime);
                            break;
                        case MonsterStatus.MonsterStatus_Come:
                            tempMc.nowIndex++;
                            SetForwardByIndex(tempMc.PathId, tempMc.nowIndex, tempMc);
                            SetToPointByIndex(tempMc.PathId, tempMc.nowIndex + 1, tempMc);
                            break;
                        case MonsterStatus.MonsterStatus_Back:
                            tempMc.nowIndex++;
                            SetForwardByIndex(tempMc.PathId, tempMc.nowIndex, tempMc, true);
                            SetToPointByIndex(tempMc.PathId, tempMc.nowIndex + 1, tempMc);
                            break;
                    }
                    // Stop can have been set by SetToPointByIndex in the switch just above. The
                    // monster, its HP bar, the target icon and the talk bubble are hidden, and it
                    // is marked Del; its entry stays in the dictionary until DestroyMoster queues
                    // it.
                    if (tempMc.status == MonsterStatus.MonsterStatus_Stop)
                    {
                        if (manager.targetMonsterId == tempMc.MonsterId && manager.targetIcon != null)
                        {
                            manager.targetIcon.gameObject.SetActive(false);
                            manager.targetMonsterId = 0;
                        }
                        if (manager.talkMonsterId == tempMc.MonsterId && manager.talkObj != null)
                        {
                            manager.talkObj.gameObject.SetActive(false);
                        }
                        tempMc.monsterObj.gameObject.SetActive(false);
                        if (tempMc.hpObj != null)
                        {
                            tempMc.hpObj.gameObject.SetActive(false);
                        }
                        tempMc.status = MonsterStatus.MonsterStatus_Del;
                        // Code 0 reports reaching the end of a path without a loop.
                        if (manager.onMonsterMoveOverCallBack != null)
                            manager.onMonsterMoveOverCallBack.Invoke(tempMc.MonsterId, tempMc.monsterObj, 0);
                    }
                }
                tempList.Add(tempMos.Current.Value);
            }
        }
        // Each outer step swaps whenever OnMonsterSort returns -1, so tempList[i] ends with the
        // largest remaining passDis, which gives descending order. For example, passDis 5, 9, 2
        // becomes 9, 5, 2.
        if(tempList.Count > 1)
        {
            for(int i = 0; i < tempList.Count; i++)
            {
                for(int j = i + 1; j < tempList.Count; j++)
                {
                    if(OnMonsterSort(tempList[i],tempList[j]) == -1)
                    {
                        tempMc = tempList[j];
                        tempList[j] = tempList[i];
                        tempList[i] = tempMc;
                    }
                }
            }
            // Each monster's sibling index within its parent is set to its place in the sorted
            // list, so the monster furthest along gets index 0.
            for (int j = 0; j < tempList.Count; j++)
            {
                tempList[j].monsterObj.transform.SetSiblingIndex(j);
            }
        }
    }

    /// <summary>
    /// Comparison for the sort above: 1 when a has a larger passDis, and -1 when it is smaller or
    /// equal.
    /// </summary>
    int OnMonsterSort(MonsterComponent a, MonsterComponent b)
    {
        if (a.passDis > b.passDis)
        {
            return 1;
        }
        else if (a.passDis <= b.passDis)
        {
            return -1;
        }
        return 0;
    }
}
