/*
 * When an object carrying Magieaoe enters this trigger, it is replaced by a super-charge object
 * with the same position, rotation and velocity, and the boss event's ReinitializeLever resets the
 * puzzle.
 */
using UnityEngine;

public class PermitSuperCharge : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.GetComponent<Magieaoe>())
        {
            GameObject superCharge = Instantiate(PrefabManager.instance.superCharge, other.transform.position, other.transform.rotation);
            superCharge.AddComponent<SphereCollider>().isTrigger = true;
            superCharge.GetComponent<Rigidbody>().velocity = other.GetComponent<Rigidbody>().velocity;
            Destroy(other.gameObject);
            GameObject.FindGameObjectWithTag("EventBoss").GetComponent<ReinitializeLever>().Reinitialize();
        }
    }
}
