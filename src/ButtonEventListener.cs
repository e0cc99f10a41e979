/*
 * Turns a GameObject into a scripted button. Get or Bind attaches this component and removes any
 * Button, and Bind stores one callback plus the iParam and sParam passed back on each call. The
 * event system drives OnPointerDown, OnPointerUp and OnPointerClick, which share the press flags,
 * the double-click clock and the long-press timer that Update advances. Press and release also run
 * the chosen ButtonTransition through HighLightMono and scale coroutines. With a scale transition,
 * a short release schedules needClick, which raises the click at end of frame if no click arrived.
 * The static lastClickTime holds the client time of the latest pointer event on any listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SLua;


/* 
 * 脚本名称: ButtonEventListener.cs
 * 脚本作用: 给所有button添加的是事件监听
 * 备注:     将原来的点击按钮监听事件换成Button控件，然后再给Button监听事件。
 */

[SLua.CustomLuaClassAttribute]	
public class ButtonEventListener : MonoBehaviour,IPointerDownHandler,IPointerClickHandler, IPointerUpHandler,ISubmitHandler
{
    /// <summary>
    /// Selects what DoPressAction and DoUpAction do; Both runs the highlight and the scale steps
    /// together.
    /// </summary>
    public enum ButtonTransition
    {    
        None,         //无动作
        HighLightTint,//高光
        ScaleTint,    //缩放
        Both,          // 缩放和高光
    }

    /// <summary>
    /// Every callback receives this listener's GameObject and the iParam and sParam stored on it.
    /// </summary>
    public delegate void VoidDelegate(GameObject go, int iParam, string sParam);

    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public VoidDelegate onPress;
    public VoidDelegate onUp;
    public VoidDelegate onSubmit;
    /// <summary>
    /// When this is set, onPress moves from pointer down to pointer up and fires only for holds
    /// shorter than longPresseTime.
    /// </summary>
    public VoidDelegate onLongPressed;

    /// <summary>
    /// Real time of the last single click, compared in OnPointerClick against a 0.3 second
    /// double-click window; set to 0 after a double click.
    /// </summary>
    float lastRealTime = 0.0f;
    //长按三个参数
    float longPresseTime = 0.5f;       
    /// <summary>
    /// Seconds held so far, added up by Update while longBegin is true and compared with
    /// longPresseTime on release.
    /// </summary>
    float longLastTime = 0f;
    bool longPresState = false;
    bool longBegin = false;
    bool bPressed = false;

    /// <summary>
    /// All delegates on this listener share these values, and each Bind call overwrites them.
    /// </summary>
    public int iParam = 0;
    public String sParam = "";
    public Vector3 clickPosition = Vector3.zero;
    /// <summary>
    /// When true, OnPointerClick converts the pointer's screen position into clickPosition through
    /// the UI camera.
    /// </summary>
    public bool bGetPos = false;
    /// <summary>
    /// Cleared on pointer down and set by OnPointerClick, so needClick can tell whether a click
    /// already ran for this press.
    /// </summary>
    bool bRunClickFunc = false;

    //缩放动作的参数
    Vector3 originalScale;                          //原始缩放大小值
    /// <summary>
    /// Press target as a factor of originalScale; for example, 0.85 turns (1,1,1) into
    /// (0.85,0.85,0.85).
    /// </summary>
    public float scaleDelta = 0.85f;                //动态缩放值
    public float scaleDeltaTime = 0.06f;            //按压缩小动态缩放值需要耗费的时间
    public float hightLightValue = 1.3f;            //高光值
    /// <summary>
    /// Static, so it holds the time of the latest pointer event across every listener.
    /// </summary>
    public static int lastClickTime = 0;

    public ButtonTransition actionType;

    void Start()
    {
        // Every scale target in the press and release animations is computed from this value.
        originalScale = transform.localScale;       //保存初始scale，用户缩放变化
    }

