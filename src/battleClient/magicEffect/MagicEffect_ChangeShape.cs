namespace battleClient.magicEffect
{
    /// <summary>
    /// Concrete shape-change behaviour, created by the factory for shape-shift states.
    /// </summary>
    public class MagicEffect_ChangeShape : ChangeShapMagicEffect
    {
    }
}
