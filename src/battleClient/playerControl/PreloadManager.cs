/*
 * Preloads player models and effect prefabs before a battle and hands them out by key. Callers
 * queue tasks with addPreloadModelTask and addPreloadEffectTask, which skip keys already loaded;
 * PreloadTaskComparer makes the task set drop duplicates of a queued task. startPreload starts
 * each task that has not started yet. The load callbacks store results in _res and count
 * completions, and PRELOAD_COMPLETE is raised once the count equals the number of tasks. Clear
 * resets the tasks, the results and the count together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Config;
using asset;
using Utils;
using player;
using assetloader;
using Collections = System.Collections.Generic;
using battleBaseDefine;

namespace battleClient.playerControl
{
    /// <summary>
    /// One pending load: a model task keyed by player id that carries the model id to load, or an
    /// effect task keyed by prefab path.
    /// </summary>
    public class PreloadTask
    {
        string _key = "";
        ETaskType _type;
        int _modelType;
        bool _started;

        public string Key
        {
            get { return _key; }
        }

        public int ModelType
        {
            get { return _modelType; }
        }

        public ETaskType TaskType
        {
            get { return _type; }
        }

        public bool Started
        {
            set { _started = value; }
            get { return _started; }
        }

        public PreloadTask(int idPlayer, int idModel)
        {
            _key = idPlayer.ToString();
            _modelType = idModel;
            _type = ETaskType.MODEL;
        }

        public PreloadTask(string effectName)
        {
            _key = effectName;
            _type = ETaskType.EFFECT;
        }
    }

    /// <summary>
    /// Two tasks are equal when key and type match, so the set keeps at most one model task per
    /// player id; a second model task for the same player with another model id is dropped.
    /// </summary>
    public class PreloadTaskComparer : IEqualityComparer<PreloadTask>
    {
        public bool Equals(PreloadTask x, PreloadTask y)
        {
            if (x == null && y == null)
                return true;
            else if (x == null || y == null)
                return false;
            else if (x.Key == y.Key && x.TaskType == y.TaskType)
                return true;
            else
                return false;
        }

        public int GetHashCode(PreloadTask obj)
        {
            // Hashes the key joined with the type name, so "12" with MODEL gives "12MODEL", in
            // line with Equals comparing both.
            return (obj.Key+obj.TaskType.ToString()).GetHashCode();
        }
    }

    public class PreloadManager
    {
        HashSet<PreloadTask> _tasks = new HashSet<PreloadTask>(new PreloadTaskComparer());
        /// <summary>
        /// Loaded objects by key: player id strings for models and lower-cased prefab paths for
        /// effects.
        /// </summary>
        Dictionary<string, object> _res = new Dictionary<string, object>();
        int _resCount = 0;

        public void addPreloadModelTask(int idPlayer, int idModel)
        {
            // A model that is still loading is not in _res yet; a repeat request for it is caught
            // only by the task set.
            if (getPreload<Model>(idPlayer.ToString()) != null)
                return;

            _tasks.Add(new PreloadTask(idPlayer, idModel));
        }

        public void addPreloadEffectTask(string effectName)
        {
            if (string.IsNullOrEmpty(effectName))
                return;
            if (getPreload<GameObject>(effectName) != null)
                return;

            _tasks.Add(new PreloadTask(effectName));
        }

        public GameObject getPreloadedEffect(string strEffectName)
        {
            // Turns backslashes into forward slashes and appends .prefab; PathCheck and
            // lower-casing apply only to streaming-asset paths, and getPreload lower-cases the key
            // in any case.
            strEffectName = strEffectName.Replace("\\", "/") + ".prefab";

				if( Singleton<AssetManager>.getInstance().IsStreamingAssets(strEffectName) )
				{
					strEffectName = UtilTools.PathCheck(strEffectName);
					strEffectName = strEffectName.ToLower();
				}

            return getPreload<GameObject>( strEffectName );
        }

        public Model getPreloadModel(int idPlayer)
        {
            return getPreload<Model>(idPlayer.ToString());
        }

        public T getPreload<T>(string key) where T : class
        { 
            object obj = null;
            // Lookups lower-case the key, so only entries stored in lower case can be found; a
            // stored value of another type comes back as null through as.
            if (_res.TryGetValue(key.ToLower(), out obj))
            {
                return obj as T;
            }

            return null;
        }

        public void startPreload()
        {
            // Started tasks are skipped, so calling this again after queuing new tasks starts only
            // the new ones.
            foreach (PreloadTask task in _tasks)
            {
                if (!task.Started)
                {
                    task.Started = true;

                    if (task.TaskType == ETaskType.MODEL)
                    {
                        string model = task.ModelType.ToString();
                        // model 预加载永远都不export, 因为名字和monster相同
                        Model m = new Model(model, model, new Vector3(99999, 0), onPlayerModelObjectLoaded);
                        m.load();
                        // The player id is parsed back from the key and stored on the Model, so
                        // that onPlayerModelObjectLoaded files the result under it.
                        int.TryParse(task.Key, out m._playerID);
                    }
                    else
                    {
                        Singleton<AssetManager>.getInstance().loadAssetAsync(task.Key + ".prefab", effectLoadTaskCompleteHandler);
                    }
                } 
            }
        }

        void onPlayerModelObjectLoaded(Model pModelObject)
        {
            // Dictionary.Add throws if this key is already stored.
            _res.Add(pModelObject._playerID.ToString(), pModelObject);
            checkComplete();
            LogSys.Log("Preload model success: " + pModelObject.ModelID);
        }

        void effectLoadTaskCompleteHandler(bool manual, TaskBase currentTask)
        {
            string path = currentTask._taskName;
            GameObject effect = Singleton<AssetManager>.getInstance().getAsset(path) as GameObject;
            // Stored lower-cased, matching how getPreload looks keys up.
            _res.Add(path.ToLower(), effect);
            currentTask.unloadUnusedAssetbundle();
            checkComplete();
            UtilTools.SetLayerRecursive(effect, LayerMask.NameToLayer("Bullets"));
            LogSys.Log("Preload effect success: " + path);
        }

        void checkComplete()
        {
            // Each finished load counts once; with three tasks, the event fires on the third
            // callback. Tasks queued after the start raise _tasks.Count, so completion then waits
            // for them too.
            _resCount++;
            if (_resCount == _tasks.Count)
            {
                BattleEventsManager.CallEvent(BattleEventID.PRELOAD_COMPLETE, null, false);
            }
        }

        public void Clear()
        {
            // All three are reset together so that the count stays in step with the task set.
            _tasks.Clear();
            _res.Clear();
            _resCount = 0;
        }
    }
}
