/*
 * Loads the game's config tables from JSON text assets on first use and keeps them. HeroCfg holds
 * its own field, while GetData caches the other tables by ConfigDataType. Both read their file
 * through loadRows.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's config tables, read once each from the JSON files under Resources/Config: an object
/// of rows keyed by id.
/// </summary>
public class ConfigDataMgr : Utils.Singleton<ConfigDataMgr>
{
    private readonly Dictionary<ConfigDataType, object> _tables = new Dictionary<ConfigDataType, object>();
    private HeroBaseConfig _heroCfg;

    public HeroBaseConfig HeroCfg
    {
        get
        {
            // The field stays null when the file is missing, so every later read tries the load
            // again. GetData, by contrast, caches the null.
            if (_heroCfg == null)
            {
                Dictionary<string, HeroBaseConfigItem> rows = loadRows<HeroBaseConfigItem>("Config/HeroBaseConfig");
                _heroCfg = rows == null ? null : new HeroBaseConfig { ConfigDataDic = rows };
            }
            return _heroCfg;
        }
    }

    /// <summary>The table of that type, or null when its file is missing.</summary>
    public object GetData(ConfigDataType type)
    {
        object table;
        if (!_tables.TryGetValue(type, out table))
        {
            switch (type)
            {
                case ConfigDataType.SkillBaseDataConfig:
                    Dictionary<string, SkillBaseConfigItem> skills = loadRows<SkillBaseConfigItem>("Config/SkillBaseConfig");
                    table = skills == null ? null : new SkillBaseConfig { ConfigDataDic = skills };
                    break;
                case ConfigDataType.MagicEffectBaseDataConfig:
                    Dictionary<string, MagicConfigItem> magics = loadRows<MagicConfigItem>("Config/MagicConfig");
                    table = magics == null ? null : new MagicConfig { ConfigDataDic = magics };
                    break;
            }
            // The result is stored even when it is null, or when the type has no case, so a
            // missing table is looked up only once.
            _tables[type] = table;
        }
        return table;
    }

    private static Dictionary<string, T> loadRows<T>(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        // The JSON must be one object whose keys are row ids. LitJson fills each row's public
        // fields by name.
        return text == null ? null : JsonMapper.ToObject<Dictionary<string, T>>(text.text);
    }
}
