/// <summary>
/// Names of the armature animation events the 2D monsters listen to.
/// </summary>
public static class UTAnimation
{
    public static readonly string COMPLETE = DragonBones.EventObject.COMPLETE;
}
