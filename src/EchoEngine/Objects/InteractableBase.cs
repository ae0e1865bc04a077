/*
 * Declares an interaction callback receiving the raycast hit by read-only reference and the
 * player, plus a parameterless delegate type.
 */
using UnityEngine;

namespace EchoEngine.Objects;

public interface IInteractableObject
{
    public void OnInteract(in RaycastHit hitInfo, PlayerController user);
}

public delegate void OnInteractObject();
