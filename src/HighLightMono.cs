using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Brightens an object's UI graphics (a pressed button) and restores them. It sits on the object and
/// keeps each graphic's colour from before the first Set.
/// </summary>
public class HighLightMono : MonoBehaviour
{
    private readonly Dictionary<Graphic, Color> m_Saved = new Dictionary<Graphic, Color>();

    private static Graphic[] Graphics(GameObject go, bool includeChildren)
    {
        return includeChildren ? go.GetComponentsInChildren<Graphic>() : go.GetComponents<Graphic>();
    }

    /// <summary>Multiplies the graphics' red, green and blue by value; alpha stays.</summary>
    public static void Set(GameObject go, float value, bool includeChildren)
    {
        HighLightMono mono = go.GetComponent<HighLightMono>() ?? go.AddComponent<HighLightMono>();
        foreach (Graphic g in Graphics(go, includeChildren))
        {
            if (!mono.m_Saved.ContainsKey(g))
            {
                mono.m_Saved[g] = g.color;
            }
            Color c = mono.m_Saved[g];
            g.color = new Color(c.r * value, c.g * value, c.b * value, c.a);
        }
    }

    public static void Reverse(GameObject go, bool includeChildren)
    {
        HighLightMono mono = go.GetComponent<HighLightMono>();
        if (mono == null)
        {
            return;
        }
        foreach (Graphic g in Graphics(go, includeChildren))
        {
            Color c;
            if (mono.m_Saved.TryGetValue(g, out c))
            {
                g.color = c;
                mono.m_Saved.Remove(g);
            }
        }
    }
}
