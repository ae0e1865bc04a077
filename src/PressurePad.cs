/*
 * Raises OnPress when the first player or crate touches the pad and OnRelease when the last one
 * leaves, setting the Animator's Press flag to match.
 */
using EchoEngine.Objects;
using UnityEngine;

public class PressurePad : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Counts the valid objects touching the pad; the callbacks fire only when the count moves from
    /// 0 to 1 or from 1 to 0.
    /// </summary>
    private int pressureObjectCount;

    /// <summary>
    /// Empty default delegates let the collision handlers invoke these without a null check.
    /// </summary>
    public OnInteractObject OnPress = () => { };
    public OnInteractObject OnRelease = () => { };

    private void OnValidate()
    {
        // Fills the animator field from this GameObject's own Animator whenever the component is
        // validated in the editor.
        animator = GetComponent<Animator>();

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!IsValidPressureObject(collision.gameObject)) return;
        ++pressureObjectCount;
        if (pressureObjectCount != 1) return;
        animator.SetBool("Press", true);
        OnPress();
    }

    private void OnCollisionExit(Collision collision)
    {
        if (!IsValidPressureObject(collision.gameObject)) return;
        --pressureObjectCount;
        if (pressureObjectCount != 0) return;
        animator.SetBool("Press", false);
        OnRelease();
    }

    private bool IsValidPressureObject(GameObject other)
    {
        if (other.TryGetComponent<PlayerController>(out _)) return true;
        if (other.TryGetComponent<Crate>(out _)) return true;
        return false;
    }
}
