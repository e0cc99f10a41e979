/*
 * Keeps the runtime state of one DragonBones-animated monster and exposes it to Lua through SLua.
 * Each frame the caller runs MoveForward, which moves the model, both centre points and the health
 * bar along forward while status is MONSTER_MOVE, and sets MONSTER_ARRIVED once toPosition is
 * reached on that axis. SetColor gives hit feedback by swapping in tinted materials from static
 * per-MonsterType caches shared by all monsters, and a Timer later calls ReverseMaterial to put
 * the originals back. registerDBEventListener has to be called before an animation or smoke effect
 * finishes, so that a dying monster is hidden or an attacking one moves to MONSTER_END. GetSlot
 * fills the centre points that GetCenterPos returns.
 */
using DG.Tweening;
using DragonBones;
using FSA;
using SLua;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CustomLuaClassAttribute]
public class MonsterComponent
{
    /// <summary>
    /// 原始的材质
    /// </summary>
    public static Dictionary<int, Material> originalMat_z = new Dictionary<int, Material>();
    public static Dictionary<int, Material> originalMat_c = new Dictionary<int, Material>();
    /// <summary>
    /// Each tinted entry is a new Material copied from the original, keyed by MonsterType. Setting
    /// its color changes every monster of that type that is showing it at that moment.
    /// </summary>
    public static Dictionary<int, Material> colorMat_z = new Dictionary<int, Material>();
    public static Dictionary<int, Material> colorMat_c = new Dictionary<int, Material>();

    /// <summary>
    /// 船期初化材质的缓存
    /// </summary>
    public static void ClearMat()
    {
        // After clearing, the next SetColor for a type copies whatever material its display holds
        // at that moment.
        originalMat_z.Clear();
        originalMat_c.Clear();
        colorMat_z.Clear();
        colorMat_c.Clear();
    }

    /// <summary>
    /// 怪物的模型
    /// </summary>
    public int modelId;
    /// <summary>
    /// 怪物类型
    /// </summary>
    public int MonsterType;
    /// <summary>
    /// 怪物id
    /// </summary>
    public int MonsterId;
    /// <summary>
    /// 游戏创建延迟
    /// </summary>
    public float createDelayTime;
    /// <summary>
    /// 怪物的模型对象
    /// </summary>
    public GameObject monsterObj;
    /// <summary>
    /// 血量对象
    /// </summary>
    public GameObject hpObj;

    /// <summary>
    /// 怪物使用哪个id的路线    
    /// </summary>
    public int PathId = 1;

    /// <summary>
    /// 移动方向
    /// </summary>
    public Vector3 forward = Vector3.down;

    /// <summary>
    /// 父节点
    /// </summary>
    public Transform parentTr;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float speed = 10;
    /// <summary>
    /// 怪物的状态，用于控制移动等，0表示还没生成，1表示已经生成，但不移动了2表示已经生成，并移动，3已到达
    /// </summary>
    public int status = 1;
    /// <summary>
    /// 骨骼动画中的模型
    /// </summary>
    public UnityArmatureComponent model_z;

    /// <summary>
    /// 骨骼动画中的模型
    /// </summary>
    public UnityArmatureComponent model_c;
    /// <summary>
    /// 当前的播放动作名称
    /// </summary>
    public string PlayAnimationName = "";
    /// <summary>
    /// 当前在那个序号移动，用于发射魔法球
    /// </summary>
    public int nowIndex;

    /// <summary>
    /// 中心点1
    /// </summary>
    public Vector3 centerPos1 = Vector3.zero;

    /// <summary>
    /// 中心点2
    /// </summary>
    public Vector3 centerPos2 = Vector3.zero;

    /// <summary>
    ///  移动策略
    /// </summary>
    public Vector3 toPosition;

    /// <summary>
    ///  动画类型
    /// </summary>
    public int type;

    /// <summary>
    /// 能被攻击的位置范围
    /// </summary>
    public float attackedRange = 20f;

    /// <summary>
    /// 延时销毁
    /// </summary>
    public bool delayDestroy;

