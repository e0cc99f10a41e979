/*
 * Holds the data for one animated coin: its transforms, a state number, parameters, timing values,
 * and a bezier path with its start position.
 */
using UnityEngine;
using DG.Tweening;
using Utils;

public class GoldCoin
{
    public Transform coin;
    public Transform coinIcon;
    public int state;
    public int iParam;
    public string sParam;
    public float speed;
    public float delay;
    public Vector3 stageFinalPos;
    public MyBezier path_bezier;
    public float curUsedTime;
    public float totalTime;
    public Vector3 startLocalPos;

    public GoldCoin()
    {
    }
}
