using EchoEngine.Objects;
using UnityEngine;

/// <summary>
/// A keycard to pick up: used, it hands its HUD card and kind to the scene's KeyUI, if there is
/// one, and leaves the world.
/// </summary>
public class Key : MonoBehaviour, IInteractableObject
{
    public enum KeyKind
    {
        Blue,
        Purple,
        Black,
        White,
        Red,
    }

    [SerializeField]
    private KeyKind kind;

    [SerializeField]
    private GameObject keyCard;

    public void OnInteract(in RaycastHit hitInfo, PlayerController user)
    {
        KeyUI keyUI = FindFirstObjectByType<KeyUI>();
        if (keyUI)
            keyUI.keycardCollected(keyCard, kind);

        gameObject.SetActive(false);
    }
}
