/*
 * Moves a 2D battle object from its current position along a straight line, a PathBezier curve, or
 * its own facing angle, and turns it to face each step it takes. DoMove records the start and end
 * points, resets the timer and unpauses the object. Then Update or FixedUpdate, whichever
 * bFixUpdate selects, runs DoUpdate each frame until the time is used up, and onFinish fires once.
 * With bSkill set, each step also scans the manager's monsters and reports newly reached ones
 * through onSkillDamageCallBack. SetBattleManager must supply the manager first, and SetRotation
 * sets the scan radius and clears the list of monsters already hit.
 */
using System;
using UnityEngine;
using SLua;
using System.Collections.Generic;

[CustomLuaClass]
public class Battle2DMoveMono : MonoBehaviour
{
    public delegate void OnSkillDamageCallBack(int[] monsterId);
    public OnSkillDamageCallBack onSkillDamageCallBack;
    public MoveType moveType = MoveType.Straight;
    public Vector3 destination = new Vector3(0, 0, 0);

    private bool bMoveEnd = false;
    /// <summary>
    /// Starts true, so nothing moves until DoMove clears it; setting it true again freezes the move
    /// without resetting passTime.
    /// </summary>
    public bool bPause = true;
    /// <summary>
    /// When above zero, the move lasts this many seconds whatever the distance; otherwise the
    /// duration is distance divided by speed.
    /// </summary>
    public float fixTime = -1;
    public delegate void onFinishDelegate(UnityEngine.GameObject go);
    public onFinishDelegate onFinish;

    public float speed = 0.3f;
    public UnityEngine.Vector3 point1 = new Vector3(0, 0, 0);
    public UnityEngine.Vector3 point2 = new Vector3(0, 0, 0);
    public bool bAutoSetPoint = true;
    public GameObject tarGo;

    void Start()
    {

    }

