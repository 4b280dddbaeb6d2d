/*
 * Trigger that sends Player- or Pushable-tagged colliders back to a respawn point, damaging
 * players by damage and giving them the point's rotation.
 */
using UnityEngine;

public class RedZonePlatform : MonoBehaviour
{
    [SerializeField] private Transform respawnHere;
    [SerializeField] private int damage = 1;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Pushable")
        {
            if (other.tag == "Player")
            {
                other.gameObject.GetComponent<PlayerController>().TakeDamage(damage);
                if (respawnHere != null) other.gameObject.transform.rotation = respawnHere.rotation;
            }
            // Without respawnHere the position comes from ValueManager's RespawnArea; pushables
            // keep their rotation either way.
            if (respawnHere != null) other.gameObject.transform.position = respawnHere.position;
            else other.gameObject.transform.position = ValueManager.instance.RespawnArea();
        }
    }
}