    /// <summary>
    /// 烟雾
    /// </summary>
    public PListMono pList;
    /// <summary>
    /// MoveForward adds the sum of the absolute x and y steps, so forward (1,0), speed 10 and
    /// deltaTime 0.5 add 5.
    /// </summary>
    public float passDis;

    /// <summary>
    /// 怪物x方向大小
    /// </summary>
    public float sizeX;

    /// <summary>
    /// 怪物y方向大小
    /// </summary>
    public float sizeY;

    /// <summary>
    /// 是否冰冻住
    /// </summary>
    public bool bFreeze;

    /// <summary>
    /// 受击情况
    /// </summary>
    private double lastHitTime;


    /// <summary>
    /// 震动
    /// </summary>
    private double lastShakeTime;

    /// <summary>
    /// 震动
    /// </summary>
    public void Shake(float duration, float strength)
    {
        //判断是否在震动间隔时间内
        if (UtilTools.GetMilliseconds() - lastShakeTime <= 300)
            return;

        // Calls within 300 ms of the last accepted call are dropped. The timestamp is updated even
        // when monsterObj is null.
        lastShakeTime = UtilTools.GetMilliseconds();
        if (monsterObj != null)
        {
            // DOTween shakes the local position for duration with the given strength.
            monsterObj.transform.DOShakePosition(duration, strength);
        }
    }


    /// <summary>
    /// 设置颜色
    /// </summary>
    private Timer reverseTimer;
    /// <summary>
    /// The first hit on a type with a model present caches that model's first UnityUGUIDisplay
    /// material and a copy of it. Both tinted copies then get the new color and are applied, and a
    /// Timer set for fDelayToReverse restores the originals. Hits within 300 ms of the last
    /// accepted hit are ignored entirely.
    /// </summary>
    public void SetColor(float r, float g, float b, float a, float fDelayToReverse)
    {
        //判断是否在受击间隔时间内
        if ((UtilTools.GetMilliseconds() - lastHitTime <= 300))
            return;

        lastHitTime = UtilTools.GetMilliseconds();
        // The ContainsKey check stops Dictionary.Add from throwing on a second monster of the same
        // type. If there is no display, nothing is cached and the colour step below is skipped.
        if (model_z != null && colorMat_z.ContainsKey(this.MonsterType) == false)
        {
            UnityUGUIDisplay display = model_z.gameObject.GetComponentInChildren<UnityUGUIDisplay>();
            if (display != null)
            {
                originalMat_z.Add(this.MonsterType, display.material);
                colorMat_z.Add(this.MonsterType, new Material(display.material));
            }
        }

        if (model_c != null && colorMat_c.ContainsKey(this.MonsterType) == false)
        {
            UnityUGUIDisplay display = model_c.gameObject.GetComponentInChildren<UnityUGUIDisplay>();
            if (display != null)
            {
                originalMat_c.Add(this.MonsterType, display.material);
                colorMat_c.Add(this.MonsterType, new Material(display.material));
            }
        }

        if (colorMat_z.ContainsKey(this.MonsterType) == true)
        {
            colorMat_z[this.MonsterType].color = new Color(r, g, b, a);
        }

        if (colorMat_c.ContainsKey(this.MonsterType) == true)
        {
            colorMat_c[this.MonsterType].color = new Color(r, g, b, a);
        }

        SetMaterial();

        // The pending timer is marked inactive through _active before a new one replaces it, so
        // the restore is timed from the latest accepted hit.
        if (this.reverseTimer != null)
        {
            this.reverseTimer._active = false;
        }
        this.reverseTimer = new Timer(fDelayToReverse, ReverseMaterial);

    }

    /// <summary>
    /// Gives every UnityUGUIDisplay under each armature the shared tinted material for this
    /// MonsterType. It relies on SetColor having cached an entry whenever displays exist.
    /// </summary>
    private void SetMaterial()
    {
        if (model_z != null)
        {
            int count = model_z.gameObject.GetComponentsInChildren<UnityUGUIDisplay>().Length;
            for (int index = 0; index < count; index++)
            {
                model_z.gameObject.GetComponentsInChildren<UnityUGUIDisplay>()[index].material = colorMat_z[this.MonsterType];
            }
        }

        if (model_c != null)
        {
            int count = model_c.gameObject.GetComponentsInChildren<UnityUGUIDisplay>().Length;
            for (int index = 0; index < count; index++)
            {
                model_c.gameObject.GetComponentsInChildren<UnityUGUIDisplay>()[index].material = colorMat_c[this.MonsterType];
            }
        }
    }

