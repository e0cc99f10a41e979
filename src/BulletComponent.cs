/*
 * Holds the state of one bullet and computes its heading and tilt over time from needTime,
 * deltaArg and the locked target lockGo.
 */
using UnityEngine;

public class BulletComponent
{
    public float speed = 30f;
    public int status;
    public GameObject bulletGo;

    public PathBezier pathBezier;
    public float bezierY = 180;
    public Vector3 startPos;
    public GameObject lockGo;
    public int targetId;
    public int bulletId;
    public float passTime;
    public float distance;
    public bool bSkillBullet = false;

    public Transform effectBaoZha;
    public Transform effectBullet;
    public Vector3 prePos;
    public bool bRotate = true;
    public int heroId;
    public Vector3 forward;
    public float needTime = 1;
    public void Destroy()
    {
     
        Object.Destroy(bulletGo);
      
    }

    public int fireIndex;
    public float deltaArg = 0;
    public Vector3 startForward;
    public Vector3 GetForwardByTime(float passTIme)
    {
        // For the first two thirds of needTime the heading toward lockGo is rotated by -deltaArg,
        // shrinking linearly to zero; needTime 1, deltaArg 30 and passTime 1/3 give -15°.
        if (passTIme >= needTime * 4f / 6f)
        {
            return (lockGo.transform.position - bulletGo.transform.position).normalized;
        }
        else
            return Quaternion.Euler(0, 0, -deltaArg*(1- passTIme / (needTime * 4f / 6f))) * (lockGo.transform.position - bulletGo.transform.position).normalized;
    }

    public Quaternion GetRotateByTime(float passTIme)
    {
        if(passTIme > needTime)
        {
            passTIme = needTime;
        }
        if (fireIndex == 1)
        {
            Debug.LogError("arg=" + (deltaArg * Mathf.Sin(passTIme / needTime * Mathf.PI) / 2));
        }
        // passTime is capped at needTime, and the tilt follows a sine: 0 at start and end, and
        // -deltaArg/2 at half time.
        return Quaternion.Euler(0, 0, -(deltaArg * Mathf.Sin(passTIme / needTime * Mathf.PI) / 2));
    }
}
