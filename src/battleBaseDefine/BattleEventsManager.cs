/*
 * Id-keyed event dispatcher for battle code, exposed to Lua through SLua's CustomLuaClass.
 * Callbacks are registered per uint id. CallEvent either runs them at once or queues the argument
 * object, and each update() call runs at most ten queued events in arrival order. Each argument
 * object carries its id and is marked in use from CallEvent until its callbacks have run. clear()
 * empties the queue and calls BattleEventArgs.Clear, while Dispose() drops every registration.
 */
using System;
using System.Collections.Generic;
using static EventManager.DelegateType;
using SLua;
using UnityEngine;
using Utils;

namespace battleBaseDefine
{
    [CustomLuaClass]
    public class BattleEventsManager : Singleton<BattleEventsManager>
    {
        static Queue<BattleEventArgs> _eventCachePool = new Queue<BattleEventArgs>();
        //ID对应的函数list
        protected static Dictionary<uint, BattleEventCallback> idEventCallback = new Dictionary<uint, BattleEventCallback>();
        // 当前帧运行数量
        private const int runCountPerFrame = 10;

        private BattleEventsManager()
        {
            
        }

        private static void SaveEvent(BattleEventArgs eventObj)
        {
            try
            {
                BattleEventsManager._eventCachePool.Enqueue(eventObj);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        
        public static  void clear()
        {
            BattleEventsManager._eventCachePool.Clear();
            BattleEventArgs.Clear();
        }
        
        public static  void update()
        {
            // Example: with 25 queued events, three calls run 10, 10 and 5; events queued by
            // callbacks during a call join the back of the queue and may run in that same call if
            // the limit allows.
            if (BattleEventsManager._eventCachePool.Count == 0) return;

            try
            {
                int runEventCount = 0;
                while (runEventCount < BattleEventsManager.runCountPerFrame)
                {
                    if (BattleEventsManager._eventCachePool.Count < 1) return;

                    BattleEventArgs eventObj = BattleEventsManager._eventCachePool.Dequeue();
                    if (null != eventObj)
                        BattleEventsManager.RunEvent(eventObj);
                    ++runEventCount;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static  void RegisterEvent(uint id, BattleEventCallback de)
        {
            // Delegates combine, so registering the same callback twice makes it run twice per
            // event.
            if (BattleEventsManager.idEventCallback.ContainsKey(id))
                BattleEventsManager.idEventCallback[id] += de;
            else
                BattleEventsManager.idEventCallback[id] = de;
        }

        public static  void RemoveEvent(uint id, BattleEventCallback de)
        {
            // Removing the last callback leaves a null entry under the id instead of removing the
            // key; CallEvent and RunEvent both check for that.
            if (BattleEventsManager.idEventCallback.ContainsKey(id))
                BattleEventsManager.idEventCallback[id] -= de;
        }

        public static  void CallEvent(uint id, BattleEventArgs args = null, bool bRunNow = false)
        {
            try
            {
                // Ids with no live callback are dropped here, neither queued nor run, and a
                // supplied args object is left unchanged.
                if (BattleEventsManager.idEventCallback.ContainsKey(id) && null != BattleEventsManager.idEventCallback[id])
                {
                    if ( null == args )
                    {
                        args = BattleEventArgs.GetOne();
                    }
                    args.SetID(id);
                    args.SetUsing(true);
                    if (bRunNow)
                    {
                        BattleEventsManager.idEventCallback[id](args);
                        args.SetUsing(false);
                    }
                    else
                    {
                        BattleEventsManager.SaveEvent(args);
                    }

                    
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static  void RunEvent(BattleEventArgs args)
        {
            uint dwId = args.GetID();
            try
            {
                // The callback is looked up again at run time, so one removed after queueing is
                // not called. If a callback throws, the exception is logged and SetUsing(false) is
                // not reached.
                if (BattleEventsManager.idEventCallback.ContainsKey(dwId) && null != BattleEventsManager.idEventCallback[dwId])
                {
                    //执行事件
                    BattleEventsManager.idEventCallback[dwId](args);

                    args.SetUsing(false);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Queued events stay in the queue; when they run later no callback is found and they are
        /// skipped.
        /// </summary>
        public static  void Dispose()
        {
            //ID对应的函数list
            BattleEventsManager.idEventCallback.Clear();
        }
    }
}
