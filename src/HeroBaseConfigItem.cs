/// <summary>A hero's model and skill types; skill_0 is its normal attack.</summary>
public class HeroBaseConfigItem
{
    public int mode1;
    public int skill_0;
    public int skill_1;
    public int skill_2;
    public int skill_3;
    public int skill_4;

    /// <summary>The value of the field of that name, e.g. this["skill_0"].</summary>
    public object this[string name]
    {
        get { return GetType().GetField(name).GetValue(this); }
    }
}
