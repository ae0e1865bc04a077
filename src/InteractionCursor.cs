/*
 * Each frame casts a ray along the object's forward axis, up to pickupRange (2.5 by default). It
 * shows a hand icon when the first thing hit is tagged CanPickUp or InteractableObject, and the
 * dot otherwise, so a closer untagged collider blocks the hand.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionCursor : MonoBehaviour
{
    [SerializeField] float pickupRange = 2.5f;
    [SerializeField] Image UIDot;
    [SerializeField] Image UIHand;

    void Start()
    {
        UIHand.enabled = false;
    }

    void Update()
    {
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out RaycastHit hit, pickupRange))
        {
            if(hit.transform.gameObject.CompareTag("CanPickUp") ||
               hit.transform.gameObject.CompareTag("InteractableObject"))
            {
                EnableUIHand();
                return;
            }
            EnableUIDot();
            return;
        }

        EnableUIDot();
    }

    void EnableUIDot()
    {
        UIDot.enabled = true;
        UIHand.enabled = false;
    }
    void EnableUIHand()
    {
        UIDot.enabled = false;
        UIHand.enabled = true;
    }
}
