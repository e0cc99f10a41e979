/*
 * Declares the callback delegate signatures for events, UI and battle events, scene changes,
 * fades, path finding, camera paths, dialogs, protocol messages and login results. They are nested
 * in one class marked with SLua's CustomLuaClass attribute so the Lua bindings can expose them.
 */
using UnityEngine;
using SLua;

namespace EventManager {
    [CustomLuaClass]
    public class DelegateType {
        public delegate void EventCallback (EventMultiArgs args);
        public delegate void UIEventCallback (EventMultiArgs args);
        public delegate void BattleEventCallback (BattleEventArgs args);
        public delegate void ChangeSceneCallback(string strSceneName);
        public delegate void FadeInLoadingCallback();
        /// <summary>
        /// The black-fade callback carries the scene config along with the scene name.
        /// </summary>
        public delegate void FadeInBlackCallback(string strSceneName, Scene.SceneConfig config);
        public delegate void AStarPathCallback();
        public delegate void CameraAnimationCallback(string pathName);

        /// <summary>
        /// Message box command event methods
        /// </summary>
        public delegate void MessageDialogCallback();
        public delegate void MovePathCallback(float value);
        public delegate void ProtoCallback(object proto);
        public delegate void OperationVerify();
        /// <summary>
        /// Login completion gives a numeric result plus the reason as raw bytes, leaving any
        /// decoding to the handler.
        /// </summary>
        public delegate void LoginCompleteEvent(uint result, byte[] reason);
        public delegate void MessageDialogUseMoneyCallBack();
    }

}
