// Stand-in for Unity UI's Button: only its presence matters to the callers (ButtonEventListener
// removes it so that it does not handle the same pointer events).
namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
    }
}
