using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Damages a player once on contact, then removes itself two seconds later.
/// </summary>
public class DamagingProjectile : MonoBehaviour
{

    private bool hasDamaged = false;
    [SerializeField]
    private int arrowDamage = 15;

    //When a spectre Hit you then
    void InflictDamage(PlayerController target)
    {
        target.TakeDamage(arrowDamage);
    }

    //With projectile hit the player, wait before destroy the projectile.
    private void Update()
    {
        // Update keeps running while the wait is pending, so a new two-second coroutine starts
        // every frame after the hit; the first one to finish destroys the object.
        if(hasDamaged)
        {
            StartCoroutine(DestroyAfterSeconds(2));
        }
    }

    IEnumerator DestroyAfterSeconds(float t)
    {
        yield return new WaitForSeconds(t);
        Destroy(this.gameObject);
    }

    //Or else if it hit the player
    void OnTriggerEnter(Collider other)
    {
        // GetComponent returns null when a tagged Player has no PlayerController, and
        // InflictDamage would then throw.
        if (other.gameObject.CompareTag("Player") && !hasDamaged)
        {
            PlayerController target = other.GetComponent<PlayerController>();
            InflictDamage(target);
            hasDamaged = true;
        }
    }
}
