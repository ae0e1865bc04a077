/*
 * On contact, respawns anything that has a RespawnTracker and otherwise destroys objects tagged
 * Player.
 */
using UnityEngine;

public class SpikeBall : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.TryGetComponent( out RespawnTracker tracker))
        {
            tracker.Respawn();
            // Returning here skips the Destroy check, so tracked objects are respawned rather than
            // destroyed.
            return;
        }

        if(collision.gameObject.CompareTag("Player"))
        {
            Destroy(collision.gameObject);
        }
    }
}
