using EchoEngine.Player;
using UnityEngine;

/// <summary>
/// Keeps the world in one of two dimensions: the current one's objects are shown and the other's
/// hidden. Each dimension's objects sit under one parent object set in the scene.
/// </summary>
public class DimensionManager : MonoBehaviour
{
    [SerializeField]
    private GameObject firstDimension;
    [SerializeField]
    private GameObject secondDimension;

    private DimensionKind current = DimensionKind.First;

    private void Awake()
    {
        ShowCurrent();
    }

    /// <summary>
    /// Switches to the other dimension.
    /// </summary>
    public void RequestTransition()
    {
        current = current == DimensionKind.First ? DimensionKind.Second : DimensionKind.First;
        ShowCurrent();
    }

    private void ShowCurrent()
    {
        firstDimension.SetActive(current == DimensionKind.First);
        secondDimension.SetActive(current == DimensionKind.Second);
    }
}
