/// <summary>
/// Arguments of the game's general and UI events (EventManager.DelegateType callbacks); the code
/// reads nothing from it.
/// </summary>
public class EventMultiArgs
{
}
