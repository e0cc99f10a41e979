/// <summary>
/// Holds the state of one floating hurt number: its object, the scale and start point of its upward
/// float, the float's start time, owning role id, number type, and flags for miss, release, shake
/// and playing.
/// </summary>
public class HurtProperty
{
    public UnityEngine.GameObject hurtObj;
    public UnityEngine.Vector3 initialScale = new UnityEngine.Vector3(1f, 1f, 1f);          // 血条初始缩放
    public UnityEngine.Vector3 startPos = UnityEngine.Vector3.zero;                    // 上飘位置起点
    public int roleId;
    public double startTime;                                     // 开始上飘时间
    public bool bReslease;                                       // 动画播放完成后是否删除  
    public bool bMiss;                                           // miss伤害飘字
    public bool bShake;                                          // 是否已经开始了震动
    public bool bPlaying;                                        // 是否正在播放
    public ENumberType type;
}
