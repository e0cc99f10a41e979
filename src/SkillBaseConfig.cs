using System.Collections.Generic;

/// <summary>Resources/Config/SkillBaseConfig.json: the skills by skill type id.</summary>
public class SkillBaseConfig
{
    public Dictionary<string, SkillBaseConfigItem> ConfigDataDic;
}
