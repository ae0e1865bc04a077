using UnityEngine;

/// <summary>
/// Marks a pushable box, which presses pressure pads as the player does.
/// </summary>
public class Crate : MonoBehaviour
{
}
