namespace assetloader
{
    /// <summary>One asynchronous load: the path it loads is its name.</summary>
    public class TaskBase
    {
        public string _taskName;

        public TaskBase(string taskName)
        {
            _taskName = taskName;
        }

        /// <summary>Releases the reference this load took on its asset.</summary>
        public void unloadUnusedAssetbundle()
        {
            asset.AssetManager.getInstance().minusAssetbundleRefCount(_taskName, 1);
        }
    }
}
