using UnityEngine;
using Utils;
using Xunit;

[Collection("Engine")]
public class DataTests
{
    public DataTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void ConfigTablesAreReadFromTheShippedJson()
    {
        ConfigDataMgr mgr = Singleton<ConfigDataMgr>.getInstance();
        SkillBaseConfig skills = mgr.GetData(ConfigDataType.SkillBaseDataConfig) as SkillBaseConfig;
        Assert.Equal("3,0,0", skills.ConfigDataDic["310050"].cast_area_param);
        MagicConfig magics = mgr.GetData(ConfigDataType.MagicEffectBaseDataConfig) as MagicConfig;
        Assert.Equal(2, magics.ConfigDataDic["1310061"].hurt_type);

        // DataHero looks heroes up by uint id, summons by int id; the skill slot is read by name.
        HeroBaseConfigItem hero = mgr.HeroCfg.GetDataByKey(31005u);
        Assert.Same(hero, mgr.HeroCfg.GetDataByKey(31005));
        Assert.Equal(310050, (int)hero["skill_0"]);
        Assert.Null(mgr.HeroCfg.GetDataByKey(1));
    }
}
