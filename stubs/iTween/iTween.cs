// Stand-in for iTween: MoveTo, ScaleTo and ShakePosition run as an iTween component on the target
// GameObject that the engine loop updates, reading the arguments the game passes ("position",
// "scale", "amount", "time" or "speed", "easetype", "islocal", "ignoretimescale", "name"); a new
// tween of the same kind replaces the one running on that object; StopByName stops named ones.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad
    }

    private enum Kind
    {
        Move,
        Scale,
        Shake
    }

    private Kind m_Kind;
    private Hashtable m_Args;
    private string m_Name;
    private bool m_Local;
    private bool m_Unscaled;
    private EaseType m_Ease;
    private float m_Time;
    private float m_Elapsed;
    private Vector3 m_From;
    private Vector3 m_To;

    /// <summary>The argument table from name/value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args);
    }

    /// <summary>Shakes the position by up to "amount" on each axis, diminishing to nothing over "time".</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Shake, args);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (t.m_Name == name)
            {
                t.Stop();
            }
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.m_Kind == kind)
            {
                old.Stop();
            }
        }
        iTween t = target.AddComponent<iTween>();
        t.m_Kind = kind;
        t.m_Args = args;
        t.m_Name = args["name"] as string;
    }

    private void Stop()
    {
        enabled = false;
        Destroy(this);
    }

    private void Start()
    {
        m_Local = m_Args.ContainsKey("islocal") && (bool)m_Args["islocal"];
        m_Unscaled = m_Args.ContainsKey("ignoretimescale") && (bool)m_Args["ignoretimescale"];
        m_Ease = m_Args.ContainsKey("easetype") ? (EaseType)m_Args["easetype"] : EaseType.linear;
        m_From = m_Kind == Kind.Scale ? transform.localScale : (m_Local ? transform.localPosition : transform.position);
        m_To = (Vector3)m_Args[m_Kind == Kind.Move ? "position" : (m_Kind == Kind.Scale ? "scale" : "amount")];
        m_Time = m_Args.ContainsKey("speed")
            ? Vector3.Distance(m_From, m_To) / Convert.ToSingle(m_Args["speed"])
            : Convert.ToSingle(m_Args["time"]);
    }

    private void Update()
    {
        m_Elapsed += m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        float p = m_Time > 0f ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;
        Vector3 value;
        if (m_Kind == Kind.Shake)
        {
            Vector3 r = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            value = m_From + Vector3.Scale(m_To, r) * (1f - p);
        }
        else
        {
            float e = m_Ease == EaseType.linear ? p : (m_Ease == EaseType.easeInQuad ? p * p : p * (2f - p));
            value = Vector3.Lerp(m_From, m_To, e);
        }
        if (m_Kind == Kind.Scale)
        {
            transform.localScale = value;
        }
        else if (m_Local)
        {
            transform.localPosition = value;
        }
        else
        {
            transform.position = value;
        }
        if (p >= 1f)
        {
            Stop();
        }
    }
}
