using UnityEngine;

/// <summary>
/// The sorting order of the renderers on its GameObject, relative to the window (luaMonoBehaviour)
/// it is registered with; the window hands it out.
/// </summary>
public class SortingOrderMono : MonoBehaviour
{
    public int sortingOrder;
}
