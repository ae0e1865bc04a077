using UnityEngine;

/// <summary>
/// Stores a respawn pose and restores it on Respawn.
/// </summary>
public class RespawnTracker : MonoBehaviour
{
    /// <summary>
    /// When set, the stored rotation belongs to the child camera rather than this object.
    /// </summary>
    public bool cameraRotation = false;
    internal Vector3 _position;
    internal Quaternion _rotation;

    // Start is called before the first frame update
    void Start()
    {
        _position = gameObject.transform.position;
        if (cameraRotation)
        {
            // Requires a child Camera; without one this throws.
            _rotation = GetComponentInChildren<Camera>().transform.rotation;
        }
        else
        {
            _rotation = gameObject.transform.rotation;
        }
    }

    /// <summary>
    /// Returns Player to the travelers defined position and orientation
    /// </summary>
    public void Respawn()
    {
        if(cameraRotation == true)
        {
            transform.position = _position;
            // The rotation is passed to CameraController, not written to the transform.
            GetComponentInChildren<Camera>().GetComponent<CameraController>().SetRotation(_rotation);
        }
        else
        {
            transform.position = _position;
            // Without cameraRotation the stored rotation is this object's own, so no camera is needed.
            transform.rotation = _rotation;
        }
        if (!TryGetComponent(out Rigidbody rigidbody)) return;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        // Zeroing velocities and sleeping keeps leftover momentum from carrying the body away from
        // the respawn point.
        rigidbody.Sleep();
    }
    public void SetRespawn(Transform transform)
    {
        _position = transform.position;
        _rotation = transform.rotation;
    }
    /// <summary>
    /// Sets respawn zone to a new position and rotation
    /// </summary>
    /// <param name="position">position for camera to look from</param>
    /// <param name="rotation">rotation that the camera looks in</param>
    public void SetRespawn(Vector3 position, Quaternion rotation)
    {   
        _position = position;
        _rotation = rotation;
    }
}
