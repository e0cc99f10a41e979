/// <summary>
/// A UI graphic that draws nothing; it is there to take raycasts.
/// </summary>
public class EmptyImage : UnityEngine.UI.Graphic
{
}
