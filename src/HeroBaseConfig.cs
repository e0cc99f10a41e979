using System.Collections.Generic;

/// <summary>Resources/Config/HeroBaseConfig.json: heroes and monsters by hero type id.</summary>
public class HeroBaseConfig
{
    public Dictionary<string, HeroBaseConfigItem> ConfigDataDic;

    /// <summary>The row of that id, or null.</summary>
    public HeroBaseConfigItem GetDataByKey(long key)
    {
        HeroBaseConfigItem item;
        ConfigDataDic.TryGetValue(key.ToString(), out item);
        return item;
    }
}