    /// <summary>
    /// Sets the cached original material back on every display under each armature. A missing cache
    /// entry for this MonsterType would throw here if displays exist.
    /// </summary>
    private void ReverseMaterial()
    {
        if (model_z != null)
        {
            int count = model_z.gameObject.GetComponentsInChildren<UnityUGUIDisplay>().Length;
            for (int index = 0; index < count; index++)
            {
                model_z.gameObject.GetComponentsInChildren<UnityUGUIDisplay>()[index].material = originalMat_z[this.MonsterType];
            }
        }

        if (model_c != null)
        {
            int count = model_c.gameObject.GetComponentsInChildren<UnityUGUIDisplay>().Length;
            for (int index = 0; index < count; index++)
            {
                model_c.gameObject.GetComponentsInChildren<UnityUGUIDisplay>()[index].material = originalMat_c[this.MonsterType];
            }
        }
    }


    /// <summary>
    /// 获取中心点
    /// </summary>
    public Vector3 GetCenterPos()
    {
        // A vertical component larger than 0.2 in size picks centerPos1, which comes from model_z.
        // Otherwise centerPos2 from model_c is used. For example, (0,-1) gives centerPos1, (1,0)
        // gives centerPos2, and (0.9,0.3) gives centerPos1.
        if (this.forward.y > 0.2f || this.forward.y < -0.2f)
        { //上下运动时
            return this.centerPos1;
        }
        //左右运动时
        return this.centerPos2;
    }

    /// <summary>
    /// 展示被攻击的状况
    /// </summary>
    public void ShowAttacked()
    {

    }

    /// <summary>
    /// Finds the named slot in each armature and stores its display position as a centre point in
    /// the coordinate space of monsterObj's parent. If the slot is missing, monsterObj's own local
    /// position is used instead. monsterObj and its parent must be set, and the slot's rawDisplay
    /// is treated as a GameObject.
    /// </summary>
    public void GetSlot(string boneName)
    {
        if (this.model_z != null)
        {
            Slot slot = this.model_z.armature.GetSlot(boneName);

            if (slot != null)
            {
                // The slot's world position is turned into the parent's local space with
                // InverseTransformPoint, which applies the parent's translation, rotation and
                // scale, so this lines up with localPosition.
                this.centerPos1 = monsterObj.transform.parent.InverseTransformPoint((slot.rawDisplay as GameObject).transform.position);
                // Only x and y come from the slot. z is taken from monsterObj so the centre point
                // stays at the monster's depth.
                this.centerPos1 = new Vector3(this.centerPos1.x, this.centerPos1.y, monsterObj.transform.localPosition.z);
            }
            else
            {
                this.centerPos1 = monsterObj.transform.localPosition;
            }
        }

        if (this.model_c != null)
        {
            Slot slot = this.model_c.armature.GetSlot(boneName);
            if (slot != null)
            {
                this.centerPos2 = monsterObj.transform.parent.InverseTransformPoint((slot.rawDisplay as GameObject).transform.position);
                this.centerPos2 = new Vector3(this.centerPos2.x, this.centerPos2.y, monsterObj.transform.localPosition.z);
            }
            else
            {
                this.centerPos2 = monsterObj.transform.localPosition;
            }
        }

    }

    /// <summary>
    /// 监听dfinish事件
    /// </summary>
    private void OnAnimationEventHandler(string type, EventObject eventObject)
    {
        // The handler removes itself from both armatures, so it runs once per
        // registerDBEventListener call. In states other than die or attack, this removal is all
        // that happens.
        if (this.model_z != null)
        {
            this.model_z.RemoveDBEventListener(UTAnimation.COMPLETE, this.OnAnimationEventHandler);
        }

        if (this.model_c != null)
        {
            this.model_c.RemoveDBEventListener(UTAnimation.COMPLETE, this.OnAnimationEventHandler);
        }


        // A dead monster is hidden, not destroyed, together with its health bar.
        if (this.status == (int)GameMonsterState.MONSTER_DIE)
        { //状态处于删除时
            monsterObj.gameObject.SetActive(false);

            if (this.hpObj != null)
            {
                hpObj.gameObject.SetActive(false);
            }
        }
        else if (this.status == (int)GameMonsterState.MONSTER_ATTACK)
        {
            this.status = (int)GameMonsterState.MONSTER_END;
        }
    }

