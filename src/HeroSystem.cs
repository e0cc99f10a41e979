/*
 * Runs the 2D heroes of a battle. It creates hero instances from preloaded or asynchronously
 * loaded prefabs and routes their DragonBones animation events back by instance id. Each frame it
 * advances attack cooldowns, then aims and fires bullets. Shared state lives in the manager's
 * dictionaries of heroes, bullets, monsters and preloaded models; this class keeps only scratch
 * fields, such as tempHero, which carries the current hero from Update into GetFireForward. Heroes
 * with towerId 109 to 150 turn their tower toward a pressed pointer or the manager's target
 * monster and fire at once. Other heroes choose an in-range monster and begin an attack, and the
 * attack animation's "fire" frame event and completion event later launch the bullet and end the
 * attack.
 */
using System;
using System.Collections.Generic;
using asset;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Utils;

class HeroSystem : BaseSystem
{
    /// <summary>
    /// Scratch distance from a monster's local position to the hero's centerPos, compared with that
    /// hero's own range.
    /// </summary>
    private float range;
    /// <summary>
    /// The hero being processed. GetFireForward reads it instead of taking a parameter, so callers
    /// must set it first.
    /// </summary>
    private HeroComponent tempHero;
    private MonsterComponent tempMc;
    /// <summary>
    /// First holds fire point 0, used as the reference direction, then the fire point chosen from
    /// the angle bucket.
    /// </summary>
    private GameObject tempFirePos;
    /// <summary>
    /// fireAngel is the unsigned 0 to 180 angle between the reference fire point and the monster,
    /// as seen from FirePos; tempAngel is the bullet angle derived from it and passed to
    /// FireBullet.
    /// </summary>
    private float tempAngel, fireAngel;
    /// <summary>
    /// Bucket 0 to 4 picked from fireAngel, which selects the fire point and is part of the
    /// callback code.
    /// </summary>
    private int firePosIndex;
    /// <summary>
    /// Facing value: 0 when the tower is unflipped and 5 when it is flipped. Adding firePosIndex
    /// gives onFireCallBack a code from 0 to 9.
    /// </summary>
    private int forward;
    private MonsterComponent attackTarget;
    /// <summary>
    /// _mouseWorldPos starts at Vector3.one and changes only on frames where _bPressed is set, so
    /// it keeps the last pointer position after release.
    /// </summary>
    private Vector3 bulletForward, _mouseWorldPos = Vector3.one;
    /// <summary>
    /// Angle in degrees, reused within one hero's pass first for the tower rotation and then for
    /// the bullet angle.
    /// </summary>
    private float arg;
    /// <summary>
    /// Cached by InitHero from bulletTarGo; it gives the plane onto which Update projects the
    /// pointer.
    /// </summary>
    private RectTransform rect;
    /// <summary>
    /// Public flag that is set from outside. Update clears it when mouse button 0 is released.
    /// </summary>
    public bool _bPressed;
    /// <summary>
    /// Distance from FirePos to the auto-attack target, passed as the last FireBullet argument.
    /// </summary>
    private float distance1;
    private float distance2;

    public HeroSystem(Battle2DManager manager) : base(manager)
    {
    }

    /// <summary>
    /// Builds the prefab path with the id used both as folder and as file name; for example, id
    /// "12" gives "Models2D/12/12.prefab". CreateHero uses it for async loading.
    /// </summary>
    public string GetModelPath(string id)
    {
        return BetterString.Builder("Models2D/", id, "/", id, ".prefab"); 
    }

