/*
 * Puts any object listed in the linked ListRepopEnigme back at the respawn point when it enters
 * this trigger, with identity rotation and, if it has a Rigidbody, zero velocity.
 */
using UnityEngine;

public class RepopEnigme : MonoBehaviour
{
    [SerializeField] Transform repopzone;
    [SerializeField] ListRepopEnigme list;
    
    void OnTriggerEnter(Collider other)
    {
        if (list.objectList.Contains(other.gameObject))
        {
            other.gameObject.transform.position = repopzone.position;
            other.gameObject.transform.rotation = Quaternion.identity;
            Rigidbody rb = other.gameObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                // Objects without a Rigidbody are only moved and rotated.
                rb.velocity = Vector3.zero;
            }
        }
    }
}
