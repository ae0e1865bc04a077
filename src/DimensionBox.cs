using UnityEngine;

/// <summary>
/// Marks a trigger zone inside which the player may not change dimension.
/// </summary>
public class DimensionBox : MonoBehaviour
{
}
