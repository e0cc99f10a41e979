/// <summary>
/// One pooled HP bar of Battle3DHPManager and the fighter it shows (0 when unused).
/// </summary>
public class HPData
{
    public UnityEngine.UI.Slider hpprogress;
    public int roleid;
}