    /// <summary>
    /// Prepares every existing hero for a new round. It clears the skill and attack flags, makes
    /// the hero ready to attack, zeroes the cooldown timer, and hides that hero's pooled bullets.
    /// </summary>
    public void InitHero()
    {
        // Walks the dictionary with an enumerator bounded by Count; the MoveNext guard stops early
        // if there are fewer entries than counted.
        var heroes = manager._dicHeroObject.GetEnumerator();
        for (int i = 0; i < manager._dicHeroObject.Count; i++)
        {
            if (heroes.MoveNext())
            {
                tempHero = heroes.Current.Value;
                tempHero.bUseSkill = false;
                tempHero.canAttack = true;
                tempHero.bInAttackAction = false;
                tempHero.passTime = 0;
                ResetBullet(tempHero.heroId);
            }
        }

        // The RectTransform is fetched only once. Later calls keep the first one, even if
        // bulletTarGo changes.
        if (manager.bulletTarGo != null && rect == null)
        {
            rect = manager.bulletTarGo.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Removes every hero. The ids are gathered first because DeleteHero removes dictionary
    /// entries, and removing them while the same dictionary is being enumerated would break the
    /// enumeration.
    /// </summary>
    public void ClearHero()
    {
        var list = new List<int>();
        var heroes = manager._dicHeroObject.GetEnumerator();
        for (int i = 0; i < manager._dicHeroObject.Count; i++)
        {
            if (heroes.MoveNext())
            {
                tempHero = heroes.Current.Value;
                list.Add(tempHero.heroId);
            }
        }

        for (int i = 0; i < list.Count; i++)
        {
            DeleteHero(list[i]);
        }
    }

    /// <summary>
    /// Destroys a hero and all of its bullets, then drops both dictionary entries. An id that is
    /// not in the hero dictionary does nothing.
    /// </summary>
    public void DeleteHero(int uId)
    {
        if (manager._dicHeroObject.ContainsKey(uId))
        {
            manager._dicHeroObject[uId].Destroy();
            manager._dicHeroObject.Remove(uId);
            if (manager._dicBulletObject.ContainsKey(uId))
            {
                for (int i = 0; i < manager._dicBulletObject[uId].Count; i++)
                {
                    manager._dicBulletObject[uId][i].Destroy();
                }
            }

            // Runs even when the hero had no bullet list; Remove then just returns false.
            manager._dicBulletObject.Remove(uId);
        }
    }

    /// <summary>
    /// Returns a hero's bullets to an idle pool instead of destroying them: status and target are
    /// zeroed and each object is deactivated so it can be fired again.
    /// </summary>
    public void ResetBullet(int uId)
    {
        if (manager._dicBulletObject.ContainsKey(uId))
        {
            for (int i = 0; i < manager._dicBulletObject[uId].Count; i++)
            {
                manager._dicBulletObject[uId][i].status = 0;
                manager._dicBulletObject[uId][i].targetId = 0;
                manager._dicBulletObject[uId][i].bulletGo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turning autoAttack off makes tower heroes fire only while the pointer is pressed, and makes
    /// other heroes wait for manager.targetMonsterId. An unknown id is ignored.
    /// </summary>
    public void SetHeroAutoAttackSwitch(int uId, bool bSwitch)
    {
        if (manager._dicHeroObject.ContainsKey(uId))
        {
            manager._dicHeroObject[uId].autoAttack = bSwitch;
        }
    }

    /// <summary>
    /// heroId is the hero type, uId is the instance key, and modelId picks the prefab. A preloaded
    /// model builds the hero immediately; otherwise the prefab is loaded asynchronously and the
    /// hero is built in the callback. A uId of 0 creates nothing, and a uId that is already present
    /// returns without change.
    /// </summary>
    public void CreateHero(int heroId, Transform parent, int uId, int modelId)
    {
        HeroComponent hero = null;
        if (manager._dicModelPreload.ContainsKey(modelId))
        {
            if (uId != 0)
            {
                if (manager._dicHeroObject.ContainsKey(uId))
                {
                    return;
                }

                hero = new HeroComponent();
                hero.heroId = uId;
                hero.modelId = modelId;
                hero.heroType = heroId;
                // Instantiates the prefab and expects an "Armature" child with a
                // UnityArmatureComponent and an EmptyImage on the root; raycasts are turned off so
                // the hero does not block UI input.
                hero.heroObj = GameObject.Instantiate(manager._dicModelPreload[modelId]);
                hero.heroObj.name = "hero2d";
                hero.model = hero.heroObj.transform.Find("Armature").GetComponent<UnityArmatureComponent>();
                hero.heroObj.GetComponent<EmptyImage>().raycastTarget = false;
                hero.heroObj.transform.SetParent(parent);
                // The listeners capture uId, so each event is looked up by instance id. If the
                // hero has been deleted meanwhile, the event is ignored.
                hero.model.AddDBEventListener(EventObject.FRAME_EVENT, (type, eventObject) => { OnHeroFireAction(type, eventObject, uId); });
                hero.model.AddDBEventListener(EventObject.COMPLETE, (type, eventObject) => { OnHeroActionComplete(type, eventObject, uId); });

                // The hero goes into the dictionary before the creation callback, so the callback
                // can already find it by uId.
                manager._dicHeroObject[uId] = hero;
                if (manager.onHeroCreateCallBack != null)
                {
                    manager.onHeroCreateCallBack(uId, hero.heroObj);
                }
            }
        }
        else
        {
            var heroModel = GetModelPath(modelId.ToString());
            // The async path; nothing is created until the load callback runs.
            AssetManager.getInstance().loadAssetAsync(heroModel, (manual, task) =>
            {
                // If the battle was quit while loading, the callback does nothing at all, and the
                // model is not cached.
                if (!manager._bQuitBattle)
                {
                    // Lowers the asset bundle's reference count by one before the asset is
                    // fetched.
                    AssetManager.getInstance().minusAssetbundleRefCount(heroModel, 1);

                    var objHero = (GameObject)AssetManager.getInstance().getAsset(heroModel, true);
                    // A failed load falls back to model id 31005, which also changes the captured
                    // modelId stored on the hero. If that model is not preloaded either, the error
                    // is logged and CreateHero is called again with 31005, which starts an async
                    // load of that model's path and ends this callback.
                    if (objHero == null)
                    {
                        modelId = 31005;
                        if (manager._dicModelPreload.ContainsKey(modelId))
                            objHero = manager._dicModelPreload[modelId];
                        else
                        {
                            Debug.LogError("英雄模型不存在,ID = " + heroId);
                            CreateHero(heroId, parent, uId, modelId);
                            return;
                        }
                    }
                    else
                    {
                        // Caches the loaded prefab, so later heroes using this model take the
                        // synchronous path.
                        manager._dicModelPreload[modelId] = objHero;
                    }

                    if (uId != 0)
                    {
                        // Checked again because another call may have created the same uId while
                        // this load was pending.
                        if (manager._dicHeroObject.ContainsKey(uId))
                        {
                            return;
                        }

                        hero = new HeroComponent();
                        hero.heroId = uId;
                        hero.modelId = modelId;
                        hero.heroType = heroId;
                        hero.heroObj = GameObject.Instantiate(objHero);
                        hero.heroObj.name = "hero2d";
                        hero.model = hero.heroObj.transform.Find("Armature").GetComponent<UnityArmatureComponent>();
                        hero.heroObj.transform.SetParent(parent);
                        hero.heroObj.GetComponent<EmptyImage>().raycastTarget = false;
                        hero.model.AddDBEventListener(EventObject.FRAME_EVENT, (type, eventObject) => { OnHeroFireAction(type, eventObject, uId); });
                        hero.model.AddDBEventListener(EventObject.COMPLETE, (type, eventObject) => { OnHeroActionComplete(type, eventObject, uId); });

                        manager._dicHeroObject[uId] = hero;
                        if (manager.onHeroCreateCallBack != null)
                        {
                            manager.onHeroCreateCallBack(uId, hero.heroObj);
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Ends an attack. When the finished animation is "attack", the hero is marked as no longer
    /// attacking, goes back to "stand", and the manager's fire-complete callback is notified.
    /// Completion of any other animation is ignored.
    /// </summary>
    private void OnHeroActionComplete(string type, EventObject eventObject, int heroId)
    {
        if (manager._dicHeroObject.ContainsKey(heroId))
        {
            if (manager._dicHeroObject[heroId].model.animation.lastAnimationName.Equals("attack"))
            {
                manager._dicHeroObject[heroId].bInAttackAction = false;
                manager._dicHeroObject[heroId].model.animation.Play("stand");
                if (manager.onFireCompleteCallBack != null)
                {
                    manager.onFireCompleteCallBack(heroId);
                }
            }
        }
    }

    /// <summary>
    /// Launches the bullet at the "fire" frame of the attack animation. It does so only while
    /// bInAttackAction is set, which GetFireForward sets and OnHeroActionComplete clears.
    /// </summary>
    private void OnHeroFireAction(string type, EventObject eventObject, int heroId)
    {
        if (manager._dicHeroObject.ContainsKey(heroId))
        {
            if (manager._dicHeroObject[heroId].model.animation.lastAnimationName.Equals("attack"))
            {
                if (manager._dicHeroObject[heroId].bInAttackAction && eventObject.name.Equals("fire"))
                {
                    manager.SetBulletToFly(heroId);
                }
            }
        }
    }

    /// <summary>
    /// Starts a non-tower attack for tempHero, using FirePos as the origin. With pos5 present, the
    /// tower is flipped toward the monster, a fire point is chosen by angle, onFireCallBack gets
    /// code forward + firePosIndex, and the bullet is prepared at that point. Without pos5, the
    /// bullet uses FirePos, angle 0 and code -1. Both paths set bInAttackAction before FireBullet.
    /// </summary>
    public void GetFireForward(int targetId, GameObject monsterObj)
    {
        if (tempHero.pos5 != null)
        {
            // A monster to the left of FirePos flips the tower with scale x -1 and sets forward to
            // 5. Towers 102 and 201 also get a local position offset that depends on which way
            // they face.
            if (tempHero.FirePos.transform.position.x > monsterObj.transform.position.x)
            {
                tempHero.towerObj.transform.localScale = new Vector3(-1, 1, 1);
                if (tempHero.towerId == 102)
                {
                    tempHero.towerObj.transform.localPosition = new Vector3(14, 36, 0);
                }
                else if (tempHero.towerId == 201)
                {
                    tempHero.towerObj.transform.localPosition = new Vector3(10.8f, 16.9f, 0);
                }

                forward = 5;
            }
            else
            {
                tempHero.towerObj.transform.localScale = new Vector3(1, 1, 1);
                if (tempHero.towerId == 102)
                {
                    tempHero.towerObj.transform.localPosition = new Vector3(8, 36, 0);
                }
                else if (tempHero.towerId == 201)
                {
                    tempHero.towerObj.transform.localPosition = new Vector3(3.6f, 16.9f, 0);
                }

                forward = 0;
            }

            tempFirePos = tempHero.GetFirePosByIndex(0);
            // Vector3.Angle is unsigned, so left and right are told apart only by forward.
            fireAngel = Vector3.Angle(tempFirePos.transform.position - tempHero.FirePos.transform.position, monsterObj.transform.position - tempHero.FirePos.transform.position);
            // Buckets end at 35, 85, 135 and 170 degrees; anything over 170 is index 4.
            if (fireAngel <= 35)
            {
                firePosIndex = 0;
            }
            else if (fireAngel <= 85)
            {
                firePosIndex = 1;
            }
            else if (fireAngel <= 135)
            {
                firePosIndex = 2;
            }
            else if (fireAngel <= 170)
            {
                firePosIndex = 3;
            }
            else
            {
                firePosIndex = 4;
            }

            // For example, fireAngel 60 gives index 1. Facing right (forward 0) it gives tempAngel
            // 30 and callback code 1; facing left it gives tempAngel 150 and code 6.
            if (forward == 0)
            {
                tempAngel = 90 - fireAngel;
            }
            else
            {
                tempAngel = 90 + fireAngel;
            }

            if (manager.onFireCallBack != null)
            {
                manager.onFireCallBack(tempHero.heroId, targetId, forward + firePosIndex);
            }

            tempFirePos = tempHero.GetFirePosByIndex(firePosIndex);
            tempHero.bInAttackAction = true;
            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempFirePos, monsterObj, targetId, tempAngel, 4, false);
        }
        else
        {
            if (manager.onFireCallBack != null)
            {
                manager.onFireCallBack(tempHero.heroId, targetId, -1);
            }

            tempHero.bInAttackAction = true;
            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.FirePos, monsterObj, targetId, 0, 4, false);
        }
    }

    /// <summary>
    /// Returns the direction's angle in the XY plane in degrees. Acos of the normalized x gives 0
    /// to 180, and the sign of y chooses between a positive and a negative result. For example,
    /// (0,1) gives 90, (-1,0) gives 180, and (0,-1) gives -90. A z component changes the
    /// normalization and so the result.
    /// </summary>
    public float GetRotation(Vector3 forward)
    {
        forward = forward.normalized;
        // Near-horizontal directions are resolved by the sign of x alone, giving 0 or 180.
        if (LocalMathf.Approximately(forward.y, 0))
        {
            if (forward.x > 0)
                return 0;

            return 180;
        }

        if (forward.y > 0)
        {
            return Mathf.Acos(forward.x)*Mathf.Rad2Deg;
        }

        return -Mathf.Acos(forward.x)*Mathf.Rad2Deg;
    }

    /// <summary>
    /// Per frame, Update first handles pointer release and tracking, then processes each hero in
    /// turn: tower aiming, cooldown, then firing or target choice. A continue inside the loop skips
    /// the rest of that hero's frame, including its cooldown.
    /// </summary>
    public void Update(float deltaTime)
    {
        var heroes = manager._dicHeroObject.GetEnumerator();
        // Release is checked first, so the frame on which the button goes up no longer moves the
        // aim marker.
        if (_bPressed && Input.GetMouseButtonUp(0))
        {
            _bPressed = false;
        }

        if (_bPressed)
        {
            // Projects the screen pointer onto the plane of rect through the UI camera and moves
            // the aim marker bulletTarGo there.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, Input.mousePosition, Scene.StartUpScene._uiCamera, out _mouseWorldPos);
            manager.bulletTarGo.transform.position = _mouseWorldPos;
        }

        for (int i = 0; i < manager._dicHeroObject.Count; i++)
        {
            if (heroes.MoveNext())
            {
                tempHero = heroes.Current.Value;
                // Tower heroes only. An inactive tower is skipped for the whole frame, so its
                // cooldown does not advance.
                if (tempHero.towerId >= 109 && tempHero.towerId <= 150)
                {
                    if (!tempHero.towerObj.activeSelf) continue;
                    // Manual aiming while pressed. arg is the angle from straight up, so 0 means
                    // directly above and 90 means level. A pointer below the tower (arg over 90)
                    // skips this hero for the frame. For example, a pointer up and to the right at
                    // 45 degrees gives a rotation of -45.
                    if (_bPressed && !tempHero.autoAttack)
                    {
                        bulletForward = (_mouseWorldPos - tempHero.towerObj.transform.position).normalized;
                        arg = Mathf.Acos(bulletForward.y) * Mathf.Rad2Deg;
                        if (arg > 90)
                            continue;
                        if (manager.bulletTarGo.transform.localPosition.x > 0)
                            tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, -arg);
                        else if (manager.bulletTarGo.transform.localPosition.x < 0)
                            tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, arg);
                        else tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                    }
                }

                // Cooldown: passTime accumulates frame time until it reaches attackSpeed. With
                // attackSpeed 0.5 at about 0.0167 s per frame, that takes about 30 frames, and any
                // excess time is discarded on reset.
                if (!tempHero.canAttack)
                {
                    tempHero.passTime += deltaTime;
                    if (tempHero.passTime >= tempHero.attackSpeed)
                    {
                        tempHero.canAttack = true;
                        tempHero.passTime = 0;
                    }
                }

                // While bUseSkill is set, the hero neither fires nor looks for a target.
                if (!tempHero.bUseSkill)
                {
                    if (tempHero.canAttack)
                    {
                        if (tempHero.towerId >= 109 && tempHero.towerId <= 150)
                        {
                            if (tempHero.autoAttack)
                            {
                                // Tower auto-attack aims only at manager.targetMonsterId, and does
                                // nothing if that monster is absent.
                                if (manager._dicMonsterObject.ContainsKey(manager.targetMonsterId))
                                {
                                    attackTarget = manager._dicMonsterObject[manager.targetMonsterId];
                                    // The tilt uses the monster's local x as the horizontal
                                    // offset. For example, a monster at local (100,100) with the
                                    // tower at (0,0) gives atan(1) = 45, and the tower is rotated
                                    // by -45. On the right side, a monster below the tower makes
                                    // arg - 90 less than -90, so this hero is skipped for the
                                    // frame; the left side uses arg + 90 the same way.
                                    arg = Mathf.Rad2Deg * Mathf.Atan((attackTarget.monsterObj.transform.localPosition.y - tempHero.towerObj.transform.localPosition.y) / (attackTarget.monsterObj.transform.localPosition.x));
                                    if (attackTarget.monsterObj.transform.localPosition.x > 0)
                                    {
                                        if (arg-90 < -90)
                                            continue;
                                        tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, arg-90);
                                    }
                                    else if (attackTarget.monsterObj.transform.localPosition.x < 0)
                                    {
                                        if (arg+90 > 90)
                                            continue;
                                        tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, arg+90);
                                    }
                                    else tempHero.towerObj.transform.localEulerAngles = new Vector3(0, 0, 0);

                                    // The bullet angle comes from world positions via GetRotation,
                                    // with 180 added when the target is below.
                                    bulletForward = attackTarget.monsterObj.transform.position - tempHero.FirePos.transform.position;
                                    arg = GetRotation(bulletForward);
                                    if (bulletForward.y < 0)
                                        arg += 180;
                                    distance1 = Vector3.Distance(attackTarget.monsterObj.transform.position, tempHero.FirePos.transform.position);
                                    // Tower 109 fires a single bullet. FireBullet's bool result
                                    // picks callback code -1 on true and 1 on false. Other towers
                                    // first ask CheckCanFireBullet, then fire three bullets from
                                    // FirePos, pos1 and pos2 at arg, arg + 10 and arg - 10.
                                    if (tempHero.towerId == 109)
                                    {
                                        if (manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.FirePos, attackTarget.monsterObj, attackTarget.MonsterId, arg, 4, false, 0, 0, distance1))
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, -1);
                                            }
                                        }
                                        else
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (manager.CheckCanFireBullet(tempHero.heroId, tempHero.bulletType))
                                        {
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.FirePos, attackTarget.monsterObj, attackTarget.MonsterId, arg, 4, false, 0, 0, distance1);
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.pos1, attackTarget.monsterObj, attackTarget.MonsterId, arg+10, 4, false, -1, 0, distance1);
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.pos2, attackTarget.monsterObj, attackTarget.MonsterId, arg-10, 4, false, 1, 0, distance1);
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, -1);
                                            }
                                        }
                                        else
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, 1);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Manual tower fire happens only while pressed. It aims at the
                                // marker bulletTarGo, with target id 0.
                                if (_bPressed)
                                {
                                    bulletForward = manager.bulletTarGo.transform.position - tempHero.FirePos.transform.position;
                                    arg = GetRotation(bulletForward);
                                    if (bulletForward.y < 0)
                                        arg += 180;
                                    if (tempHero.towerId == 109)
                                    {
                                        if (manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.FirePos, manager.bulletTarGo, 0, arg, 4, false))
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, -1);
                                            }
                                        }
                                        else
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (manager.CheckCanFireBullet(tempHero.heroId, tempHero.bulletType))
                                        {
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.FirePos, manager.bulletTarGo, 0, arg, 4, false);
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.pos1, manager.bulletTarGo, 0, arg+10, 4, false);
                                            manager.FireBullet(tempHero.heroId, tempHero.bulletType, tempHero.pos2, manager.bulletTarGo, 0, arg-10, 4, false);
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, -1);
                                            }
                                        }
                                        else
                                        {
                                            if (manager.onFireCallBack != null)
                                            {
                                                manager.onFireCallBack(tempHero.heroId, 0, 1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-tower heroes start a new attack only after the previous one has
                            // been ended by the completion event.
                            if (!tempHero.bInAttackAction)
                            {
                                if (tempHero.autoAttack)
                                {
                                    // The manager's target is preferred when it is within range;
                                    // otherwise every monster is scanned.
                                    if (manager._dicMonsterObject.ContainsKey(manager.targetMonsterId))
                                    {
                                        attackTarget = manager._dicMonsterObject[manager.targetMonsterId];
                                        range = Vector3.Distance(attackTarget.monsterObj.transform.localPosition, tempHero.centerPos);
                                        if (range <= tempHero.range)
                                        {
                                            GetFireForward(attackTarget.MonsterId, attackTarget.monsterObj);
                                        }
                                        else
                                        {
                                            attackTarget = null;
                                            var mcs = manager._dicMonsterObject.GetEnumerator();
                                            for (int j = 0; j < manager._dicMonsterObject.Count; j++)
                                            {
                                                if (mcs.MoveNext())
                                                {
                                                    tempMc = mcs.Current.Value;
                                                    // The scan accepts monsters whose status lies
                                                    // between Run and Sleep in enum order and that are
                                                    // within range. Among those it picks the one with
                                                    // the lowest local y; on a tie the first one found
                                                    // is kept. If none qualify, no attack starts.
                                                    if (tempMc.status >= MonsterStatus.Run && tempMc.status <= MonsterStatus.Sleep)
                                                    {
                                                        range = Vector3.Distance(tempMc.monsterObj.transform.localPosition, tempHero.centerPos);
                                                        if (range <= tempHero.range)
                                                        {
                                                            if (attackTarget == null)
                                                            {
                                                                attackTarget = tempMc;
                                                            }
                                                            else
                                                            {
                                                                if (attackTarget.monsterObj.transform.localPosition.y > tempMc.monsterObj.transform.localPosition.y)
                                                                {
                                                                    attackTarget = tempMc;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (attackTarget != null)
                                            {
                                                GetFireForward(attackTarget.MonsterId, attackTarget.monsterObj);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        attackTarget = null;
                                        var monsters = manager._dicMonsterObject.GetEnumerator();
                                        for (int j = 0; j < manager._dicMonsterObject.Count; j++)
                                        {
                                            if (monsters.MoveNext())
                                            {
                                                tempMc = monsters.Current.Value;
                                                if (tempMc.status >= MonsterStatus.Run && tempMc.status <= MonsterStatus.Sleep)
                                                {
                                                    range = Vector3.Distance(tempMc.monsterObj.transform.localPosition, tempHero.centerPos);
                                                    if (range <= tempHero.range)
                                                    {
                                                        if (attackTarget == null)
                                                        {
                                                            attackTarget = tempMc;
                                                        }
                                                        else
                                                        {
                                                            if (attackTarget.monsterObj.transform.localPosition.y > tempMc.monsterObj.transform.localPosition.y)
                                                            {
                                                                attackTarget = tempMc;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (attackTarget != null)
                                        {
                                            GetFireForward(attackTarget.MonsterId, attackTarget.monsterObj);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without auto-attack, only a nonzero manager.targetMonsterId
                                    // is attacked, and only while it is within range; no scan is
                                    // done.
                                    if (manager.targetMonsterId != 0)
                                    {
                                        attackTarget = manager._dicMonsterObject[manager.targetMonsterId];
                                        range = Vector3.Distance(attackTarget.monsterObj.transform.localPosition, tempHero.centerPos);
                                        if (range <= tempHero.range)
                                        {
                                            GetFireForward(attackTarget.MonsterId, attackTarget.monsterObj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