    private UnityEngine.Vector3 startPos = Vector3.zero;
    public void DoMove()
    {
        // The start is fixed here so straight moves interpolate from a constant point rather than
        // from the moving transform.
        startPos = transform.position;
        bMoveEnd = false;
        bPause = false;
        passTime = 0;
        if (moveType == MoveType.Bezier)
        {
            if (tarGo != null)
            {
                // point1 is an offset from the start: half the horizontal gap, and the rise to the
                // higher end; start (0,0) and target (10,4) give (5,4,0), while a higher start
                // gives a y of 0.
                if (bAutoSetPoint)
                    point1 = new Vector3((startPos.x + tarGo.transform.position.x) / 2 - startPos.x, Mathf.Max(startPos.y, tarGo.transform.position.y) - startPos.y, 0);
                path = new PathBezier(transform.position, point1, point2, tarGo.transform.position);
            }
            else
            {
                if (bAutoSetPoint)
                    point1 = new Vector3((startPos.x + destination.x) / 2 - startPos.x, Mathf.Max(startPos.y, destination.y) - startPos.y, 0);
                path = new PathBezier(transform.position, point1, point2, destination);
            }

            // This length, divided by speed, sets the duration when fixTime is not positive.
            distance = path.GetLength(20);
        }
        else if (moveType == MoveType.Straight)
        {
            if (tarGo != null)
            {
                // The target position is copied once; a target that moves later is not followed,
                // and the same holds for the Bezier end point.
                destination = tarGo.transform.position;
                distance = Vector3.Distance(transform.position, destination);
            }
            else
            {
                distance = Vector3.Distance(transform.position, destination);
            }
        }
        else if (moveType == MoveType.MoveByForward)
        {
            // A unit vector from the z angle, so 0° gives (1,0,0) and 90° gives (0,1,0); distance
            // is not updated in this mode.
            forward = new Vector3(Mathf.Cos(transform.localEulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(transform.localEulerAngles.z * Mathf.Deg2Rad), 0);
        }
    }

    private Battle2DManager manager;
    public void SetBattleManager(Battle2DManager m)
    {
        manager = m;
    }

	private Vector3 forward = new Vector3(0,0,0);
    Vector3 dirPos = Vector3.zero;
    /// <summary>
    /// Turns the object toward destination and prepares a skill scan: skillRange becomes the
    /// diagonal of the rangeX by rangeY box (3 and 4 give 5), the hit list is emptied so every
    /// monster can be hit again, and point1 is placed 10 units behind along the facing.
    /// </summary>
    public void SetRotation()
    {
        Vector3 dir = destination - transform.position;
        if (Utils.LocalMathf.Approximately(dir.x, 0))
        {
            if (dir.y > 0)
            {
                transform.localEulerAngles = new Vector3(0f, 0f, 90);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0f, 0f, -90);
            }
        }
        else
        {
            if (dir.x < 0)
            {
                // Atan alone only covers -90..90 degrees, so 180 is added when pointing left; dir
                // (-1,1) gives -45 + 180 = 135.
                transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dir.y / dir.x) * 180 / Mathf.PI + 180);
            }
            else
            {
                transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dir.y / dir.x) * 180 / Mathf.PI);
            }
        }

        skillRange = Mathf.Sqrt(Mathf.Pow(rangeX, 2) + Mathf.Pow(rangeY, 2));
        hitMonsterList.Clear();
        point1 = transform.position - dir.normalized * 10;
        
    }

    private void onMoveEnd()
    {
        if (onFinish != null)
        {
            onFinish(gameObject);
        }
    }

    public bool bFixUpdate = false;
    public bool bSkill = false;
    public int rangeX;
    public int rangeY;
    private float skillRange;
    private List<int> monsterList = new List<int>();
    private List<int> hitMonsterList = new List<int>();
    private float mMinX = 0;
    private float mMaxX = 0;
    private float mMinY = 0;
    private float mMaxY = 0;

    private float sMinX = 0;
    private float sMaxX = 0;
    private float sMinY = 0;
    private float sMaxY = 0;
    private MonsterComponent tempmc;
    /// <summary>
    /// A monster qualifies only with status 1 to 3, when it is not yet in hitMonsterList and lies
    /// within skillRange; skillRange is 0 until SetRotation runs. With rangeY 0 that circle is the
    /// whole test; otherwise the monster's size box must also overlap the box of half-widths rangeX
    /// and rangeY around this object.
    /// </summary>
    public void GetMonsterInRange()
    {
        monsterList.Clear();
        var t = manager._dicMonsterObject.GetEnumerator();
        for (int i = 0; i < manager._dicMonsterObject.Count; i++)
        {
            if (t.MoveNext())
            {
                tempmc = t.Current.Value;

                if (tempmc.status > 0 && tempmc.status <= 3 && !hitMonsterList.Contains(tempmc.MonsterId) && Vector3.Distance(tempmc.monsterObj.transform.localPosition, transform.localPosition) <= skillRange)
                {
                    if (rangeY == 0)
                    {
                        monsterList.Add(tempmc.MonsterId);
                        // Recording the hit makes each monster reported at most once between
                        // SetRotation calls.
                        hitMonsterList.Add(tempmc.MonsterId);
                    }
                    else
                    {
                        mMinX = tempmc.monsterObj.transform.localPosition.x - tempmc.sizeX / 2f;
                        mMaxX = tempmc.monsterObj.transform.localPosition.x + tempmc.sizeX / 2f;
                        mMinY = tempmc.monsterObj.transform.localPosition.y - tempmc.sizeY / 2f;
                        mMaxY = tempmc.monsterObj.transform.localPosition.y + tempmc.sizeY / 2f;

                        sMinX = transform.localPosition.x - rangeX;
                        sMaxX = transform.localPosition.x + rangeX;
                        sMinY = transform.localPosition.y - rangeY;
                        sMaxY = transform.localPosition.y + rangeY;

                        // The separation tests use <=, so boxes that only share an edge count as a
                        // miss.
                        if(mMaxX <= sMinX || sMaxX <= mMinX || mMaxY <= sMinY || sMaxY <= mMinY)
                        {
                        }
                        else
                        {
                            monsterList.Add(tempmc.MonsterId);
                            hitMonsterList.Add(tempmc.MonsterId);
                        }
                    }
                }
            }
        }

        if (monsterList.Count > 0 && onSkillDamageCallBack != null)
        {
            // The callback gets only the monsters found in this scan, and is skipped when none
            // were found.
            onSkillDamageCallBack(monsterList.ToArray());
        }
    }
    /// <summary>
    /// The end test comes before passTime advances, so the frame that pushes t past 1 still moves;
    /// with distance 3 and speed 0.3 the move lasts 10 seconds and ends on the first frame after
    /// that.
    /// </summary>
    private void DoUpdate()
    {
        if (fixTime > 0)
        {
            if (passTime > fixTime)
            {
                bMoveEnd = true;
                onMoveEnd();
                return;
            }
        }
        else
        {
            if (passTime / (distance / speed) >= 1)
            {
                bMoveEnd = true;
                onMoveEnd();
                return;
            }
        }
        passTime += Time.deltaTime;
        if (moveType == MoveType.Bezier)
        {
            if (fixTime > 0)
            {
                path.GetPointAtTime(passTime / fixTime, out tempPos);
            }
            else
            {
                path.GetPointAtTime(passTime / (distance / speed), out tempPos);
            }
            // Facing follows this frame's step rather than the final target, so a curve turns the
            // object as it bends.
            dirPos = tempPos - transform.position;
           
            if (Utils.LocalMathf.Approximately(dirPos.x, 0))
            {
                if (dirPos.y > 0)
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
            }
            else
            {
                if (dirPos.x < 0)
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dirPos.y / dirPos.x) * 180 / Mathf.PI + 180);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dirPos.y / dirPos.x) * 180 / Mathf.PI);
                }
            }

            transform.position = tempPos;
        }
        else if (moveType == MoveType.MoveByForward)
        {
            //根据当前角度运动
            if (fixTime > 0)
            {
               // This mode moves only when fixTime is above zero, and it then ends after fixTime
               // seconds.
               transform.position += forward * speed * Time.deltaTime;
			}
		}
        else
        {
            if (fixTime > 0)
            {
                // Vector3.Lerp clamps t to 0..1, so an overshooting frame lands exactly on
                // destination.
                tempPos = Vector3.Lerp(startPos, destination, passTime / fixTime);

            }
            else
            {
                tempPos = Vector3.Lerp(startPos, destination, passTime / (distance / speed));
            }
            dirPos = tempPos - transform.position;
            
            if (Utils.LocalMathf.Approximately(dirPos.x, 0))
            {
                if (dirPos.y > 0)
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                }
            }
            else
            {
                if (dirPos.x < 0)
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dirPos.y / dirPos.x) * 180 / Mathf.PI + 180);
                }
                else
                {
                    transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan(dirPos.y / dirPos.x) * 180 / Mathf.PI);
                }
            }

            transform.position = tempPos;

        }
        if (bSkill)
        {
            GetMonsterInRange();
        }

    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so DoUpdate's timing works in
    /// either loop.
    /// </summary>
    void FixedUpdate()
    {
        if (!bFixUpdate)
            return;
        
        if (bPause)
            return;
        if (bMoveEnd)
            return;
        
        DoUpdate();
    }
    void Update()
    {
        if (bFixUpdate)
            return;
        if (bPause)
            return;
        if (bMoveEnd)
            return;

        DoUpdate();
    }

    private Vector3 tempPos;
    public enum MoveType
    {
        Straight,                                 //直线
        Bezier,                                  //贝塞尔曲线
        MoveByForward,                              //根据方向移动
    }

    private PathBezier path;

    private float passTime = 0;

    float distance = 0;
}
