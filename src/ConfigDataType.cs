/// <summary>The config tables ConfigDataMgr.GetData serves.</summary>
public enum ConfigDataType
{
    SkillBaseDataConfig,
    MagicEffectBaseDataConfig,
}