    /// <summary>
    /// 监听fish完成
    /// </summary>
    private void OnAnimationFinish(GameObject go)
    {
        // Clearing onFinish makes this a one-shot callback, just like the DragonBones handler.
        this.pList.onFinish = null;

        if (this.status == (int)GameMonsterState.MONSTER_DIE)
        { //状态处于删除时
            monsterObj.gameObject.SetActive(false);
            if (this.hpObj != null)
            {
                this.hpObj.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 监听dragonbone的结动画
    /// </summary>
    public void registerDBEventListener()
    {
        // Subscribes the completion handlers. Both handlers unsubscribe themselves, so this must
        // be called again before each animation whose end should be handled.
        if (this.model_z != null)
        {
            this.model_z.AddDBEventListener(UTAnimation.COMPLETE, this.OnAnimationEventHandler);
        }

        if (this.model_c != null)
        {
            this.model_c.AddDBEventListener(UTAnimation.COMPLETE, this.OnAnimationEventHandler);
        }

        if (this.pList != null)
        {
            this.pList.onFinish = this.OnAnimationFinish;
        }
    }

    /// <summary>
    /// 向前移动
    /// </summary>
    public void MoveForward(float deltaTime)
    {
        // Nothing moves in any state other than MONSTER_MOVE. The object, both centre points and
        // the health bar are moved by the same step so they stay aligned.
        if (this.status == (int)GameMonsterState.MONSTER_MOVE)
        {
            passDis += Mathf.Abs(this.forward.x * this.speed * deltaTime) + Mathf.Abs(this.forward.y * this.speed * deltaTime);
            

            this.monsterObj.transform.localPosition += this.forward * this.speed * deltaTime;
            this.centerPos1 += this.forward * this.speed * deltaTime;
            this.centerPos2 += this.forward * this.speed * deltaTime;

            if (this.hpObj != null)
            {
                this.hpObj.transform.localPosition += this.forward * this.speed * deltaTime;
            }


            // Arrival is only checked when forward is exactly one of the four unit axis vectors.
            // Any other direction keeps moving without ever reaching MONSTER_ARRIVED. For example,
            // moving right with toPosition.x 100 from x 95 at speed 10 and deltaTime 0.5 ends at
            // 100 and arrives. An overshoot is not clamped.
            if (this.forward == Vector3.right)
            { //向右行走，x轴坐标大于终点x坐标时
                if (this.monsterObj.transform.localPosition.x >= this.toPosition.x)
                {
                    this.status = (int)GameMonsterState.MONSTER_ARRIVED;
                }
            }
            else if (this.forward == Vector3.left)
            {
                if (this.monsterObj.transform.localPosition.x <= this.toPosition.x)
                {
                    this.status = (int)GameMonsterState.MONSTER_ARRIVED;
                }
            }
            else if (this.forward == Vector3.up)
            {
                if (this.monsterObj.transform.localPosition.y >= this.toPosition.y)
                {
                    this.status = (int)GameMonsterState.MONSTER_ARRIVED;
                }
            }
            else if (this.forward == Vector3.down)
            {
                if (this.monsterObj.transform.localPosition.y <= this.toPosition.y)
                {
                    this.status = (int)GameMonsterState.MONSTER_ARRIVED;
                }
            }
        }
    }

    /// <summary>
    /// MoveForward reads speed every frame, so a value of 0 stops movement without changing status.
    /// </summary>
    public void SetSpeed(float value)
    {
        speed = value;
    }

    public void Destroy()
    {
        // Only monsterObj and its children are destroyed. hpObj and any pending reverse timer are
        // not touched here.
        GameObject.Destroy(this.monsterObj);
    }
}