    /// <summary>
    /// 获取一个按钮监听器，如果没有则自动添加
    /// </summary>
    /// <param name="go">绑定到的GameObject</param>
    /// <returns>添加的按钮监听器类ButtonEventListener</returns>
    public static ButtonEventListener Get(GameObject go)
    {
        ButtonEventListener listener = go.GetComponent<ButtonEventListener>();
        // Any Button on the object is removed whether or not a listener already exists; Destroy
        // takes effect at the end of the frame.
        if (go.GetComponent<Button>() != null)
        {
            GameObject.Destroy(go.GetComponent<Button>());
        }

        if (null == listener)
        {
            listener = go.AddComponent<ButtonEventListener>();
        }
        return listener;
    }


    /// <summary> 
    /// 清楚当前的监听事件。
    /// </summary>
    public static void Remove(GameObject go)
    {
        ButtonEventListener listener = go.GetComponent<ButtonEventListener>();
        if (listener == null)
        {
            return;
        }
        listener.onClick = null;
        listener.onPress = null;
        listener.onLongPressed = null;
        // The component is gone at once, unlike with Destroy, so a Get in the same frame adds a
        // fresh listener instead of returning this one.
        GameObject.DestroyImmediate(listener); // 必须立刻销毁
        listener = null;
    }

    /// <summary>
    /// 绑定按钮的监听事件
    /// </summary>
    public static void Bind(GameObject go, string sType, ButtonEventListener.VoidDelegate func, int iParam, string sParam)
    {
        ButtonEventListener listener = Get(go);
        if (listener == null)
        {
            Debug.LogError(go.name + " 上还有Button");
            return;
        }
        // sType must match one of these strings exactly, and long press uses "longPress". Any
        // other value binds nothing, but iParam and sParam below are still overwritten.
        switch (sType)
        {
            case "onClick":
                listener.onClick = func;
                break;
            case "onDoubleClick":
                listener.onDoubleClick = func;
                break;
            case "onPress":
                listener.onPress = func;
                break;
            case "onUp":
                listener.onUp = func;
                break;			
			case "longPress":
					listener.onLongPressed = func;
					break;
            default:
                break;
        }
        listener.iParam = iParam;
        listener.sParam = sParam;
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerClick(PointerEventData eventData)
    {
        bRunClickFunc = true;
        if (bGetPos)
        {
            clickPosition = Scene.StartUpScene._uiCamera.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
        }
        // Example: clicks at 10.0 s and 10.2 s differ by 0.2, which is within 0.3, so the second
        // fires onDoubleClick. It then sets lastRealTime to 0 and returns, so a third quick click
        // starts a new pair. Only left-button clicks fire either callback.
        if (onDoubleClick != null && eventData.button == PointerEventData.InputButton.Left && (Time.realtimeSinceStartup - lastRealTime <= 0.3f))
        {
            lastRealTime = 0;
            onDoubleClick(gameObject, iParam, sParam);
            return;
        }
        else if (onClick != null && eventData.button == PointerEventData.InputButton.Left)
        {
            // Objects tagged noClickSound skip the sound but still receive onClick.
            if (gameObject.tag != "noClickSound")
            {
                UtilTools.PlaySoundEffect("Sounds/effect/Other/onclick");        //播放按钮点击声效
            }
            onClick(gameObject, iParam, sParam);
        }
        // Reached for single clicks and for clicks with no matching callback, so either one arms
        // the double-click window.
        lastRealTime = Time.realtimeSinceStartup;

        // A double click returns before this line, so it leaves lastClickTime unchanged.
        lastClickTime = UtilTools.GetClientTime();
    }

    //按压
    public void OnPointerDown(PointerEventData eventData)
    {
        // This reset lets needClick detect that no click has run yet for this press.
        bRunClickFunc = false;
        bPressed = true;
        DoPressAction();
        // With no long-press callback, onPress fires immediately; otherwise only the hold timer
        // starts, and onPress waits for the release.
        if (onLongPressed == null)
        {
            if (onPress != null && eventData.button == PointerEventData.InputButton.Left)
            {
                onPress(gameObject, iParam, sParam);
            }
        }
        else
        {
            // The longBegin check keeps a second press from restarting a hold that is already
            // being timed.
            if (onLongPressed != null && eventData.button == PointerEventData.InputButton.Left && longBegin == false)
            {
                longBegin = true;
                longLastTime = 0f;
            }
        }
        lastClickTime = UtilTools.GetClientTime();
    }

    //抬起事件
    public void OnPointerUp(PointerEventData eventData)
    {
        DoUpAction();
        if (onUp != null && eventData.button == PointerEventData.InputButton.Left)
        {
            onUp(gameObject, iParam, sParam);
        }

        // Example: with longPresseTime at 0.5, a 0.7 s hold fires onLongPressed and a 0.3 s hold
        // fires onPress. In both cases longBegin is cleared, so Update stops counting.
        if (onLongPressed != null && eventData.button == PointerEventData.InputButton.Left && longBegin)
        {
            longBegin = false;
            if (longLastTime >= longPresseTime)
            {
                onLongPressed(gameObject, iParam, sParam);
            }
            else if (onPress != null)
            {
                onPress(gameObject, iParam, sParam);
            }
        }

        if (onClick != null)
        {
            if (actionType == ButtonTransition.Both || actionType == ButtonTransition.ScaleTint)  // 有缩放的时候
            {
                // The distance is in screen pixels: a press at (100,100) and a release at
                // (106,108) are exactly 10 apart and still count as a click.
                if (Vector2.Distance(eventData.pressPosition, eventData.position) <= 10)  //点击距离小于10的时候 认为是点击事件
                {
                    StartCoroutine(needClick(eventData));               // 缩放不会执行 onClick 事件,　延迟执行
                }
            }
        }
        lastClickTime = UtilTools.GetClientTime();
    }

    /// <summary>
    /// Waits until end of frame so that, if the event system also delivered OnPointerClick for this
    /// release, bRunClickFunc is already true and the click is not repeated; otherwise it calls
    /// OnPointerClick with the release data.
    /// </summary>
    IEnumerator needClick(PointerEventData eventData)
    {
        yield return new WaitForEndOfFrame();
        if (this.gameObject != null && !bRunClickFunc)  // 非当前事件
        {
            OnPointerClick(eventData);
        }
    }


    /// <summary>
    /// 提交事件
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        // Bind has no case for onSubmit, so the field has to be assigned directly.
        if (onSubmit != null)
        {
            onSubmit(gameObject, iParam, sParam);
        }
    }

