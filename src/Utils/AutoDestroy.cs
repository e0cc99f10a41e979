using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Destroys its GameObject Duration seconds of game time after it was added, raising
    /// onDestroyEvent first, and calls back each registered time event once its time has passed.
    /// </summary>
    public class AutoDestroy : MonoBehaviour
    {
        public float Duration;
        public event Action onDestroyEvent;

        private float _fElapsed;
        private readonly List<float> _listEventTimes = new List<float>();
        private readonly List<Action<int, float>> _listEventCallbacks = new List<Action<int, float>>();
        private readonly List<bool> _listEventFired = new List<bool>();

        /// <summary>
        /// fTime seconds after the component was added, callback gets (the event's index in
        /// registration order, fTime).
        /// </summary>
        public void registerTimeEvent(float fTime, Action<int, float> callback)
        {
            _listEventTimes.Add(fTime);
            _listEventCallbacks.Add(callback);
            _listEventFired.Add(false);
        }

        private void Update()
        {
            _fElapsed += Time.deltaTime;
            for (int i = 0; i < _listEventTimes.Count; i++)
            {
                if (!_listEventFired[i] && _fElapsed >= _listEventTimes[i])
                {
                    _listEventFired[i] = true;
                    _listEventCallbacks[i](i, _listEventTimes[i]);
                }
            }
            if (_fElapsed >= Duration)
            {
                if (onDestroyEvent != null)
                {
                    onDestroyEvent();
                }
                Destroy(gameObject);
            }
        }
    }
}
