using System.Collections.Generic;

/// <summary>Resources/Config/MagicConfig.json: the magic effects by effect id.</summary>
public class MagicConfig
{
    public Dictionary<string, MagicConfigItem> ConfigDataDic;
}
