/*
 * Pools, fires and moves bullet objects for a 2D battle. CreateBullet fills per-hero pools in the
 * manager's _dicBulletObject, loading the prefab asynchronously when it is not cached. FireBullet
 * takes an idle pooled bullet, sets up its path for one of three motion kinds (bulletId 0
 * straight, 1 bezier arc, 2 homing) and adds it to the active list. Update runs once per frame: it
 * moves each active bullet, reports arrivals through manager.onBulletMoveComplete and returns
 * finished bullets to the pool. A status number drives all of this: 0 idle, 5 shown on the next
 * Update and then 1 flying, 4 held until SetActiveBulletToFly, 2 arrived, 3 exploding for five
 * seconds.
 */
using System.Collections.Generic;
using Utils;
using asset;
using UnityEngine;
using DG.Tweening;

class BulletSystem : BaseSystem
{
    private BulletComponent tempBc;
    /// <summary>
    /// Scratch value reused across Update iterations: the monster currently being tested by a
    /// searching homing bullet.
    /// </summary>
    private MonsterComponent tempMc;
    /// <summary>
    /// Scratch value reused across Update iterations: the next position computed for the bullet
    /// being stepped.
    /// </summary>
    private Vector3 tempPos;
    private float distance;

    /// <summary>
    /// Bullets handed out by FireBullet and not yet returned. Each entry also stays in its hero's
    /// pool list in manager._dicBulletObject, so returning one only means setting status 0 and
    /// removing it from here.
    /// </summary>
    private List<BulletComponent> _activeBullet = new List<BulletComponent>();

    public BulletSystem(Battle2DManager manager) : base(manager)
    {

    }

    public void SetBulletRotation(GameObject bullet, Vector3 toPos)
    {

    }

    /// <summary>
    /// Returns every active bullet to its pool at once by setting status 0 and hiding its object,
    /// then empties the list; the pools themselves are kept.
    /// </summary>
    public void ClearActiveBullet()
    {
        for (int i = 0; i < _activeBullet.Count; i++)
        {
            _activeBullet[i].status = 0;
            _activeBullet[i].bulletGo.SetActive(false);
        }
        _activeBullet.Clear();
    }

    /// <summary>
    /// Does what ClearActiveBullet does, but only for one hero's bullets; the active list is
    /// rebuilt from the other heroes' bullets, which keeps their order.
    /// </summary>
    public void ClearActiveBulletByHero(int id)
    {
        List<BulletComponent> bulletList = new List<BulletComponent>();
        for (int i = 0; i < _activeBullet.Count; i++)
        {
            if (_activeBullet[i].heroId == id)
            {
                _activeBullet[i].status = 0;
                _activeBullet[i].bulletGo.SetActive(false);
            }
            else
            {
                bulletList.Add(_activeBullet[i]);
            }
        }
        _activeBullet.Clear();
        _activeBullet = bulletList;
    }

    /// <summary>
    /// Releases a hero's held bullets. Update skips status 4, and switching it to 5 makes the next
    /// Update show the object and start its flight.
    /// </summary>
    public void SetActiveBulletToFly(int heroId)
    {
        for (int i = 0; i < _activeBullet.Count; i++)
        {
            if (_activeBullet[i].heroId == heroId && _activeBullet[i].status == 4)
            {
                _activeBullet[i].status = 5;
            }
        }
    }

    /// <summary>
    /// Drops a hero's bullets from the active list and marks them idle; unlike
    /// ClearActiveBulletByHero, it leaves the active state of their objects as it is.
    /// </summary>
    public void RemoveHeroBullet(int heroId)
    {
        for (int i = 0; i < _activeBullet.Count; i++)
        {
            if (_activeBullet[i].heroId == heroId)
            {
                _activeBullet[i].status = 0;
                _activeBullet.RemoveAt(i);
                // Steps the index back after RemoveAt so the element that shifted into slot i is
                // not skipped.
                i--;
            }
        }
    }

