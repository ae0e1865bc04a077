using UnityEngine;

/// <summary>
/// First-person look on the player's camera: look input times sensitivity and LookCoefficient turns
/// it, yaw freely and pitch held short of straight up and down.
/// </summary>
public class CameraController : MonoBehaviour
{
    // Made here rather than in Awake, since PlayerController.Awake, which may run first, disables it.
    public PlayerInputController inputController = new PlayerInputController();

    /// <summary>
    /// Scales the look input; the death fade takes it to 0 and back.
    /// </summary>
    public float LookCoefficient = 1;

    [SerializeField]
    private float sensitivity = 0.1f;
    [SerializeField]
    private float maxPitch = 89f;

    private float yaw;
    private float pitch;

    private void Awake()
    {
        SetRotation(transform.rotation);
    }

    private void Update()
    {
        Vector2 look = inputController.Core.Look.ReadValue<Vector2>() * (sensitivity * LookCoefficient);
        yaw += look.x;
        pitch = Mathf.Clamp(pitch - look.y, -maxPitch, maxPitch);
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }

    public void SetRotation(Quaternion rotation)
    {
        transform.rotation = rotation;
        Vector3 angles = rotation.eulerAngles;
        yaw = angles.y;
        pitch = angles.x > 180 ? angles.x - 360 : angles.x;
    }
}
