namespace assetloader
{
    public class AssetLoaderMgr
    {
        private static readonly AssetLoaderMgr s_Instance = new AssetLoaderMgr();

        public static AssetLoaderMgr getInstance()
        {
            return s_Instance;
        }

        /// <summary>Frees the loaded assets whose references have all been released.</summary>
        public void regularlyClearAssets()
        {
            asset.AssetManager.getInstance().clearUnusedAssets();
        }
    }
}