    /// <summary>
    /// 人为的触发按钮点击事件
    /// </summary>
    public void TriggerButton()
    {
        // Calls onClick directly, with no sound, transition, double-click check or lastClickTime
        // update.
        if (onClick != null)
        {
            onClick(gameObject, iParam, sParam);
        }
    }

    /// <summary>
    /// 人为的触发按钮点击事件
    /// </summary>
    public void TriggerButton(int ip, string sp)
    {
        // A null or empty sp falls back to the stored sParam, while ip is used as given.
        string s = string.IsNullOrEmpty(sp) ? sParam : sp;

        if (onClick != null)
        {
            onClick(gameObject, ip, s);
        }
    }

    /// <summary>
    /// 按压时候的动作
    /// </summary>
    void DoPressAction()
    {
        // Scale snaps to originalScale before shrinking, so a press during the release animation
        // restarts from full size.
        switch (actionType)
        {
            case ButtonTransition.HighLightTint:
                {
                    HighLightMono.Set(gameObject, hightLightValue, true);
                }
                break;
            case ButtonTransition.ScaleTint:
                {
                    Scale(originalScale, originalScale * scaleDelta, scaleDeltaTime);
                }
                break;
            case ButtonTransition.Both:
                {
                    HighLightMono.Set(gameObject, hightLightValue, true);
                    Scale(originalScale, originalScale * scaleDelta, scaleDeltaTime);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 抬起时候的动作
    /// </summary>
    void DoUpAction()
    {
        switch (actionType)
        {
            case ButtonTransition.HighLightTint:
                {
                    HighLightMono.Reverse(gameObject, true);
                }
                break;
            case ButtonTransition.ScaleTint:
                {
                    StartCoroutine(this.ScaleAnimation(scaleDeltaTime, scaleDeltaTime));
                }
                break;
            case ButtonTransition.Both:
                {
                    StartCoroutine(this.ScaleAnimation(scaleDeltaTime, scaleDeltaTime));
                    HighLightMono.Reverse(gameObject, true);
                }
                break;
            default:
                break;
        }
    }


    void Update()
    {
        // Counts only while a long-press callback exists and a hold has begun; Time.deltaTime
        // follows scaled game time, unlike the real-time double-click clock.
        if (onLongPressed != null && longBegin)
        {
            //计时
            longLastTime += Time.deltaTime;
        }
    }

    Coroutine scale_coroutine;

    //简单的动态缩放代码
    void Scale(Vector3 start_scale, Vector3 to_scale, float time)
    {
        transform.localScale = start_scale;
        scale_coroutine = StartCoroutine(ScaleTo(to_scale, time));
    }

    IEnumerator ScaleTo(Vector3 to_scale, float time)
    {
        float timer = 0.0f;
        Vector3 from_scale = transform.localScale;
        // Each frame moves the fraction timer/time of the remaining gap from the current scale, so
        // the motion eases out. On the last pass timer exceeds time, and Vector3.Lerp clamps the
        // fraction to 1, so the scale lands exactly on to_scale.
        while (timer <= time)
        {
            timer += Time.deltaTime;
            float rate = timer / time;
            Vector3 local_scale = Vector3.Lerp(transform.localScale, to_scale, rate);
            transform.localScale = local_scale;
            yield return null;
        }
    }

    //title==============================================================================缩放动效

    /// <summary>
    /// 动态缩放的基础动画 
    /// </summary>
    /// <param name="scaleDeltaTimeAB">从A 到B状态的动态缩放时间</param>
    /// <param name="scaleDeltaTimeBC">从B 到C状态的动态缩放时间</param>
    /// <returns></returns>
    IEnumerator ScaleAnimation(float scaleDeltaTimeAB, float scaleDeltaTimeBC)
    {
        // Three phases, each taking scaleDeltaTime by default: with originalScale (1,1,1) and
        // scaleDelta 0.85, the scale rises toward 1.15, drops toward 0.925, then settles at 1.
        Vector3 to_scale = originalScale + new Vector3(0.15f, 0.15f, 0.15f);
        float timer = 0.0f;
        Vector3 from_scale = originalScale * scaleDelta;
        while (timer <= scaleDeltaTimeAB)  //先从A状态到B状态
        {
            timer += Time.deltaTime;
            float rate = timer / scaleDeltaTimeAB;
            Vector3 local_scale = Vector3.Lerp(transform.localScale, to_scale, rate);
            transform.localScale = local_scale;
            yield return null;
        }

        // 之后从B到C状态

        float unsureValue = (scaleDelta + 1) / 2;
        // Each axis averages the raw scaleDelta factor with that axis of originalScale, e.g.
        // (0.85+2)/2 = 1.425 for an axis of 2.
        to_scale = new Vector3((scaleDelta + originalScale.x) / 2, (scaleDelta + originalScale.y) / 2, (scaleDelta + originalScale.z) / 2);
        timer = 0.0f;
        from_scale = originalScale + new Vector3(0.15f, 0.15f, 0.15f);
        while (timer <= scaleDeltaTimeBC)
        {
            timer += Time.deltaTime;
            float rate = timer / scaleDeltaTimeBC;
            Vector3 local_scale = Vector3.Lerp(transform.localScale, to_scale, rate);
            transform.localScale = local_scale;
            yield return null;
        }


        // 之后从C到A状态
        to_scale = originalScale;
        timer = 0.0f;
        from_scale = new Vector3(scaleDelta, scaleDelta, scaleDelta);
        // This last phase reuses scaleDeltaTimeBC for its duration.
        while (timer <= scaleDeltaTimeBC)
        {
            timer += Time.deltaTime;
            float rate = timer / scaleDeltaTimeBC;
            Vector3 local_scale = Vector3.Lerp(transform.localScale, to_scale, rate);
            transform.localScale = local_scale;
            yield return null;
        }
    }
}
