/*
 * Sets the visibility of this object's direct children on Awake: with a positive delayTime they
 * are deactivated and then reactivated after that many seconds through Invoke, otherwise they are
 * activated at once.
 */
using UnityEngine;

/// <summary>
/// 延迟显示当前的子物体。用法如下 将此脚本挂载到第一个要显示的孩子身上 设置延迟时间 注意 如果不需要延迟显示 需要手动清空对应的脚本。
/// </summary>
public class DelayToShowChildren : MonoBehaviour {

    /// <summary>
    /// 延迟显示孩子的时间
    /// </summary>
    public float delayTime;

    // Use this for initialization
    void Awake()
    {
        // A delay of zero or less still forces every child active.
        if (delayTime>0)
        {
            ToHideChildren();
            Invoke("ToShowChildren", delayTime);
        }
        else
        {
            ToShowChildren();
        }
        
    }
    
    void ToShowChildren()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void ToHideChildren()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
