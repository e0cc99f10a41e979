using System;
using UnityEngine;
using player;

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

    /// <summary>Draws every renderer and canvas under the object at the given sorting order.</summary>
    public static void SetSortingOrder(GameObject obj, int order)
    {
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingOrder = order;
        }
        foreach (Canvas canvas in obj.GetComponentsInChildren<Canvas>(true))
        {
            canvas.sortingOrder = order;
        }
    }

    /// <summary>Restarts an effect from its beginning by turning its object off and on again.</summary>
    public static void ReplayEffect(Transform effect)
    {
        effect.gameObject.SetActive(false);
        effect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Loads a model by id at a position and scale; onLoaded gets it on a later frame, and the
    /// caller creates its instance.
    /// </summary>
    public static void CreateModel(string idModel, Vector3 pos, float scale, Action<Model> onLoaded)
    {
        Model model = new Model(idModel, idModel, pos, onLoaded);
        model.setScale(scale);
        model.load();
    }
}
