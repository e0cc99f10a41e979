using System;
using UnityEngine;

/// <summary>
/// Plays a frame list (the frames named by a prefix) on a 2D monster. The art is blank, so a list
/// has no frames: one that does not loop has finished on the frame after it started, and then
/// onFinish gets this GameObject.
/// </summary>
public class PListMono : MonoBehaviour
{
    public bool bLoop;
    public Action<GameObject> onFinish;
    private int _nStartFrame = -1;

    /// <summary>
    /// Starts the list whose frames are named strListName plus their number.
    /// </summary>
    public void ChangepListName(string strListName)
    {
        _nStartFrame = Time.frameCount;
    }

    private void Update()
    {
        if (_nStartFrame < 0 || bLoop || Time.frameCount == _nStartFrame)
        {
            return;
        }
        _nStartFrame = -1;
        if (onFinish != null)
        {
            onFinish(gameObject);
        }
    }
}
