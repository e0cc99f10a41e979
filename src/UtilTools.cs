using System;
using UnityEngine;

/// <summary>
/// Engine helpers shared by the battle and UI code.
/// </summary>
public static class UtilTools
{
    private static AudioSource s_SoundSource;

    /// <summary>
    /// Plays the clip at a Resources path once on the shared sound-effect source; a path with no clip
    /// plays nothing.
    /// </summary>
    public static void PlaySoundEffect(string path, float volume = 1f)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        if (s_SoundSource == null)
        {
            s_SoundSource = new GameObject("SoundEffect").AddComponent<AudioSource>();
        }
        s_SoundSource.PlayOneShot(clip, volume);
    }

    /// <summary>The client's clock in whole seconds (Unix time).</summary>
    public static int GetClientTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// Seconds of real time since start; the engine loop's clock, so that throttles and float-up
    /// timings follow the frames.
    /// </summary>
    public static double GetCurrentTime()
    {
        return Time.realtimeSinceStartup;
    }

    public static long GetMilliseconds()
    {
        return (long)(GetCurrentTime() * 1000.0);
    }

    public static void SetLayerRecursive(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursive(child.gameObject, layer);
        }
    }

    /// <summary>Puts an asset path in one form: forward slashes, no doubled separators.</summary>
    public static string PathCheck(string path)
    {
        path = path.Replace('\\', '/');
        while (path.Contains("//"))
        {
            path = path.Replace("//", "/");
        }
        return path;
    }
}
