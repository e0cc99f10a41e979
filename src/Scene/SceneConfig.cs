namespace Scene
{
    /// <summary>
    /// Settings of a scene to load, handed to FadeInBlackCallback; the code reads nothing from it.
    /// </summary>
    public class SceneConfig
    {
    }
}
