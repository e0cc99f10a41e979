/*
 * Unity component with no members of its own; it only derives from MonoBehaviour.
 */
using UnityEngine;

namespace battleAI
{
    public class AIDataCenter : MonoBehaviour
    {
    }
}
