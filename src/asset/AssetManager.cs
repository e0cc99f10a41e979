using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using assetloader;

namespace asset
{
    /// <summary>
    /// Loads the game's assets by path through Resources. A path may carry its file extension
    /// ("Effects/hit.prefab", "Config/LevesDataConfig.xml"); it is dropped before loading.
    /// Assets loaded asynchronously stay cached with a reference count until released.
    /// </summary>
    public class AssetManager : Utils.Singleton<AssetManager>
    {
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private readonly Dictionary<string, int> _refCounts = new Dictionary<string, int>();

        /// <summary>
        /// Loads on a later frame, takes one reference on the asset and then calls back with
        /// (false, task); the asset is read with getAsset(task._taskName). A missing asset still
        /// calls back, and getAsset then gives null.
        /// </summary>
        public void loadAssetAsync(string path, System.Action<bool, TaskBase> onComplete)
        {
            StartCoroutine(loadRoutine(new TaskBase(path), onComplete));
        }

        private IEnumerator loadRoutine(TaskBase task, System.Action<bool, TaskBase> onComplete)
        {
            yield return null;
            getAsset(task._taskName, true);
            int count;
            _refCounts.TryGetValue(task._taskName, out count);
            _refCounts[task._taskName] = count + 1;
            onComplete(false, task);
        }

        /// <summary>
        /// The cached asset of the path, or else the asset loaded now, kept in the cache when
        /// isCache is true. Null when nothing is found at the path.
        /// </summary>
        public Object getAsset(string path, bool isCache = false)
        {
            Object asset;
            if (!_assets.TryGetValue(path, out asset) || asset == null)
            {
                string ext = Path.GetExtension(path);
                asset = Resources.Load(ext.Length > 0 ? path.Substring(0, path.Length - ext.Length) : path);
                if (isCache && asset != null)
                {
                    _assets[path] = asset;
                }
            }
            return asset;
        }

        public T loadAsset<T>(string path, bool isCache = false) where T : Object
        {
            return getAsset(path, isCache) as T;
        }

        public GameObject loadPrefab(string path, bool isCache = false)
        {
            return loadAsset<GameObject>(path, isCache);
        }

        public Texture loadTexture(string path)
        {
            return loadAsset<Texture>(path);
        }

        /// <summary>
        /// Every asset here comes from Resources: none is read from streaming-assets bundles.
        /// </summary>
        public bool IsStreamingAssets(string path)
        {
            return false;
        }

        public void minusAssetbundleRefCount(string path, int count)
        {
            int current;
            if (_refCounts.TryGetValue(path, out current))
            {
                _refCounts[path] = current - count;
            }
        }

        /// <summary>Drops the cached assets that no load holds a reference on any more.</summary>
        internal void clearUnusedAssets()
        {
            foreach (KeyValuePair<string, int> pair in new List<KeyValuePair<string, int>>(_refCounts))
            {
                if (pair.Value <= 0)
                {
                    _refCounts.Remove(pair.Key);
                    _assets.Remove(pair.Key);
                }
            }
        }
    }
}
