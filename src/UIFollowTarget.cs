/*
 * Keeps a UI object over a world-space target each frame. LateUpdate projects the target through
 * the game camera, shows or hides the child objects depending on whether it lands on screen, and
 * moves the object to the matching point of the UI camera. It can also scale the object by camera
 * distance, then calls the OnUpdate hook and updateCallback with the id and distance. Start
 * disables the component if no target is set.
 */
using UnityEngine;

public class UIFollowTarget : MonoBehaviour {
    /// <param name="fDis">ownsend需要</param>
    public delegate void UpdateCallback(int id, GameObject uiObj, float fDis);

    public UpdateCallback updateCallback = null;

    /// <summary>
    /// 当目标看不见时是否隐藏UI
    /// </summary>
    public bool disableIfInvisible = true;

    /// <summary>
    /// 要跟踪的目标
    /// </summary>
    public Transform target;

    /// <summary>
    /// 游戏摄像机
    /// </summary>
    public Camera gameCamera;

    /// <summary>
    /// main NGUI UI摄像机
    /// </summary>
    public Camera uiCamera;

    public float fDefaultDis = 1f;
    public float fDefaultScale = 1f;
    public float fScaleRate = 1f;

    public bool bToHide = false;
    public bool bAdjustScale = false;
    public int id;

    Transform mTrans;
    bool mIsVisible = false;

    public bool onlySelfVisible = false;

    void Awake() { mTrans = transform; }

    void Start()
    {
        // Find the NGUI camera if it wasn't set
        if (target != null)
        {
            if (gameCamera == null)
            {
                // When no camera is assigned, the scene camera is used for both roles.
                gameCamera = Scene.StartUpScene._sceneCamera;
            }

            if (uiCamera == null)
            {
                uiCamera = Scene.StartUpScene._sceneCamera;
            }

            // Children start hidden; the first LateUpdate that finds the target on screen shows
            // them.
            SetVisible(false);
            
        }
        else
        {
            Debug.LogError("Expected to have 'target' set to a valid transform", this);
            enabled = false;
        }
    }

    void SetVisible(bool val)
    {
        mIsVisible = val;
        // With onlySelfVisible the flag is still recorded, but the children are left as they are.
        if (onlySelfVisible)
        {
            return;
        }
        for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
        {
            mTrans.GetChild(i).gameObject.SetActive(val);
        }
    }

    void LateUpdate()
    {   
        if(target == null)
        {
            return;
        }
        if (gameCamera == null)
        {
            gameCamera = Scene.StartUpScene._sceneCamera;
        }

        if (uiCamera == null)
        {
            uiCamera = Scene.StartUpScene._sceneCamera;
        }

        if (gameCamera == null)
        {
            return;
        }
        if (uiCamera == null)
        {
            return;
        }

        // Find the visibility by looking at the target's location in the viewport
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        // The target counts as visible when it is in front of a perspective camera, or anywhere
        // for an orthographic one, and, when disableIfInvisible is set, inside the viewport with a
        // 0.01 margin.
        bool isVisible = ((gameCamera.orthographic || pos.z > 0f) &&
            (!disableIfInvisible || (pos.x > -0.01f && pos.x < 1.01f && pos.y > -0.01f && pos.y < 1.01f)));

        if(bToHide)
        {
            isVisible = false;
        }

        // Update the visibility flag
        if (mIsVisible != isVisible) SetVisible(isVisible);

        if (isVisible)
        {
            // Convert the world position to NGUI UI position
            
            transform.position = uiCamera.ViewportToWorldPoint(pos);
            // For pixel-perfect results around the target
            pos = mTrans.localPosition;
            // Flooring after the move snaps the local position to whole units and zeroes z.
            pos.x = Mathf.FloorToInt(pos.x);
            pos.y = Mathf.FloorToInt(pos.y);
            pos.z = 0;
            mTrans.localPosition = pos;
        }

        float fDis = 0;

        if(bAdjustScale)
        {
            fDis = Vector3.Distance(gameCamera.transform.position, target.position);
            
            // Scale falls linearly with distance: default scale 1, default distance 10, rate 0.05
            // and distance 20 give 1 + (10 − 20) × 0.05 = 0.5, and the clamp keeps it from going
            // negative.
            float fScale = fDefaultScale + (fDefaultDis - fDis) * fScaleRate;
            fScale = Mathf.Clamp(fScale, 0, 99999);
            transform.localScale = new Vector3(fScale, fScale, 1);
        }
        OnUpdate(isVisible);

        // fDis stays 0 when bAdjustScale is off.
        if (updateCallback != null)
        {
            updateCallback(id, gameObject, fDis);
        }
    }

    protected virtual void OnUpdate(bool isVisible)
        { }
}