    /// <summary>
    /// Turns a 2D direction into a z rotation in degrees, measured from +x. Atan only covers -90 to
    /// 90, so a negative x gets 180 added: for (-1, 1), Atan(-1) gives -45, plus 180 is 135. An x
    /// near zero is handled separately so it is never divided by; it gives 90 when y is positive
    /// and -90 otherwise, including for a zero vector.
    /// </summary>
    public Vector3 GetRotation(Vector3 forward)
    {
        if (LocalMathf.Approximately(forward.x, 0f))
        {
            if (forward.y > 0f)
            {
                return new Vector3(0f, 0f, 90f);
            }
            return new Vector3(0f, 0f, -90f);
        }
        else
        {
            if (forward.x < 0f)
            {
                return new Vector3(0f, 0f, Mathf.Atan(forward.y / forward.x) * Mathf.Rad2Deg + 180f);
            }
            return new Vector3(0f, 0f, Mathf.Atan(forward.y / forward.x) * Mathf.Rad2Deg);
        }
    }

    /// <summary>
    /// Reports whether the hero's pool holds at least three idle bullets and stops counting at the
    /// third; a hero with no pool yields false.
    /// </summary>
    public bool CheckCanFireBullet(int heroId,int bulletType)
    {
        int idleCount = 0;
        if (manager._dicBulletObject.ContainsKey(heroId))
        {
            for (int i = 0; i < manager._dicBulletObject[heroId].Count; i++)
            {
                if (manager._dicBulletObject[heroId][i].status == 0)
                {
                    idleCount++;
                }
                if(idleCount>=3)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Launches the first idle pooled bullet of the hero whose bSkillBullet flag matches. It
    /// returns false when the hero has no pool or no matching bullet is free.
    /// </summary>
    public bool FireBullet(int heroId, int bulletType, GameObject fromObj, GameObject toObj, int targetId, float arg, int status,bool bSkillBullet,int randomX=0,int randomY=0,float distance=0)
    {
        // The shooter's world position expressed in the space of the target's parent; it is
        // written into the bullet's localPosition and used as the start of the straight and arc
        // paths.
        Vector3 fromPosLocal = toObj.transform.parent.InverseTransformPoint(fromObj.transform.position);
        if (manager._dicBulletObject.ContainsKey(heroId))
        {
            int count = manager._dicBulletObject[heroId].Count;
            for (int i = 0; i < count; i++)
            {
                if (manager._dicBulletObject[heroId][i].status == 0 && manager._dicBulletObject[heroId][i].bSkillBullet == bSkillBullet)
                {
                    manager._dicBulletObject[heroId][i].status = status;
                    // A requested status of 1 is stored as 5 so that Update, not this method,
                    // shows the object. Any other status hides the object and is kept as given;
                    // for example, 4 waits for SetActiveBulletToFly.
                    if (status == 1)
                    {
                        manager._dicBulletObject[heroId][i].status = 5;
                    }
                    else
                    {
                        manager._dicBulletObject[heroId][i].bulletGo.gameObject.SetActive(false);                       
                    }
                    manager._dicBulletObject[heroId][i].bulletGo.transform.localPosition = fromPosLocal;
                    // startPos and passTime reset the start of the interpolation. lockGo and
                    // targetId tie the bullet to the target that Update follows and reports.
                    manager._dicBulletObject[heroId][i].startPos = fromPosLocal;
                    manager._dicBulletObject[heroId][i].lockGo = toObj;
                    manager._dicBulletObject[heroId][i].passTime = 0f;
                    manager._dicBulletObject[heroId][i].targetId = targetId;
                    // Homing bullets move in world space, so startPos is replaced with the
                    // shooter's world position. Their heading is +x rotated by arg degrees, so arg
                    // 90 gives forward (0, 1, 0). needTime is the flight time: distance 300 at
                    // speed 30 gives 10 seconds.
                    if (manager._dicBulletObject[heroId][i].bulletId == 2)
                    {
                        manager._dicBulletObject[heroId][i].startPos = fromObj.transform.position;
                        manager._dicBulletObject[heroId][i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, arg);
                        manager._dicBulletObject[heroId][i].forward = Quaternion.Euler(0f, 0f, arg) * new Vector3(1f, 0f, 0f);
                        manager._dicBulletObject[heroId][i].startForward = manager._dicBulletObject[heroId][i].forward;
                        manager._dicBulletObject[heroId][i].needTime = distance / manager._dicBulletObject[heroId][i].speed;
                        // randomX -1 or 1 selects the side-curving variants (deltaArg ±20,
                        // fireIndex ±1), which Update steers with GetForwardByTime. Any other
                        // value gives fireIndex 0, the flight that interpolates to the target.
                        if (randomX == -1)
                        {
                            manager._dicBulletObject[heroId][i].deltaArg = -20f;
                            manager._dicBulletObject[heroId][i].fireIndex = -1;
                        }
                        else if (randomX == 1)
                        {
                            manager._dicBulletObject[heroId][i].deltaArg = 20f;
                            manager._dicBulletObject[heroId][i].fireIndex = 1;
                        }
                        else
                        {
                            manager._dicBulletObject[heroId][i].distance = distance;
                            manager._dicBulletObject[heroId][i].fireIndex = 0;
                        }
                    }
                    else if(manager._dicBulletObject[heroId][i].bulletId == 1)
                    {
                        if(bSkillBullet)
                        {
                            // Skill arcs aim at the target offset by randomX and randomY. The
                            // control value c is relative to the start: x lies halfway to the
                            // target and y rises to the higher of the two ends, so from (0,0) to
                            // (100,50) c is (50,50). The curve length becomes distance, from which
                            // Update derives the flight time.
                            Vector3 toPos = new Vector3(toObj.transform.localPosition.x + randomX, toObj.transform.localPosition.y + randomY, 0f);
                            Vector3 c = new Vector3((fromPosLocal.x + toPos.x) / 2f - fromPosLocal.x, Mathf.Max(fromPosLocal.y, toPos.y) - fromPosLocal.y, 0f);
                            manager._dicBulletObject[heroId][i].pathBezier = new PathBezier(fromPosLocal, c, Vector3.zero, toPos);
                            manager._dicBulletObject[heroId][i].distance = manager._dicBulletObject[heroId][i].pathBezier.GetLength(20);
                        }
                        else
                        {
                            // Normal arcs land 30 units beside the target. They land to its right
                            // when the target is mirrored by a negative x scale; otherwise they
                            // land to its left, but only if its cemian child is active.
                            float scaleX = toObj.transform.localScale.x;
                            Vector3 toPos = toObj.transform.localPosition;
                            if (scaleX < 0)
                                toPos.x += 30f;
                            else
                            {
                                Transform cemian = toObj.transform.Find("cemian");
                                if (cemian != null && cemian.gameObject.activeSelf)
                                    toPos.x -= 30f;
                            }
                            Vector3 c = new Vector3((fromPosLocal.x + toPos.x) / 2f - fromPosLocal.x, Mathf.Max(fromPosLocal.y, toPos.y) - fromPosLocal.y, 0f);
                            manager._dicBulletObject[heroId][i].pathBezier = new PathBezier(fromPosLocal, c, Vector3.zero, toPos);
                            manager._dicBulletObject[heroId][i].distance = manager._dicBulletObject[heroId][i].pathBezier.GetLength(20);
                        }
                    }
                    else if(manager._dicBulletObject[heroId][i].bulletId == 0)
                    {
                        // Straight bullets store the start-to-target distance; Update divides it
                        // by speed to get a flight time that is fixed at launch even if the target
                        // moves.
                        manager._dicBulletObject[heroId][i].distance = Vector3.Distance(toObj.transform.localPosition, fromPosLocal);
                    }
                    else
                    {
                        // Any other kind uses the hero's range, and Update marks such bullets as
                        // arrived on their first step.
                        manager._dicBulletObject[heroId][i].distance = manager._dicHeroObject[heroId].range;
                    }

                    // Resets the effects: the explosion child is hidden and the flight child
                    // shown, since a reused bullet may still show the explosion from its last hit.
                    if (manager._dicBulletObject[heroId][i].effectBaoZha != null)
                    {
                        manager._dicBulletObject[heroId][i].effectBaoZha.gameObject.SetActive(false);
                    }

                    if (manager._dicBulletObject[heroId][i].effectBullet != null)
                    {
                        manager._dicBulletObject[heroId][i].effectBullet.gameObject.SetActive(true);
                    }


                    // The slot stays in _dicBulletObject, and only its nonzero status keeps
                    // FireBullet from picking it again until it returns to 0.
                    _activeBullet.Add(manager._dicBulletObject[heroId][i]);
                    if (manager._dicHeroObject.ContainsKey(heroId))
                    {
                        manager._dicHeroObject[heroId].canAttack = false;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Creates count pooled bullets for a hero from the prefab of bulletType. When the prefab is
    /// cached in _dicBulletPreload, they are built at once. Otherwise the prefab is loaded
    /// asynchronously and the bullets exist only after the callback runs, so until then FireBullet
    /// and CheckCanFireBullet find none.
    /// </summary>
    public void CreateBullet(int heroId, int bulletType, int bulletId, float param1, Transform parent, int count, float speed = 30f,bool bSkillBullet=false)
    {
        BulletComponent bullet = null;
        if (manager._dicBulletPreload.ContainsKey(bulletType))
        {
            if (!manager._dicBulletObject.ContainsKey(heroId))
            {
                // The hero's pool list is created on first use and shared by every bullet type
                // that hero gets.
                manager._dicBulletObject[heroId] = new List<BulletComponent>();
            }
            for (int j = 0; j < count; j++)
            {
                bullet = new BulletComponent();
                bullet.bulletGo = GameObject.Instantiate(manager._dicBulletPreload[bulletType]);
                bullet.bulletGo.transform.SetParent(parent);
                bullet.bulletGo.transform.localScale = new Vector3(1f, 1f, 1f);
                // Each clone is named after its type, hidden and given its motion settings. The
                // flight and explosion effect children are looked up by name and stay null when
                // absent; Update treats a null explosion child as having no explosion phase.
                bullet.bulletGo.name = bulletType.ToString();
                bullet.bulletGo.gameObject.SetActive(false);
                bullet.speed = speed;
                bullet.bulletId = bulletId;
                bullet.bezierY = param1;
                bullet.heroId = heroId;
                bullet.effectBullet = bullet.bulletGo.transform.Find("bullet_container");
                bullet.effectBaoZha = bullet.bulletGo.transform.Find("net_container");
                bullet.bSkillBullet = bSkillBullet;
                // Bullets of type 2011 keep their prefab rotation instead of turning to face their
                // motion.
                if (bulletType == 2011)
                {                   
                    bullet.bRotate = false;
                }
                manager._dicBulletObject[heroId].Add(bullet);
            }

        }
        else
        {
            string bulletModel = manager.GetBulletPath(bulletType.ToString());
            Singleton<AssetManager>.getInstance().loadAssetAsync(bulletModel, (bool manual, assetloader.TaskBase task) =>
            {
                // If the battle has been quit by the time the load finishes, nothing is cached or
                // created.
                if (!manager._bQuitBattle)
                {
                    Singleton<AssetManager>.getInstance().minusAssetbundleRefCount(bulletModel, 1);
                    GameObject objBullet = (GameObject)Singleton<AssetManager>.getInstance().getAsset(bulletModel, true);

                    // Sets the loaded prefab's sorting order relative to the manager's Canvas
                    // before caching: type 202 goes one below it and every other type two above.
                    // Each clone then takes this order from the prefab.
                    if(bulletType==202)
                    {
                        UtilTools.SetSortingOrder(objBullet, this.manager.gameObject.GetComponent<Canvas>().sortingOrder-1);
                    }
                    else
                    {
                        UtilTools.SetSortingOrder(objBullet, this.manager.gameObject.GetComponent<Canvas>().sortingOrder+2);
                    }
                    
                    // Caching the prefab here lets later calls for the same type take the
                    // synchronous branch.
                    manager._dicBulletPreload[bulletType] = objBullet;

                    if (!manager._dicBulletObject.ContainsKey(heroId))
                    {
                        manager._dicBulletObject[heroId] = new List<BulletComponent>();
                    }
                    for (int j = 0; j < count; j++)
                    {
                        bullet = new BulletComponent();
                        bullet.bulletGo = GameObject.Instantiate(objBullet);
                        bullet.bulletGo.transform.SetParent(parent);
                        bullet.bulletGo.transform.localScale = new Vector3(1f, 1f, 1f);
                        bullet.bulletGo.name = bulletType.ToString();
                        bullet.bulletGo.gameObject.SetActive(false);
                        bullet.speed = speed;
                        bullet.bulletId = bulletId;
                        bullet.bezierY = param1;
                        bullet.heroId = heroId;
                        bullet.effectBullet = bullet.bulletGo.transform.Find("bullet_container");
                        bullet.effectBaoZha = bullet.bulletGo.transform.Find("net_container");
                        bullet.bSkillBullet = bSkillBullet;
                        if (bulletType == 2011)
                        {
                            bullet.bRotate = false;
                        }
                        manager._dicBulletObject[heroId].Add(bullet);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Advances every active bullet by deltaTime; when an entry is removed, the loop steps i back.
    /// A bullet that arrives while moving gets status 2 and is reported through
    /// onBulletMoveComplete at the start of its next frame.
    /// </summary>
    public void Update(float deltaTime)
    {
        for (int i = 0; i < _activeBullet.Count; i++)
        {
            // Status 5 is shown and switched to flying, and the bullet is then handled in the same
            // pass.
            if (_activeBullet[i].status == 5)
            {
                _activeBullet[i].bulletGo.gameObject.SetActive(true);
                _activeBullet[i].status = 1;
            }
            if (_activeBullet[i].status == 4)
            {
                continue;
            }
            // A non-homing bullet whose target object is gone counts as arrived, unless it is
            // already exploding; Unity's null check also covers destroyed objects. A homing bullet
            // instead drops its target id and goes back to searching.
            if (_activeBullet[i].bulletId != 2 && _activeBullet[i].lockGo == null && _activeBullet[i].status != 3)
            {
                _activeBullet[i].status = 2;
            }
            else if(_activeBullet[i].lockGo == null)
            {
                _activeBullet[i].targetId = 0;
            }
            // On arrival, a bullet with an explosion child switches to status 3 and restarts
            // passTime so the effect can play out. A bullet without one is hidden and, after the
            // callback, returned to the pool.
            if (_activeBullet[i].status == 2)
            {
                if (_activeBullet[i].effectBaoZha != null)
                {
                    if (_activeBullet[i].effectBullet != null)
                    {
                        _activeBullet[i].effectBullet.gameObject.SetActive(false);
                    }
                    _activeBullet[i].status = 3;
                    _activeBullet[i].passTime = 0f;
                }
                else
                {
                    _activeBullet[i].bulletGo.gameObject.SetActive(false);
                }
                // The callback receives the hero id, the target id (0 when no target is known) and
                // the bullet object.
                if (manager.onBulletMoveComplete != null)
                {
                    manager.onBulletMoveComplete(_activeBullet[i].heroId, _activeBullet[i].targetId, _activeBullet[i].bulletGo);
                }
                if (_activeBullet[i].effectBaoZha == null)
                {
                    _activeBullet[i].bulletGo.gameObject.SetActive(false);
                    _activeBullet[i].status = 0;
                    _activeBullet.RemoveAt(i);
                    i--;
                }
            }
            else
            {
                _activeBullet[i].passTime += deltaTime;
                if (_activeBullet[i].status == 3) //爆炸过了之后的时间
                {
                    // Exploding bullets return to the pool five seconds after arrival.
                    if (_activeBullet[i].passTime >= 5f)
                    {
                        _activeBullet[i].bulletGo.gameObject.SetActive(false);
                        _activeBullet[i].status = 0;
                        _activeBullet.RemoveAt(i);
                        i--;
                    }
                }
                else if (_activeBullet[i].bulletId == 2) //追踪箭
                {
                    // With no target, a homing bullet checks the monsters whose status is 1 to 3.
                    // It takes the first one whose centre lies within that monster's attackedRange
                    // of the bullet's local position, plays the explosion and is reported on the
                    // next frame.
                    if (_activeBullet[i].targetId == 0)
                    {
                        var enu = manager._dicMonsterObject.GetEnumerator();
                        for (int j = 0; j < manager._dicMonsterObject.Count; j++)
                        {
                            if (enu.MoveNext())
                            {
                                tempMc = enu.Current.Value;
                                if (tempMc.status > 0 && tempMc.status <= 3 && Vector2.Distance(tempMc.GetCenterPos(), _activeBullet[i].bulletGo.transform.localPosition) <= tempMc.attackedRange)
                                {
                                    _activeBullet[i].targetId = tempMc.MonsterId;
                                    _activeBullet[i].status = 2;
                                    break;
                                }
                            }
                        }
                        if (_activeBullet[i].status == 2)
                        {
                            if (_activeBullet[i].effectBaoZha != null)
                            {
                                _activeBullet[i].effectBaoZha.gameObject.SetActive(true);
                                UtilTools.ReplayEffect(_activeBullet[i].effectBaoZha);
                            }
                        }
                        else
                        {
                            // With no monster in reach, the bullet keeps flying straight along
                            // forward in world space.
                            _activeBullet[i].bulletGo.transform.position += _activeBullet[i].forward * _activeBullet[i].speed * deltaTime;
                            // With rebound on, the bullet bounces inside a box of ±320 by ±568
                            // local units, flipping the x or y part of forward only while that
                            // part still points outward. At x 330 with forward.x 0.6, forward.x
                            // becomes -0.6, and a bullet already past the edge and heading back is
                            // not flipped again.
                            if (manager.bRebound)
                            {
                                if (Mathf.Abs(_activeBullet[i].bulletGo.transform.localPosition.x) >= 320)
                                {
                                    if ((_activeBullet[i].bulletGo.transform.localPosition.x >= 320 && _activeBullet[i].forward.x > 0) || (_activeBullet[i].bulletGo.transform.localPosition.x <= -320 && _activeBullet[i].forward.x < 0))
                                    {
                                        _activeBullet[i].forward = new Vector3(-_activeBullet[i].forward.x, _activeBullet[i].forward.y, 0);
                                        _activeBullet[i].bulletGo.transform.localEulerAngles = GetRotation(_activeBullet[i].forward);
                                    }
                                }

                                if (Mathf.Abs(_activeBullet[i].bulletGo.transform.localPosition.y) >= 568)
                                {
                                    if ((_activeBullet[i].bulletGo.transform.localPosition.y >= 568 && _activeBullet[i].forward.y > 0) || (_activeBullet[i].bulletGo.transform.localPosition.y <= -568 && _activeBullet[i].forward.y < 0))
                                    {
                                        _activeBullet[i].forward = new Vector3(_activeBullet[i].forward.x, -_activeBullet[i].forward.y, 0);
                                        _activeBullet[i].bulletGo.transform.localEulerAngles = GetRotation(_activeBullet[i].forward);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // fireIndex 0 interpolates from the world start to the target's current
                        // world position with t = passTime / needTime, so it meets the target
                        // after needTime even if the target moves; needTime 10 and passTime 5 put
                        // it halfway. The lockGo check above ensures lockGo is live here.
                        if (_activeBullet[i].fireIndex == 0)
                        {
                            tempPos = Vector3.Lerp(_activeBullet[i].startPos, _activeBullet[i].lockGo.transform.position, _activeBullet[i].passTime / _activeBullet[i].needTime);
                            if (_activeBullet[i].bRotate)
                            {
                                // The facing angle comes from this frame's movement step and is
                                // computed as in GetRotation, but with an exact zero test for x;
                                // the arc and straight branches below do the same.
                                _activeBullet[i].prePos = tempPos - _activeBullet[i].bulletGo.transform.position;
                                if (_activeBullet[i].prePos.x == 0)
                                {
                                    if (_activeBullet[i].prePos.y > 0)
                                    {
                                        _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                                    }
                                    else
                                    {
                                        _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                                    }
                                }
                                else if (_activeBullet[i].prePos.x < 0)
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI + 180f);
                                }
                                else
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI);
                                }
                            }
                            _activeBullet[i].bulletGo.transform.position = tempPos;
                        }
                        else
                        {
                            // The curving variants take their heading from GetForwardByTime and
                            // advance along it at speed.
                            _activeBullet[i].forward = _activeBullet[i].GetForwardByTime(_activeBullet[i].passTime);
                            _activeBullet[i].bulletGo.transform.position += _activeBullet[i].forward * _activeBullet[i].speed * deltaTime;
                            _activeBullet[i].bulletGo.transform.localEulerAngles = GetRotation(_activeBullet[i].forward);
                        }

                        // At needTime the bullet arrives, and only fireIndex 0 starts the
                        // explosion effect here.
                        if (_activeBullet[i].passTime >= _activeBullet[i].needTime)
                        {
                            _activeBullet[i].status = 2;
                            if (_activeBullet[i].fireIndex == 0)
                            {
                                if (_activeBullet[i].effectBaoZha != null)
                                {
                                    _activeBullet[i].effectBaoZha.gameObject.SetActive(true);
                                    UtilTools.ReplayEffect(_activeBullet[i].effectBaoZha);
                                }
                            }
                        }
                        // If the target monster is missing or not in status 1 to 3, the id is
                        // cleared. An arrival then reports 0, and a bullet still flying searches
                        // by proximity instead.
                        if (!manager._dicMonsterObject.ContainsKey(_activeBullet[i].targetId) || manager._dicMonsterObject[_activeBullet[i].targetId].status <= 0 || manager._dicMonsterObject[_activeBullet[i].targetId].status > 3)
                        {
                            _activeBullet[i].targetId = 0;
                        }
                    }
                }
                else //直线和抛物线
                {
                    if (_activeBullet[i].bulletId == 1)
                    {
                        // Arcs sample the bezier at t = passTime / (distance / speed). A length of
                        // 200 at speed 30 gives 6.67 seconds, so at 3.33 seconds t is 0.5.
                        _activeBullet[i].pathBezier.GetPointAtTime(_activeBullet[i].passTime / (_activeBullet[i].distance / _activeBullet[i].speed), out tempPos);                       
                        if (_activeBullet[i].bRotate)
                        {
                            _activeBullet[i].prePos = tempPos - _activeBullet[i].bulletGo.transform.localPosition;
                            if (_activeBullet[i].prePos.x == 0)
                            {
                                if (_activeBullet[i].prePos.y > 0)
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                                }
                                else
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                                }
                            }
                            else if (_activeBullet[i].prePos.x < 0)
                            {
                                _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI + 180f);
                            }
                            else
                            {
                                _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI);
                            }
                        }
                        _activeBullet[i].bulletGo.transform.localPosition = tempPos;
                    }
                    else if (_activeBullet[i].bulletId == 0) //直线
                    {
                        // Straight bullets interpolate toward the target's current local position
                        // over the flight time fixed at launch.
                        tempPos = Vector3.Lerp(_activeBullet[i].startPos, _activeBullet[i].lockGo.transform.localPosition, _activeBullet[i].passTime / (_activeBullet[i].distance / _activeBullet[i].speed));
                        if (_activeBullet[i].bRotate)
                        {
                            _activeBullet[i].prePos = tempPos - _activeBullet[i].bulletGo.transform.localPosition;
                            if (_activeBullet[i].prePos.x == 0)
                            {
                                if (_activeBullet[i].prePos.y > 0)
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                                }
                                else
                                {
                                    _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                                }
                            }
                            else if (_activeBullet[i].prePos.x < 0)
                            {
                                _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI + 180f);
                            }
                            else
                            {
                                _activeBullet[i].bulletGo.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(_activeBullet[i].prePos.y / _activeBullet[i].prePos.x) * 180f / Mathf.PI);
                            }
                        }
                        _activeBullet[i].bulletGo.transform.localPosition = tempPos;
                    }
                    else
                    {
                        // Other kinds arrive on their first step, and their explosion starts at
                        // once.
                        _activeBullet[i].status = 2;
                        if (_activeBullet[i].effectBaoZha != null)
                        {
                            _activeBullet[i].effectBaoZha.gameObject.SetActive(true);
                            UtilTools.ReplayEffect(_activeBullet[i].effectBaoZha);
                        }
                    }

                    // When the flight time has passed, the bullet arrives, its bezier is released
                    // and the explosion plays.
                    if (_activeBullet[i].passTime >= _activeBullet[i].distance / _activeBullet[i].speed)
                    {
                        _activeBullet[i].status = 2;
                        _activeBullet[i].pathBezier = null;
                        if (_activeBullet[i].effectBaoZha != null)
                        {
                            _activeBullet[i].effectBaoZha.gameObject.SetActive(true);
                            UtilTools.ReplayEffect(_activeBullet[i].effectBaoZha);
                        }
                    }
                }

            }
        }

    }
}
